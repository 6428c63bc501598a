/*
 * Lists the sessions the user has added to their schedule, with each one as a
 * SessionDetailViewModel. These view models are built with the injected API and data updater and
 * with this page instance. OnDataUpdated pairs each saved schedule with its sessions, then
 * rebuilds the filtered list and the tabs. The tabs are a selected "all" tab followed by one tab
 * per day group. Tapping an item pushes a session detail page.
 */
using LorviTix.Api;
using LorviTix.Data;
using LorviTix.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
	public class MySessionsViewModel : SearchPageViewModelBase<SessionDetailViewModel, MySessionsModel>, IListViewModel
	{
		private IMobileApi _mobileApi;
		private IModelDataUpdater _modelDataUpdater;

		public MySessionsViewModel(IMobileApi mobileApi, IModelDataUpdater modelDataUpdater) :
			base(groupItems: true)
		{
			_mobileApi = mobileApi;
			_modelDataUpdater = modelDataUpdater;
		}

		protected async override Task OnDataUpdated()
		{
			FullList.Clear();

			foreach(var mySchedule in Model.MySchedules)
			{
				// Matches by schedule Id and by session name. Each same-named session becomes its
				// own entry, and a schedule with no match adds nothing.
				var schedule = Model.Event.Sessions.Schedules.Where(p => p.Id == mySchedule.Id).FirstOrDefault();
				var sessions = Model.Event.Sessions.Sessions.Where(p => p.Name == mySchedule.SessionName).ToList();
				if(schedule != null && sessions != null && sessions.Count > 0)
				{
					foreach(var session in sessions)
					{
						var vm = new SessionDetailViewModel(_mobileApi, _modelDataUpdater, this, false);
						var sessionDetail = new SessionDetailModel() { Session = session, Schedule = schedule, MySessions = Model.Event.MySessions, Parent = Model.Event.Sessions };
						vm.Init(sessionDetail);
						FullList.Add(vm);
					}
				}
			}

			// Clears the search text so the rebuilt filtered list covers every entry.
			_searchFilter = string.Empty;
			CreateFilteredList(FullList);
			CreateCategorizedLists();

			RaisePropertyChanged(nameof(ShowBackgroundImage));
			RaisePropertyChanged(nameof(BackgroundImage));

			await Task.Delay(0);
		}

        private ICommand _itemSelectedCommand;
        public ICommand ItemSelectedCommand
        {
            get { return _itemSelectedCommand ?? (_itemSelectedCommand = new Command<object>(async item => await PushPage<SessionDetailViewModel>(item))); }
        }

        private void CreateCategorizedLists()
		{
			CategorizedList.Clear();

			var all = new CategoryViewModel<SessionDetailViewModel>();
			all.CategoryIcon = new FontIconViewModel(Model.PageIcon);
			all.AddItems(FullList);
			all.IsSelected = true;
			all.OnSelected += OnCategorySelected;
			CategorizedList.Add(all);
			CurrentCategoryViewModel = all;

			foreach(var group in FilteredGroupedList)
			{
				var category = new CategoryViewModel<SessionDetailViewModel>();
				category.OnSelected += OnCategorySelected;
				category.Items = group;
				// The tab label is the day of the month of the group's first session, for example
				// "3" for the 3rd.
				category.Label = group[0].DateTime.Day.ToString();
				CategorizedList.Add(category);
			}
		}
	}
}
