/*
 * Builds a searchable attendee list from the attendees model and groups it into an "all" category
 * plus five last-name letter ranges. OnDataUpdated recreates one detail view model per attendee,
 * resets the search, rebuilds the filtered list and then the categories. A tapped entry either
 * extends the filtered list, when it is the load-more entry, or pushes that attendee's detail
 * page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LorviTix.Data;
using Xamarin.Forms;
using LorviTix.Model;

namespace LorviTix.ViewModel
{
    public class AttendeesViewModel : SearchPageViewModelBase<AttendeeDetailViewModel, Model.AttendeesModel>, IListViewModel
    {
        private IEventManager _eventManager = null;
        /// <summary>
        /// Passed to the base constructor as its second argument and read nowhere else in this
        /// class.
        /// </summary>
        private const int MAX_SEARCH_RESULTS = 0;
        private ICommand _itemSelectedCommand;


        #region Constructor / Destructor

        public AttendeesViewModel(IEventManager eventManager)
            : base(false, MAX_SEARCH_RESULTS)
        {
            _eventManager = eventManager;
        }

        #endregion

        #region Methods

        protected override async Task OnDataUpdated()
        {
            //  Clear out the current list of items.
            FullList.Clear();

            //  Create view models for current list.
            foreach (AttendeeDetailModel item in Model.Items)
            {
                AttendeeDetailViewModel viewModel = new AttendeeDetailViewModel(null);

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

            //  Return complete.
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

                _itemSelectedCommand = new Command(async (object item) =>
                {
                    await ExecuteItemSelectedCommand(item);
                });

                return _itemSelectedCommand;
            }
        }

        /// <summary>
        /// Items that are not AttendeeDetailViewModel instances are ignored. Instead of opening a
        /// page, the load-more entry calls CreateFilteredList with false, unlike the true passed
        /// when data is refreshed.
        /// </summary>
        private async Task ExecuteItemSelectedCommand(object item)
        {
            if (item is AttendeeDetailViewModel)
            {
                if ((item as AttendeeDetailViewModel).IsLoadMoreButton)
                {
                    CreateFilteredList(FullList, false);
                }
                else
                {
                    await PushPage<AttendeeDetailViewModel>(item);
                }
            }
        }

        /// <summary>
        /// The all category is selected and made current. The letter ranges follow in alphabetical
        /// order, and each is added only when it is non-empty.
        /// </summary>
        private void CreateCategorizedLists()
        {
            //  Clear out the categorized list.
            CategorizedList.Clear();

            //  Create the category for all items.
            CategoryViewModel<AttendeeDetailViewModel> categoryAll = new CategoryViewModel<AttendeeDetailViewModel>()
            {
                CategoryIcon = new FontIconViewModel(Model.PageIcon),
            };
            categoryAll.AddItems(FullList);
            categoryAll.IsSelected = true;
            categoryAll.OnSelected += OnCategorySelected;
            CategorizedList.Add(categoryAll);

            CurrentCategoryViewModel = categoryAll;

            //  Create categories for each letter.
            AddCategory('A', 'E');
            AddCategory('F', 'J');
            AddCategory('K', 'O');
            AddCategory('P', 'T');
            AddCategory('U', 'Z');
        }

        /// <summary>
        /// An attendee lands in a range by the upper-cased first character of LastName, compared by
        /// character code. For example, "de Vries" gives 'D' and falls in A-E. Blank last names,
        /// and names starting with a digit or with a character outside A-Z, appear only in the all
        /// category.
        /// </summary>
        private void AddCategory(char firstLetter, char lastLetter)
        {
            CategoryViewModel<AttendeeDetailViewModel> category = new CategoryViewModel<AttendeeDetailViewModel>();
            category.Items = new ObservableCollection<AttendeeDetailViewModel>();
            category.Label = firstLetter.ToString() + "-" + lastLetter.ToString();
            category.AddItems(FullList.Where(p => !String.IsNullOrWhiteSpace(p.LastName) && p.LastName.ToUpper()[0] >= firstLetter && p.LastName.ToUpper()[0] <= lastLetter));
            
            // Empty ranges are left out, so CategorizedList can hold fewer than six entries.
            if (category.Items.Count > 0)
            {
                category.OnSelected += OnCategorySelected;
                CategorizedList.Add(category);
            }
        }

        #endregion
    }
}
