/*
 * Drives a monthly spending analysis screen once the remote finance service is connected.
 * Initialization does one of two things: it builds a list of months and loads the category list,
 * or it first asks the service for its status. If the service reports not connected, it sends one
 * connect request and feeds the reply back into the same handler. The pivot's selected index
 * decides which month loads its categories and how the app bar looks. Cash and transfer display
 * filters live in static AlfMonth fields shared by all months; they are read from user settings on
 * initialization and written back on deactivation, and a change flag on the alf manager makes the
 * next activation rerun the whole initialization.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Caliburn.Micro;
using Jaltario.Alf;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Pages.Alf;
using Jaltario.Personalization;
using Jaltario.RequestManagers.Erib;
using Jaltario.Strings;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Navigation;
using DateTime = System.DateTime;
using IStatusMessageService = Jaltario.Common.Interfaces.IStatusMessageService;

namespace Jaltario.ViewModels.Alf
{
    public class AlfViewModel : ViewModelBase
    {

        private readonly IAlfManager _alfManager;
        private readonly IUserSettings _userSettingsManager;
        private readonly IBankServicesManager _bankServicesManager;
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IUserConfigurations _userConfigurations;
        /// <summary>
        /// Receives analytics dimension values when the screen is viewed and when a category is
        /// tapped.
        /// </summary>
        private readonly IClusterManager _clusterManager;

        /// <summary>
        /// Resolved in OnInitialize and invoked by the create-target button.
        /// </summary>
        private IBankService _targetOpening;

        private bool _showTansfer;
        private bool _showCash;
        private Visibility _helpVisibility1;
        private Visibility _helpVisibility2;
        private Visibility _helpVisibility3;
        private Visibility _appBarButtonCreateTargetVisibility;
        private Visibility _appBarFilterButtonsVisibility;
        private Visibility _appBarVisibility;
        private ObservableCollection<AlfMonth> _months;
        private int _monthSelectedIndex;
        private List<AlfCategory> _categoriesList;
        private Visibility _myCategoriesVisibility;

        public bool ShowTransfer
        {
            get { return _showTansfer; }
            set
            {
                if (_showTansfer == value) return;
                _showTansfer = value;
                NotifyOfPropertyChange(() => ShowTransfer);

            }
        }

        public bool ShowCash
        {
            get { return _showCash; }
            set
            {
                if (_showCash == value) return;
                _showCash = value;
                NotifyOfPropertyChange(() => ShowCash);

            }
        }

        public Visibility HelpVisibility1
        {
            get { return _helpVisibility1; }
            set
            {
                if (_helpVisibility1 == value) return;
                _helpVisibility1 = value;
                NotifyOfPropertyChange(() => HelpVisibility1);
            }
        }

        public Visibility HelpVisibility2
        {
            get { return _helpVisibility2; }
            set
            {
                if (_helpVisibility2 == value) return;
                _helpVisibility2 = value;
                NotifyOfPropertyChange(() => HelpVisibility2);
            }
        }

        public Visibility HelpVisibility3
        {
            get { return _helpVisibility3; }
            set
            {
                if (_helpVisibility3 == value) return;
                _helpVisibility3 = value;
                NotifyOfPropertyChange(() => HelpVisibility3);
            }
        }

        public Visibility AppBarButtonCreateTargetVisibility
        {
            get
            {
                // The user configuration's permission wins over the stored value, so without it
                // the button stays collapsed. Because the setter compares only the stored field, a
                // change in permission alone raises no notification.
                if (!(bool)_userConfigurations.TargetsPermission)
                    return Visibility.Collapsed;

                return _appBarButtonCreateTargetVisibility;
            }
            set
            {
                if (_appBarButtonCreateTargetVisibility == value) return;
                _appBarButtonCreateTargetVisibility = value;
                NotifyOfPropertyChange(() => AppBarButtonCreateTargetVisibility);
            }
        }

        public Visibility AppBarFilterButtonsVisibility
        {
            get { return _appBarFilterButtonsVisibility; }
            set
            {
                if (_appBarFilterButtonsVisibility == value) return;
                _appBarFilterButtonsVisibility = value;
                NotifyOfPropertyChange(() => AppBarFilterButtonsVisibility);
            }
        }

        public Visibility AppBarVisibility
        {
            get { return _appBarVisibility; }
            set
            {
                if (_appBarVisibility == value) return;
                _appBarVisibility = value;
                NotifyOfPropertyChange(() => AppBarVisibility);
            }
        }

        public ObservableCollection<AlfMonth> Months
        {
            get { return _months; }
            set
            {
                if (Equals(_months, value)) return;
                _months = value;
                NotifyOfPropertyChange(() => Months);
            }
        }


        /// <summary>
        /// Index into Months that the pivot binds to. Its default of 0 is the current month.
        /// </summary>
        public int MonthSelectedIndex
        {
            get { return _monthSelectedIndex; }
            set
            {
                if (_monthSelectedIndex == value) return;
                _monthSelectedIndex = value;
                NotifyOfPropertyChange(() => MonthSelectedIndex);
            }
        }


        public List<AlfCategory> CategoriesList
        {
            get { return _categoriesList; }
            set
            {
                if (Equals(_categoriesList, value)) return;
                _categoriesList = value;
                NotifyOfPropertyChange(() => CategoriesList);
            }
        }


        public Visibility MyCategoriesVisibility
        {
            get { return _myCategoriesVisibility; }
            set
            {
                if (_myCategoriesVisibility == value) return;
                _myCategoriesVisibility = value;
                NotifyOfPropertyChange(() => MyCategoriesVisibility);
            }
        }

        public AlfViewModel(IAlfManager alfManager, IUserSettings userSettingsManager, IBankServicesManager bankServicesManager,
                            IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService, IUserConfigurations userConfigurations,
                            IClusterManager clusterManager)
        {
            _alfManager = alfManager;
            _userSettingsManager = userSettingsManager;
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
            _userConfigurations = userConfigurations;
            _clusterManager = clusterManager;
            _bankServicesManager = bankServicesManager;
        }

        /// <summary>
        /// First collapses every help panel and the app bar. If the stored settings say the service
        /// is connected, it builds the months and the app bar. If the status has not been checked
        /// yet, it starts an asynchronous check. Otherwise it only shows the second help panel.
        /// </summary>
        protected override void OnInitialize()
        {
            _targetOpening = _bankServicesManager.GetServiceByType(BankServiceType.TargetOpening);

            HelpVisibility1 = Visibility.Collapsed;
            HelpVisibility2 = Visibility.Collapsed;
            HelpVisibility3 = Visibility.Collapsed;

            AppBarVisibility = Visibility.Collapsed;

            if (_userSettingsManager.AlfConnected)
            {
                HelpVisibility1 = Visibility.Visible;
                InitMonth();
                InitAppBar();
            }
            else if (!_alfManager.IsCheckConnect)
            {
                // CheckConnect is async void and is not awaited, so the filter and analytics lines
                // below run before any reply arrives.
                HelpVisibility2 = Visibility.Visible;
                CheckConnect();
            }
            else
            {
                // The status was already checked and did not end as connected, so no request is
                // sent again.
                HelpVisibility2 = Visibility.Visible;
            }

            ShowCash = _userSettingsManager.AlfShowCash;//show settings
            ShowTransfer = _userSettingsManager.AlfShowTransfer;
            // These flags are static and shared by every AlfMonth instance. They are set here
            // after InitMonth has already started its loads.
            AlfMonth.IsCashEnabled = ShowCash;
            AlfMonth.IsTransferEnabled = ShowTransfer;

            // Sends a viewed value of 1 each time initialization runs, including reruns triggered
            // from OnActivate.
            _clusterManager.SetDimension(DimensionType.ALFIsViewed, 1);

        }



        /// <summary>
        /// Rebuilds the screen only when the manager's IsChanged flag is set. The flag is cleared
        /// first, so a later activation without a new change does nothing.
        /// </summary>
        protected override void OnActivate()
        {
            if (!_alfManager.IsChanged) return;
            _alfManager.IsChanged = false;

            OnInitialize();
        }

        /// <summary>
        /// Copies the shared static filter flags back into user settings, so the next OnInitialize
        /// restores the same choices.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            _userSettingsManager.AlfShowCash = AlfMonth.IsCashEnabled;
            _userSettingsManager.AlfShowTransfer = AlfMonth.IsTransferEnabled;
        }

        /// <summary>
        /// A future month has no data to load, so only the app bar is rebuilt. For any other month,
        /// the selection mark is cleared on all months so that exactly one carries it, and then
        /// that month requests its categories.
        /// </summary>
        public void PivotOnSelectionChanged()
        {
            if (Months[MonthSelectedIndex].FlagIsFuture)
            {
                HelpVisibility3 = Visibility.Collapsed;
                InitAppBar();
            }
            else
            {
                foreach (var month in Months)
                {
                    month.FlagIsCurrentSelectedItem = false;
                }
                Months[MonthSelectedIndex].FlagIsCurrentSelectedItem = true;
                Months[MonthSelectedIndex].AlfFinancesOperationCategories();
            }
        }

        /// <summary>
        /// Opens the target creation service tagged with the analytics parameter "alf".
        /// </summary>
        public async void AppBarButtonCreateTargetClick()
        {
            _targetOpening.WithAnalitycsParam("alf").Invoke();
        }

        /// <summary>
        /// Builds 13 months. Index 0 is the current month, from its first day to now. Index 1 is
        /// next month, a future placeholder with no dates. Indexes 2 to 12 are the previous eleven
        /// months, from oldest to newest. Names are lower-case month names in the ru-RU culture.
        /// </summary>
        private void InitMonth()
        {
            DateTime now = DateTime.Now;
            // Clears the static card filter that all months share.
            AlfMonth.cardFilter = null;
            var culture = new System.Globalization.CultureInfo("ru-RU");
            Months = new ObservableCollection<AlfMonth>
			{
				new AlfMonth(this, _eribRequestManager, _statusMessageService)
				     {
				         // Start moves back to the first of the month while keeping the current
				         // time of day: on the 17th, AddDays(-16) gives the 1st.
				         Name = DateTime.Now.ToString("MMMM", culture).ToLower(),
				         Start = DateTime.Now.AddDays(-now.Day + 1),
				         End = DateTime.Now,
				         FlagIsNow = true
				     },
				new AlfMonth(this, _eribRequestManager, _statusMessageService)
				     {
				         Name = DateTime.Now.AddMonths(1).ToString("MMMM", culture).ToLower(),
				         FlagIsFuture = true,
				         FlagDontShowList = true
				     }
			};

            for (int i = 11; i > 0; i--)
            {
                Months.Add(new AlfMonth(this, _eribRequestManager, _statusMessageService)
                {
                    Name = (DateTime.Now.AddMonths(-i)).ToString("MMMM", culture).ToLower(),
                    Start = DateTime.Now.AddMonths(-i)
                });

                // Moves Start to the first of its month and sets End to that month's last day. For
                // a Start of 20 March, AddDays(-19) gives 1 March and End becomes 31 March; both
                // keep the current time of day.
                Months[Months.Count - 1].Start = Months[Months.Count - 1].Start.AddDays(-Months[Months.Count - 1].Start.Day + 1);
                Months[Months.Count - 1].End = Months[Months.Count - 1].Start.AddMonths(1).AddDays(-1);
            }

            MyCategoriesVisibility = Visibility.Collapsed;
            // The category list request is async void and not awaited, so CategoriesList stays
            // null until its reply arrives.
            GetAlfFinancesCategoryList();

            // An index left from an earlier run picks the month to reload in the new list, and -1
            // falls back to the first month.
            var month = MonthSelectedIndex > -1 ? Months[MonthSelectedIndex] : Months.First();

            month.DataIsLoaded = false;

            // Existing lists are swapped for empty ones while null lists stay null. The change
            // notification then lets bound views clear before the fresh request.
            if (month.CategoriesListAll != null)
            {
                month.CategoriesListAll = new ObservableCollection<AlfSegment>();
            }

            if (month.CategoriesListWithout != null)
            {
                month.CategoriesListWithout = new ObservableCollection<AlfSegment>();
            }

            month.NotifyOfPropertyChange("CategoriesList");

            month.AlfFinancesOperationCategories();
        }

        /// <summary>
        /// Callers cannot await this method. The reply is handled in AlfFinancesStatusCallback.
        /// </summary>
        private async void CheckConnect()
        {
            var result2 = await _eribRequestManager.AlfFinancesStatus();
            AlfFinancesStatusCallback(result2);
        }

        /// <summary>
        /// Handles both status replies and connect replies, and acts only on status code 0. The
        /// status text is trimmed and lower-cased, so " NotConnected " matches. A "connected" reply
        /// marks the service connected and builds the months. A "notconnected" reply on the first
        /// check sends one connect request and passes its reply back here. Because IsCheckConnect
        /// is set before that request, a second "notconnected" ends the chain instead of looping.
        /// </summary>
        private async void AlfFinancesStatusCallback(AlfFinancesStatusResponse obj)
        {
            if (obj.Status.Code == 0)
            {
                if (obj.AlfServiceStatus.Status.Trim().ToLower() == "connected")
                {
                    _alfManager.IsCheckConnect = true;
                    _userSettingsManager.AlfConnected = true;

                    HelpVisibility1 = Visibility.Visible;
                    HelpVisibility2 = Visibility.Collapsed;

                    InitMonth();
                    InitAppBar();
                }
                else if (obj.AlfServiceStatus.Status.Trim().ToLower() == "notconnected" && !_alfManager.IsCheckConnect)
                {
                    _alfManager.IsCheckConnect = true;
                    _userSettingsManager.AlfConnected = false;

                    var result2 = await _eribRequestManager.AlfFinancesConnect();
                    AlfFinancesStatusCallback(result2);
                }
            }
        }

        /// <summary>
        /// Clears CategoriesList and then asks for income and withdrawal categories together. The
        /// My categories section is shown only for status 0 with a non-empty list; otherwise the
        /// list stays null and the section keeps whatever visibility it had, which is collapsed
        /// after InitMonth.
        /// </summary>
        public async void GetAlfFinancesCategoryList()
        {
            CategoriesList = null;
            var result = await _eribRequestManager.AlfFinancesCategoryList(AlfIncomeType.IncomeAndWithdrawal);
            if (result.Status.Code == 0)
            {
                if (!result.Categories.IsEmpty())
                {
                    CategoriesList = result.Categories.ToList();
                    MyCategoriesVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Stores the tapped segment on the selected month and passes that month as the navigation
        /// parameter, so the operations page can read the segment from it.
        /// </summary>
        public void CategoryOnClick(AlfSegment segment)
        {
            _clusterManager.SetDimension(DimensionType.ALFCategoryIsSelected, 1);
            Months[MonthSelectedIndex].SelectedSegment = segment;
            NavigationService.NavigateToViewModel<AlfOperationsViewModel>(Months[MonthSelectedIndex]);
        }

        /// <summary>
        /// Returns without navigating while the category list has not loaded.
        /// </summary>
        public void GoToUserCategories()
        {
            if (CategoriesList == null) return;

            var month = Months[MonthSelectedIndex];

            // Keeps the selected month's segments whose Id matches a category with CanEdit set,
            // sorted by name ignoring case.
            var myCategories = CategoriesList.Where(x => x.CanEdit).ToList();
            var list = new ObservableCollection<AlfSegment>(
                month.CategoriesListWithEmpty.Where(x => myCategories.Any(y => y.Id == x.Id)).OrderBy(x => x.Name.ToLowerInvariant()));

            NavigationService.NavigateToViewModel<UserCategoriesViewModel>(list);
        }

        public void GoToCreateCategory()
        {
            NavigationService.NavigateToViewModel<CreateCategoryViewModel>();
        }

        /// <summary>
        /// A future month shows only the create-target button. A month whose data is empty hides
        /// the whole app bar and returns early. Any other month shows only the filter buttons. In
        /// the first and last cases the bar itself is made visible.
        /// </summary>
        public void InitAppBar()
        {
            if (Months[MonthSelectedIndex].FlagIsFuture)
            {
                AppBarButtonCreateTargetVisibility = Visibility.Visible;
                AppBarFilterButtonsVisibility = Visibility.Collapsed;
            }
            else if (Months[MonthSelectedIndex].FlagDataIsEmpty)
            {
                AppBarButtonCreateTargetVisibility = Visibility.Collapsed;
                AppBarFilterButtonsVisibility = Visibility.Collapsed;

                AppBarVisibility = Visibility.Collapsed;
                return;
            }
            else
            {
                AppBarButtonCreateTargetVisibility = Visibility.Collapsed;
                AppBarFilterButtonsVisibility = Visibility.Visible;
            }

            AppBarVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Flips the transfer filter and copies it to the static flag shared by all months. Then
        /// every month rebuilds its list, not just the selected one.
        /// </summary>
        public void ChangeShowTransfer()
        {
            ShowTransfer = !ShowTransfer;
            AlfMonth.IsTransferEnabled = ShowTransfer;
            foreach (var item in Months)
            {
                item.UpdateCategoriesList();
            }
        }

        /// <summary>
        /// Works like ChangeShowTransfer, but for the cash filter.
        /// </summary>
        public void ChangeShowCash()
        {
            ShowCash = !ShowCash;
            AlfMonth.IsCashEnabled = ShowCash;
            foreach (var item in Months)
            {
                item.UpdateCategoriesList();
            }
        }


    }
}
