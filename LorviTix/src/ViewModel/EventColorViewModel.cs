/*
 * Turns the event's colour strings into Xamarin.Forms colours for binding, using a default
 * EventColorModel when none is given. Each getter parses its hex string again on every read, and
 * the derived colours build on these getters.
 */
using LorviTix.Model;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// The event's colours for bindings. Buttons take the navigation colours, entries and search
    /// bars the content colours; the "Trl" colours are see-through versions.
    /// </summary>
    public class EventColorViewModel
    {
        readonly EventColorModel _model;

        public EventColorViewModel(EventColorModel model)
        {
            _model = model ?? new EventColorModel();
        }

        public Color NavigationBack => Color.FromHex(_model.NavigationBack);

        /// <summary>
        /// MultiplyAlpha scales the colour's own alpha: an opaque colour ends at 0.8, and one at
        /// 0.5 ends at 0.4.
        /// </summary>
        public Color NavigationBackTrl => NavigationBack.MultiplyAlpha(0.8);

        public Color NavigationText => Color.FromHex(_model.NavigationText);

        public Color ContentBack => Color.FromHex(_model.ContentBack);

        public Color ContentBackTrl => ContentBack.MultiplyAlpha(0.8);

        public Color ContentText => Color.FromHex(_model.ContentText);

        public Color ContentTextTrl => ContentText.MultiplyAlpha(0.6);

        public Color PageBackground => Color.FromHex(_model.PageBackground);

        public Color ButtonBack => NavigationBack;

        public Color ButtonText => NavigationText;

        /// <summary>
        /// Entries always get a white background, whatever the event's colours are.
        /// </summary>
        public Color DataEntryBack => Color.White;

        public Color DataEntryText => ContentText;

        public Color SearchBarBack => ContentBack;

        public Color SearchBarText => ContentText;

        public bool UseBackgroundImage => _model.UseBackgroundImage;

        public bool UseBannerImage => _model.UseBannerImage;
    }
}
