/*
 * Builds the sessions page, which either shows an HTML page from the model's URL or a searchable
 * list of session items. For the list, each update turns every session that matches a schedule
 * into a detail view model. It also collects the distinct category types and rebuilds the filtered
 * and date-grouped lists. From those groups it builds the category tabs: one for all sessions,
 * then one per group.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LorviTix.Api;
using LorviTix.Data;
using LorviTix.Model;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    public class SessionsViewModel : SearchPageViewModelBase<SessionDetailViewModel, SessionsModel>,
        IListViewModel, IHtmlContentViewModel
    {
        private IMobileApi _mobileApi;
        private IModelDataUpdater _modelDataUpdater;

        private ObservableCollection<string> _categories = new ObservableCollection<string>();

        private ICommand _itemSelectedCommand;

        public SessionsViewModel(IMobileApi mobileApi, IModelDataUpdater modelDataUpdater) :
            base(groupItems: true, maxSearchResults: 0)
        {
            _mobileApi = mobileApi;
            _modelDataUpdater = modelDataUpdater;
        }

        #region Privates

        protected override async Task OnDataUpdated()
        {
            if (Model.IsHtmlSessions)
            {
                IsUsingHtmlContent = true;

                // After the first update, a later update waits 250 ms and then raises PageUrl so
                // the view reloads the page.
                if (IsInitialUpdateComplete)
                {
                    await Task.Delay(250);
                    RaisePropertyChanged(nameof(PageUrl));
                }
            }
            else
            {
                IsUsingHtmlContent = false;

                // The list path rebuilds everything from scratch on every update.
                FullList.Clear();

                Categories.Clear();

                foreach (var schedule in Model.Schedules)
                {
                    // Sessions match a schedule by name, so a session that matches two schedules
                    // is added twice, once per schedule; a schedule with no match adds nothing.
                    var sessions = Model.Sessions.Where(p => p.Name == schedule.SessionName).ToList();

                    if (sessions == null || sessions.Count == 0)
                        continue;

                    foreach (var session in sessions)
                    {
                        var itemViewModel = new SessionDetailViewModel(_mobileApi, _modelDataUpdater, this, false);
                        itemViewModel.Init(new SessionDetailModel()
                        {
                            Session = session,
                            Schedule = schedule,
                            MySessions = Model.Event.MySessions,
                            Parent = Model
                        });
                        FullList.Add(itemViewModel);

                        // Keeps each category type once, in the order first met.
                        if (!Categories.Contains(session.CategoryType))
                            Categories.Add(session.CategoryType);
                    }
                }

                // The search text is reset so the rebuilt list starts unfiltered.
                _searchFilter = string.Empty;

                CreateFilteredList(FullList, true);

                // Must run after CreateFilteredList, since it reads the FilteredGroupedList that
                // call fills.
                CreateCategorizedLists();
            }

            // Raised on both paths, after either content is ready.
            RaisePropertyChanged(nameof(ShowBackgroundImage));
            RaisePropertyChanged(nameof(BackgroundImage));

            await Task.Delay(0);
        }

        #endregion

        #region Publics

        public string PageUrl => GetValidUrl(Model?.PageUrl);

        public ObservableCollection<string> Categories
        {
            get => _categories;
            set
            {
                if (Equals(Categories, value)) return;
                _categories = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands

        public ICommand ItemSelectedCommand => _itemSelectedCommand ?? (
            _itemSelectedCommand = new Command<object>(async (item) =>
                await PushPage<SessionDetailViewModel>(item)));

        #endregion

        #region Methods

        private void CreateCategorizedLists()
        {
            CategorizedList.Clear();

            // The first tab holds every session, carries the page icon and starts selected as the
            // current category.
            var categorizedList = new CategoryViewModel<SessionDetailViewModel>();
            categorizedList.CategoryIcon = new FontIconViewModel(Model.PageIcon);
            categorizedList.AddItems(FullList);
            categorizedList.IsSelected = true;
            categorizedList.OnSelected += OnCategorySelected;
            CategorizedList.Add(categorizedList);
            CurrentCategoryViewModel = categorizedList;

            foreach (var list in FilteredGroupedList)
            {
                var categoryList = new CategoryViewModel<SessionDetailViewModel>();
                categoryList.OnSelected += OnCategorySelected;
                categoryList.Items = list;
                // Each date group is labelled by the day of month of its first item, so a group
                // for the 14th reads "14". This needs each group to hold at least one item.
                categoryList.Label = list[0].DateTime.Day.ToString();
                CategorizedList.Add(categoryList);
            }
        }

        #endregion
    }
}
