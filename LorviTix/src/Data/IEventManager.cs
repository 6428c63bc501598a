/*
 * Contract for loading, saving, initializing, clearing and refreshing event data. It exposes both
 * an EventModel and an EventViewModel, plus loaded and update-complete events.
 */
using System;
using LorviTix.Model;
using LorviTix.ViewModel;

namespace LorviTix.Data
{
    public interface IEventManager
    {
        void LoadEvent();
        void SaveEvent();
        void InitializeEventData(EventModel eventModel);
        void ClearEventData();
        void RefreshEventData();

        EventViewModel Event { get; }
        EventModel EventModel { get; }

        event EventHandler OnEventLoaded;
        event EventHandler OnDataUpdateComplete;
    }
}
