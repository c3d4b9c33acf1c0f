// Stand-ins for the pages that host the app's controls, whose XAML is not in the first commit: each holds its
// control, binds the control's properties to the view model (DataContext) as the page's {Binding} entries would and
// routes the control's events to the view model's handlers as cal:Message.Attach does. The bindings are made when the
// page is loaded (once per view model) and follow the view model's PropertyChanged.
using System;
using System.ComponentModel;
using Jaltario.Components.Controls;
using Jaltario.Pages.Partners.Controls;
using Jaltario.Pages.Payments.ServicesPayment.Controls;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Partners;
using Jaltario.ViewModels.Payments.DepositOpening;
using Jaltario.ViewModels.Payments.Crowdgifting;
using Jaltario.ViewModels.Payments.ServicesPayment;
using Jaltario.ViewModels.Promotion;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages
{
    /// <summary>
    /// A page holding one control, bound to its view model of type TViewModel when loaded.
    /// </summary>
    public abstract class ControlPage<TViewModel, TControl> : Page
        where TViewModel : class, INotifyPropertyChanged
        where TControl : FrameworkElement, new()
    {
        private TViewModel _bound;

        protected ControlPage()
        {
            Control = new TControl();
            Content = Control;
            Loaded += (sender, e) =>
            {
                var viewModel = DataContext as TViewModel;
                if (viewModel == null || viewModel == _bound)
                    return;
                _bound = viewModel;
                Apply(viewModel);
                viewModel.PropertyChanged += (s, args) => Apply(viewModel);
                Route(viewModel);
            };
        }

        public TControl Control { get; }

        /// <summary>
        /// The control's properties from the view model's.
        /// </summary>
        protected virtual void Apply(TViewModel viewModel)
        {
        }

        /// <summary>
        /// The control's events to the view model's handlers.
        /// </summary>
        protected abstract void Route(TViewModel viewModel);
    }

    /// <summary>
    /// Page of SelectPhoneViewModel: the address book from which a payment field's phone is picked.
    /// </summary>
    public sealed class SelectPhonePage : ControlPage<SelectPhoneViewModel, ContactsListControl>
    {
        protected override void Apply(SelectPhoneViewModel viewModel)
        {
            Control.ItemsSource = viewModel.ContactsList;
        }

        protected override void Route(SelectPhoneViewModel viewModel)
        {
            Control.ContactSelected += (sender, e) => viewModel.ContactSelected(e);
            Control.ContactAddToFavorite += (sender, e) => viewModel.ContactAddToFavorite(e);
            Control.ContactDeleteFromFavorite += (sender, e) => viewModel.ContactDeleteFromFavorite(e);
        }
    }
}

namespace Jaltario.Pages.Payments.Crowdgifting
{
    /// <summary>
    /// Page of CreateCrowdgiftingViewModel: the address book from which the money request's recipients are picked.
    /// </summary>
    public sealed class CreateCrowdgiftingPage : ControlPage<CreateCrowdgiftingViewModel, ContactsListControl>
    {
        protected override void Apply(CreateCrowdgiftingViewModel viewModel)
        {
            Control.SelectionMode = ListViewSelectionMode.Multiple;
            Control.AccessSetting = viewModel.IsContactsAccess;
            Control.Filter = viewModel.SearchText;
            Control.ItemsSource = viewModel.Contacts;
        }

        protected override void Route(CreateCrowdgiftingViewModel viewModel)
        {
            Control.ContactSelected += (sender, e) => viewModel.ContactSelected(e);
            Control.ContactAddToFavorite += (sender, e) => viewModel.ContactAddToFavorite(e);
            Control.ContactDeleteFromFavorite += (sender, e) => viewModel.ContactDeleteFromFavorite(e);
            Control.ItemsSourceUpdated += (sender, e) => viewModel.ItemsSourceUpdated(e);
        }
    }
}

namespace Jaltario.Pages.Payments.ServicesPayment
{
    /// <summary>
    /// Page of BarcodeReaderViewModel: the camera's code reader; a code read goes to the payment search.
    /// </summary>
    public sealed class BarcodeReaderPage : ControlPage<BarcodeReaderViewModel, BarcodeReader>
    {
        protected override void Route(BarcodeReaderViewModel viewModel)
        {
            Control.BarcodeCaptured += (sender, e) => viewModel.OnBarcodeCaptured(e);
        }
    }
}

namespace Jaltario.Pages.Promotion
{
    /// <summary>
    /// Page of PromotionBarcodeViewModel: the camera's code reader of a promotion.
    /// </summary>
    public sealed class PromotionBarcodePage : ControlPage<PromotionBarcodeViewModel, BarcodeReader>
    {
        protected override void Route(PromotionBarcodeViewModel viewModel)
        {
            Control.BarcodeCaptured += (sender, e) => viewModel.OnBarcodeCaptured(e);
        }
    }
}

namespace Jaltario.Pages.Partners
{
    /// <summary>
    /// Page of PartnersViewModel: the partners' offices by distance; a chosen office goes to the view model.
    /// </summary>
    public sealed class PartnersPage : ControlPage<PartnersViewModel, PartnersPushpinList>
    {
        protected override void Apply(PartnersViewModel viewModel)
        {
            Control.UserLocation = viewModel.UserPosition;
            Control.Pushpins = viewModel.Partners;
        }

        protected override void Route(PartnersViewModel viewModel)
        {
            Control.PushpinSelected += (sender, e) => viewModel.PushpinSelected(e);
        }
    }
}

namespace Jaltario.Pages.Payments.DepositOpening
{
    /// <summary>
    /// Page of DepositOpeningViewModel: the view of the deposit chosen in its pivot (SelectedItem, the first deposit
    /// when none is), bound to it.
    /// </summary>
    public sealed class DepositOpeningPage : CachedPage
    {
        private readonly ContentControl _pivotItem = new ContentControl();
        private DepositOpeningViewModel _bound;

        public DepositOpeningPage()
        {
            Content = _pivotItem;
            Loaded += (sender, e) =>
            {
                var opening = DataContext as DepositOpeningViewModel;
                if (opening == null || opening == _bound)
                    return;
                _bound = opening;
                SelectFirst(opening);
                ShowSelected(opening);
                opening.PropertyChanged += (s, args) =>
                {
                    if (args.PropertyName == nameof(DepositOpeningViewModel.SelectedItem))
                        ShowSelected(opening);
                    else if (args.PropertyName == nameof(DepositOpeningViewModel.DepositList))
                        SelectFirst(opening);
                };
            };
        }

        // A pivot shows its first item selected when none is.
        private static void SelectFirst(DepositOpeningViewModel opening)
        {
            if (opening.SelectedItem == null && opening.DepositList?.Count > 0)
                opening.SelectedItem = opening.DepositList[0];
        }

        private void ShowSelected(DepositOpeningViewModel opening)
        {
            var view = opening.SelectedItem == null ? null : new DepositView { DataContext = opening.SelectedItem };
            _pivotItem.Content = view;
            view?.RaiseLoaded();
        }
    }

    /// <summary>
    /// View of DepositViewModel: the opening sum (SumSelector) and the term (PeriodSelector), both ways.
    /// </summary>
    public sealed class DepositView : UserControl
    {
        private DepositViewModel _bound;

        public DepositView()
        {
            var panel = new StackPanel();
            panel.Children.Add(Sum);
            panel.Children.Add(Period);
            Content = panel;
            Loaded += (sender, e) => Bind(DataContext as DepositViewModel);
        }

        public SumSelector Sum { get; } = new SumSelector();

        public PeriodSelector Period { get; } = new PeriodSelector();

        private void Bind(DepositViewModel deposit)
        {
            if (deposit == null || deposit == _bound)
                return;
            _bound = deposit;

            // A change that a binding passes on is not passed back while it is being applied.
            var updating = false;

            void Apply()
            {
                if (updating)
                    return;
                updating = true;
                Sum.ListSums = deposit.StartSums;
                Sum.IsSumSliderEnable = deposit.IsSumSliderEnable;
                Sum.Sum = deposit.StartSum;
                Period.Periods = deposit.Periods;
                Period.IsSliderEnable = deposit.IsPeriodSliderEnabled;
                Period.IsPickerEnable = deposit.IsPeriodPickerEnabled;
                Period.SelectedPeriod = deposit.SelectedPeriod;
                updating = false;
            }

            Apply();
            deposit.PropertyChanged += (sender, e) => Apply();
            Sum.RegisterPropertyChangedCallback(SumSelector.SumProperty, (sender, property) =>
            {
                if (!updating)
                    deposit.StartSum = Sum.Sum;
            });
            Period.RegisterPropertyChangedCallback(PeriodSelector.SelectedPeriodProperty, (sender, property) =>
            {
                if (!updating)
                    deposit.SelectedPeriod = Period.SelectedPeriod;
            });
        }
    }
}
