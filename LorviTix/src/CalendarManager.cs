using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorviTix
{
    /// <summary>
    /// Adds events to a device calendar named after the app, asking for calendar access first and
    /// showing each outcome as an alert.
    /// </summary>
    public static class CalendarManager
    {
        /// <summary>
        /// Returns true only when both write and read access are granted. The first refusal shows
        /// an alert, if a dialog service is registered, and returns false without asking for the
        /// second.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> RequestPermission()
        {
            //Before adding to the calendar, first make sure permissions are allowed
            if (await Xamarin.Essentials.Permissions.CheckStatusAsync<Permissions.CalendarWrite>() != PermissionStatus.Granted)
            {
                if (await Xamarin.Essentials.Permissions.RequestAsync<Permissions.CalendarWrite>() != PermissionStatus.Granted)
                {
                    if (DependencyService.Resolve<IDialogService>() is IDialogService dialogService)
                    {
                        await dialogService.DisplayAlert(Localizer.Instance.PopupCalendarNoPermissionTitle, Localizer.Instance.PopupCalendarNoPermissionMessage, Localizer.Instance.ButtonLabelOk);
                    }
                    return false;
                }
            }

            //Here because Android requires writer to include reader permission
            if (await Xamarin.Essentials.Permissions.CheckStatusAsync<Permissions.CalendarRead>() != PermissionStatus.Granted)
            {
                if (await Xamarin.Essentials.Permissions.RequestAsync<Permissions.CalendarRead>() != PermissionStatus.Granted)
                {
                    if (DependencyService.Resolve<IDialogService>() is IDialogService dialogService)
                    {
                        await dialogService.DisplayAlert(Localizer.Instance.PopupCalendarNoPermissionTitle, Localizer.Instance.PopupCalendarNoPermissionMessage, Localizer.Instance.ButtonLabelOk);
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false when permission is refused or adding throws. Errors are reported and shown
        /// as an alert, never rethrown.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> AddToCalendar(Plugin.Calendars.Abstractions.CalendarEvent calendarEvent)
        {
            //Make sure the user has right for calendar permission
            if (!await RequestPermission())
            {
                return false;
            }

            // Runs before the lookup, so that when several editable app calendars exist they are
            // all deleted and the lookup then creates one fresh calendar.
            await RemoveDuplicateLegacyAppCalendars();

            //If permissions are granted, add or update the event in to the calendar
            try
            {
                //Grab the app event calendar, and create it if it doesn't exist
                Plugin.Calendars.Abstractions.Calendar eventCalendar = await GetOrCreateEventCalendar();

                // A null calendar means it could not be found or created, so only the no-calendar
                // alert is shown.
                if (eventCalendar != null)
                {
                    await CrossCalendars.Current.AddOrUpdateEventAsync(eventCalendar, calendarEvent);

                    if (DependencyService.Resolve<IDialogService>() is IDialogService dialogService)
                    {
                        await dialogService.DisplayAlert(Localizer.Instance.PopupCalendarAddItemSuccessTitle, Localizer.Instance.PopupCalendarAddItemSuccessMessage, Localizer.Instance.ButtonLabelOk);
                    }
                }
                else
                {
                    if (DependencyService.Resolve<IDialogService>() is IDialogService dialogService)
                    {
                        await dialogService.DisplayAlert(Localizer.Instance.PopupNoCalendarTitle, Localizer.Instance.PopupNoCalendarMessage, Localizer.Instance.ButtonLabelOk);
                    }
                }
            }
            catch (Exception ex)
            {
                // The event name is attached to the report to identify which add failed.
                App.ReportError(ex, true, "CalendarManager.AddToCalendar()", $"Calendar Item Name: {calendarEvent.Name}");
                if (DependencyService.Resolve<IDialogService>() is IDialogService dialogService)
                {
                    await dialogService.DisplayAlert(Localizer.Instance.PopupCalendarAddItemFailTitle, Localizer.Instance.PopupCalendarAddItemFailMessage, Localizer.Instance.ButtonLabelOk);
                }
                return false;
            }

            return true;
        }

        private static async System.Threading.Tasks.Task<Plugin.Calendars.Abstractions.Calendar> GetOrCreateEventCalendar()
        {
            try
            {
                // Only an editable calendar with the app's name is reused. A read-only one with
                // the same name is passed over, and a new calendar is created beside it.
                foreach (Plugin.Calendars.Abstractions.Calendar calendar in await CrossCalendars.Current.GetCalendarsAsync())
                {
                    if (calendar.CanEditEvents && calendar.Name == App.AppConfig.AppName)
                    {
                        return calendar;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed listing is not fatal; creation is still attempted below.
                App.ReportError(ex, false, "CalendarManager.GetOrCreateEventCalendar()", $"Unable To Access Mobile Device Calendars");
            }

            // Colour channels are 0–1 fractions scaled to 0–255 and truncated, so 1.0 gives 255,
            // written "FF", and 0.5 gives 127, written "7F". Pure red becomes "#FF0000".
            int r = (int)(ViewModel.EventViewModel.Current.EventColor.NavigationBack.R * byte.MaxValue);
            int g = (int)(ViewModel.EventViewModel.Current.EventColor.NavigationBack.G * byte.MaxValue);
            int b = (int)(ViewModel.EventViewModel.Current.EventColor.NavigationBack.B * byte.MaxValue);

            Plugin.Calendars.Abstractions.Calendar eventCalendar = new Plugin.Calendars.Abstractions.Calendar
            {
                Name = App.AppConfig.AppName,
                Color = $"#{r:X2}{g:X2}{b:X2}"
            };

            try
            {
                await CrossCalendars.Current.AddOrUpdateCalendarAsync(eventCalendar);
                return eventCalendar;
            }
            catch (Exception ex)
            {
                App.ReportError(ex, false, "CalendarManager.GetOrCreateEventCalendar()", $"Unable To Create Calendar");
                // The null tells AddToCalendar to show the no-calendar alert instead of adding the
                // event.
                return null;
            }
        }

        /// <summary>
        /// Deletes every editable calendar with the app's name, but only when there are two or more.
        /// A single copy is kept, and read-only ones are left alone. Any error is swallowed so the
        /// event add continues.
        /// </summary>
        private static async System.Threading.Tasks.Task RemoveDuplicateLegacyAppCalendars()
        {
            try
            {
                IList<Calendar> calendarList = await CrossCalendars.Current.GetCalendarsAsync();
                if (calendarList != null)
                {
                    int countOfAppCalendars = calendarList.Where(p => p.CanEditEvents && p.Name == App.AppConfig.AppName).Count();

                    //If there is just the one (hopefully fully formed current) calendar, then stop
                    if (countOfAppCalendars <= 1)
                    {
                        return;
                    }

                    foreach (Calendar tempCalendar in calendarList)
                    {
                        if (tempCalendar.CanEditEvents && tempCalendar.Name == App.AppConfig.AppName)
                        {
                            await CrossCalendars.Current.DeleteCalendarAsync(tempCalendar);
                        }
                    }
                }
            }
            catch
            {
                //Just catch the error because this call is optional/not very import and we don't want to stop the event add process if it fails;
            }
        }
    }
}
