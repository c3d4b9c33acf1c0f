/*
 * Shows the partner categories under the category whose id is in Parameter, loading them once when
 * the screen initializes. Clicking a category opens another instance of this screen for that
 * category, so the user can drill down level by level.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Map;
using Jaltario.Utils;

namespace Jaltario.ViewModels.Partners
{
    /// <summary>
    /// Категории партнеров внутри выбранной категории (параметр - ее id)
    /// </summary>
    [PreLoginMarker(true)]
    public class CategoryListViewModel : PopupLoadingViewModel
    {
        private readonly IMapManager _mapManager;
        private string _parameter;
        private List<Category> _categories;

        public CategoryListViewModel(IMapManager mapManager)
        {
            _mapManager = mapManager;
        }

        public string Parameter
        {
            get { return _parameter; }
            set
            {
                if (string.Equals(_parameter, value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        public List<Category> Categories
        {
            get { return _categories; }
            private set
            {
                if (Equals(_categories, value))
                    return;
                _categories = value;
                NotifyOfPropertyChange(() => Categories);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // LoadCategories reads Parameter, so navigation must set Parameter before the screen
            // initializes.
            AddTask(LoadCategories);
        }

        private async Task LoadCategories(CancellationToken token)
        {
            var categories = await _mapManager.GetCategoriesFilter(Parameter);
            // If the task was cancelled while the request ran, the result is dropped and
            // Categories keeps its old value.
            if (!token.IsCancellationRequested)
                Categories = categories;
        }

        public void CategoriesItemClick(Category item)
        {
            if (item == null)
                return;
            // The child id is passed as a string, which becomes Parameter of the new instance of
            // this screen.
            NavigationService.NavigateToViewModel<CategoryListViewModel>(item.Id.ToString());
        }
    }
}
