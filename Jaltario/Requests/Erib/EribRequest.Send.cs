using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Core.Encodings;
using Jaltario.Core.Services;

namespace Jaltario.Requests.Erib
{
    /// <summary>
    /// Транспорт запроса ЕРИБ: HTTP-клиент, отмена, сборка запроса и разбор ответа (XML).
    /// </summary>
    public partial class EribRequest<THttpClient>
    {
        private readonly THttpClient _httpClient = new THttpClient();
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public Task<T> SendRequest<T>(string path, Dictionary<string, string> postData = null, Dictionary<string, string> httpHeaders = null)
        {
            return SendRequestAsync<T>(path, postData, httpHeaders);
        }

        /// <summary>
        /// Отправляет форму с файлом (multipart/form-data) методом POST.
        /// </summary>
        public Task<T> SendRequest<T>(string path, Dictionary<string, string> postData, string filePropertyName, byte[] fileData)
        {
            var content = new MultipartFormDataContent();
            if (postData != null)
            {
                foreach (var field in postData)
                {
                    content.Add(new StringContent(field.Value ?? string.Empty, Encoding.UTF8), field.Key);
                }
            }
            content.Add(new ByteArrayContent(fileData ?? new byte[0]), filePropertyName, filePropertyName);

            Log.Debug($"{path} POST (file {filePropertyName})");
            return SendRequest<T>(new HttpRequestMessage(HttpMethod.Post, path) { Content = content });
        }

        private Task<T> SendRequest<T>(string path, string postDataString, HttpMethod requestMethod, Dictionary<string, string> httpHeaders)
        {
            var request = new HttpRequestMessage(requestMethod, path);
            if (requestMethod == HttpMethod.Post)
            {
                request.Content = new StringContent(postDataString, Encoding.ASCII, "application/x-www-form-urlencoded");
            }

            foreach (var header in httpHeaders)
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            return SendRequest<T>(request);
        }

        /// <summary>
        /// Ответ с ошибкой: для ответов ЕРИБ (EmptyResponse) статус с кодом code, для остальных
        /// типов значение по умолчанию.
        /// </summary>
        private static TResponse CreateErrorResponse<TResponse>(int code)
        {
            if (!typeof(EmptyResponse).IsAssignableFrom(typeof(TResponse)))
            {
                return default(TResponse);
            }

            var response = Activator.CreateInstance<TResponse>();
            ((EmptyResponse)(object)response).SetStatus(new Status { Code = code });
            return response;
        }

        private static TResponse ContentTextToResponse<TResponse>(Stream stream)
        {
            using (var reader = new StreamReader(stream, CP1251Encoding.CP1251))
            {
                return TextToResponse<TResponse>(reader.ReadToEnd());
            }
        }

        private static TResponse ContentBytesToResponse<TResponse>(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                var bytes = memory.ToArray();
                if (typeof(TResponse) == typeof(byte[]))
                {
                    return (TResponse)(object)bytes;
                }
                return TextToResponse<TResponse>(CP1251Encoding.CP1251.GetString(bytes));
            }
        }

        /// <summary>
        /// Строка возвращается как есть, остальные типы разбираются из XML; пустой ответ дает
        /// ответ с ошибкой.
        /// </summary>
        private static TResponse TextToResponse<TResponse>(string text)
        {
            if (typeof(TResponse) == typeof(string))
            {
                return (TResponse)(object)text;
            }

            if (string.IsNullOrWhiteSpace(text))
            {
                return CreateErrorResponse<TResponse>(HttpRequestStatusCodes.HttpStatusInvalid);
            }

            return XmlUtility.XmlStr2Obj<TResponse>(text);
        }

        /// <summary>
        /// Отменяет запросы, начатые до вызова; следующие запросы идут с новым токеном.
        /// </summary>
        public void Cancel()
        {
            var source = Interlocked.Exchange(ref _cancellationTokenSource, new CancellationTokenSource());
            source.Cancel();
            source.Dispose();
        }

        public void Dispose()
        {
            _httpClient.Dispose();
            _cancellationTokenSource.Dispose();
        }
    }

    /// <summary>
    /// Коды HTTP-ответа, с которыми работает EribRequest.
    /// </summary>
    public static class HttpRequestStatusCodes
    {
        public const System.Net.HttpStatusCode OK = System.Net.HttpStatusCode.OK;

        /// <summary>
        /// Код статуса ответа, собранного вместо недоступного или пустого ответа сервера: для него
        /// StatusMessageService показывает, что нет соединения с Интернет или ответа от сервера.
        /// </summary>
        public const int HttpStatusInvalid = -4;
    }
}
