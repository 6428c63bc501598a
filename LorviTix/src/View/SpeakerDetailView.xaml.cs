/*
 * Builds the speaker detail page entirely in code. Controls are bound by property path to the
 * page's BindingContext to show a header, biography, contact and social action cards, a two-way
 * star rating, and session and agenda lists. InitializeComponent composes the tree from factory
 * helpers that give repeated cards the same color, font, visibility and tap-command bindings.
 * Resources must be assigned before any lookup, because FindResource and the
 * TimeSpanDisplayConverter property consult the page dictionary first and then fall back to
 * application resources.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using LorviTix.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpeakerDetailView : EventPageViewBase
    {
        public SpeakerDetailView()
        {
            // Builds the whole visual tree synchronously, so every control and binding exists once
            // construction returns.
            InitializeComponent();
        }

        /// <summary>
        /// Assigned during InitializeComponent to the same StarRating instance that is added to the
        /// content stack.
        /// </summary>
        private StarRating SpeakerStarRating;

        /// <summary>
        /// Replacing Resources first matters because the DetailPageTemplate lookup below finds no
        /// such key in this two-entry dictionary and falls through to application resources. The
        /// one InvertedBooleanConverter instance is shared by the placeholder icon and the
        /// no-details card.
        /// </summary>
        private void InitializeComponent()
        {
            var invertedBooleanConverter = new InvertedBooleanConverter();
            Resources = new ResourceDictionary
            {
                { "TimeSpanDisplayConverter", new TimeSpanDisplayConverter() },
                { "InvertedBooleanConverter", invertedBooleanConverter }
            };
            ControlTemplate = (ControlTemplate)FindResource("DetailPageTemplate");

            // Speaker header: photo or placeholder icon, name, title and company
            var headerBackground = new BoxView { CornerRadius = new CornerRadius(10) };
            headerBackground.SetBinding(VisualElement.BackgroundColorProperty, "Color.ContentBackTrl");

            var speakerImage = new CircleImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BorderThickness = 3,
                Aspect = Aspect.AspectFill
            };
            Grid.SetRow(speakerImage, 0);
            speakerImage.SetBinding(VisualElement.HeightRequestProperty, "ImageSize");
            speakerImage.SetBinding(VisualElement.WidthRequestProperty, "ImageSize");
            speakerImage.SetBinding(CircleImage.BorderColorProperty, "Color.ContentText");
            speakerImage.SetBinding(Image.SourceProperty, "SpeakerImage");
            speakerImage.SetBinding(CircleImage.FillColorProperty, "Color.ContentBack");
            var imageTap = new TapGestureRecognizer();
            imageTap.SetBinding(TapGestureRecognizer.CommandProperty, "ToggleImageSizeCommand");
            speakerImage.GestureRecognizers.Add(imageTap);

            var placeholderIcon = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 120d
            };
            placeholderIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasImage", converter: invertedBooleanConverter));
            placeholderIcon.SetBinding(Label.TextColorProperty, "Color.ContentText");
            placeholderIcon.SetBinding(Label.TextProperty, "Icon.MyProfile.IconCode");
            placeholderIcon.SetBinding(Label.FontFamilyProperty, "Icon.MyProfile.FontFamily");

            var imageGrid = new Grid();
            imageGrid.Children.Add(speakerImage);
            imageGrid.Children.Add(placeholderIcon);

            var fullNameLabel = CreateHeaderLabel("FullName", "Font.SizeLarge", null);
            var titleLabel = CreateHeaderLabel("Title", "Font.SizeNormal", "IsTitleEnabled");
            var companyLabel = CreateHeaderLabel("CompanyName", "Font.SizeNormal", "IsCompanyNameEnabled");

            var headerStack = new StackLayout { Padding = new Thickness(10) };
            headerStack.Children.Add(imageGrid);
            headerStack.Children.Add(fullNameLabel);
            headerStack.Children.Add(titleLabel);
            headerStack.Children.Add(companyLabel);

            var headerGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            headerGrid.Children.Add(headerBackground);
            headerGrid.Children.Add(headerStack);

            // Biography and the message shown when there are no details
            var bioCard = new IconCard();
            bioCard.SetBinding(IconCard.TextProperty, "Bio");
            bioCard.SetBinding(IconCard.TextColorProperty, "Color.ContentText");
            bioCard.SetBinding(IconCard.CardColorProperty, "Color.ContentBackTrl");
            bioCard.SetBinding(IconCard.IconProperty, "Icon.Information");
            bioCard.SetBinding(VisualElement.IsVisibleProperty, "IsBioEnabled");
            bioCard.SetBinding(IconCard.FontSizeProperty, "Font.SizeMedium");

            var noDetailsCard = new IconCard();
            noDetailsCard.SetBinding(IconCard.TextProperty, "Localizer.ScreenMessageNoDetails");
            noDetailsCard.SetBinding(IconCard.TextColorProperty, "Color.ContentText");
            noDetailsCard.SetBinding(IconCard.CardColorProperty, "Color.ContentBackTrl");
            noDetailsCard.SetBinding(IconCard.FontSizeProperty, "Font.SizeMedium");
            noDetailsCard.SetBinding(IconCard.IconProperty, "Icon.Information");
            noDetailsCard.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasDetails", converter: invertedBooleanConverter));
            noDetailsCard.SetValue(IconCard.CenterTextProperty, true);

            // Contact actions
            var websiteCard = CreateActionCard("Localizer.ButtonLabelNavigateToWebsite", "Icon.UrlLink", "IsCompanyWebsiteEnabled", "IsNavigatingToWebsite", "NavigateToWebsiteCommand");
            var emailCard = CreateActionCard("Localizer.ButtonLabelSendEmail", "Icon.Email", "IsEmailEnabled", "IsNavigatingToEmail", "SendEmailCommand");
            var textMessageCard = CreateActionCard("Localizer.ButtonLabelSendTextMessage", "Icon.TextMessage", "IsMobilePhoneEnabled", "IsNavigatingToTextMessage", "SendTextMessageCommand");

            // Social profiles
            var linkedInCard = CreateSocialCard("Localizer.ButtonLabelLinkedIn", "Icon.LinkedIn", "IsLinkedInEnabled", "IsNavigatingToLinkedIn", "NavigateToLinkedInCommand", Color.FromRgb(0, 114, 177));
            var facebookCard = CreateSocialCard("Localizer.ButtonLabelFacebook", "Icon.Facebook", "IsFacebookEnabled", "IsNavigatingToFacebook", "NavigateToFacebookCommand", Color.FromRgb(59, 89, 152));
            var twitterCard = CreateSocialCard("Localizer.ButtonLabelTwitter", "Icon.Twitter", "IsTwitterEnabled", "IsNavigatingToTwitter", "NavigateToTwitterCommand", Color.FromRgb(29, 161, 242));
            var instagramCard = CreateSocialCard("Localizer.ButtonLabelInstagram", "Icon.Instagram", "IsInstagramEnabled", "IsNavigatingToInstagram", "NavigateToInstagramCommand", Color.FromRgb(221, 42, 123));

            var chatCard = CreateActionCard("Localizer.ButtonLabelStartChat", "Icon.Chat", "IsChatEnabled", "IsNavigatingToChat", "StartChatCommand");
            Grid.SetRow(chatCard, 1);

            // Rating
            var starRating = new StarRating { StyleId = "SpeakerStarRating" };
            starRating.SetBinding(VisualElement.IsVisibleProperty, "IsItemRatingEnabled");
            starRating.SetBinding(StarRating.RatingProperty, "ItemRating", BindingMode.TwoWay);
            SpeakerStarRating = starRating;

            // Sessions and agenda
            var sessionsGrid = CreateListSection("HasSessions", "SessionListName", "Sessions", SessionItemTemplate);
            var agendaGrid = CreateListSection("HasAgenda", "AgendaListName", "Agenda", AgendaItemTemplate);

            var contentStack = new StackLayout { Padding = new Thickness(5), Spacing = 5d };
            contentStack.Children.Add(headerGrid);
            contentStack.Children.Add(bioCard);
            contentStack.Children.Add(noDetailsCard);
            contentStack.Children.Add(websiteCard);
            contentStack.Children.Add(emailCard);
            contentStack.Children.Add(textMessageCard);
            contentStack.Children.Add(linkedInCard);
            contentStack.Children.Add(facebookCard);
            contentStack.Children.Add(twitterCard);
            contentStack.Children.Add(instagramCard);
            contentStack.Children.Add(chatCard);
            contentStack.Children.Add(starRating);
            contentStack.Children.Add(sessionsGrid);
            contentStack.Children.Add(agendaGrid);

            var scrollView = new ScrollView { Content = contentStack };

            var mainGrid = new Grid();
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0d, 0d, 1d, 1d));
            mainGrid.Children.Add(scrollView);

            var rootLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootLayout.Children.Add(new PageBackgroundImage());
            rootLayout.Children.Add(mainGrid);

            Content = rootLayout;
        }

        /// <summary>
        /// Searches page resources, then application resources, and returns null if neither has the
        /// key or no application exists.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// Passing null for visiblePath skips the visibility binding, so the label always shows;
        /// the full name uses this.
        /// </summary>
        private static Label CreateHeaderLabel(string textPath, string fontSizePath, string visiblePath)
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            label.SetBinding(Label.TextProperty, textPath);
            label.SetBinding(Label.TextColorProperty, "Color.ContentText");
            label.SetBinding(Label.FontSizeProperty, fontSizePath);
            if (visiblePath != null)
                label.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return label;
        }

        /// <summary>
        /// Generic so that subclasses such as IconColorCard get the same bindings. The tap command
        /// path resolves against the card's inherited BindingContext.
        /// </summary>
        private static T CreateActionCard<T>(string textPath, string iconPath, string visiblePath, string navigatingPath, string commandPath) where T : IconCard, new()
        {
            var card = new T();
            card.SetBinding(IconCard.TextProperty, textPath);
            card.SetBinding(IconCard.TextColorProperty, "Color.ButtonText");
            card.SetBinding(IconCard.CardColorProperty, "Color.ButtonBack");
            card.SetBinding(IconCard.FontSizeProperty, "Font.SizeMedium");
            card.SetBinding(IconCard.IconProperty, iconPath);
            card.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            card.SetValue(IconCard.IndicateNavigationProperty, true);
            card.SetBinding(IconCard.IsNavigatingProperty, navigatingPath);

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            card.GestureRecognizers.Add(tap);
            return card;
        }

        private static IconCard CreateActionCard(string textPath, string iconPath, string visiblePath, string navigatingPath, string commandPath) =>
            CreateActionCard<IconCard>(textPath, iconPath, visiblePath, navigatingPath, commandPath);

        /// <summary>
        /// Adds a fixed icon color on a white icon background to the shared action-card bindings.
        /// </summary>
        private static IconColorCard CreateSocialCard(string textPath, string iconPath, string visiblePath, string navigatingPath, string commandPath, Color iconColor)
        {
            var card = CreateActionCard<IconColorCard>(textPath, iconPath, visiblePath, navigatingPath, commandPath);
            card.SetValue(IconColorCard.IconColorProperty, iconColor);
            card.SetValue(IconColorCard.IconBackgroundColorProperty, Color.White);
            return card;
        }

        /// <summary>
        /// Stacks title, separator and items in three auto-height rows over a rounded background in
        /// a single cell. The whole section hides through visiblePath.
        /// </summary>
        private Grid CreateListSection(string visiblePath, string titlePath, string itemsPath, DataTemplate itemTemplate)
        {
            var background = new BoxView { CornerRadius = new CornerRadius(10) };
            background.SetBinding(VisualElement.BackgroundColorProperty, "Color.ContentBackTrl");

            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(titleLabel, 0);
            // UpperStringConverter is not in the page dictionary, so it must come from application
            // resources; a null lookup leaves the title unconverted.
            titleLabel.SetBinding(Label.TextProperty, new Binding(titlePath, converter: (IValueConverter)FindResource("UpperStringConverter")));
            titleLabel.SetBinding(Label.FontSizeProperty, "Font.SizeMedium");
            titleLabel.SetBinding(Label.TextColorProperty, "Color.ContentText");

            var separator = new Separator { HeightRequest = 2d };
            Grid.SetRow(separator, 1);
            separator.SetBinding(Separator.ColorProperty, "Color.ContentText");

            var itemsStack = new StackLayout { VerticalOptions = LayoutOptions.Start };
            Grid.SetRow(itemsStack, 2);
            // Each element of the bound collection is rendered with itemTemplate, so the items
            // stack grows with the list.
            itemsStack.SetBinding(BindableLayout.ItemsSourceProperty, itemsPath);
            BindableLayout.SetItemTemplate(itemsStack, itemTemplate);

            var listGrid = new Grid
            {
                Padding = new Thickness(10),
                RowSpacing = 10d,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            listGrid.Children.Add(titleLabel);
            listGrid.Children.Add(separator);
            listGrid.Children.Add(itemsStack);

            var sectionGrid = new Grid();
            sectionGrid.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            sectionGrid.Children.Add(background);
            sectionGrid.Children.Add(listGrid);
            return sectionGrid;
        }

        /// <summary>
        /// Returns a new DataTemplate on every access, and its factory creates a separate
        /// ScheduleCard for each list item.
        /// </summary>
        public DataTemplate SessionItemTemplate =>
            new DataTemplate(() => CreateScheduleCard("Icon.Sessions", "ViewSessionCommand"));

        public DataTemplate AgendaItemTemplate =>
            new DataTemplate(() => CreateScheduleCard("Icon.Agenda", "ViewAgendaCommand"));

        /// <summary>
        /// The page dictionary holds this key once InitializeComponent has set Resources, so the
        /// application fallback is reached only before that.
        /// </summary>
        private IValueConverter TimeSpanDisplayConverter
        {
            get
            {
                if (Resources != null && Resources.TryGetValue("TimeSpanDisplayConverter", out var value))
                    return (IValueConverter)value;
                return (IValueConverter)Application.Current.Resources["TimeSpanDisplayConverter"];
            }
        }

        /// <summary>
        /// Inside a BindableLayout template the BindingContext is the list item, so every path
        /// here, including the color, icon and command paths, resolves against that item rather
        /// than against the page's context.
        /// </summary>
        private ScheduleCard CreateScheduleCard(string iconPath, string commandPath)
        {
            var card = new ScheduleCard();
            card.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(5));
            // The "." path hands the whole item to the converter, which produces the time text
            // from it.
            card.SetBinding(ScheduleCard.TimeProperty, new Binding(".", converter: TimeSpanDisplayConverter));
            card.SetBinding(ScheduleCard.TitleProperty, new Binding("Title"));
            card.SetBinding(ScheduleCard.DetailsProperty, new Binding("Location"));
            card.SetBinding(ScheduleCard.IconProperty, new Binding(iconPath));
            // Text and card colors are swapped relative to the other cards, giving schedule
            // entries contrasting colors.
            card.SetBinding(ScheduleCard.TextColorProperty, new Binding("Color.ContentBack"));
            card.SetBinding(ScheduleCard.CardColorProperty, new Binding("Color.ContentText"));
            card.SetValue(ScheduleCard.AllowRegistrationChangeProperty, false);
            card.SetValue(ScheduleCard.IndicateNavigationProperty, true);

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath));
            card.GestureRecognizers.Add(tap);

            return card;
        }
    }
}
