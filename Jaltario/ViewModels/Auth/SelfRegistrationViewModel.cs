using Jaltario.Utils;

namespace Jaltario.ViewModels.Auth
{
    /// <summary>
    /// Экран самостоятельной регистрации. Шаги регистрации (карта, капча, SMS, логин и пароль)
    /// ведет сама страница SelfRegistrationPage; экран открывается до входа в приложение.
    /// </summary>
    [PreLoginMarker(true)]
    public class SelfRegistrationViewModel : ViewModelBase
    {
        protected override void OnActivate()
        {
            base.OnActivate();
            AnalyticsManager.SendEvent("SelfRegistration Show");
        }
    }
}
