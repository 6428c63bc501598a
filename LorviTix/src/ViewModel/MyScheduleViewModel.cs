/*
 * Builds the user's schedule page from several parts of one model: travel legs, hotel stays,
 * agenda items, chosen sessions and activities. Each part is gated by its own enabled flag.
 * OnDataUpdated wraps each accepted item in a MyScheduleDetailViewModel and adds it to FullList,
 * then rebuilds the filtered list and the category tabs. CreateCategorizedLists adds a selected
 * "all" tab, then one tab per schedule type that has entries, then one tab per day group. ViewItem
 * picks a detail page from the tapped entry's ScheduleType.
 */
using LorviTix.Api;
using LorviTix.Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
	public class MyScheduleViewModel : SearchPageViewModelBase<MyScheduleDetailViewModel, MyScheduleModel>, IListViewModel
	{
		public MyScheduleViewModel()
			: base(groupItems: true)
		{
		}

		/// <summary>
		/// Rebuilds FullList from scratch on every model update, so earlier entries never linger.
		/// </summary>
		protected async override Task OnDataUpdated()
		{
			FullList.Clear();
			if(Model.IsArrivalDateAirEnabled || Model.IsDepartureDateAirEnabled)
			{
				if(Model?.Travel != null)
				{
					foreach(var item in Model.Travel)
					{
						// A travel item passes only when its direction's flag is on. For example,
						// with arrivals enabled and departures disabled, a departure-only leg is
						// skipped.
						if((item.IsArrival && Model.IsArrivalDateAirEnabled) || (item.IsDeparture && Model.IsDepartureDateAirEnabled))
						{
							item.Parent = Model;
							var vm = new MyScheduleDetailViewModel();
							vm.Init(item);
							FullList.Add(vm);
						}
					}
				}
			}
			if(Model.IsHotelCheckInEnabled || Model.IsHotelCheckOutEnabled)
			{
				if(Model?.Housing != null)
				{
					foreach(var item in Model.Housing)
					{
						if((item.IsCheckIn && Model.IsHotelCheckInEnabled) || (item.IsCheckout && Model.IsHotelCheckOutEnabled))
						{
							item.Parent = Model;
							var vm = new MyScheduleDetailViewModel();
							vm.Init(item);
							FullList.Add(vm);
						}
					}
				}
			}
			if(Model.IsAgendaEnabled)
			{
				if(Model?.Event?.Agenda?.Items != null)
				{
					foreach(var item in Model.Event.Agenda.Items)
					{
						// Agenda items get the agenda as parent, not the page model as the other
						// sources do.
						item.Parent = Model.Event.Agenda;
						var vm = new MyScheduleDetailViewModel();
						vm.Init(item);
						FullList.Add(vm);
					}
				}
			}
			if(Model.IsSessionsTracksEnabled)
			{
				if(Model?.Event?.MySessions?.MySchedules != null)
				{
					foreach(var mySchedule in Model.Event.MySessions.MySchedules)
					{
						// Each chosen schedule is matched by Id to its schedule and by SessionName
						// to every session with that name. If a name matches two sessions, two
						// entries share that schedule. If there is no schedule or no name match,
						// the choice is dropped.
						var schedule = Model?.Event?.Sessions?.Schedules?.Where(p => p.Id == mySchedule.Id).FirstOrDefault();
						var sessions = Model?.Event?.Sessions?.Sessions?.Where(p => p.Name == mySchedule.SessionName).ToList();
						if(schedule != null && sessions != null && sessions.Count > 0)
						{
							foreach(var session in sessions)
							{
								var vm = new MyScheduleDetailViewModel();
								var sessionDetail = new SessionDetailModel() { Session = session, Schedule = schedule, MySessions = Model.Event.MySessions, Parent = Model.Event.Sessions };
								vm.Init(sessionDetail);
								FullList.Add(vm);
							}
						}
					}
				}
			}
			if(Model.IsActivitiesProgramEnabled)
			{
				if(Model?.Activities != null)
				{
					foreach(var item in Model.Activities)
					{
						// Only activities without fees are listed.
						if(!item.HasFees)
						{
							item.Parent = Model;
							var vm = new MyScheduleDetailViewModel();
							vm.Init(item);
							FullList.Add(vm);
						}
					}
				}
			}

			// Clears the search text before rebuilding, so the filtered list starts from the whole
			// FullList.
			_searchFilter = string.Empty;
			CreateFilteredList(FullList);
			// Runs after CreateFilteredList because the day tabs are built from
			// FilteredGroupedList.
			CreateCategorizedLists();

			RaisePropertyChanged(nameof(ShowBackgroundImage));
			RaisePropertyChanged(nameof(BackgroundImage));

			await Task.Delay(0);
		}

        private ICommand _itemSelectedCommand;
        public ICommand ItemSelectedCommand
        {
            // The command is created on first access and then cached in the field.
            get { return _itemSelectedCommand ?? (_itemSelectedCommand = new Command<object>(async item => await ViewItem(item))); }
        }

        public async Task ViewItem(object item)
        {
            // Anything other than a MyScheduleDetailViewModel is ignored, and so is a ScheduleType
            // with no case below. The same view model is handed to the pushed page.
            if (item is MyScheduleDetailViewModel vm)
            {
                switch (vm.ScheduleType)
                {
                    case ScheduleType.Travel:
                        await PushPage<TravelDetailViewModel>(vm);
                        break;
                    case ScheduleType.Housing:
                        await PushPage<HousingDetailViewModel>(vm);
                        break;
                    case ScheduleType.Agenda:
                        await PushPage<AgendaDetailViewModel>(vm);
                        break;
                    case ScheduleType.Activity:
                        await PushPage<ActivityDetailViewModel>(vm);
                        break;
                    case ScheduleType.Session:
                        await PushPage<SessionDetailViewModel>(vm);
                        break;
                }
            }
        }

        /// <summary>
        /// Tabs are rebuilt in a fixed order: the "all" tab, which starts selected and current,
        /// then the type tabs, then the day tabs.
        /// </summary>
        private void CreateCategorizedLists()
		{
			CategorizedList.Clear();

			var all = new CategoryViewModel<MyScheduleDetailViewModel>();
			all.CategoryIcon = new FontIconViewModel(Model.PageIcon);
			all.AddItems(FullList);
			all.IsSelected = true;
			all.OnSelected += OnCategorySelected;
			CategorizedList.Add(all);
			CurrentCategoryViewModel = all;

			AddCategory(ScheduleType.Travel);
			AddCategory(ScheduleType.Housing);
			AddCategory(ScheduleType.Agenda);
			AddCategory(ScheduleType.Activity);
			AddCategory(ScheduleType.Session);

			foreach(var group in FilteredGroupedList)
			{
				var category = new CategoryViewModel<MyScheduleDetailViewModel>();
				category.OnSelected += OnCategorySelected;
				category.Items = group;
				// A day tab is labelled with the day of the month of its first item. For example,
				// a group whose first entry falls on the 14th is labelled "14".
				category.Label = group[0].DateTime.Day.ToString();
				CategorizedList.Add(category);
			}
		}

		private void AddCategory(ScheduleType type)
		{
			var vm = new CategoryViewModel<MyScheduleDetailViewModel>();

			switch(type)
			{
				case ScheduleType.Travel:
					vm.CategoryIcon = Icon.Travel;
					break;
				case ScheduleType.Housing:
					vm.CategoryIcon = Icon.Housing;
					break;
				case ScheduleType.Agenda:
					vm.CategoryIcon = Icon.Agenda;
					break;
				case ScheduleType.Activity:
					vm.CategoryIcon = Icon.Activity;
					break;
				case ScheduleType.Session:
					vm.CategoryIcon = Icon.Sessions;
					break;
			}

			// Only entries of the requested type are copied in. A type with no entries gets no tab
			// and no selection handler.
			vm.Items = new ObservableCollection<MyScheduleDetailViewModel>();
			vm.AddItems(FullList.Where(p=>p.ScheduleType == type));
			if(vm.Items.Count > 0)
			{
				vm.OnSelected += OnCategorySelected;
				CategorizedList.Add(vm);
			}
		}
	}
}
