/*
 * Restores a saved event from local storage, links each page model back to that event, builds the
 * ordered menu, turns base64 image strings into ImageSources and hands the model to a shared
 * EventViewModel. Every field is static, so all EventManager instances share one event, one view
 * model and one set of services. The constructor fills the service fields from the FreshIOC
 * container only while they are still null. InitializeEventData, called directly or through
 * LoadEvent, must run before SaveEvent, RefreshEventData or the Event property can do anything.
 * OnEventLoaded fires after each initialization, and the view model's OnDataUpdateComplete is
 * passed on to this class's subscribers.
 */
using FreshMvvm;
using LorviTix.Model;
using LorviTix.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;

namespace LorviTix.Data
{
	public class EventManager : IEventManager
	{

		/// <summary>
		/// Because the fields are static, only the first instance resolves the services and later
		/// instances reuse them.
		/// </summary>
		public EventManager()
		{
			if (_localStorage == null)
			{
				_localStorage = FreshIOC.Container.Resolve<ILocalStorage>();
			}

			if (_modelDataUpdater == null)
			{
				_modelDataUpdater = FreshIOC.Container.Resolve<IModelDataUpdater>();
			}

			if (_socialHub == null)
			{
				_socialHub = FreshIOC.Container.Resolve<ISocialHub>();
			}

			if (_chatHub == null)
			{
				_chatHub = FreshIOC.Container.Resolve<IChatHub>();
			}
		}

		private static EventViewModel _eventViewModel;

		private static EventModel _eventModel;

		private static ILocalStorage _localStorage;

		private static ISocialHub _socialHub;

		private static IChatHub _chatHub;

		private static IModelDataUpdater _modelDataUpdater;

		public void LoadEvent()
		{
			// This is the same key that SaveEvent writes. LoadObject returns null when the key is
			// missing or cannot be deserialized, and then nothing is initialized.
			var model = _localStorage.LoadObject<EventModel>("CurrentEvent");

			if (model != null)
			{
				InitializeEventData(model);
			}
		}

		public void SaveEvent()
		{
			if (_eventModel != null)
			{
				// The event id is stored under its own key next to the full serialized model.
				_localStorage.SaveObject<EventLoginModel>("CurrentEventId", _eventModel.EventId);
				_localStorage.SaveObject<EventLoginModel>("CurrentEvent", _eventModel);
			}
		}

		public void InitializeEventData(EventModel eventModel)
		{
			_eventModel = eventModel;

			// These pages get a back-reference to the event and may become menu entries.
			// AboutPage, RefreshEventData and Logout are left out here and added to the menu
			// later.
			var pages = new List<DataUpdatePageModelBase>()
			{
				_eventModel.CheckIn,
				_eventModel.UserProfile,
				_eventModel.Hotline,
				_eventModel.ConferenceFeed,
				_eventModel.SocialFeed,
				_eventModel.Agenda,
				_eventModel.MySchedule,
				_eventModel.Sessions,
				_eventModel.MySessions,
				_eventModel.Attendees,
				_eventModel.Exhibitors,
				_eventModel.Sponsors,
				_eventModel.Speakers,
				_eventModel.Survey,
				_eventModel.Faq,
				_eventModel.Photos,
				_eventModel.Maps,
				_eventModel.Scan,
				_eventModel.Chat,
				_eventModel.CustomPage01,
				_eventModel.CustomPage02,
				_eventModel.CustomPage03,
				_eventModel.CustomPage04,
				_eventModel.CustomPage05,
			};

			foreach (var item in pages)
			{
				item.Event = _eventModel;
			}

			// Only menu pages are kept, ordered by SortOrder; for example, values 3, 1, 2 become
			// 1, 2, 3. OrderBy is stable, so pages with equal values keep this list's order.
			var filteredPages = pages.Where(p => p.IsMenuItem == true).OrderBy(q => q.SortOrder).ToList();

			// About, Refresh and Logout always come after the sorted pages, whatever their
			// SortOrder.
			if (_eventModel.AboutPage.IsMenuItem)
			{
				filteredPages.Add(_eventModel.AboutPage);
			}
			filteredPages.Add(_eventModel.RefreshEventData);
			filteredPages.Add(_eventModel.Logout);

			foreach (var page in filteredPages)
			{
				// The appended pages were not in the earlier loop, so they receive the event here.
				if (page.Event == null)
				{
					page.Event = _eventModel;
				}

				if (page.UseCustomBackgroundImage && !string.IsNullOrWhiteSpace(page.CustomBackgroundImageData))
				{
					// The base64 text is decoded inside the stream factory, so the decoding
					// happens when the image source asks for a stream.
					page.CustomBackgroundImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(page.CustomBackgroundImageData)));                    
				}

				// Menu images are built only for tiled navigation.
				if (_eventModel.IsTiledNavigation && !string.IsNullOrWhiteSpace(page.MenuImageData))
				{
					page.MenuImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(page.MenuImageData)));
				}
			}

			if (!string.IsNullOrWhiteSpace(_eventModel.UserProfile.ProfileImageData))
			{
				_eventModel.UserProfile.ProfileImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(_eventModel.UserProfile.ProfileImageData)));
			}

			// Attendees, speakers, exhibitors and sponsors each get the same decoding, but only
			// when they have image data.
			foreach (var attendee in _eventModel.Attendees.Items)
			{
				if (!string.IsNullOrWhiteSpace(attendee.ProfileImageData))
				{
					attendee.ProfileImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(attendee.ProfileImageData)));
				}
			}

			foreach (var speaker in _eventModel.Speakers.Items)
			{
				if (!string.IsNullOrWhiteSpace(speaker.ProfileImageData))
				{
					speaker.ProfileImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(speaker.ProfileImageData)));
				}
			}

			foreach (var exhibitor in _eventModel.Exhibitors.Items)
			{
				if (!string.IsNullOrWhiteSpace(exhibitor.ProfileImageData))
				{
					exhibitor.ProfileImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(exhibitor.ProfileImageData)));
				}
			}

			foreach (var sponsor in _eventModel.Sponsors.Items)
			{
				if (!string.IsNullOrWhiteSpace(sponsor.ProfileImageData))
				{
					sponsor.ProfileImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(sponsor.ProfileImageData)));
				}
			}

			_eventModel.Pages = filteredPages;

            // The user's profile shows or hides the same fields as the attendee list.
            _eventModel.UserProfile.IsTitleEnabled = _eventModel.Attendees.IsTitleEnabled;
            _eventModel.UserProfile.IsCompanyNameEnabled = _eventModel.Attendees.IsCompanyNameEnabled;
            _eventModel.UserProfile.IsEmailEnabled = _eventModel.Attendees.IsEmailEnabled;
            _eventModel.UserProfile.IsMobilePhoneEnabled = _eventModel.Attendees.IsMobilePhoneEnabled;

            // The view model is built once and reused on later loads. Subscribing only when it is
            // created stops the handler from being attached twice. After ClearEventData, a new
            // view model is created and subscribed again.
            if (_eventViewModel == null)
			{
				_eventViewModel = new EventViewModel(_localStorage, _socialHub, _chatHub);
				_eventViewModel.OnDataUpdateComplete += Event_OnDataUpdateComplete;
			}

			_eventViewModel.Init(_eventModel);
			OnEventLoaded?.Invoke(this, null);
		}

		public void ClearEventData()
		{
			// Only the view model is dropped. The stored event model stays, so EventModel and
			// SaveEvent keep using the last event.
			_eventViewModel = null;
		}

		public void RefreshEventData()
		{
			if (_eventViewModel != null)
			{
				// Does nothing if no event has been initialized or the view model was cleared.
				_eventViewModel.RefreshCommand.Execute(null);
			}
		}

		public EventViewModel Event
		{
			get
			{
				return _eventViewModel;
			}
		}

		public EventModel EventModel
		{
			get
			{
				return _eventModel;
			}
		}

		public event EventHandler OnEventLoaded;

		public event EventHandler OnDataUpdateComplete;

		/// <summary>
		/// Passes the event on with the view model's own sender and arguments.
		/// </summary>
		private void Event_OnDataUpdateComplete(object sender, EventArgs e)
		{
			OnDataUpdateComplete?.Invoke(sender, e);
		}
	}
}
