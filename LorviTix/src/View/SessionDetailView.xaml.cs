/*
 * Sets up the session detail page, giving its three bindable layouts (documents, speakers,
 * sponsors) item templates built in code. Each template factory makes a new view per item. Its
 * properties are bound by path to that item's binding context. It also gets a tap recognizer bound
 * to a command looked up on the same item.
 */
using LorviTix.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SessionDetailView : EventPageViewBase
    {
        public SessionDetailView()
        {
            InitializeComponent();
            // Must come after InitializeComponent, which assigns documentList, speakerList and
            // sponsorList; before that call they are null.
            BindableLayout.SetItemTemplate(documentList, new DataTemplate(CreateDocumentCard));
            BindableLayout.SetItemTemplate(speakerList, new DataTemplate(CreateSpeakerCard));
            BindableLayout.SetItemTemplate(sponsorList, new DataTemplate(CreateSponsorImage));
        }

        /// <summary>
        /// Bindings resolve against the item, so each document item must expose Title, the nested
        /// Color, Icon and Font paths, and NavigateToDocumentCommand. A missing path leaves that
        /// property at its default.
        /// </summary>
        private static object CreateDocumentCard()
        {
            var card = new IconCard();
            card.SetBinding(IconCard.TextProperty, "Title");
            card.SetBinding(IconCard.TextColorProperty, "Color.ContentBack");
            card.SetBinding(IconCard.CardColorProperty, "Color.ContentText");
            card.SetBinding(IconCard.IconProperty, "Icon.File");
            card.SetBinding(IconCard.FontSizeProperty, "Font.SizeMedium");
            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "NavigateToDocumentCommand");
            card.GestureRecognizers.Add(tapGesture);
            return card;
        }

        private static object CreateSpeakerCard()
        {
            var card = new ImageCard();
            card.SetBinding(ImageCard.TextProperty, "FullName");
            card.SetBinding(ImageCard.FontSizeProperty, "Font.SizeLarge");
            card.SetBinding(ImageCard.TextColorProperty, "Color.ContentBack");
            card.SetBinding(ImageCard.CardColorProperty, "Color.ContentText");
            card.SetBinding(ImageCard.ImageSourceProperty, "SpeakerImage");
            card.SetBinding(ImageCard.IsImageLoadedProperty, "HasImage");
            card.SetBinding(ImageCard.NoImageIconProperty, "Icon.Speaker");
            // A fixed value rather than a binding, so every speaker card shows it whatever the
            // item holds.
            card.SetValue(ImageCard.IndicateNavigationProperty, true);
            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "ViewSpeakerCommand");
            card.GestureRecognizers.Add(tapGesture);
            return card;
        }

        private static object CreateSponsorImage()
        {
            var image = new Image();
            // AspectFit scales the whole logo inside the bound ImageHeight without cropping it.
            image.SetValue(Image.AspectProperty, Aspect.AspectFit);
            image.SetBinding(VisualElement.HeightRequestProperty, "ImageHeight");
            image.SetBinding(Image.SourceProperty, "SponsorImage");
            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "NavigateToWebsiteCommand");
            image.GestureRecognizers.Add(tapGesture);
            return image;
        }
    }
}
