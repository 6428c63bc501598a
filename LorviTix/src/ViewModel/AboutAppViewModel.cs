/*
 * Supplies the about page with values taken from the shared event manager. The page title is the
 * current event's name, and the event is exposed for binding. An embedded logo image is loaded
 * once per instance and can be replaced with change notification.
 */
using FreshMvvm;
using LorviTix.Api;
using LorviTix.Api.Dto;
using LorviTix.Data;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    public class AboutAppViewModel : PageViewModelBase
    {
        private IEventManager _eventManager;
        private ImageSource _pelvovanLogo = Xamarin.Forms.ImageSource.FromResource("LorviTix.Assets.Images.pelvovan_logo.png");

        public AboutAppViewModel(IEventManager eventManager)
        {
            _eventManager = eventManager;
        }

        public override string PageName
        {
            get { return _eventManager.Event.EventName; }
        }

        public EventViewModel Event
        {
            get { return _eventManager.Event; }
        }
        public ImageSource PelvovanLogo
        {
            get { return _pelvovanLogo; }
            set
            {
                if (Equals(_pelvovanLogo, value))
                    return;
                _pelvovanLogo = value;
                RaisePropertyChanged(nameof(PelvovanLogo));
            }
        }
        public string LorviTixVersion
        {
            // The version label joins fixed text with a localized caption, so only the caption
            // changes with language.
            get { return "LorviTix " + Localizer.ScreenLabelVersionNumber + " 3.32"; }
        }
    }
}
