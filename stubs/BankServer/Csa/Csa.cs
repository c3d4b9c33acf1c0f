// Stands in for the bank's sign-in service CSA (https://online.bank.example:4477/CSAMAPI/...),
// a plain stand-in: the data file's login, or one chosen at self-registration (SelfRegistration.cs),
// registers a device (mGUID), a device's (devID) new registration replacing its earlier one; the
// SMS code is random and printed on this console, standing in for the SMS gateway; the PIN set
// at registration is checked at each later login, which hands out a one-time token for the node's
// postCSALogin.do.
using BankServer.Erib;
using Jaltario.Common.Models;
using Jaltario.Core;

namespace BankServer.Csa
{
    /// <summary>A device registered (or registering) with its mGUID.</summary>
    public sealed class Registration
    {
        public string MGuid;
        public string Login;
        public string DeviceId;
        public string SmsCode;
        public int AttemptsRemain = 3;
        public bool Confirmed;
        public string Pin;
    }

    /// <summary>A token login.do or createPIN handed out, good for one postCSALogin.do.</summary>
    public sealed class LoginToken
    {
        public string Token;
        public Registration Registration;
        public bool AfterRegistration;
    }

    /// <summary>The sign-in service's state: devices by mGUID, unused tokens, logins chosen at self-registration.</summary>
    public sealed class CsaState
    {
        public readonly HashSet<string> Logins = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, Registration> Registrations = new Dictionary<string, Registration>();
        public readonly Dictionary<string, LoginToken> Tokens = new Dictionary<string, LoginToken>();
    }

    public static class Csa
    {
        /// <summary>The node the sign-in sends the app to (the app joins it with :4477/mobile9).</summary>
        public const string NodeHost = "node1.online.bank.example";

        public static void Map(WebApplication app, Bank bank)
        {
            var registrations = bank.State<CsaState>().Registrations;
            var tokens = bank.State<CsaState>().Tokens;
            var random = new Random();

            Erib.Erib.MapAt(app, bank, "/CSAMAPI/registerApp.do", false, call =>
            {
                switch (call.Operation)
                {
                    case "register":
                        if (!string.Equals(call["login"], bank.Customer.Login, StringComparison.OrdinalIgnoreCase) && !bank.State<CsaState>().Logins.Contains(call["login"] ?? string.Empty))
                        {
                            return Erib.Erib.Failed<RegisterAppResponse>("Неверный логин. Проверьте введенные данные.");
                        }
                        // A device's new registration replaces its earlier one, whose mGUID and PIN no longer sign in.
                        foreach (var earlier in registrations.Values.Where(r => r.DeviceId == call["devID"]).ToList())
                        {
                            registrations.Remove(earlier.MGuid);
                        }
                        var registration = new Registration
                        {
                            MGuid = Guid.NewGuid().ToString("N"),
                            Login = call["login"],
                            DeviceId = call["devID"],
                            SmsCode = random.Next(10000, 100000).ToString(),
                        };
                        registrations[registration.MGuid] = registration;
                        Console.WriteLine($"SMS to {bank.Customer.Phone}: код регистрации приложения {registration.SmsCode}");
                        return new RegisterAppResponse
                        {
                            ConfirmRegistrationStage = new ConfirmRegistrationStage { MGuid = registration.MGuid },
                            ConfirmInfo = SmsConfirmInfo(registration),
                        };
                    case "confirm":
                        if (!registrations.TryGetValue(call["mGUID"] ?? string.Empty, out registration) || registration.AttemptsRemain == 0)
                        {
                            return Erib.Erib.Failed<RegisterAppConfirmResponse>("Регистрация не найдена. Начните регистрацию заново.");
                        }
                        if (call["smsPassword"] != registration.SmsCode)
                        {
                            registration.AttemptsRemain--;
                            var refused = Erib.Erib.Failed<RegisterAppConfirmResponse>("Неверный SMS-пароль. Попробуйте еще раз.");
                            refused.ConfirmInfo = SmsConfirmInfo(registration);
                            return refused;
                        }
                        registration.Confirmed = true;
                        return new RegisterAppConfirmResponse { LoginCompleted = false };
                    case "createPIN":
                        if (!registrations.TryGetValue(call["mGUID"] ?? string.Empty, out registration) || !registration.Confirmed)
                        {
                            return Erib.Erib.Failed<CreatePinResponseCsaMapi>("Регистрация не подтверждена.");
                        }
                        if (string.IsNullOrEmpty(call["password"]))
                        {
                            return Erib.Erib.Failed<CreatePinResponseCsaMapi>("Задайте пароль для входа.");
                        }
                        registration.Pin = call["password"];
                        return new CreatePinResponseCsaMapi { LoginCompleted = false, LoginData = Issue(tokens, registration, true) };
                    case "unregister":
                        registrations.Remove(call["mGUID"] ?? string.Empty);
                        return Erib.Erib.Ok();
                }
                return Erib.Erib.Failed<EmptyResponse>("Операция недоступна.");
            });

            Erib.Erib.MapAt(app, bank, "/CSAMAPI/login.do", false, call =>
            {
                if (!registrations.TryGetValue(call["mGUID"] ?? string.Empty, out var registration) || registration.Pin == null)
                {
                    return Erib.Erib.Failed<LoginGuidResponse>("Приложение не зарегистрировано. Пройдите регистрацию заново.");
                }
                if (call["password"] != registration.Pin)
                {
                    return Erib.Erib.Failed<LoginGuidResponse>("Неверный пароль для входа. Попробуйте еще раз.");
                }
                return new LoginGuidResponse { LoginCompleted = false, LoginData = Issue(tokens, registration, false) };
            });
        }

        private static ConfirmInfo SmsConfirmInfo(Registration registration)
        {
            return new ConfirmInfo
            {
                Type = new EnumHolder<ConfType>(ConfType.smsp),
                Smsp = new Smsp { LifeTime = 300, AttemptsRemain = registration.AttemptsRemain },
            };
        }

        private static LoginData Issue(Dictionary<string, LoginToken> tokens, Registration registration, bool afterRegistration)
        {
            var token = new LoginToken { Token = Guid.NewGuid().ToString("N"), Registration = registration, AfterRegistration = afterRegistration };
            tokens[token.Token] = token;
            return new LoginData { Host = NodeHost, Token = token.Token };
        }
    }
}
