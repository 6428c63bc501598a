using LorviTix.Model;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// Font sizes for bindings: small and normal from the body size, medium and large from the
    /// header size.
    /// </summary>
    public class EventFontViewModel
    {
        readonly EventFontModel _model;

        public EventFontViewModel(EventFontModel model)
        {
            _model = model ?? new EventFontModel();
        }

        public double SizeSmall => _model.BodyFontSize - 2;

        public double SizeNormal => _model.BodyFontSize;

        public double SizeMedium => _model.HeaderFontSize;

        public double SizeLarge => _model.HeaderFontSize + 4;
    }
}
