/*
 * Presents one speaker, both as a row of the speaker lists and as the speaker page. The
 * constructors choose which: the one-argument constructor turns detail view on, the two-argument
 * one can turn it off, and the parameterless one leaves no API and detail view off. Init copies
 * the stored rating into ItemRating. For the page, it also builds Sessions and Agenda by matching
 * the speaker's id against the event's schedules and agenda items. The enabled flags combine the
 * speaker page settings in Model.Parent with non-blank values. A rating is sent through the API
 * and stored in the model only once it is accepted.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvm;
using LorviTix.Api;
using LorviTix.Api.Dto;
using LorviTix.Data;
using LorviTix.Model;
using LorviTix.Model.Enum;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// A speaker, as a row of the speaker lists and as the speaker page with the sessions and agenda
    /// items the speaker presents and this user's rating of the speaker.
    /// </summary>
    public class SpeakerDetailViewModel : ContactDetailViewModel<SpeakerDetailModel>
    {
        /// <summary>
        /// Stays null with the parameterless constructor. It is used for sending ratings and is
        /// handed to the session and agenda rows built for the page.
        /// </summary>
        private IMobileApi _mobileApi;
        private bool _detailView;
        private int _itemRating;
        private bool _isNavigatingToTextMessage;
        private bool _isNavigatingToLinkedIn;
        private bool _isNavigatingToFacebook;
        private bool _isNavigatingToTwitter;
        private bool _isNavigatingToInstagram;
        private ICommand _sendTextMessageCommand;
        private ICommand _navigateToWebsiteCommand;
        private ICommand _navigateToLinkedInCommand;
        private ICommand _navigateToFacebookCommand;
        private ICommand _navigateToTwitterCommand;
        private ICommand _navigateToInstagramCommand;
        private ICommand _sendRatingCommand;
        private ICommand _viewSpeakerCommand;

        public SpeakerDetailViewModel()
        {
        }

        public SpeakerDetailViewModel(IMobileApi mobileApi)
        {
            _mobileApi = mobileApi;
            // On by default, so a view model made for the page builds its lists in Init.
            _detailView = true;
        }

        /// <summary>
        /// With detailView false, the row of a list: the speaker's sessions and agenda are not built.
        /// </summary>
        public SpeakerDetailViewModel(IMobileApi mobileApi, bool detailView) : this(mobileApi)
        {
            // this(mobileApi) runs first, so this value replaces the default of true.
            _detailView = detailView;
        }

        public override string PageName => Localizer.PageNameSpeakerDetails;

        public override void Init(object initData)
        {
            base.Init(initData);
            // Starts the stars from the rating stored in the model; 0 means none has been stored.
            ItemRating = (int)Model.ItemRating;
            // List rows skip these two scans, which walk every schedule, session and agenda item
            // of the event.
            if (_detailView)
            {
                UpdateSessions();
                UpdateAgenda();
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // The text message flag needs this reset, because SendTextMessageCommand leaves it
            // true after a successful launch.
            IsNavigatingToTextMessage = false;
            IsNavigatingToLinkedIn = false;
            IsNavigatingToFacebook = false;
            IsNavigatingToTwitter = false;
            IsNavigatingToInstagram = false;
        }

        protected override EventModel Event => Model.Event;

        public string FirstName => Model.FirstName?.Trim();

        public string LastName => Model.LastName?.Trim();

        /// <summary>
        /// Trim removes the spare space when one part is missing: FirstName "A" and no last name
        /// give "A".
        /// </summary>
        public string FullName => $"{FirstName} {LastName}".Trim();

        /// <summary>
        /// A missing part leaves the comma: LastName "B" alone gives "B,", and FirstName "A" alone
        /// gives ", A".
        /// </summary>
        public string SortedName => $"{LastName}, {FirstName}".Trim();

        /// <summary>
        /// Blank last names are grouped under "?". Otherwise the group is the first letter,
        /// upper-cased in the current culture.
        /// </summary>
        public override string GroupLabel => string.IsNullOrWhiteSpace(LastName) ? "?" : LastName[0].ToString().ToUpper();

        /// <summary>
        /// Rows sort by last name alone, which is null when the model has none.
        /// </summary>
        public override object SortKey => LastName;

        public string Title => Model.Title?.Trim();

        public string CompanyName => Model.CompanyName?.Trim();

        public string Bio => Model.Bio?.Trim();

        protected override string Email => Model.Email?.Trim();

        public ImageSource SpeakerImage => Model.ProfileImage;

        public ImageSource BackgroundImage => Model.Parent.PageBackgroundImage;

        /// <summary>
        /// Each of these fields shows only when the speaker page enables it in Model.Parent and the
        /// speaker has a non-blank value.
        /// </summary>
        public bool IsTitleEnabled => Model.Parent.IsTitleEnabled && !string.IsNullOrWhiteSpace(Title);

        public bool IsCompanyNameEnabled => Model.Parent.IsCompanyNameEnabled && !string.IsNullOrWhiteSpace(CompanyName);

        public bool IsBioEnabled => Model.Parent.IsBioEnabled && !string.IsNullOrWhiteSpace(Bio);

        public bool IsCompanyWebsiteEnabled => Model.Parent.IsCompanyWebsiteEnabled && !string.IsNullOrWhiteSpace(Model.CompanyWebsite);

        public bool IsEmailEnabled => Model.Parent.IsEmailEnabled && !string.IsNullOrWhiteSpace(Email);

        public bool IsMobilePhoneEnabled => Model.Parent.IsMobilePhoneEnabled && !string.IsNullOrWhiteSpace(Model.MobilePhone);

        /// <summary>
        /// The social links need only a non-blank value; there is no page setting for them.
        /// </summary>
        public bool IsLinkedInEnabled => !string.IsNullOrWhiteSpace(Model.LinkedIn);

        public bool IsFacebookEnabled => !string.IsNullOrWhiteSpace(Model.Facebook);

        public bool IsTwitterEnabled => !string.IsNullOrWhiteSpace(Model.Twitter);

        public bool IsInstagramEnabled => !string.IsNullOrWhiteSpace(Model.Instagram);

        /// <summary>
        /// True when at least one bio, contact or chat entry would show.
        /// </summary>
        public bool HasDetails => IsBioEnabled || IsCompanyWebsiteEnabled || IsEmailEnabled || IsMobilePhoneEnabled ||
            IsLinkedInEnabled || IsFacebookEnabled || IsTwitterEnabled || IsInstagramEnabled || IsChatEnabled;

        /// <summary>
        /// Rating needs the page setting and a non-blank confirmation number on the event; Event?.
        /// turns a missing event into "not enabled".
        /// </summary>
        public bool IsItemRatingEnabled => Model.Parent.IsItemRatingEnabled && !string.IsNullOrWhiteSpace(Event?.ConfirmationNumber);

        /// <summary>
        /// The stars chosen, sent with SendRatingCommand; 0 means none.
        /// </summary>
        public int ItemRating { get => _itemRating; set => SetProperty(ref _itemRating, value); }

        public bool IsNavigatingToTextMessage { get => _isNavigatingToTextMessage; set => SetProperty(ref _isNavigatingToTextMessage, value); }

        public bool IsNavigatingToLinkedIn { get => _isNavigatingToLinkedIn; set => SetProperty(ref _isNavigatingToLinkedIn, value); }

        public bool IsNavigatingToFacebook { get => _isNavigatingToFacebook; set => SetProperty(ref _isNavigatingToFacebook, value); }

        public bool IsNavigatingToTwitter { get => _isNavigatingToTwitter; set => SetProperty(ref _isNavigatingToTwitter, value); }

        public bool IsNavigatingToInstagram { get => _isNavigatingToInstagram; set => SetProperty(ref _isNavigatingToInstagram, value); }

        /// <summary>
        /// Filled by Init only in detail view, so list rows keep both lists empty.
        /// </summary>
        public ObservableCollection<SessionDetailViewModel> Sessions { get; } = new ObservableCollection<SessionDetailViewModel>();

        public ObservableCollection<AgendaDetailViewModel> Agenda { get; } = new ObservableCollection<AgendaDetailViewModel>();

        public bool HasSessions => Sessions.Count > 0;

        public bool HasAgenda => Agenda.Count > 0;

        public string SessionListName => Localizer.GetLocalizedString(Event?.Sessions.PageName);

        public string AgendaListName => Localizer.GetLocalizedString(Event?.Agenda.PageName);

        public ICommand SendTextMessageCommand => _sendTextMessageCommand ?? (_sendTextMessageCommand = new Command(async () =>
        {
            IsNavigatingToTextMessage = true;
            // The flag is cleared only when the launch fails; after a success it stays true until
            // ViewIsAppearing. The phone number is trimmed before it goes into the sms: URI.
            if (!await this.LaunchAsync($"sms:{Model.MobilePhone?.Trim()}", Localizer.PopupLaunchTextMessageFailTitle, Localizer.PopupLaunchTextMessageFailMessage))
                IsNavigatingToTextMessage = false;
        }));

        public ICommand NavigateToWebsiteCommand => _navigateToWebsiteCommand ?? (_navigateToWebsiteCommand = new Command(async () =>
        {
            // Same pattern as the social links below: true during the call, then the helper's
            // result.
            IsNavigatingToWebsite = true;
            IsNavigatingToWebsite = await NavigateToUrlAsync(Model.CompanyWebsite);
        }));

        public ICommand NavigateToLinkedInCommand => _navigateToLinkedInCommand ?? (_navigateToLinkedInCommand = new Command(async () =>
        {
            IsNavigatingToLinkedIn = true;
            IsNavigatingToLinkedIn = await NavigateToUrlAsync(Model.LinkedIn);
        }));

        public ICommand NavigateToFacebookCommand => _navigateToFacebookCommand ?? (_navigateToFacebookCommand = new Command(async () =>
        {
            IsNavigatingToFacebook = true;
            IsNavigatingToFacebook = await NavigateToUrlAsync(Model.Facebook);
        }));

        public ICommand NavigateToTwitterCommand => _navigateToTwitterCommand ?? (_navigateToTwitterCommand = new Command(async () =>
        {
            IsNavigatingToTwitter = true;
            IsNavigatingToTwitter = await NavigateToUrlAsync(Model.Twitter);
        }));

        public ICommand NavigateToInstagramCommand => _navigateToInstagramCommand ?? (_navigateToInstagramCommand = new Command(async () =>
        {
            IsNavigatingToInstagram = true;
            IsNavigatingToInstagram = await NavigateToUrlAsync(Model.Instagram);
        }));

        public ICommand SendRatingCommand => _sendRatingCommand ?? (_sendRatingCommand = new Command(async () => await ExecuteSendRatingAsync()));

        /// <summary>
        /// Passes this view model as the data of a new speaker page, using
        /// EventMenuViewModel.Current's navigation rather than this view model's own CoreMethods.
        /// </summary>
        public ICommand ViewSpeakerCommand => _viewSpeakerCommand ?? (_viewSpeakerCommand = new Command(async () => await PushPage<SpeakerDetailViewModel>(this, EventMenuViewModel.Current.CoreMethods)));

        protected override RegCategory ChatCategory => RegCategory.Speaker;

        /// <summary>
        /// A new object on every read, built from the trimmed names, with RegCategory set to the
        /// person category.
        /// </summary>
        protected override ChatUserModel ChatUser => new ChatUserModel
        {
            ConfirmationNumber = Model.ConfirmationNumber,
            FirstName = FirstName,
            LastName = LastName,
            Title = Title,
            CompanyName = CompanyName,
            RegCategory = (int)RegistrantCategory.Person
        };

        /// <summary>
        /// A null or blank search matches every speaker. Otherwise the full name, and the title and
        /// company only where they are shown, are compared upper-cased in the invariant culture.
        /// For example, "smi" becomes "SMI" and matches FullName "Jo Smith", which becomes "JO
        /// SMITH".
        /// </summary>
        public override bool IsSearchMatch(string searchString)
        {
            var upper = searchString?.ToUpperInvariant();
            return string.IsNullOrWhiteSpace(upper) ||
                FullName.ToUpperInvariant().Contains(upper) ||
                (IsTitleEnabled && Title.ToUpperInvariant().Contains(upper)) ||
                (IsCompanyNameEnabled && CompanyName.ToUpperInvariant().Contains(upper));
        }

        /// <summary>
        /// Sends the stars chosen as this user's rating of the speaker; 0 stars is not sent.
        /// </summary>
        private async Task ExecuteSendRatingAsync()
        {
            // Zero stars is refused locally with an alert, and no request is made.
            if (ItemRating == 0)
            {
                await DialogService.DisplayAlert(Localizer.PopupNoRatingTitle, Localizer.PopupNoRatingMessage, Localizer.ButtonLabelOk);
                return;
            }
            var rating = new AppItemRating
            {
                ItemType = AppItemType.Speaker.ToString(),
                ItemID = Model.SpeakerId.ToString(),
                ConfirmationNumber = Event.ConfirmationNumber,
                Comment = string.Empty,
                Rating = ItemRating
            };
            try
            {
                // Only Item1 of the result, the success flag, is read.
                var result = await _mobileApi.SetAppItemRating(Event.ApiSettings, rating);
                if (result.Item1)
                {
                    // The message is chosen from Model.ItemRating before it is overwritten. For
                    // example, with 0 stored and 4 chosen, the first-rating message shows and 4 is
                    // stored; a later 5 then shows the update message.
                    await DialogService.DisplayAlert(Localizer.PopupRatingSuccessTitle, Model.ItemRating == 0 ? Localizer.PopupRatingSuccessMessage : Localizer.PopupRatingSuccessUpdateMessage, Localizer.ButtonLabelOk);
                    Model.ItemRating = ItemRating;
                }
                else
                {
                    // A refusal leaves Model.ItemRating unchanged, while ItemRating keeps the
                    // user's choice.
                    await DialogService.DisplayAlert(Localizer.PopupRatingFailTitle, Localizer.PopupRatingFailMessage, Localizer.ButtonLabelOk);
                }
            }
            catch (OperationCanceledException)
            {
                // A timeout and a missing connection each get their own alert. In both cases the
                // stored rating stays as it was.
                await DialogService.DisplayAlert(Localizer.PopupNetworkTimeoutTitle, Localizer.PopupNetworkTimeoutMessage, Localizer.ButtonLabelOk);
            }
            catch (System.Net.Http.HttpRequestException)
            {
                await DialogService.DisplayAlert(Localizer.PopupNetworkNoConnectionTitle, Localizer.PopupNetworkNoConnectionMessage, Localizer.ButtonLabelOk);
            }
        }

        /// <summary>
        /// The scheduled sessions the speaker presents, one row per schedule.
        /// </summary>
        private void UpdateSessions()
        {
            // Cleared first, so the list is rebuilt from scratch each time Init runs.
            Sessions.Clear();
            var sessions = Event.Sessions;
            // Resolved from the FreshMvvm container once, and shared by every row built below.
            var modelDataUpdater = FreshIOC.Container.Resolve<IModelDataUpdater>();
            // A schedule qualifies when any of its speakers has this speaker's id. Each qualifying
            // schedule then pairs with every session whose Name equals its SessionName. So one
            // session held at two times gives two rows, and two sessions with the same name each
            // get a row per schedule.
            foreach (var schedule in sessions.Schedules.Where(p => p.Speakers.Any(s => s.SpeakerID == Model.SpeakerId)))
            {
                foreach (var session in sessions.Sessions.Where(p => p.Name == schedule.SessionName))
                {
                    var viewModel = new SessionDetailViewModel(_mobileApi, modelDataUpdater, null, false);
                    // Each row shares this page's API and the event's MySessions, and has the
                    // sessions page as its Parent.
                    viewModel.Init(new SessionDetailModel { Session = session, Schedule = schedule, MySessions = Event.MySessions, Parent = sessions });
                    Sessions.Add(viewModel);
                }
            }
        }

        private void UpdateAgenda()
        {
            Agenda.Clear();
            // Agenda items qualify the same way: any listed speaker has this id.
            foreach (var item in Event.Agenda.Items.Where(p => p.Speakers.Any(s => s.SpeakerID == Model.SpeakerId)))
            {
                var viewModel = new AgendaDetailViewModel(_mobileApi, false);
                // Parent is set on the event's own agenda item before Init, so the row's Init sees
                // the agenda page as its parent.
                item.Parent = Event.Agenda;
                viewModel.Init(item);
                Agenda.Add(viewModel);
            }
        }
    }
}
