/*
 * Loads one month of spending categories from the request manager and turns them into bindable
 * segment lists, flags and a last-modified date for an AlfViewModel.
 * AlfFinancesOperationCategories is the entry point: it fetches data when none is loaded, or when
 * the loaded data was empty, and passes the response to OperationCategoriesCallback. The callback
 * normalises each category, builds the full and non-zero lists, updates the flags and help
 * visibility, and fills a static card filter shared by every instance. CategoriesList then filters
 * the non-zero list on each read, using two static switches for transfer and cash categories.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Alf;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Pages.Alf;
using Jaltario.RequestManagers.Erib;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Alf
{
    public class AlfMonth : PropertyChangedBase
    {
        private readonly AlfViewModel _viewModel;
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;

        /// <summary>
        /// These switches are static, so changing them affects every month; UpdateCategoriesList
        /// has to be called for a bound view to re-read CategoriesList.
        /// </summary>
        public static bool IsTransferEnabled = true;
        public static bool IsCashEnabled = true;

        /// <summary>
        /// Sets no view model, services or lock.
        /// </summary>
        public AlfMonth()
        {
        }

        public AlfMonth(AlfViewModel viewModel, IEribRequestManager eribRequestManager,
            IStatusMessageService statusMessageService)
        {
            _viewModel = viewModel;
            _eribRequestManager = eribRequestManager;
            _statusMessageService = statusMessageService;
            // One slot, so only one load for this month runs at a time; a second call waits until
            // the first has released it.
            _operationsSyncLock = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// Becomes true only at the end of a callback whose status code is 0 and whose category
        /// list is present.
        /// </summary>
        public bool DataIsLoaded;
        public bool FlagIsNow;

        private bool _flagIsFuture;
        public bool FlagIsFuture
        {
            get { return _flagIsFuture; }
            set
            {
                if (_flagIsFuture == value) return;
                _flagIsFuture = value;
                NotifyOfPropertyChange("FlagIsFuture");
            }
        }

        private bool _flagDataIsEmpty;
        public bool FlagDataIsEmpty
        {
            get { return _flagDataIsEmpty; }
            set
            {
                if (_flagDataIsEmpty == value) return;
                _flagDataIsEmpty = value;
                NotifyOfPropertyChange("FlagDataIsEmpty");
            }
        }

        private bool _flagDontShowList;
        public bool FlagDontShowList
        {
            get { return _flagDontShowList; }
            set
            {
                if (_flagDontShowList == value) return;
                _flagDontShowList = value;
                NotifyOfPropertyChange("FlagDontShowList");
            }
        }
        
        private bool _flagIsCurrentSelectedItem;
        public bool FlagIsCurrentSelectedItem
        {
            get { return _flagIsCurrentSelectedItem; }
            set
            {
                if (_flagIsCurrentSelectedItem == value) return;
                _flagIsCurrentSelectedItem = value;
                NotifyOfPropertyChange("FlagIsCurrentSelectedItem");
            }
        }
        
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                NotifyOfPropertyChange("Name");
            }
        }

        private DateTime _start;
        public DateTime Start
        {
            get { return _start; }
            set
            {
                if (Equals(_start, value)) return;
                _start = value;
                NotifyOfPropertyChange("Start");
            }
        }

        private DateTime _end;
        public DateTime End
        {
            get { return _end; }
            set
            {
                if (Equals(_end, value)) return;
                _end = value;
                NotifyOfPropertyChange("End");
            }
        }

        /// <summary>
        /// Static, so the card tree is filled once and then reused by all months.
        /// </summary>
        public static ObservableCollection<Jaltario.Alf.AlfTreeNode> cardFilter { get; set; }

        /// <summary>
        /// Instance accessor that lets a view bind to the shared static card list.
        /// </summary>
        public ObservableCollection<Jaltario.Alf.AlfTreeNode> CardFilter
        {
            get { return cardFilter; }
        }

        /// <summary>
        /// Builds a new filtered collection on each read instead of caching one, so the result
        /// always follows the current switches and CategoriesListAll.
        /// </summary>
        public ObservableCollection<AlfSegment> CategoriesList
        {
            get
            {
                if (CategoriesListAll == null)
                {
                    return new ObservableCollection<AlfSegment>();
                }

                // With both switches on, the stored collection itself is returned, not a copy.
                if (IsTransferEnabled && IsCashEnabled)
                {
					return CategoriesListAll;
                }
                // Drops categories whose lowercased name contains the transfer or cash-withdrawal
                // keyword, and those containing the cash-taken label, which is matched without
                // lowercasing.
                if (!IsTransferEnabled && !IsCashEnabled)
                {
                    return new ObservableCollection<AlfSegment>(
                        CategoriesListAll.Where(category => !category.Name.ToLower().Contains(LocalizeStrings.Get("перевод"))).Where(category => !category.Name.Contains(LocalizeStrings.Get("Снято наличных"))).Where(category => !category.Name.ToLower().Contains(LocalizeStrings.Get("выдача наличных"))));
                }
                if (!IsTransferEnabled)
                {
                    return new ObservableCollection<AlfSegment>(CategoriesListAll.Where(x => !x.Name.ToLower().Contains(LocalizeStrings.Get("перевод"))));
                }
                // Only cash is disabled here, so both cash name forms are removed and transfers
                // stay.
                return new ObservableCollection<AlfSegment>(CategoriesListAll.Where(x => !x.Name.ToLower().Contains(LocalizeStrings.Get("выдача наличных")) && !x.Name.Contains(LocalizeStrings.Get("Снято наличных"))));
            }
        }

        private List<AlfSegment> _categoriesListWithEmpty;
        public List<AlfSegment> CategoriesListWithEmpty
        {
            get { return _categoriesListWithEmpty; }
            set
            {
                if (Equals(_categoriesListWithEmpty, value)) return;
                _categoriesListWithEmpty = value;
                NotifyOfPropertyChange("CategoriesListWithEmpty");
            }
        }

        private string _lastModifiedDate;
        public string LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set
            {
                if (string.Equals(_lastModifiedDate, value, StringComparison.Ordinal)) return;
                _lastModifiedDate = value;
                NotifyOfPropertyChange("LastModifiedDate");
            }
        }

        private AlfSegment _animatedSegment;
        public AlfSegment AnimatedSegment
        {
            get { return _animatedSegment; }
            set
            {
                if (Equals(_animatedSegment, value)) return;
                _animatedSegment = value;
                NotifyOfPropertyChange("AnimatedSegment");
            }
        }
        
        private AlfSegment _selectedSegment;
        public AlfSegment SelectedSegment
        {
            get { return _selectedSegment; }
            set
            {
                if (Equals(_selectedSegment, value)) return;
                _selectedSegment = value;
                NotifyOfPropertyChange("SelectedSegment");
            }
        }

        /// <summary>
        /// Holds only categories whose amount is at least 0.01 in absolute value.
        /// </summary>
        public ObservableCollection<AlfSegment> CategoriesListAll;

        /// <summary>
        /// Same as CategoriesListAll minus names containing the transfer keyword; it is rebuilt on
        /// each successful callback.
        /// </summary>
        public ObservableCollection<AlfSegment> CategoriesListWithout;

        private readonly SemaphoreSlim _operationsSyncLock;

        /// <summary>
        /// Async void, so callers cannot await it; the lock is what keeps overlapping calls from
        /// interleaving.
        /// </summary>
        public async void AlfFinancesOperationCategories()
        {
            await _operationsSyncLock.WaitAsync();

            try
            {
                // Applies the current flags before the request so the list is hidden at once for
                // future or empty months.
                FlagDontShowList = (FlagIsFuture || FlagDataIsEmpty);

                _viewModel.InitAppBar();

                if (!DataIsLoaded)
                {
                    var response = await _eribRequestManager.AlfFinancesOperationCategories(Start, End, true, true);
                    OperationCategoriesCallback(response);
                }
                else
                {
                    // A month already loaded as empty is fetched again, and the help panel stays
                    // visible while the request runs.
                    if (FlagDataIsEmpty)
                    {
                        _viewModel.HelpVisibility3 = Visibility.Visible;
                        
                        var response = await _eribRequestManager.AlfFinancesOperationCategories(Start, End, true, true);
                        OperationCategoriesCallback(response);
                    }
                    else
                    {
                        _viewModel.HelpVisibility3 = Visibility.Collapsed;
                    }
                }
            }
            finally
            {
                // Releasing in finally keeps the lock usable even if the request or the callback
                // throws.
                _operationsSyncLock.Release();
            }
        }

        private void OperationCategoriesCallback(AlfFinancesOperationCategoriesResponse obj)
        {
            _statusMessageService.SetDataToShow(obj.Status);

            // A non-zero status code or a missing list marks the month empty and leaves the
            // earlier lists and DataIsLoaded unchanged.
            if (obj.Status.Code != 0 || obj.Categories == null)
            {
                FlagDataIsEmpty = true;
                FlagDontShowList = (FlagIsFuture || FlagDataIsEmpty);
                _viewModel.HelpVisibility3 = Visibility.Visible;
                return;
            }

            // Sorts by absolute amount, so amounts -500, 200 and null give the order 500, 200, 0.
            obj.Categories = obj.Categories.OrderByDescending(x => Math.Abs(x.NationalSum?.Amount ?? 0)).ToList();

            int index = 0;
            int otherCounter = 0;
            var list = new ObservableCollection<AlfSegment>();
            var listAll = new List<AlfSegment>();

            for (int i = 0; i < obj.Categories.Count; i++)
            {
                // The loop reads through index, which starts at 0 and grows by one each pass, so
                // it moves in step with i.
                var innerId = Helpers.AlfCategoryGetInnerId(obj.Categories[index].Name);

                if (innerId == 0)
                {
                    // Names without a known id get ids from one million upward, so the first two
                    // unknown categories get 1000000 and 1000001.
                    innerId = (1000000+otherCounter++);
                }

                obj.Categories[index].InnerId = innerId;

                if (obj.Categories[index].Name == null)
                    obj.Categories[index].Name = "";

                // A missing sum becomes zero in RUB, so later code can read Amount without a null
                // check.
                if (obj.Categories[index].NationalSum == null)
                    obj.Categories[index].NationalSum = new Money
                    {
                        Amount = 0,
                        Currency = new Currency
                        {
                            Code = "RUB"
                        }
                    };

                // Renames the cash-withdrawal category to the cash-taken label, which the
                // CategoriesList filters also match.
                if (obj.Categories[index].Name.ToLower().Equals(LocalizeStrings.Get("выдача наличных")))
                {
                    obj.Categories[index].Name = LocalizeStrings.Get("Снято наличных");
                }

                var amount = obj.Categories[index].NationalSum.Amount;
                // An amount of 0.005 fails this test, so that category goes only into the
                // with-empty list, not the displayed one.
                if ((amount >= 0.01) || (amount <= -0.01))
                {
                    AddElement(list, index, obj.Categories[index]);
                }

                AddElement(listAll, index, obj.Categories[index]);
                index++;
            }

            CategoriesListAll = list;

            CategoriesListWithEmpty = listAll;

            if (!string.IsNullOrEmpty(obj.AlfServiceStatus?.LastModified))
            {
                // The date is parsed with Russian culture and then moved back one day, or two when
                // it falls on a Monday, so a Monday date becomes the Saturday before it.
                var date = DateTime.Parse(obj.AlfServiceStatus.LastModified, new CultureInfo("ru-RU"));
                date = date.DayOfWeek == DayOfWeek.Monday ? date.AddDays(-2) : date.AddDays(-1);
                LastModifiedDate = date.ToString("dd.MM.yyyy");
            }
            else
            {
                LastModifiedDate = string.Empty;
            }
            // Emptiness is judged on the non-zero list, so a month whose categories are all zero
            // counts as empty.
            FlagDataIsEmpty = CategoriesListAll.Count <= 0;
            FlagDontShowList = (FlagIsFuture || FlagDataIsEmpty);

            if (FlagDataIsEmpty)
            {
                _viewModel.HelpVisibility3 = Visibility.Visible;
            }
            else
            {
                _viewModel.HelpVisibility3 = Visibility.Collapsed;
            }

            CategoriesListWithout = new ObservableCollection<AlfSegment>(CategoriesListAll.Where(x => !x.Name.ToLower().Contains(LocalizeStrings.Get("перевод"))));

            NotifyOfPropertyChange("CategoriesList");
            DataIsLoaded = true;

            // The card tree is built only while the shared list is null or empty; later responses
            // do not replace it.
            if (cardFilter == null || cardFilter.Count == 0)
            {
                cardFilter = new ObservableCollection<AlfTreeNode>(GetCards(obj.CardFilter));

                NotifyOfPropertyChange("CardFilter");
            }


            _viewModel.InitAppBar();
        }

        /// <summary>
        /// Stores the absolute amount and removes minus signs from the display text, so -150 and
        /// 150 look the same; colour comes from the inner id and icon from the name.
        /// </summary>
        private void AddElement(ICollection<AlfSegment> list, int index, AlfCategory item)
        {
            list.Add(new AlfSegment
            {
                Id = item.Id,
                Index = index,
                Amount = Math.Abs(item.NationalSum.Amount),
                AmountNew = Math.Abs(item.NationalSum.Amount),
                AmountString = item.NationalSum.ToString().Replace("-", ""),
                Name = item.Name,
                Percent = "",
                Color = Helpers.AlfCategoryColors(item.InnerId),
                Icon = Helpers.AlfCategoryIcons(item.Name),
                InnerId = item.InnerId
            });
        }

        /// <summary>
        /// Walks the tree depth-first and returns only nodes without a category list, skipping
        /// those whose Value is "-1"; each returned node is marked checked.
        /// </summary>
        private List<AlfTreeNode> GetCards(AlfTreeNode node)
        {
            var cardList = new List<AlfTreeNode>();
           
            if (node?.Categories != null)
            {
                foreach (var cat in node.Categories)
                {
                    cardList.AddRange(GetCards(cat));                    
                }
            }
            else if (node != null && !node.Value.Equals("-1"))
            {
                node.IsChecked = true;
                cardList.Add(node);
            }

            return cardList;
        }

        /// <summary>
        /// Lets callers refresh the filtered list after changing the static transfer or cash
        /// switches.
        /// </summary>
        public void UpdateCategoriesList()
        {
            NotifyOfPropertyChange("CategoriesList");
        }
    }
}
