/*
 * Backs the customer profile screen. The name is read live from the profile manager's Person, and
 * the avatar is fetched each time the screen is activated. Each click method either navigates to
 * another screen or logs out. Person and FullName store nothing, so OnActivate raises their
 * notifications by hand to make the view read them again. Mail is gated by the user
 * configuration's permission.
 */
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Common.Utils;
using Jaltario.ViewModels.Mail;
using Jaltario.ViewModels.Payments.AutoPayment;
using Jaltario.ViewModels.Payments.Template;

namespace Jaltario.ViewModels.Profile
{
    /// <summary>
    /// Профиль клиента: имя и аватар, переходы к письмам, уведомлениям, шаблонам, автоплатежам,
    /// настройкам и информации о приложении, выход из приложения.
    /// </summary>
    public class ProfileViewModel : LoadingViewModelBase
    {
        private readonly IProfileManager _profileManager;
        private readonly IUserConfigurations _userConfigurations;
        private readonly IAuthService _authService;
        /// <summary>
        /// Starts as the default contact avatar and stays that way until OnActivate gets a
        /// non-empty path.
        /// </summary>
        private string _avatarUrl = ImageUrlHelper.DefaultContactAvatarPath;

        public ProfileViewModel(IProfileManager profileManager, IUserConfigurations userConfigurations, IAuthService authService)
        {
            _profileManager = profileManager;
            _userConfigurations = userConfigurations;
            _authService = authService;
        }

        public PersonType Person
        {
            get { return _profileManager.Person; }
        }

        /// <summary>
        /// Фамилия, имя и отчество через пробел, пустые части пропускаются
        /// </summary>
        public string FullName
        {
            get
            {
                var person = Person;
                if (person == null)
                    return string.Empty;

                // Null parts join as empty strings, which leaves doubled or edge spaces for the
                // replace and trim to remove. Parts A, null and C give "A  C", then "A C". Parts
                // A, B and null give "A B ", then "A B". With three parts at most two spaces sit
                // together, so one replace is enough.
                return string.Join(" ", new[] { person.SurName, person.FirstName, person.PatrName })
                    .Replace("  ", " ")
                    .Trim();
            }
        }

        public string AvatarUrl
        {
            get { return _avatarUrl; }
            set
            {
                if (string.Equals(_avatarUrl, value))
                    return;
                _avatarUrl = value;
                NotifyOfPropertyChange(() => AvatarUrl);
            }
        }

        /// <summary>
        /// Письма в банк доступны, если это разрешено пользователю
        /// </summary>
        public bool IsMailEnabled
        {
            get { return (bool)_userConfigurations.MailPermission; }
        }

        protected override async void OnActivate()
        {
            base.OnActivate();
            // Person and FullName come from the profile manager and may have changed while the
            // screen was away.
            NotifyOfPropertyChange(() => Person);
            NotifyOfPropertyChange(() => FullName);

            var avatar = await AddTask(_profileManager.GetAvatarPathAsync());
            // A cancelled load or an empty path leaves the current avatar in place, which is the
            // default on first show.
            if (!avatar.IsCanceled && !string.IsNullOrEmpty(avatar.Result))
            {
                AvatarUrl = avatar.Result;
            }
        }

        public void MailClick()
        {
            // Re-checks the permission, so the mail screen is never opened while mail is not
            // allowed, whatever the view shows.
            if (!IsMailEnabled)
                return;
            NavigationService.NavigateToViewModel<MailViewModel>();
        }

        public void PushListClick()
        {
            NavigationService.NavigateToViewModel<PushListViewModel>();
        }

        public void TemplatesClick()
        {
            NavigationService.NavigateToViewModel<TemplatesListViewModel>();
        }

        public void AutoPaymentsClick()
        {
            NavigationService.NavigateToViewModel<AutoPaymentsViewModel>();
        }

        public void SettingsClick()
        {
            NavigationService.NavigateToSettings();
        }

        public void AboutClick()
        {
            NavigationService.NavigateToViewModel<AboutViewModel>();
        }

        public void LogoutClick()
        {
            // The analytics event goes out before the logout call.
            AnalyticsManager.SendEvent("Profile Logout Click");
            _authService.Logout();
        }
    }
}
