/*
 * Turns the agenda model into either an HTML page or a searchable, categorized list of agenda
 * items, and Model.IsHtmlAgenda picks between them on each data update. In list mode,
 * OnDataUpdated rebuilds FullList with one detail view model per item and then rebuilds the
 * filtered list. It then derives the categories: one holding everything, plus one per group in
 * FilteredGroupedList. Tapping an item pushes its detail page through the cached
 * ItemSelectedCommand.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using LorviTix.Api;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    public class AgendaViewModel : SearchPageViewModelBase<AgendaDetailViewModel, Model.AgendaModel>, IListViewModel, IHtmlContentViewModel
    {
        /// <summary>
        /// Handed to every AgendaDetailViewModel created in OnDataUpdated.
        /// </summary>
        private IMobileApi _mobileApi;
        private ICommand _itemSelectedCommand;

        #region Constructor / Destructor

        public AgendaViewModel(IMobileApi mobileApi)
            : base(true)
        {
            _mobileApi = mobileApi;
        }

        #endregion

        #region Methods

        protected override async Task OnDataUpdated()
        {
            // The HTML branch leaves FullList and the categories as an earlier list update left
            // them.
            if (Model.IsHtmlAgenda)
            {
                IsUsingHtmlContent = true;

                // PageUrl is announced again only on updates after the first one.
                if (IsInitialUpdateComplete)
                {
                    //  Note : On iOS, wait a moment for the WebView element to initialize.
                    await Task.Delay(250);

                    RaisePropertyChanged("PageUrl");
                }
            }
            else
            {
                IsUsingHtmlContent = false;

                //  Update the agenda items.
                FullList.Clear();

                foreach (var item in Model.Items)
                {
                    AgendaDetailViewModel viewModel = new AgendaDetailViewModel(_mobileApi, false);

                    // The parent link is set before Init, so it is already in place when the
                    // detail view model reads the item.
                    item.Parent = Model;
                    viewModel.Init(item);

                    FullList.Add(viewModel);
                }

                // Resets the inherited search text before the filtered list is rebuilt from the
                // new items.
                _searchFilter = String.Empty;
                CreateFilteredList(FullList, true);
                // Must follow CreateFilteredList, because the day categories are read from
                // FilteredGroupedList.
                CreateCategorizedLists();
            }

            RaisePropertyChanged("ShowBackgroundImage");
            RaisePropertyChanged("BackgroundImage");

            //  Return completed task.
            await Task.Delay(0);
        }

        public string PageUrl
        {
            get
            {
                return GetValidUrl(Model?.PageUrl);
            }
        }

        public ICommand ItemSelectedCommand
        {
            get
            {
                if (_itemSelectedCommand != null)
                {
                    return _itemSelectedCommand;
                }

                // Built on first read and cached, so every binding gets the same instance.
                _itemSelectedCommand = new Command(async (object item) =>
                {
                    await PushPage<AgendaDetailViewModel>(item);
                });

                return _itemSelectedCommand;
            }
        }

        /// <summary>
        /// The "all" category is added first, selected and made current; the day categories follow
        /// in FilteredGroupedList order and are left unselected.
        /// </summary>
        private void CreateCategorizedLists()
        {
            //  Clear out the categorized list.
            CategorizedList.Clear();

            //  Create the category for all items.
            CategoryViewModel<AgendaDetailViewModel> categoryAll = new CategoryViewModel<AgendaDetailViewModel>();

            categoryAll.CategoryIcon = new FontIconViewModel(Model.PageIcon);
            categoryAll.AddItems(FullList);
            categoryAll.IsSelected = true;
            categoryAll.OnSelected += OnCategorySelected;
            CategorizedList.Add(categoryAll);

            CurrentCategoryViewModel = categoryAll;

            //  Create the category for each day.
            foreach (GroupViewModel<AgendaDetailViewModel> list in FilteredGroupedList)
            {
                CategoryViewModel<AgendaDetailViewModel> category = new CategoryViewModel<AgendaDetailViewModel>();

                category.OnSelected += OnCategorySelected;
                category.Items = list;
                // The label is only the day of month of the group's first item. For example, an
                // item on the 14th gives "14", so groups from different months can share a label.
                category.Label = list[0].DateTime.Day.ToString();
                CategorizedList.Add(category);
            }
        }

        #endregion
    }
}
