/*
 * Shows the terms of the deposit opened for a goal. The terms text is fetched once on
 * initialization. Accepting confirms the saved goal on the server, refreshes the goals list and
 * replaces this screen with the goal's status screen. The parameter carries the deposit, whose
 * title is shown, and the saved Target, whose Id is confirmed and which is passed on to
 * TargetStatusViewModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Api.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.DepositOpening;

namespace Jaltario.ViewModels.Payments.Targets
{
    /// <summary>
    /// Параметр экрана условий вклада цели
    /// </summary>
    public class AccountTermsViewModelParameter
    {
        /// <summary>
        /// Not read by this screen.
        /// </summary>
        public TargetManipulationType ManipulationType { get; set; }

        /// <summary>
        /// Вклад, открываемый под цель
        /// </summary>
        public Deposit Deposit { get; set; }

        /// <summary>
        /// Сохраненная цель
        /// </summary>
        public Target Target { get; set; }
    }

    /// <summary>
    /// Условия вклада, открываемого под новую цель. Согласие подтверждает создание цели на
    /// сервере и открывает экран ее статуса.
    /// </summary>
    public class AccountTermsViewModel : PopupLoadingViewModel
    {
        private readonly ITargetsManager _targetsManager;

        private AccountTermsViewModelParameter _parameter;
        private string _terms;

        public AccountTermsViewModel(ITargetsManager targetsManager)
        {
            _targetsManager = targetsManager;
        }

        public AccountTermsViewModelParameter Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange(() => Parameter);
                // DepositTitle is read through Parameter.Deposit, so it needs its own notice here.
                NotifyOfPropertyChange(() => DepositTitle);
            }
        }

        public string DepositTitle
        {
            get { return Parameter?.Deposit?.Title; }
        }

        /// <summary>
        /// Текст условий (HTML)
        /// </summary>
        public string Terms
        {
            get { return _terms; }
            private set
            {
                if (string.Equals(_terms, value))
                    return;
                _terms = value;
                NotifyOfPropertyChange(() => Terms);
            }
        }

        /// <summary>
        /// Runs on first initialization only, so the terms are fetched once per screen instance.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            AddTask(LoadTerms);
        }

        private async Task LoadTerms(CancellationToken token)
        {
            var terms = await _targetsManager.TargetCreateDepositTermsAsync();
            if (token.IsCancellationRequested)
                return;

            // Without terms the goal cannot be confirmed, so the screen goes back.
            if (string.IsNullOrEmpty(terms))
            {
                NavigationService.SafeGoBack(this);
                return;
            }

            Terms = terms;
        }

        public void AcceptClick()
        {
            // Both guards are needed: Confirm reads Parameter.Target.Id with no further checks,
            // and terms that were never loaded cannot be accepted.
            if (Parameter?.Target == null || string.IsNullOrEmpty(Terms))
                return;

            AddTask(Confirm);
        }

        private async Task Confirm(CancellationToken token)
        {
            // Cancellation is checked only after the server call returns; a false result leaves
            // the user on the terms screen with no message from here.
            var confirmed = await _targetsManager.TargetCreateConfirmAsync(Parameter.Target.Id);
            if (token.IsCancellationRequested || !confirmed)
                return;

            // Awaited, so the goals list is refreshed before the success event is sent and before
            // the status screen opens.
            await _targetsManager.UpdateTargetsList();
            AnalyticsManager.SendEvent("Goals New Creation Success");
            NavigationService.NavigateToViewModelAndDeletePrevious<TargetStatusViewModel>(Parameter.Target);
        }

        public void CancelClick()
        {
            NavigationService.SafeGoBack(this);
        }
    }
}
