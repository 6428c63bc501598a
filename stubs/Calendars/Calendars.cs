// Replacement for Plugin.Calendars (not served): the device's calendars kept in memory, with the
// calls the app's CalendarManager makes; each change is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Headless;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars.Abstractions
{
    public class Calendar
    {
        public string Name { get; set; }

        public string Color { get; set; }

        public bool CanEditEvents { get; internal set; }

        public string ExternalID { get; internal set; }

        internal List<CalendarEvent> Events { get; } = new List<CalendarEvent>();
    }

    public class CalendarEvent
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        public bool AllDay { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public string ExternalID { get; internal set; }
    }

    public interface ICalendars
    {
        Task<IList<Calendar>> GetCalendarsAsync();
        Task AddOrUpdateCalendarAsync(Calendar calendar);
        Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent);
        Task<bool> DeleteCalendarAsync(Calendar calendar);
    }
}

namespace Plugin.Calendars
{
    public static class CrossCalendars
    {
        public static ICalendars Current { get; } = new DeviceCalendars();
    }

    class DeviceCalendars : ICalendars
    {
        readonly List<Calendar> _calendars = new List<Calendar>();
        int _nextId;

        public Task<IList<Calendar>> GetCalendarsAsync()
        {
            lock (_calendars)
                return Task.FromResult<IList<Calendar>>(_calendars.ToList());
        }

        /// <summary>
        /// A calendar that already has an ID is only printed, while Plugin.Calendars writes a
        /// changed name or color to the device's calendar.
        /// </summary>
        public Task AddOrUpdateCalendarAsync(Calendar calendar)
        {
            lock (_calendars)
            {
                if (calendar.ExternalID == null)
                {
                    calendar.ExternalID = (++_nextId).ToString();
                    calendar.CanEditEvents = true;
                    _calendars.Add(calendar);
                }
            }
            Driver.Show($"[calendar] calendar {calendar.Name} ({calendar.Color})");
            return Task.CompletedTask;
        }

        /// <summary>
        /// An event that already has an ID is only printed here, where Plugin.Calendars writes its
        /// changes to the device.
        /// </summary>
        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            lock (_calendars)
            {
                if (!_calendars.Contains(calendar))
                    throw new ArgumentException("The calendar is not on the device.", nameof(calendar));
                if (calendarEvent.ExternalID == null)
                {
                    calendarEvent.ExternalID = (++_nextId).ToString();
                    calendar.Events.Add(calendarEvent);
                }
            }
            Driver.Show($"[calendar] {calendar.Name}: {calendarEvent.Name} {calendarEvent.Start:g} - {calendarEvent.End:g} at {calendarEvent.Location}");
            return Task.CompletedTask;
        }

        public Task<bool> DeleteCalendarAsync(Calendar calendar)
        {
            bool removed;
            lock (_calendars)
                removed = _calendars.Remove(calendar);
            Driver.Show($"[calendar] deleted {calendar.Name}");
            return Task.FromResult(removed);
        }
    }
}
