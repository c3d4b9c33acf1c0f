/*
 * Drives a search page with two search paths. Each key-up other than Enter runs a synchronous live
 * search on the trimmed text, while Enter, the search icon or the app-bar button runs a validated
 * asynchronous server search. Derived classes supply both result sources and the empty reset state
 * through the three abstract hooks. PageState and SearchResults are the outputs the view binds to,
 * and the focus handlers adjust PageState depending on whether results exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Components.Controls;
using Jaltario.Core.Interfaces;
using Windows.System;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace Jaltario.ViewModels.Search
{
    public abstract class SearchViewModel : PopupLoadingViewModel
    {
        private readonly IMessageDialogService _messageDialogService;
        private readonly IStatusMessageService _statusMessageService;

        private string _searchText;
        private SearchServisePageState _pageState;
        private ObservableCollection<object> _currectTemplatesList;

        /// <summary>
        /// Resets the page. It is called on initialization, when the text becomes empty, and when
        /// focus leaves an empty box.
        /// </summary>
        protected abstract void SetupEmptySearch();

        protected abstract Task<List<object>> GetServerSearchResult(string searchText);

        protected abstract List<object> GetLifeSearchResult(string searchText);

        public string SearchText
        {
            get { return this._searchText; }
            set
            {
                // An ordinal comparison means case-only changes still count as a new value and
                // raise a notification.
                if (String.Equals(_searchText, value, StringComparison.Ordinal))
                    return;
                _searchText = value;
                NotifyOfPropertyChange("SearchText");
            }
        }

        public SearchServisePageState PageState
        {
            get { return _pageState; }
            set
            {
                if (_pageState == value)
                    return;
                _pageState = value;
                NotifyOfPropertyChange("PageState");
            }
        }

        public ObservableCollection<object> SearchResults
        {
            get { return _currectTemplatesList; }
            set
            {
                if (Equals(_currectTemplatesList, value)) return;
                _currectTemplatesList = value;
                NotifyOfPropertyChange("SearchResults");
            }
        }

        public SearchViewModel(IMessageDialogService messageDialogService, IStatusMessageService statusMessageService)
        {
            this._messageDialogService = messageDialogService;
            this._statusMessageService = statusMessageService;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            SetupEmptySearch();
        }

        private async Task ServerSearch()
        {
            string searchText;
            var isValidText = IsSerchTextValid(SearchText, out searchText);
            // The cleaned text is written back before the validity check, so the box shows the
            // sanitized text even when the search is rejected.
            SearchText = searchText;

            if (!isValidText)
                return;

            // A cancelled search returns early and leaves the previous results and state
            // untouched.
            var result = await AddTask(GetServerSearchResult(searchText));

            if (result.IsCanceled)
                return;

            // A null result is treated as empty. No matches set SearchResults to null, which the
            // focus handlers then read as having no results.
            var foundTemplates = result.Result ?? new List<object>();
            if (foundTemplates.Count > 0)
            {
                SearchResults = new ObservableCollection<object>(foundTemplates);
                PageState = SearchServisePageState.FoundResult;
            }
            else
            {
                SearchResults = null;
                PageState = SearchServisePageState.NotFoundResult;
            }
        }

        private bool IsSerchTextValid(string searchText, out string validSearchText)
        {
            var text = searchText ?? string.Empty;
            // The helper may rewrite the text through ref; a non-null return is an error passed to
            // the status message service, and the text is then kept untrimmed.
            var checkResult = Helpers.CheckUnavailableSymbols(ref text, "Текст поиска");
            validSearchText = text;

            if (checkResult != null)
            {
                _statusMessageService.SetDataToShow(checkResult);
                return false;
            }

            validSearchText = text.Trim();

            // Empty text resets the page but then still fails the length check below and shows the
            // message. For example, "  ab " trims to "ab", whose length is 2, so it is rejected.
            if (string.IsNullOrEmpty(validSearchText))
            {
                SetupEmptySearch();
            }
            if (validSearchText.Length < 3)
            {
                _messageDialogService.ShowMessage(LocalizeStrings.Get("Исходное значение не может содержать меньше 3-х символов"));
                return false;
            }

            return true;
        }

        private void LifeSearch()
        {
            // Live search has no minimum length, so a single character already queries the derived
            // source.
            var searchText = SearchText?.Trim() ?? string.Empty;
            if (string.IsNullOrEmpty(searchText))
            {
                SetupEmptySearch();
                return;
            }

            var searchResult = GetLifeSearchResult(searchText);
            PageState = searchResult.Count > 0 ? SearchServisePageState.FoundResult : SearchServisePageState.NotFoundResult;

            // An empty live result is still assigned as an empty collection, not null, unlike the
            // server path.
            SearchResults = new ObservableCollection<object>(searchResult);
        }

        public async void AppBarButtonSearchCkick()
        {
            await ServerSearch();
        }

        public async void SearchIconTaped(object searchBox)
        {
            // Any argument that is not a TextBoxAdvanced becomes null, which ReleaseFocus ignores.
            ReleaseFocus(searchBox as TextBoxAdvanced);
            await ServerSearch();
        }

        public void SearchGotFocus()
        {
            // The active-input state is shown only while no results are present, so focusing the
            // box keeps existing results visible.
            if (SearchResults == null)
            {
                PageState = SearchServisePageState.ActiveInput;
            }
        }

        public void SearchLostFocus()
        {
            // Leaving an empty box resets the page, while leaving a box that has text but no
            // results shows the not-found state.
            if (String.IsNullOrEmpty(SearchText))
            {
                SetupEmptySearch();
            }
            else if (SearchResults == null)
            {
                PageState = SearchServisePageState.NotFoundResult;
            }
        }

        public async void SearchKeyUp(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key == VirtualKey.Enter)
            {
                ReleaseFocus(sender as TextBoxAdvanced);
                await ServerSearch();
            }
            else
            {
                LifeSearch();
            }
        }

        private void ReleaseFocus(TextBoxAdvanced searchBox)
        {
            if (searchBox == null)
                return;
            // Disabling and re-enabling the box makes it lose keyboard focus; IsTabStop is saved
            // first and restored afterward so the box's tab behavior is unchanged.
            var isTabStop = searchBox.IsTabStop;
            searchBox.IsTabStop = false;
            searchBox.IsEnabled = false;
            searchBox.IsEnabled = true;
            searchBox.IsTabStop = isTabStop;
        }
    }
}
