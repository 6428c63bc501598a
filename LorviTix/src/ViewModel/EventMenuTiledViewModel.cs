/*
 * Event menu variant that keeps the base menu behaviour but does nothing when the event's data
 * update completes.
 */
using System;
using Xamarin.Forms;
using LorviTix.Data;

namespace LorviTix.ViewModel
{
    public class EventMenuTiledViewModel : EventMenuViewModel
    {
        public EventMenuTiledViewModel(IEventManager eventManager)
            : base(eventManager)
        {
        }

        protected override void Event_OnDataUpdateComplete(object sender, EventArgs e)
        {
        }
    }
}
