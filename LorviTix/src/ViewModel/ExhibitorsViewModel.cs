/*
 * Builds a searchable exhibitor list from the exhibitors model and groups it into an "all"
 * category plus three ranges by company name. Each data update recreates the detail view models,
 * resets the search, and rebuilds the filtered list and then the categories. Tapping an item
 * pushes its detail page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using LorviTix.Model;

namespace LorviTix.ViewModel
{
    public class ExhibitorsViewModel : SearchPageViewModelBase<ExhibitorDetailViewModel, ExhibitorsModel>, IListViewModel
    {
        private ICommand _itemSelectedCommand;

        #region Constructor / Destructor

        public ExhibitorsViewModel()
            : base(false)
        {
        }

        #endregion

        #region Methods

        protected override async Task OnDataUpdated()
        {
            //  Update the exhibitors.
            FullList.Clear();

            foreach (ExhibitorDetailModel item in Model.Items)
            {
                ExhibitorDetailViewModel viewModel = new ExhibitorDetailViewModel();

                // The parent link is set before Init, so it is already in place when the detail
                // view model reads the item.
                item.Parent = Model;
                viewModel.Init(item);
                FullList.Add(viewModel);
            }

            // Resets the inherited search text before the filtered list is rebuilt from the new
            // items.
            _searchFilter = String.Empty;
            CreateFilteredList(FullList, true);
            CreateCategorizedLists();

            RaisePropertyChanged("ShowBackgroundImage");
            RaisePropertyChanged("BackgroundImage");

            //  Return completed task.
            await Task.Delay(0);
        }

        public ICommand ItemSelectedCommand
        {
            get
            {
                if (_itemSelectedCommand != null)
                {
                    return _itemSelectedCommand;
                }

                // Built on first read and cached; each tapped item is passed straight to PushPage
                // without a type check.
                _itemSelectedCommand = new Command(async (object item) =>
                {
                    await PushPage<ExhibitorDetailViewModel>(item);
                });

                return _itemSelectedCommand;
            }
        }

        /// <summary>
        /// Must run after FullList is filled. The all category is selected and made current, then
        /// A-F, G-M and N-Z follow when they are non-empty.
        /// </summary>
        private void CreateCategorizedLists()
        {
            //  Clear out the categorized list.
            CategorizedList.Clear();

            //  Create the category for all items.
            CategoryViewModel<ExhibitorDetailViewModel> categoryAll = new CategoryViewModel<ExhibitorDetailViewModel>()
            {
                CategoryIcon = new FontIconViewModel(Model.PageIcon),
            };
            categoryAll.AddItems(FullList);
            categoryAll.IsSelected = true;
            categoryAll.OnSelected += OnCategorySelected;
            CategorizedList.Add(categoryAll);

            CurrentCategoryViewModel = categoryAll;

            //  Create categories for each letter.
            AddCategory('A', 'F');
            AddCategory('G', 'M');
            AddCategory('N', 'Z');
        }

        /// <summary>
        /// An exhibitor falls in a range by the upper-cased first character of CompanyName. For
        /// example, "zephyr" gives 'Z' and lands in N-Z. A name starting with a digit appears only
        /// in the all category, as do blank names.
        /// </summary>
        private void AddCategory(char firstLetter, char lastLetter)
        {
            CategoryViewModel<ExhibitorDetailViewModel> category = new CategoryViewModel<ExhibitorDetailViewModel>();
            category.Items = new ObservableCollection<ExhibitorDetailViewModel>();
            category.Label = firstLetter.ToString() + "-" + lastLetter.ToString();
            category.AddItems(FullList.Where(p => !String.IsNullOrWhiteSpace(p.CompanyName) && p.CompanyName.ToUpper()[0] >= firstLetter && p.CompanyName.ToUpper()[0] <= lastLetter));

            // Empty ranges are skipped, so CategorizedList holds from one to four entries.
            if (category.Items.Count > 0)
            {
                category.OnSelected += OnCategorySelected;
                CategorizedList.Add(category);
            }
        }

        #endregion
    }
}
