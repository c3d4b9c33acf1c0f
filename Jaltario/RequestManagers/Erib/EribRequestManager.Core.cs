using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Core;
using Jaltario.Requests.Erib;
using Jaltario.Stands.Erib;

namespace Jaltario.RequestManagers.Erib
{
    /// <summary>
    /// Общая часть менеджера запросов ЕРИБ: текущий стенд и сборка полей формы.
    /// </summary>
    public partial class EribRequestManager : IEribRequestManager
    {
        private readonly IEribStandsFactory _eribStandsFactory;

        public EribRequestManager(IEribStandsFactory eribStandsFactory)
        {
            _eribStandsFactory = eribStandsFactory;
        }

        /// <summary>
        /// Берется заново при каждом обращении, так как стенд меняется при входе в демо-режим.
        /// </summary>
        private IEribStand _currentStand => _eribStandsFactory.GetCurrentStand();

        public string Host
        {
            get
            {
                Uri uri;
                return Uri.TryCreate(_currentStand.CsaUrl, UriKind.Absolute, out uri) ? uri.Host : string.Empty;
            }
        }

        /// <summary>
        /// Отправляет форму по пути текущего стенда (относительный путь достраивается стендом).
        /// </summary>
        private Task<T> Send<T>(string path, Dictionary<string, string> postData = null)
        {
            return _currentStand.SendRequest<T>(path, postData);
        }

        private Task<T> SendFile<T>(string path, Dictionary<string, string> postData, string filePropertyName, byte[] fileData)
        {
            return fileData == null
                ? Send<T>(path, postData)
                : _currentStand.SendRequest<T>(path, postData, filePropertyName, fileData);
        }

        /// <summary>
        /// Запросы к CSA идут до аутентификации, поэтому адрес строится от CsaUrl стенда.
        /// </summary>
        private Task<T> SendCsa<T>(string path, Dictionary<string, string> postData)
        {
            return Send<T>($"{_currentStand.CsaUrl}{path}", postData);
        }

        /// <summary>
        /// Поля формы из пар "ключ, значение"; поля с null значением не отправляются.
        /// </summary>
        private static Dictionary<string, string> Fields(params object[] keysAndValues)
        {
            var fields = new Dictionary<string, string>();
            for (var i = 0; i + 1 < keysAndValues.Length; i += 2)
            {
                var value = keysAndValues[i + 1];
                if (value == null)
                {
                    continue;
                }
                fields[(string)keysAndValues[i]] = value is bool ? value.ToString().ToLowerInvariant() : WireName(value);
            }
            return fields;
        }

        /// <summary>
        /// Значение поля для сервера. Перечисления пишутся своим именем на сервере (первый
        /// объявленный член с этим значением, см. EnumHolder.GetName), так как у многих есть
        /// псевдонимы и ToString может вернуть любой из них.
        /// </summary>
        private static string WireName(object value)
        {
            if (!(value is Enum))
            {
                return value.ToString();
            }
            return (string)typeof(EnumHolder<>).MakeGenericType(value.GetType())
                .GetMethod(nameof(EnumHolder<int>.GetName))
                .Invoke(null, new[] { value });
        }

        /// <summary>
        /// Добавляет к полям формы поля, введенные пользователем на шаге платежа.
        /// </summary>
        private static Dictionary<string, string> Merge(Dictionary<string, string> fields, Dictionary<string, string> userFields)
        {
            if (userFields != null)
            {
                foreach (var field in userFields.Where(f => f.Value != null))
                {
                    fields[field.Key] = field.Value;
                }
            }
            return fields;
        }

        /// <summary>
        /// Холодная задача: запрос уходит только после Start(), так вызывающий успевает
        /// почистить состояние до отправки.
        /// </summary>
        private static Task ColdRequest(Func<Task> request)
        {
            return new Task(() => request().GetAwaiter().GetResult());
        }
    }
}
