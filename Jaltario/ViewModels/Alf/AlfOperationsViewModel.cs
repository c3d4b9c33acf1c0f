/*
 * Drives a page that lists one month's bank operations for one spending segment and lets the user
 * rename a selected operation, move it to another category, or split part of its amount into
 * another category. OnInitialize loads the list from the request manager, groups it by day with
 * separator rows and totals it. Tapping a row stores it in _lastSelected, and every app-bar action
 * then reads that field. PageState moves the page among Normal, EditState, TransferState,
 * DivideState and DivideTransferState, and each change also repaints the status bar. Successful
 * server edits set the shared manager's IsChanged flag, and the back-button handler steps the
 * states back toward Normal before letting navigation happen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.System;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Caliburn.Micro;
using Jaltario.Alf;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Components;
using Jaltario.Core.Extensions;
using Jaltario.Pages.Alf;
using Jaltario.RequestManagers.Erib;
using Jaltario.Utils;

namespace Jaltario.ViewModels.Alf
{
    [DemoMarker(false)]
    public class AlfOperationsViewModel : PopupLoadingViewModel, IHandle<BackPressedMessage>
    {
        #region Init
        /// <summary>
        /// Category names moved to the end of the transfer and split pickers. They are matched to
        /// AlfCategory.Name by exact, case-sensitive string equality after localization, so a name
        /// that differs in case or spacing stays where it was.
        /// </summary>
        private readonly List<string> _baseCategories = new List<string>
        {
            LocalizeStrings.Get("Здоровье и красота"),
            LocalizeStrings.Get("Отдых и развлечения"),
            LocalizeStrings.Get("Транспорт"),
            LocalizeStrings.Get("Путешествия"),
            LocalizeStrings.Get("Коммунальные платежи, связь, интернет"),
            LocalizeStrings.Get("Супермаркеты"),
            LocalizeStrings.Get("Выдача наличных"),
            LocalizeStrings.Get("Рестораны и кафе"),
            LocalizeStrings.Get("Все для дома"),
            LocalizeStrings.Get("Одежда и аксессуары"),
            LocalizeStrings.Get("Образование"),
            LocalizeStrings.Get("Прочие расходы"),
            LocalizeStrings.Get("Искусство"),
            LocalizeStrings.Get("Комиссия"),
            LocalizeStrings.Get("Перевод во вне"),
            LocalizeStrings.Get("Перевод между своими картами"),
            LocalizeStrings.Get("Перевод на вклад"),
            LocalizeStrings.Get("Перевод с карты"),
            LocalizeStrings.Get("Погашение кредитов"),
            LocalizeStrings.Get("Автомобиль"),
            LocalizeStrings.Get("Выдача наличных"),
            LocalizeStrings.Get("Снято наличных")
        };

        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IAlfManager _alfManager;
        /// <summary>
        /// The operation the user last tapped. It is null until a tap and is cleared after a
        /// successful transfer or split; the app-bar handlers check it or read it.
        /// </summary>
        private AlfOperation _lastSelected;
        /// <summary>
        /// Set just before navigating to category creation so that Handle ignores back presses;
        /// OnActivate clears it when the page is shown again.
        /// </summary>
        private bool _goToNextPage;
        /// <summary>
        /// True once the split has a target category. Together with a slider value above zero, it
        /// enables the apply-split button.
        /// </summary>
        private bool _flagFirstField;
        /// <summary>
        /// The amount left on the original operation during a split. AppBarButtonDivideClick
        /// creates it, so the slider and text handlers that write its Amount rely on that having
        /// run first.
        /// </summary>
        private Money _divideOperationAmount;

        private bool _appBarIsVisible;
        /// <summary>
        /// Each bound property below raises a change notification only when the new value differs
        /// from the stored one.
        /// </summary>
        public bool AppBarIsVisible
        {
            get { return _appBarIsVisible; }
            set
            {
                if (_appBarIsVisible == value) return;
                _appBarIsVisible = value;
                NotifyOfPropertyChange("AppBarIsVisible");
            }
        }

        private bool _editStateIsActive;
        /// <summary>
        /// EditStateIsActive, DivideStateIsActive and NormalStateIsActive pick which app-bar button
        /// set is shown. InitializeAppBar, InitEditAppBar and InitDivideAppBar switch them as a
        /// group.
        /// </summary>
        public bool EditStateIsActive
        {
            get { return _editStateIsActive; }
            set
            {
                if (_editStateIsActive == value) return;
                _editStateIsActive = value;
                NotifyOfPropertyChange("EditStateIsActive");
            }
        }

        private bool _divideStateIsActive;
        public bool DivideStateIsActive
        {
            get { return _divideStateIsActive; }
            set
            {
                if (_divideStateIsActive == value) return;
                _divideStateIsActive = value;
                NotifyOfPropertyChange("DivideStateIsActive");
            }
        }

        private bool _normalStateIsActive;
        public bool NormalStateIsActive
        {
            get { return _normalStateIsActive; }
            set
            {
                if (_normalStateIsActive == value) return;
                _normalStateIsActive = value;
                NotifyOfPropertyChange("NormalStateIsActive");
            }
        }

        private AlfOperationPageState _pageState;
        /// <summary>
        /// The setter also calls SetStatusBarColors, so every state change, including entering or
        /// leaving TransferState, repaints the status bar.
        /// </summary>
        public AlfOperationPageState PageState
        {
            get
            {
                return _pageState;
            }
            set
            {
                if (_pageState == value) return;
                _pageState = value;
                NotifyOfPropertyChange("PageState");
                SetStatusBarColors();
            }
        }

        private AlfCategory _divideCategorySelected;
        public AlfCategory DivideCategorySelected
        {
            get { return _divideCategorySelected; }
            set
            {
                if (Equals(_divideCategorySelected, value)) return;
                _divideCategorySelected = value;
                NotifyOfPropertyChange("DivideCategorySelected");
            }
        }

        private AlfMonth _parameter;
        /// <summary>
        /// The month passed to this page. The setter also notifies SelectedMonth and
        /// SelectedCategory, because both are read from it.
        /// </summary>
        public AlfMonth Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value)) return;
                _parameter = value;
                NotifyOfPropertyChange("SelectedMonth");
                NotifyOfPropertyChange("SelectedCategory");
                NotifyOfPropertyChange("Parameter");
            }
        }

        public AlfMonth SelectedMonth
        {
            get { return Parameter; }
        }

        /// <summary>
        /// Read from Parameter.SelectedSegment, so Parameter must be set before LoadOperations or
        /// any transfer runs.
        /// </summary>
        public AlfSegment SelectedCategory
        {
            get { return Parameter.SelectedSegment; }
        }

        private List<AlfOperation> _operationsBase;
        /// <summary>
        /// The dated operations, newest first. It is the source for regrouping after a transfer and
        /// is handed to category creation.
        /// </summary>
        public List<AlfOperation> OperationsBase
        {
            get { return _operationsBase; }
            set
            {
                if (Equals(_operationsBase, value)) return;
                _operationsBase = value;
                NotifyOfPropertyChange("OperationsBase");
            }
        }

        private ObservableCollection<object> _operations;
        /// <summary>
        /// The flat list the view shows. It mixes AlfCategorySeparator day headers with
        /// AlfOperation rows, so its element type is object.
        /// </summary>
        public ObservableCollection<object> Operations
        {
            get { return _operations; }
            set
            {
                if (Equals(_operations, value)) return;
                _operations = value;
                NotifyOfPropertyChange("Operations");
            }
        }

        private List<AlfCategory> _categories;
        /// <summary>
        /// The categories shown in whichever picker is open, either for a transfer or for choosing
        /// a split target.
        /// </summary>
        public List<AlfCategory> Categories
        {
            get { return _categories; }
            set
            {
                if (Equals(_categories, value)) return;
                _categories = value;
                NotifyOfPropertyChange("Categories");
            }
        }

        private string _sum;
        public string Sum
        {
            get { return _sum; }
            set
            {
                if (string.Equals(_sum, value, StringComparison.Ordinal)) return;
                _sum = value;
                NotifyOfPropertyChange("Sum");
            }
        }

        private string _editNameText;
        public string EditNameText
        {
            get { return _editNameText; }
            set
            {
                if (string.Equals(_editNameText, value, StringComparison.Ordinal)) return;
                _editNameText = value;
                NotifyOfPropertyChange("EditNameText");
            }
        }

        private bool _editNameIsFocus;
        public bool EditNameIsFocus
        {
            get { return _editNameIsFocus; }
            set
            {
                if (_editNameIsFocus == value) return;
                _editNameIsFocus = value;
                NotifyOfPropertyChange("EditNameIsFocus");
            }
        }

        private string _divideAmountText;
        /// <summary>
        /// The amount moved to the new category, as text. It is kept in step with DivideSliderValue
        /// by the two divide handlers.
        /// </summary>
        public string DivideAmountText
        {
            get { return _divideAmountText; }
            set
            {
                if (string.Equals(_divideAmountText, value, StringComparison.Ordinal)) return;
                _divideAmountText = value;
                NotifyOfPropertyChange("DivideAmountText");
            }
        }

        private double _divideSliderValue;
        /// <summary>
        /// The split amount on the slider, ranging from 0 to the operation's absolute national
        /// amount.
        /// </summary>
        public double DivideSliderValue
        {
            get { return _divideSliderValue; }
            set
            {
                if (_divideSliderValue == value) return;
                _divideSliderValue = value;
                NotifyOfPropertyChange("DivideSliderValue");
            }
        }

        private double _divideSliderMinimum;
        public double DivideSliderMinimum
        {
            get { return _divideSliderMinimum; }
            set
            {
                if (_divideSliderMinimum == value) return;
                _divideSliderMinimum = value;
                NotifyOfPropertyChange("DivideSliderMinimum");
            }
        }

        private double _divideSliderMaximum;
        public double DivideSliderMaximum
        {
            get { return _divideSliderMaximum; }
            set
            {
                if (_divideSliderMaximum == value) return;
                _divideSliderMaximum = value;
                NotifyOfPropertyChange("DivideSliderMaximum");
            }
        }

        private string _divideOperationAmountText;
        /// <summary>
        /// The amount left on the original operation during a split. DivideOperationAmountOldText
        /// keeps the operation's full Sum text next to it.
        /// </summary>
        public string DivideOperationAmountText
        {
            get { return _divideOperationAmountText; }
            set
            {
                if (string.Equals(_divideOperationAmountText, value, StringComparison.Ordinal)) return;
                _divideOperationAmountText = value;
                NotifyOfPropertyChange("DivideOperationAmountText");
            }
        }

        private string _divideOperationAmountOldText;
        public string DivideOperationAmountOldText
        {
            get { return _divideOperationAmountOldText; }
            set
            {
                if (string.Equals(_divideOperationAmountOldText, value, StringComparison.Ordinal)) return;
                _divideOperationAmountOldText = value;
                NotifyOfPropertyChange("DivideOperationAmountOldText");
            }
        }

        private string _divideOperationNameText;
        public string DivideOperationNameText
        {
            get { return _divideOperationNameText; }
            set
            {
                if (string.Equals(_divideOperationNameText, value, StringComparison.Ordinal)) return;
                _divideOperationNameText = value;
                NotifyOfPropertyChange("DivideOperationNameText");
            }
        }

        private string _divideOperationIconBackBackground;
        public string DivideOperationIconBackBackground
        {
            get { return _divideOperationIconBackBackground; }
            set
            {
                if (string.Equals(_divideOperationIconBackBackground, value, StringComparison.Ordinal)) return;
                _divideOperationIconBackBackground = value;
                NotifyOfPropertyChange("DivideOperationIconBackBackground");
            }
        }

        private string _divideOperationIconSource;
        public string DivideOperationIconSource
        {
            get { return _divideOperationIconSource; }
            set
            {
                if (string.Equals(_divideOperationIconSource, value, StringComparison.Ordinal)) return;
                _divideOperationIconSource = value;
                NotifyOfPropertyChange("DivideOperationIconSource");
            }
        }

        /// <summary>
        /// True while a delayed transfer is pending. TransferCancelTap and a finished transfer
        /// clear it, so a waiting Transfer call then sends nothing.
        /// </summary>
        private bool flagTransfer;
        /// <summary>
        /// Incremented by each Transfer call, and only the latest call proceeds after its delay.
        /// For example, two picks within 1.5 seconds get versions 1 and 2, and only call 2 sends a
        /// request.
        /// </summary>
        private int _transferVersion;

        private bool _applyDivideButtonIsEnabled;
        public bool ApplyDivideButtonIsEnabled
        {
            get { return _applyDivideButtonIsEnabled; }
            set
            {
                if (_applyDivideButtonIsEnabled == value) return;
                _applyDivideButtonIsEnabled = value;
                NotifyOfPropertyChange("ApplyDivideButtonIsEnabled");
            }
        }

        /// <summary>
        /// Subscribing to the aggregator routes BackPressedMessage to Handle. The page starts with
        /// the normal app-bar button set.
        /// </summary>
        public AlfOperationsViewModel(IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService,
            IEventAggregator eventAggregator, IAlfManager alfManager)
        {
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
            _alfManager = alfManager;

            eventAggregator.Subscribe(this);

            NormalStateIsActive = true;
        }

        /// <summary>
        /// The app bar stays hidden until a row is tapped. LoadOperations is async void, so
        /// initialization returns before the data arrives.
        /// </summary>
        protected override void OnInitialize()
        {
            AppBarIsVisible = false;
            LoadOperations();
        }
        #endregion

        /// <summary>
        /// Clearing _goToNextPage here lets Handle process back presses again after returning from
        /// category creation.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            _goToNextPage = false;
        }

        #region Statusbar
        /// <summary>
        /// TransferState uses a half-height background with white foreground; every other state
        /// restores the base colors plus a full background.
        /// </summary>
        public override void SetStatusBarColors()
        {
            if (PageState != AlfOperationPageState.TransferState)
            {
                base.SetStatusBarColors();
                SystemComponentsManager.SetFullStatusBarBackgroundColor();
            }
            else
            {
                SystemComponentsManager.SetHalfStatusBarBackgroundColor();
                SystemComponentsManager.SetStatusBarForegroundColor(Colors.White.ToString());
            }
        }
        #endregion

        #region Utils
        /// <summary>
        /// Casts the bound view to the operations page; the result is null for any other view type,
        /// and the divide handlers call methods on it directly.
        /// </summary>
        private AlfOperationsPage GetPage()
        {
            var operationsPage = GetView() as AlfOperationsPage;
            return operationsPage;
        }
        #endregion

        #region Select
        public void OperationOnClick(object selectedItem)
        {
            // Taps are ignored while the current selection shows a pending transfer
            // (TransferVisible), so the transfer keeps working on the same row.
            if (_lastSelected == null ||
                (_lastSelected != null && !_lastSelected.TransferVisible))
            {
                if (_lastSelected != null)
                {
                    // Clears the previous row's highlight before a new row is highlighted, so only
                    // one row looks selected.
                    _lastSelected.Color = Colors.Transparent.ToString();
                }

                if (selectedItem is AlfOperation)
                {
                    AppBarIsVisible = true;
                    _lastSelected = selectedItem as AlfOperation;

                    // In the selected operation's categories, a name that equals the "выдача
                    // наличных" label after lowercasing is relabelled with the "Снято наличных"
                    // text.
                    foreach (AlfCategory c in _lastSelected.AvailableCategories)
                    {
                        if (c.Name.ToLower() == LocalizeStrings.Get("выдача наличных"))
                        { c.Name = LocalizeStrings.Get("Снято наличных"); }
                    }
                    _lastSelected.Color = "#e6e6e6";
                }
                else
                {
                    // A tap on a day separator or any other non-operation item clears the
                    // selection and hides the app bar.
                    AppBarIsVisible = false;
                    _lastSelected = null;
                }
            }

        }
        #endregion

        #region Operations
        /// <summary>
        /// Получение и отображение операций
        /// </summary>
        public async void LoadOperations()
        {
            {
                // Requests the selected month's date range for the segment's category id, with all
                // three cash and other-account flags on.
                var request = new AlfFinancesOperationsListRequest
                {
                    from = SelectedMonth.Start,
                    to = SelectedMonth.End,
                    categoryId = SelectedCategory.Id,
                    showCash = true,
                    showCashPayments = true,
                    showOtherAccounts = true
                };

                var response = await _eribRequestManager.AlfFinancesOperationsList(request);
                // The status is shown whatever its code, but the list is rebuilt only on code 0
                // with a non-null operation list.
                _statusMessageService.SetDataToShow(response.Status);
                if (response.Status.Code == 0 && response.Operations!=null)
                {
                    //Фильтр от null, такие операции приходят без даты
                    var activeOperations =
                        response.Operations.Where(x => x.Date != null).ToList();

                    // The total is the absolute value of the summed national amounts. For example,
                    // -150.5 and -49.5 give 200.
                    var amount = Math.Abs(activeOperations.Sum(x => x.NationalAmount.Amount));
                    Sum = string.Format("всего: {0}",
                        new Money {Amount = amount, Currency = CurrenciesDictionary.RUB});
                    OperationsBase =
                        activeOperations.ToList().OrderByDescending(x => x.Date.Value).ToList();

                    // The amount is cut to two decimals before comparing: 1234.567 becomes
                    // (int)123456.7 = 123456, then 1234.56. If it exceeds the segment's AmountNew,
                    // the shared manager is flagged as changed.
                    if ((int) (amount*100d)/100d > SelectedCategory.AmountNew)
                    {
                        _alfManager.IsChanged = true;
                    }

                    Operations = new ObservableCollection<object>();

                    // The date starts at MinValue, so the first operation always gets a separator.
                    // Because the list is sorted newest first, each change of day starts a group:
                    // dates 5, 5, 3 give separator, op, op, separator, op.
                    DateTime date = DateTime.MinValue.Date;
                    foreach (var o in OperationsBase)
                    {
                        // Repeated replacing collapses any run of spaces: "a    b" becomes "a  b"
                        // and then "a b".
                        o.Comment = o.Comment.Trim();
                        while (o.Comment.Contains("  ")) o.Comment = o.Comment.Replace("  ", " ");

                        o.CardNumber = o.CardNumber.Trim();

                        // The shown sum drops the minus sign. When the card currency differs from
                        // the national one, the card amount is added in parentheses.
                        o.Sum = o.NationalAmount.ToString().Replace("-", "");

                        if (o.CardAmount.Currency != null)
                        {
                            if (o.CardAmount.Currency?.Code != o.NationalAmount.Currency.Code)
                            {
                                o.Sum = string.Format("{0} ({1})", o.Sum,
                                    o.CardAmount.ToString().Replace("-", ""));
                            }
                        }

                        if (o.Date.Value.Date != date)
                        {
                            date = o.Date.Value.Date;

                            Operations.Add(new AlfCategorySeparator(date, SelectedCategory.Color));
                            Operations.Add(o);
                        }
                        else
                        {
                            Operations.Add(o);
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Кнопка редактировать
        /// </summary>
        public void AppBarButtonEditClick()
        {
            // With nothing selected, the page falls back to the normal state instead of editing.
            if (_lastSelected == null)
            {
                AppBarIsVisible = false;
                PageState = AlfOperationPageState.Normal;
                return;
            }

            // Switches to edit mode and swaps in the edit buttons. The field is prefilled with the
            // current comment and focus is requested.
            PageState = AlfOperationPageState.EditState;
            InitEditAppBar();
            EditNameText = _lastSelected.Comment;
            EditNameIsFocus = true;
        }

        #region Октопус

        /// <summary>
        /// Действия при нажатии кнопки "ок" на виртуальной клавиатуре
        /// </summary>
        /// <param name="e">Параметр события KeyUp</param>
        public void EditNameKeyUp(KeyRoutedEventArgs e)
        {
            // Enter submits the rename; marking the key handled stops it from going further.
            if (e.Key == VirtualKey.Enter)
            {
                EditNameIsFocus = true;
                e.Handled = true;
                Rename(EditNameText);
            }
        }

        /// <summary>
        /// Кнопка "ок" в меню редактирования операции
        /// </summary>
        public async void AppBarButtonOkEditClick()
        {
            // Rename is async void, so this returns before the server answers.
            EditNameIsFocus = true;
            Rename(EditNameText);
        }

        /// <summary>
        /// Переименование операции
        /// </summary>
        /// <param name="newName">Новое имя</param>
        private async void Rename(string newName)
        {
            // The name is trimmed first, so a name of only spaces counts as empty and shows a
            // prompt without sending any request.
            newName = newName?.Trim();

            if (string.IsNullOrEmpty(newName))
            {
                _statusMessageService.SetDataToShow(LocalizeStrings.Get("Заполните название."));
            }
            else
            {
                // The helper takes the name by ref and returns error text. On an error, whatever
                // text the helper left in newName is written back into the field.
                string errorText = Helpers.CheckUnavailableSymbols(ref newName, LocalizeStrings.Get("Название"));

                if (!string.IsNullOrEmpty(errorText))
                {
                    EditNameText = newName;
                    _statusMessageService.SetDataToShow(errorText);
                }
                else
                {
                    // The request goes through AddTask, whose result exposes IsCanceled. A
                    // cancelled request returns without showing a status or leaving edit mode.
                    var response = await
                        AddTask(_eribRequestManager.AlfFinancesOperationsEdit(
                                _lastSelected.Id,
                                newName,
                                _lastSelected.CategoryId));

                    if (response.IsCanceled)
                        return;

                    var resp = response.Result;

                    _statusMessageService.SetDataToShow(resp.Status);
                    // On success the page returns to normal and the local comment is updated, so
                    // the row shows the new name without a reload.
                    if (resp.Status.Code == 0)
                    {
                        PageState = AlfOperationPageState.Normal;
                        InitializeAppBar();
                        _lastSelected.Comment = EditNameText;
                    }
                }
            }
        }

        /// <summary>
        /// Очистка поля ввода названия операции (edit state)
        /// </summary>
        public void BtnClearInputOnTap()
        {
            // Refocusing after clearing lets the user type a new name at once.
            EditNameText = "";
            EditNameIsFocus = true;
        }
        #endregion

        #region Transfer
        /// <summary>
        /// Does nothing but hide the app bar when no row is selected.
        /// </summary>
        public void AppBarButtonTransferClick()
        {
            if (_lastSelected == null)
            {
                AppBarIsVisible = false;
                return;
            }

            // The current segment is left out, since moving an operation to its own category
            // changes nothing.
            List<AlfCategory> categories =
                _lastSelected.AvailableCategories.Where(x => x.Id != SelectedCategory.Id).ToList();

            List<AlfCategory> baseCategories =
                categories.Where(x => _baseCategories.Any(y => y == x.Name)).ToList();

            // Moves the base categories to the end and keeps each group's relative order. For
            // example, [Супермаркеты, Mine, Транспорт] becomes [Mine, Супермаркеты, Транспорт].
            foreach (AlfCategory c in baseCategories)
            {
                categories.Remove(c);
            }

            categories.AddRange(baseCategories);

            Categories = categories;

            // The app bar is hidden while the picker is open.
            AppBarIsVisible = false;
            PageState = AlfOperationPageState.TransferState;
        }

        /// <summary>
        /// Serves two pickers. In TransferState a pick starts a delayed transfer; in
        /// DivideTransferState it sets the split target and returns to the split form.
        /// </summary>
        public void CategoryOnClick(AlfCategory category)
        {
            if (_lastSelected == null)
            {
                AppBarIsVisible = false;
                PageState = AlfOperationPageState.Normal;
                return;
            }

            if (PageState != AlfOperationPageState.DivideTransferState)
            {
                PageState = AlfOperationPageState.Normal;
                // The row shows the chosen name in guillemets, or nothing if the name is empty.
                // TransferVisible locks row selection until the transfer finishes or is cancelled.
                _lastSelected.TransferCategory = string.IsNullOrEmpty(category?.Name) ? string.Empty : string.Format("«{0}»", category?.Name);
                _lastSelected.TransferVisible = true;
                flagTransfer = true;
                Transfer(category);
            }
            else
            {
                AppBarIsVisible = true;
                DivideCategorySelected = category;

                // The button's Tag carries the category id, which ButtonConfirmDivideClick later
                // sends as the target; Content shows the category.
                GetPage().GetDivideCategoryButton().Tag = category.Id;
                GetPage().GetDivideCategoryButton().Content = category;

                // Marks the target as chosen, then re-runs the text handler on the amount box so
                // the amount is clamped and synced before the apply button is re-evaluated.
                _flagFirstField = true;
                DivideAmountTextChanged(GetPage().GetDivideAmountTextBox());
                OpenCloseAppBar();

                PageState = AlfOperationPageState.DivideState;
            }
        }

        private async void Transfer(AlfCategory category)
        {
            // Waits 1.5 seconds so the user can cancel. The request is sent only if the transfer
            // is still pending and no newer Transfer call has started.
            var version = ++_transferVersion;
            await Task.Delay(1500);

            if (flagTransfer && version == _transferVersion)
            {
                if (_lastSelected != null)
                {
                    var response = await
                        _eribRequestManager.AlfFinancesOperationsEdit(
                            _lastSelected.Id,
                            _lastSelected.Comment,
                            category.Id);

                    // The selection is read again after the await, and the cleanup and callback
                    // work on whatever _lastSelected holds at that point.
                    if (_lastSelected != null)
                    {
                        _lastSelected.TransferVisible = false;
                        _lastSelected.TransferCategory = "";
                        flagTransfer = false;
                        TransferCallBack(response);
                    }
                }
            }
        }

        /// <summary>
        /// On success, removes the moved operation, recomputes the total, and regroups the rest by
        /// day the same way LoadOperations does. Row Sum texts are kept as they were.
        /// </summary>
        private void TransferCallBack(EmptyResponse obj)
        {
            _statusMessageService.SetDataToShow(obj.Status);
            if (obj.Status.Code == 0)
            {
                OperationsBase.Remove(_lastSelected);
                var amount = Math.Abs(OperationsBase.Sum(x => x.NationalAmount.Amount));
                var money = new Money {Amount = amount, Currency = CurrenciesDictionary.RUB};
                Sum = LocalizeStrings.Get("всего") + ": " + money;

                // Rows are collected in a plain list, then handed to the view as one new
                // collection.
                List<object> op = new List<object>();
                DateTime date = DateTime.MinValue.Date;
                foreach (var o in OperationsBase)
                {
                    o.Comment = o.Comment.Trim();
                    while (o.Comment.Contains("  ")) o.Comment = o.Comment.Replace("  ", " ");

                    o.CardNumber = o.CardNumber.Trim();

                    Operations.Clear();

                    if (o.Date.Value.Date != date)
                    {
                        date = o.Date.Value.Date;

                        op.Add(new AlfCategorySeparator(date, SelectedCategory.Color));
                        op.Add(o);
                    }
                    else
                    {
                        op.Add(o);
                    }
                    
                }

                Operations = new ObservableCollection<object>(op);
                // Clears the selection and flags the shared manager, because the segment's
                // contents changed.
                _lastSelected = null;
                _alfManager.IsChanged = true;
            }
        }

        public void TransferCancelTap()
        {
            // Clearing the flag makes the waiting Transfer call skip its request. This needs a
            // current selection, because it writes to _lastSelected.
            flagTransfer = false;
            _lastSelected.TransferVisible = false;
            _lastSelected.TransferCategory = "";
            AppBarIsVisible = true;
        }
        #endregion

        #region Divide

        /// <summary>
        /// Кнопка "Разделить" в appbar
        /// </summary>
        public void AppBarButtonDivideClick()
        {
            // With nothing selected, the page returns to normal instead of opening the split form.
            if (_lastSelected == null)
            {
                AppBarIsVisible = false;
                PageState = AlfOperationPageState.Normal;
                return;
            }

            InitDivideAppBar();

            DivideOperationNameText = _lastSelected.Comment;
            DivideOperationAmountText = _lastSelected.Sum;
            DivideOperationAmountOldText = _lastSelected.Sum;

            // Copies the operation's signed national amount, in rubles. The slider handler later
            // overwrites Amount with the remaining part.
            _divideOperationAmount = new Money()
            {
                Amount = _lastSelected.NationalAmount.Amount,
                Currency = CurrenciesDictionary.RUB
            };

            // The icon background comes from the inner id of the operation's category name, and
            // the icon comes from the name itself.
            int id = Helpers.AlfCategoryGetInnerId(_lastSelected.CategoryName);
            DivideOperationIconBackBackground = Helpers.AlfCategoryColors(id);
            DivideOperationIconSource = Helpers.AlfCategoryIcons(_lastSelected.CategoryName);

            // Resets the form: no target, amount "0", and a slider from 0 to the absolute amount.
            // An operation of -250 gives a maximum of 250.
            DivideCategorySelected = null;
            _flagFirstField = false;
            DivideAmountText = "0";
            GetPage().GetDivideCategoryButton().Tag = new object();
            DivideSliderMinimum = 0;
            DivideSliderMaximum = Math.Abs(_lastSelected.NationalAmount.Amount);
            DivideSliderValue = 0;

            if (_lastSelected.AvailableCategories != null && _lastSelected.AvailableCategories.Count > 0)
            {
                // Gives each available category an InnerId from its name; a name whose id comes
                // back as 0 gets 1000001.
                foreach (AlfCategory c in _lastSelected.AvailableCategories)
                {
                    int cid = Helpers.AlfCategoryGetInnerId(c.Name);
                    if (cid == 0) cid = 1000001;
                    c.InnerId = cid;
                }

                // Preselects the first available category as the split target and sets
                // _flagFirstField, so the apply button can turn on once the amount is above zero.
                GetPage().GetDivideCategoryButton().Content = _lastSelected.AvailableCategories[0];
                GetPage().GetDivideCategoryButton().Tag = _lastSelected.AvailableCategories[0].Id;

                _flagFirstField = true;
            }

            PageState = AlfOperationPageState.DivideState;
        }

        /// <summary>
        /// Выбор плитки "Выбрать категорию" 
        /// </summary>
        public void SelectDivideCategory()
        {
            // Copies AvailableCategories so the reordering leaves the operation's own list
            // untouched. Unlike the transfer picker, the current segment is not excluded.
            var categories = new List<AlfCategory>(_lastSelected.AvailableCategories);
            var baseCategories = categories.Where(x => _baseCategories.Any(y => y == x.Name)).ToList();

            foreach (AlfCategory c in baseCategories)
            {
                categories.Remove(c);
            }

            categories.AddRange(baseCategories);

            Categories = categories;

            AppBarIsVisible = false;
            PageState = AlfOperationPageState.DivideTransferState;
        }

        public void DivideAmountGotFocus()
        {
            // These two handlers track whether the amount box has focus; leaving it empty resets
            // the text to "0".
            _divideIsFocus = true;
        }

        public void DivideAmountLostFocus()
        {
            _divideIsFocus = false;
            if (string.IsNullOrEmpty(DivideAmountText))
                DivideAmountText = "0";
        }

        private bool _divideIsFocus;

        /// <summary>
        /// Parses the box text into the slider value and clamps it at the maximum. When the text
        /// already equals the formatted slider value, the caret moves to the end.
        /// </summary>
        public void DivideAmountTextChanged(object sender)
        {
            var textBox = sender as TextBox;
            if (textBox == null) return;

            var cur = DivideSliderValue.ToDisplayString("{0:0.##}");

            if (textBox.Text.Equals(cur))
                textBox.SelectionStart = textBox.Text.Length;

            double val = textBox.Text.ParseDisplay();
            if (val > DivideSliderMaximum)
            {
                // Clamping example: with a maximum of 250 and 300 typed, the box shows "250", the
                // value becomes 250 and the remaining amount is set to 0.
                val = DivideSliderMaximum;

                textBox.Text = DivideSliderMaximum.ToDisplayString("{0:0.##}");
                textBox.SelectionStart = textBox.Text.Length;

                _divideOperationAmount.Amount = 0;
                DivideOperationAmountText = _divideOperationAmount.ToString();
            }

            DivideSliderValue = val;
        }

        /// <summary>
        /// Returns early when the text already matches the slider, so an update that started in the
        /// text box does not rewrite the text.
        /// </summary>
        public void DivideSliderOnValueChanged()
        {
            var cur = DivideSliderValue.ToDisplayString("{0:0.##}");

            if (DivideAmountText.Equals(cur))
                return;

            OpenCloseAppBar();

            DivideAmountText = cur;
            // The remaining part is the maximum minus the slider value. For example, a maximum of
            // 250 and a slider at 100 give text "100" and 150 remaining.
            _divideOperationAmount.Amount = DivideSliderMaximum - DivideSliderValue;
            DivideOperationAmountText = _divideOperationAmount.ToString();
        }

        /// <summary>
        /// Подтверждение разделения
        /// </summary>
        public async void ButtonConfirmDivideClick()
        {
            // Sends a single split part: the target category id from the button's Tag, the typed
            // amount made negative ("100" becomes -100) and the operation's comment as its title.
            // The original operation's id and category are sent with it.
            var divideOperations = new List<AlfSimpleOperation>();
            divideOperations.Add(
                new AlfSimpleOperation
                {
                    CategoryId = (string)GetPage().GetDivideCategoryButton().Tag,
                    Sum = -Math.Abs(double.Parse(DivideAmountText)),
                    Title = _lastSelected.Comment
                });

            var response = await
                _eribRequestManager.AlfFinancesOperationsEdit(
                    _lastSelected.Id,
                    _lastSelected.Comment,
                    _lastSelected.CategoryId,
                    divideOperations);

            var resp = response;
            _statusMessageService.SetDataToShow(resp.Status);
            // On success, clears the list and total, resets the app bar and state, drops the
            // selection, flags the manager and reloads from the server.
            if (resp.Status.Code == 0)
            {
                Operations = new ObservableCollection<object>();
                Sum = "";
                InitializeAppBar();
                PageState = AlfOperationPageState.Normal;

                _lastSelected = null;
                _alfManager.IsChanged = true;
                LoadOperations();
            }
        }
        #endregion

        #endregion

        #region Other

        /// <summary>
        /// Restores the normal button set and shows the app bar.
        /// </summary>
        private void InitializeAppBar()
        {
            AppBarIsVisible = true;
            EditStateIsActive = false;
            DivideStateIsActive = false;
            NormalStateIsActive = true;
        }

        private void OpenCloseAppBar()
        {
            // For example, a chosen category with the slider at 0 keeps the apply button disabled.
            ApplyDivideButtonIsEnabled = _flagFirstField && DivideSliderValue > 0;
        }

        private void InitEditAppBar()
        {
            NormalStateIsActive = false;
            EditStateIsActive = true;
        }

        private void InitDivideAppBar()
        {
            NormalStateIsActive = false;
            DivideStateIsActive = true;
        }

        #region Navigation
        /// <summary>
        /// Обработка нажатия кнопки "назад" в edit state
        /// </summary>
        public async void AppBarButtonCancelClick()
        {
            // Leaves edit or split mode without sending anything to the server.
            InitializeAppBar();
            PageState = AlfOperationPageState.Normal;
            AppBarIsVisible = true;
        }

        public async void AppBarButtonAddCategoryClick()
        {
            // Marking navigation first makes Handle ignore back presses until OnActivate runs
            // again; the current operations go with the new page.
            _goToNextPage = true;

            NavigationService.NavigateToViewModel<CreateCategoryViewModel>(
                new CreateCategoryParameter() { Operations = OperationsBase });
        }
        #endregion

        /// <summary>
        /// Each back press steps one state back: DivideTransferState goes to DivideState, EditState
        /// and TransferState go to Normal, and DivideState goes to Normal. In Normal the press is
        /// left unhandled so default navigation runs.
        /// </summary>
        public void Handle(BackPressedMessage message)
        {
            if (_goToNextPage)
                return;

            if (PageState == AlfOperationPageState.DivideTransferState)
            {
                PageState = AlfOperationPageState.DivideState;
                AppBarIsVisible = true;

                message.Args.Handled = true;
                return;
            }

            // Only the edit button set is switched off here; a pending transfer keeps its flags.
            if (PageState == AlfOperationPageState.EditState || PageState == AlfOperationPageState.TransferState)
            {
                PageState = AlfOperationPageState.Normal;
                AppBarIsVisible = true;
                EditStateIsActive = false;
                NormalStateIsActive = true;

                message.Args.Handled = true;
                return;
            }

            if (PageState == AlfOperationPageState.DivideState)
            {
                InitializeAppBar();
                PageState = AlfOperationPageState.Normal;
                AppBarIsVisible = true;

                message.Args.Handled = true;
            }
        }

        #endregion
    }
}
