using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvm;
using LorviTix.Api;
using LorviTix.Api.Dto;
using LorviTix.Model;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// Masking class to provide detail information about an attendee item.
    /// </summary>
    public class AttendeeDetailViewModel : PageViewModelBase<AttendeeDetailModel>, ISearchableViewModel, ISortableViewModel, IGroupableViewModel
    {
        private IMobileApi _mobileApi;
        private bool _isNavigatingToChat;
        private bool _isNavigatingToEmail;
        private bool _isNavigatingToTextMessage;
        private bool _isNavigatingToLinkedIn;
        private bool _isLoadingImage;
        private bool _showLargeImage;
        private ICommand _startChatCommand;
        private ICommand _sendEmailCommand;
        private ICommand _sendTextMessageCommand;
        private ICommand _navigateToLinkedInCommand;
        private ICommand _toggleImageSizeCommand;
        private bool _isLoadMoreButton;

        public AttendeeDetailViewModel(IMobileApi mobileApi)
        {
            this._mobileApi = mobileApi;
        }

        public override string PageName => this.Localizer.PageNameAttendeeDetails;

        #region PageModel Methods

        
        /// <summary>
        /// The image load starts in the background only when an API client is present and some of
        /// the image state is still missing; Init does not wait for it to finish.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            if (this._mobileApi != null)
            {
                // Load Image Profile
                if (this.Model.ProfileImage == null || this.Model.ProfileImageData == null)
                    Task.Run(() => this.LoadAttendeeImage());
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            this.IsNavigatingToChat = false;
            this.IsNavigatingToEmail = false;
            this.IsNavigatingToTextMessage = false;
            this.IsNavigatingToLinkedIn = false;
        }

         /// <summary>
        /// Called after the context is set on the new model from the last model (in CurrentPage).
        /// </summary>
        public override void NavigationComplete()
        {
            base.NavigationComplete();

            // Do a refresh on the image profile
            this.RaisePropertyChanged("HasImage");
            this.RaisePropertyChanged("AttendeeImage");
        }
        #endregion

        #region Properties

        /// <summary>
        /// Attendees are grouped by the upper-cased first letter of the trimmed last name. A blank
        /// last name goes into the "?" group.
        /// </summary>
        public string GroupLabel
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.LastName))
                    return "?";
                
                // ToUpper uses the current culture, unlike the invariant upper-casing used in
                // search.
                return this.LastName[0].ToString().ToUpper();
            }
        }
        public string GroupSubLabel => "";

        /// <summary>
        /// Gets the Last, First Name for this Attendee Item.
        /// </summary>
        public string SortedName => $"{this.LastName}, {this.FirstName}".Trim();

        /// <summary>
        /// Gets the First Last Name for this Attendee Item.
        /// </summary>
        public string FullName => $"{this.FirstName} {this.LastName}".Trim();

        /// <summary>
        /// Gets or Sets whether the page is in the active navigation process. This is to solve a known issue with navigation.
        /// </summary>
        public bool IsNavigatingToChat
        {
            get { return this._isNavigatingToChat; }
            set
            {
                if (this._isNavigatingToChat == value) return;

                this._isNavigatingToChat = value;
                this.RaisePropertyChanged("IsNavigatingToChat");
            }
        }
        /// <summary>
        /// Gets or Sets whether the page is in the active navigation process. This is to solve a known issue with navigation.
        /// </summary>
        public bool IsNavigatingToEmail
        {
            get { return this._isNavigatingToEmail; }
            set
            {
                if (this._isNavigatingToEmail == value) return;

                this._isNavigatingToEmail = value;
                this.RaisePropertyChanged("IsNavigatingToEmail");
            }
        }
        /// <summary>
        /// Gets or Sets whether the page is in the active navigation process. This is to solve a known issue with navigation.
        /// </summary>
        public bool IsNavigatingToTextMessage
        {
            get { return this._isNavigatingToTextMessage; }
            set
            {
                if (this._isNavigatingToTextMessage == value) return;

                this._isNavigatingToTextMessage = value;
                this.RaisePropertyChanged("IsNavigatingToTextMessage");
            }
        }
        
        /// <summary>
        /// Gets or Sets whether the page is in the active navigation process. This is to solve a known issue with navigation.
        /// </summary>
        public bool IsNavigatingToLinkedIn
        {
            get { return this._isNavigatingToLinkedIn; }
            set
            {
                if (this._isNavigatingToLinkedIn == value) return;

                this._isNavigatingToLinkedIn = value;
                this.RaisePropertyChanged("IsNavigatingToLinkedIn");
            }
        }

        /// <summary>
        /// Gets the First Name for this Attendee Item.
        /// </summary>
        public string FirstName => this.Model.FirstName?.Trim();

        /// <summary>
        /// Gets the Last Name for this Attendee Item.
        /// </summary>
        public string LastName => this.Model.LastName?.Trim();

        /// <summary>
        /// Gets the Title for this Attendee Item.
        /// </summary>
        public string Title => this.Model.Title?.Trim();

        /// <summary>
        /// Gets the Company Name for this Attendee Item.
        /// </summary>
        public string CompanyName => this.Model.CompanyName?.Trim();

        /// <summary>
        /// Gets the Email for this Attendee Item.
        /// </summary>
        public string Email => this.Model.Email?.Trim();

        /// <summary>
        /// Gets the MobilePhone for this Attendee Item.
        /// </summary>
        public string MobilePhone => this.Model.MobilePhone?.Trim();

        /// <summary>
        /// Gets the LinkedInUrl for this Attendee Item.
        /// </summary>
        public string LinkedInUrl => this.Model.LinkedInUrl?.Trim();

        /// <summary>
        /// Gets whether or not this Attendee has specific fields populated.
        /// </summary>
        public bool HasDetails => this.IsTitleEnabled || this.IsCompanyNameEnabled || this.IsChatEnabled || this.IsEmailEnabled || this.IsMobilePhoneEnabled;
                
        /// <summary>
        /// Gets whether or not Title is displayed for this Attendee.
        /// </summary>
        public bool IsTitleEnabled => this.Model.Parent.IsTitleEnabled && !string.IsNullOrWhiteSpace(this.Title);

        /// <summary>
        /// Gets whether or not Company Name is displayed for this Attendee.
        /// </summary>
        public bool IsCompanyNameEnabled => this.Model.Parent.IsCompanyNameEnabled && !string.IsNullOrWhiteSpace(this.CompanyName);

        /// <summary>
        /// Gets whether or not Chat is enabled for this Attendee.
        /// </summary>
        public bool IsChatEnabled => this.Model.Event?.Chat != null && this.Model.Event.Chat.CanChatParticipant(RegCategory.Attendee, this.Model.ConfirmationNumber);

        /// <summary>
        /// Gets whether or not Email is displayed for this Attendee.
        /// </summary>
        public bool IsEmailEnabled => this.Model.Parent.IsEmailEnabled && !string.IsNullOrWhiteSpace(this.Email);

        /// <summary>
        /// Gets whether or not Mobile Phone is displayed for this Attendee.
        /// </summary>
        public bool IsMobilePhoneEnabled => this.Model.Parent.IsMobilePhoneEnabled && !string.IsNullOrWhiteSpace(this.MobilePhone);

        /// <summary>
        /// Gets whether or not LinkedIn URL is displayed for this Attendee.
        /// </summary>
        public bool IsLinkedInUrlEnabled => this.Model.Parent.IsLinkedInUrlEnabled && !string.IsNullOrWhiteSpace(this.LinkedInUrl);

        /// <summary>
        /// Gets whether or not this Attendee's Profile Image is being downloaded from the server.
        /// </summary>
        public bool IsLoadingImage
        {
            get { return this._isLoadingImage; }
            set
            {
                if (this._isLoadingImage == value) return;

                this._isLoadingImage = value;
                this.RaisePropertyChanged("IsLoadingImage");
            }
        }

        /// <summary>
        /// Gets whether or not Profile Image will be available.
        /// </summary>
        public bool HasImage => this.AttendeeImage != null;

        /// <summary>
        /// Gets the Attendee Profile Image.
        /// </summary>
        public ImageSource AttendeeImage => this.Model.ProfileImage;
                        
        /// <summary>
        /// Gets the Background Image for the current Event, or default to the current Schedule.
        /// </summary>
        public ImageSource BackgroundImage => this.Model.Parent.PageBackgroundImage;

        /// <summary>
        /// Gets or sets whether a small or large image should be displayed.
        /// </summary>
        public bool ShowLargeImage
        {
            // The setter raises ImageSize and the command as well, so the bound size updates
            // together with the flag.
            get { return this._showLargeImage; }
            set
            {
                if (this._showLargeImage == value) return;
                this._showLargeImage = value;

                this.RaisePropertyChanged("ImageSize");
                this.RaisePropertyChanged("ToggleImageSizeCommand");
                this.RaisePropertyChanged("ShowLargeImage");
            }
        }

        /// <summary>
        /// Gets the size of the image to be displayed.
        /// </summary>
        public int ImageSize => !this.ShowLargeImage ? 200 : 350;

        /// <summary>
        /// A Sortable value.
        /// </summary>
        public object SortKey => this.LastName;
        #endregion

        #region Commands

        /// <summary>
        /// Gets the StartChat Command.
        /// </summary>
        public ICommand StartChatCommand => this._startChatCommand ?? (this._startChatCommand = new Command(async () => await this.ExecuteStartChatAsync()));

        /// <summary>
        /// Gets the SendEmail command.
        /// </summary>
        public ICommand SendEmailCommand => this._sendEmailCommand ?? (this._sendEmailCommand = new Command(async () => await this.ExecuteSendEmailAsync()));

        /// <summary>
        /// Gets the SendTextMessage command.
        /// </summary>
        public ICommand SendTextMessageCommand => this._sendTextMessageCommand ?? (this._sendTextMessageCommand = new Command(async () => await this.ExecuteSendTextMessageAsync()));

        /// <summary>
        /// Gets the NavigateToLinkedIn command.
        /// </summary>
        public ICommand NavigateToLinkedInCommand => this._navigateToLinkedInCommand ?? (this._navigateToLinkedInCommand = new Command(async () => await this.ExecuteNavigateToLinkedInAsync()));

        /// <summary>
        /// Gets the ToggleImageSize command.
        /// </summary>
        public ICommand ToggleImageSizeCommand => this._toggleImageSizeCommand ?? (this._toggleImageSizeCommand = new Command(() => this.ExecuteToggleImageSize()));

        #endregion

        #region Methods

        /// <summary>
        /// Method to download the attendees image from the cloud service.
        /// </summary>
        public async Task LoadAttendeeImage()
        {
            // The loading flag is cleared after the try block, so it also goes back to false when
            // the download or decode fails.
            this.IsLoadingImage = true;

            try
            {
                // Check if Attendee Image Base64 is already assigned (If it's not, we need to retrieve it)
                if (String.IsNullOrWhiteSpace(this.Model.ProfileImageData))
                {
                    // Attempt to get image record from Server
                    AppImageReg img = await this._mobileApi.GetAppImageReg(this.Model.Event.ApiSettings, this.Model.ConfirmationNumber);

                    // Save for later
                    if (img != null)
                        this.Model.ProfileImageData = img.Base64String;
                }

                // Check if Image Source assigned
                if (this.Model.ProfileImage == null && this.Model.ProfileImageData != null)
                {
                    // Convert the data to an Image Source
                    this.Model.ProfileImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(this.Model.ProfileImageData)));
                }
            }
            catch { }

            this.IsLoadingImage = false;
            // This raises HasImage and AttendeeImage after the model has changed. It may run on a
            // background thread, because Init starts this method through Task.Run.
            this.NavigationComplete();
        }

        private async Task ExecuteStartChatAsync()
        {
            try
            {
                // The flag is cleared again only when an error occurs or when the page appears
                // again, so repeated taps are blocked while navigation is running.
                this.IsNavigatingToChat = true;

                // Build this Chat with attendee and confirmation number, and the user in charge of this session.
                ChatDetailModel chatModel = new ChatDetailModel();
                chatModel.Participants.Add(new ChatUserModel
                {
                    ConfirmationNumber = this.Model.ConfirmationNumber,
                    FirstName = this.Model.FirstName,
                    LastName = this.Model.LastName,
                    Title = this.Model.Title,
                    CompanyName = this.Model.CompanyName,
                    RegistrationType = this.Model.RegistrationType,
                    RegCategory = (int)RegCategory.Attendee
                });

                // Generate a Chat Id unique with both Confirmation Numbers (Order the list each time to keep the originator and responder on the same chat scope).
                List<string> wsList = new List<string> {this.Model.ConfirmationNumber, this.Model.Event.ConfirmationNumber};
                chatModel.ChatId = string.Join(",", wsList.OrderBy(p => p));

                // Assign as Active Chat
                EventViewModel.Current.ActiveChat = chatModel;

                // Navigate to the chat module
                await EventMenuViewModel.Current.NavigateToMenuItem<ChatViewModel>(this.Model.Parent.Event.Chat.PageType.ToString(), this.Model.Parent.Event.Chat, null, true);
            }
            catch (Exception ex)
            {
                this.IsNavigatingToChat = false;
                App.ReportError(ex, true, $"{nameof(AttendeeDetailViewModel)}.{nameof(ExecuteStartChatAsync)}()", $"Target Confirmation ID: {this.Model.ConfirmationNumber}");
                await this.DialogService.DisplayAlert(this.Localizer.PopupLaunchChatFailTitle, this.Localizer.PopupLaunchChatFailMessage, this.Localizer.ButtonLabelOk);
            }
        }

        private async Task ExecuteSendEmailAsync()
        {
            try
            {
                this.IsNavigatingToEmail = true;

                // The address has already been trimmed but is not escaped. A malformed address
                // makes the Uri constructor throw, and the catch below handles it.
                await Launcher.OpenAsync(new Uri($"mailto:{this.Email}"));
            }
            catch (Exception ex)
            {
                this.IsNavigatingToEmail = false;
                App.ReportError(ex, true, $"{nameof(AttendeeDetailViewModel)}.{nameof(ExecuteSendEmailAsync)}()", $"Email Address: {this.Email}");
                await this.DialogService.DisplayAlert(this.Localizer.PopupLaunchEmailFailTitle, this.Localizer.PopupLaunchEmailFailMessage, this.Localizer.ButtonLabelOk);
            }
        }

        private async Task ExecuteSendTextMessageAsync()
        {
            try
            {
                this.IsNavigatingToTextMessage = true;

                // The number is used as it is in the sms: URI; it is trimmed but not otherwise
                // formatted.
                await Launcher.OpenAsync(new Uri($"sms:{this.MobilePhone}"));
            }
            catch (Exception ex)
            {
                this.IsNavigatingToTextMessage = false;
                App.ReportError(ex, true, $"{nameof(AttendeeDetailViewModel)}.{nameof(ExecuteSendTextMessageAsync)}()", $"Phone Number: {this.MobilePhone}");
                await this.DialogService.DisplayAlert(this.Localizer.PopupLaunchTextMessageFailTitle, this.Localizer.PopupLaunchTextMessageFailMessage, this.Localizer.ButtonLabelOk);
            }
        }

        private async Task ExecuteNavigateToLinkedInAsync()
        {
            try
            {
                // This checks the raw model URL, while the visibility flag checks the trimmed
                // value; a blank URL shows a message instead of opening anything.
                if (String.IsNullOrWhiteSpace(this.Model?.LinkedInUrl))
                {
                    // Show Message
                    await this.DialogService.DisplayAlert(this.Localizer.PopupNoUrlTitle, this.Localizer.PopupNoUrlMessage, this.Localizer.ButtonLabelOk);
                    return;
                }

                this.IsNavigatingToLinkedIn = true;

                // GetValidUrl is applied to the untrimmed model URL before the Uri is built. If
                // the Uri cannot be built, the exception goes to the catch below.
                await Launcher.OpenAsync(new Uri(AppMethods.GetValidUrl(this.Model.LinkedInUrl)));

            }
            catch (Exception ex)
            {
                this.IsNavigatingToLinkedIn = false;
                App.ReportError(ex, true, $"{nameof(AttendeeDetailViewModel)}.{nameof(ExecuteNavigateToLinkedInAsync)}()", $"LinkedIn URL: {this.Model.LinkedInUrl}");                
                await this.DialogService.DisplayAlert(this.Localizer.PopupUrlNavigationFailTitle, this.Localizer.PopupUrlNavigationFailMessage, this.Localizer.ButtonLabelOk);
            }
        }

        public void ExecuteToggleImageSize()
        {
            // The ShowLargeImage setter already raises ImageSize, so the extra change event below
            // is a repeat that bound views ignore without harm.
            this.ShowLargeImage = !this.ShowLargeImage;

            // Do a refresh on the image size
            this.RaisePropertyChanged("ImageSize");
        }

        /// <summary>
        /// This method will test the supplied search string if any of the data elements in the page contain the matching text being searched.
        /// </summary>
        /// <param name="searchString"></param>
        /// <returns></returns>
        public bool IsSearchMatch(string searchString)
        {
            string upperSearchString = searchString?.ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(upperSearchString)
                || (!string.IsNullOrWhiteSpace(this.FullName) && this.FullName.ToUpperInvariant().Contains(upperSearchString))
                || (this.Model.Parent.IsTitleEnabled && !string.IsNullOrWhiteSpace(this.Title) && this.Title.ToUpperInvariant().Contains(upperSearchString))
                || (this.Model.Parent.IsCompanyNameEnabled && !string.IsNullOrWhiteSpace(this.CompanyName) && this.CompanyName.ToUpperInvariant().Contains(upperSearchString)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This element is present for Binding.
        /// </summary>
        public bool IsLoadMoreButton
        {
            get { return this._isLoadMoreButton; }
            set
            {
                if (this._isLoadMoreButton == value) return;

                this._isLoadMoreButton = value;
                this.RaisePropertyChanged("IsLoadMoreButton");
            }
        }

        #endregion
    }
}
