/*
 * Turns a FontIconModel's code point and family into the strings a Xamarin.Forms text element
 * needs to draw a font icon, choosing family names per platform.
 */
using Xamarin.Forms;

namespace LorviTix
{
    public class FontIconViewModel
    {
        private FontIconModel _model;

        public FontIconViewModel(FontIconModel model)
        {
            _model = model;
        }

        /// <summary>
        /// char.ConvertFromUtf32 throws ArgumentOutOfRangeException for a value outside Unicode or
        /// in the surrogate range.
        /// </summary>
        public string IconCode => char.ConvertFromUtf32(_model.IconCode);

        public string FontFamily
        {
            get
            {
				// iOS uses PostScript names and other platforms the "file#family" form. An
				// unlisted family yields an empty string, leaving the element's default font.
				switch (_model.FontFamily)
                {
                    case FontIconFamily.Solid:
                        return (Device.RuntimePlatform == Device.iOS) ? "FontAwesome5Pro-Solid" : "FontAwesomeSolid.otf#Font Awesome 5 Pro Solid";
                    case FontIconFamily.Regular:
                        return (Device.RuntimePlatform == Device.iOS) ? "FontAwesome5Pro-Regular" : "FontAwesomeRegular.otf#Font Awesome 5 Pro Regular";
                    case FontIconFamily.Light:
                        return (Device.RuntimePlatform == Device.iOS) ? "FontAwesome5Pro-Light" : "FontAwesomeLight.otf#Font Awesome 5 Pro Light";
                    case FontIconFamily.Duotone:
                        return (Device.RuntimePlatform == Device.iOS) ? "FontAwesome5Duotone-Solid" : "FontAwesomeDuotone.otf#Font Awesome 5 Duotone Solid";
                    case FontIconFamily.Brands:
                        return (Device.RuntimePlatform == Device.iOS) ? "FontAwesome5Brands-Regular" : "FontAwesomeBrands.otf#Font Awesome 5 Brands Regular";
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
