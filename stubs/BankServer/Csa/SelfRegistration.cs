// Stands in for the sign-in service's self-registration (CSA /CSAMAPI/selfRegistration.do): a card of
// the data file, a captcha picture (its code drawn into a PNG, and printed on this console), an SMS
// code printed on this console (the SMS gateway's stand-in), then a login and password of the
// customer's choice. Each card registers once; the new login then registers the app as the data
// file's login does (Csa.cs).
using System.IO.Compression;
using BankServer.Erib;
using Jaltario.Common.Models;
using Jaltario.Core;

namespace BankServer.Csa
{
    /// <summary>One self-registration by card: its captcha, SMS code and, once confirmed, the login chosen.</summary>
    public sealed class SelfRegistrationAttempt
    {
        public string Id;
        public string CardNumber;
        public string Captcha;
        public string SmsCode;
        public int AttemptsRemain = 3;
        public bool Confirmed;
    }

    /// <summary>The attempts by id, the one the captcha belongs to, and the cards already registered.</summary>
    public sealed class SelfRegistrationState
    {
        public readonly Dictionary<string, SelfRegistrationAttempt> Attempts = new Dictionary<string, SelfRegistrationAttempt>();
        public SelfRegistrationAttempt Current;
        public readonly HashSet<string> RegisteredCards = new HashSet<string>();
    }

    public static class SelfRegistration
    {
        public static void Map(WebApplication app, Bank bank)
        {
            var state = bank.State<SelfRegistrationState>();
            var random = new Random();

            Erib.Erib.MapAt(app, bank, "/CSAMAPI/selfRegistration.do", false, call =>
            {
                var card = new string((call["cardNumber"] ?? string.Empty).Where(char.IsDigit).ToArray());
                state.Attempts.TryGetValue(call["registrationId"] ?? string.Empty, out var attempt);
                switch (call.Operation)
                {
                    case "start":
                        if (!bank.OfKind(ProductKinds.Cards).Any(c => c.Number == card))
                        {
                            return Erib.Erib.Failed<SelfRegistrationResponse>("Карта не найдена. Проверьте номер карты.");
                        }
                        if (state.RegisteredCards.Contains(card))
                        {
                            return Erib.Erib.Failed<SelfRegistrationResponse>("По этой карте регистрация уже выполнена.");
                        }
                        state.Current = new SelfRegistrationAttempt { Id = Guid.NewGuid().ToString("N"), CardNumber = card };
                        return CaptchaStage(state.Current, random);
                    case "refreshCaptcha":
                        return state.Current == null
                            ? Erib.Erib.Failed<SelfRegistrationResponse>("Начните регистрацию заново.")
                            : CaptchaStage(state.Current, random);
                    case "checkCaptcha":
                        attempt = state.Current;
                        if (attempt == null || attempt.CardNumber != card)
                        {
                            return Erib.Erib.Failed<SelfRegistrationResponse>("Начните регистрацию заново.");
                        }
                        if (!string.Equals(call["captcha"], attempt.Captcha, StringComparison.OrdinalIgnoreCase))
                        {
                            return CaptchaStage(attempt, random);
                        }
                        state.Current = null;
                        state.Attempts[attempt.Id] = attempt;
                        attempt.SmsCode = random.Next(10000, 100000).ToString();
                        Console.WriteLine($"SMS to {bank.Customer.Phone}: код самостоятельной регистрации {attempt.SmsCode}");
                        return new SelfRegistrationResponse
                        {
                            ConfirmRegistrationStage = new ConfirmRegistrationStage { RegistrationId = attempt.Id },
                            ConfirmInfo = SmsConfirmInfo(attempt),
                        };
                    case "confirm":
                        if (attempt == null || attempt.AttemptsRemain == 0)
                        {
                            return Erib.Erib.Failed<SelfRegistrationResponse>("Регистрация не найдена. Начните регистрацию заново.");
                        }
                        if (call["smsPassword"] != attempt.SmsCode)
                        {
                            attempt.AttemptsRemain--;
                            var refused = Erib.Erib.Failed<SelfRegistrationResponse>("Неверный SMS-пароль. Попробуйте еще раз.");
                            refused.ConfirmInfo = attempt.AttemptsRemain > 0 ? SmsConfirmInfo(attempt) : null;
                            return refused;
                        }
                        attempt.Confirmed = true;
                        return new SelfRegistrationResponse { RegistrationId = attempt.Id };
                    case "finish":
                        if (attempt == null || !attempt.Confirmed || state.RegisteredCards.Contains(attempt.CardNumber))
                        {
                            return Erib.Erib.Failed<SelfRegistrationResponse>("Регистрация не подтверждена. Начните регистрацию заново.");
                        }
                        var login = call["login"] ?? string.Empty;
                        var logins = bank.State<CsaState>().Logins;
                        if (string.Equals(login, bank.Customer.Login, StringComparison.OrdinalIgnoreCase) || logins.Contains(login))
                        {
                            // The registration stays confirmed: the app sends its id again with another login.
                            var taken = Erib.Erib.Failed<SelfRegistrationResponse>("Этот логин уже занят. Придумайте другой.");
                            taken.RegistrationId = attempt.Id;
                            return taken;
                        }
                        if (login.Length == 0 || string.IsNullOrEmpty(call["password"]))
                        {
                            return Erib.Erib.Failed<SelfRegistrationResponse>("Задайте логин и пароль.");
                        }
                        logins.Add(login);
                        state.RegisteredCards.Add(attempt.CardNumber);
                        return new SelfRegistrationResponse { RegistrationId = attempt.Id };
                }
                return Erib.Erib.Failed<SelfRegistrationResponse>("Операция недоступна.");
            });
        }

        private static SelfRegistrationResponse CaptchaStage(SelfRegistrationAttempt attempt, Random random)
        {
            attempt.Captcha = random.Next(10000, 100000).ToString();
            Console.WriteLine($"Captcha for card {attempt.CardNumber}: {attempt.Captcha}");
            return new SelfRegistrationResponse
            {
                CaptchaRegistrationStage = new CaptchaRegistrationStage { Captcha = Convert.ToBase64String(Picture(attempt.Captcha)) },
            };
        }

        private static ConfirmInfo SmsConfirmInfo(SelfRegistrationAttempt attempt)
        {
            return new ConfirmInfo
            {
                Type = new EnumHolder<ConfType>(ConfType.smsp),
                Smsp = new Smsp { LifeTime = 300, AttemptsRemain = attempt.AttemptsRemain },
            };
        }

        // Digits 0-9 in a 3x5 font, one row of three bits per digit.
        private static readonly int[][] Font =
        {
            new[] { 7, 5, 5, 5, 7 }, new[] { 2, 6, 2, 2, 7 }, new[] { 7, 1, 7, 4, 7 }, new[] { 7, 1, 7, 1, 7 }, new[] { 5, 5, 7, 1, 1 },
            new[] { 7, 4, 7, 1, 7 }, new[] { 7, 4, 7, 5, 7 }, new[] { 7, 1, 1, 1, 1 }, new[] { 7, 5, 7, 5, 7 }, new[] { 7, 5, 7, 1, 7 },
        };

        /// <summary>The code drawn black on white, each font dot 4x4 pixels, as a greyscale PNG.</summary>
        private static byte[] Picture(string code)
        {
            const int scale = 4;
            int width = (code.Length * 4 + 1) * scale, height = 7 * scale;
            var rows = new MemoryStream();
            for (var y = 0; y < height; y++)
            {
                rows.WriteByte(0);
                for (var x = 0; x < width; x++)
                {
                    int cx = x / scale - 1, cy = y / scale - 1, digit = cx / 4, column = cx % 4;
                    var dot = cx >= 0 && cy >= 0 && cy < 5 && digit < code.Length && column < 3
                        && (Font[code[digit] - '0'][cy] >> (2 - column) & 1) == 1;
                    rows.WriteByte(dot ? (byte)0 : (byte)255);
                }
            }

            var data = new MemoryStream();
            using (var zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                rows.WriteTo(zlib);
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 0, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] body)
        {
            var typed = type.Select(c => (byte)c).Concat(body).ToArray();
            png.Write(BigEndian(body.Length));
            png.Write(typed);
            var crc = 0xFFFFFFFFu;
            foreach (var b in typed)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            png.Write(BigEndian((int)~crc));
        }

        private static byte[] BigEndian(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
    }
}
