/*
 * Loads the metals that can be opened and lists them. Tapping one sends an analytics event and
 * passes that ImaProduct to the navigation call for ImaOfficeChoiceViewModel. The string Parameter
 * is used only as the event's From value.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Ima;

namespace Jaltario.ViewModels.Payments.Ima
{
    /// <summary>
    /// Выбор металла для открытия обезличенного металлического счета
    /// </summary>
    public class SelectImaTypeViewModel : PopupLoadingViewModel
    {
        private readonly IImaManager _imaManager;
        private List<ImaProduct> _imaTypes;

        public SelectImaTypeViewModel(IImaManager imaManager)
        {
            _imaManager = imaManager;
        }

        /// <summary>
        /// Параметр аналитики: откуда открыт экран
        /// </summary>
        public string Parameter { get; set; }

        public List<ImaProduct> ImaTypes
        {
            get { return _imaTypes; }
            private set
            {
                if (Equals(_imaTypes, value))
                    return;
                _imaTypes = value;
                NotifyOfPropertyChange(() => ImaTypes);
            }
        }

        /// <summary>
        /// With Caliburn.Micro, OnInitialize runs only on the first activation, so coming back to
        /// this screen keeps the loaded list without fetching it again.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            AddTask(LoadTypes);
        }

        private async Task LoadTypes(CancellationToken token)
        {
            // A cancelled load returns before anything changes, so ImaTypes stays null and the
            // screen does not go back.
            var types = await _imaManager.GetImaOpeningTypesAsync();
            if (token.IsCancellationRequested)
                return;

            // Nothing can be opened without the list, so the screen goes back.
            if (types == null || types.Count == 0)
            {
                NavigationService.SafeGoBack(this);
                return;
            }

            ImaTypes = types;
        }

        public void ImaTypeClick(ImaProduct imaType)
        {
            // A null tap is ignored before the demo-mode check and before analytics.
            if (imaType == null)
                return;

            DemoService.CheckDemoMode();
            // Null strings become empty ones, so both analytics parameters always carry a value.
            AnalyticsManager.WithParam("From", Parameter ?? string.Empty).WithParam("Metal", imaType.Name ?? string.Empty).SendEvent("IMA Open Type Click");
            NavigationService.NavigateToViewModel<ImaOfficeChoiceViewModel>(imaType);
        }
    }
}
