/*
 * Represents one chat user in a searchable, selectable participant list. The constructor derives a
 * display name and profile id from the user model. For organisation registrants whose first and
 * last names are blank, it uses the company name instead. It also looks up a full profile by
 * confirmation number. Profile-backed properties prefer that profile and fall back to the derived
 * values. Selection state decides whether the add or remove icon is shown, while the selected
 * command only raises OnSelected for a subscriber to act on.
 */
using Xamarin.Forms;
using System;
using System.Linq;
using System.Windows.Input;

using LorviTix.Model;
using LorviTix.Model.Enum;

namespace LorviTix.ViewModel
{
    public class ChatUserViewModel : ViewModelBase, ISearchableViewModel
    {
        public event EventHandler OnSelected;

        private ChatUserModel _model;
        private string _userName;
        private string _userId;
        private IProfilePageModelBase _userProfile;

        public ChatUserViewModel(ChatUserModel model)
        {
            _model = model; 
            if (_model != null)
            {
                // With both names empty this yields " ", which IsNullOrWhiteSpace treats as blank,
                // so the company-name branch below can take over.
                _userName = _model.FirstName + " " + _model.LastName;
                _userId = EventViewModel.CreateProfileId(_model.FirstName, _model.LastName);
                if (string.IsNullOrWhiteSpace(_userName))
                {
                    if (model.RegCategory == (int)RegistrantCategory.Organization || model.RegCategory == (int)RegistrantCategory.Both)
                    {
                        _userName = _model.CompanyName;
                        if (!string.IsNullOrWhiteSpace(_userName))
                        {
                            // Only the first two space-separated words form the id: "Alpha Beta
                            // Gamma" gives CreateProfileId("Alpha", "Beta"), while a single word
                            // uses the whole company name with an empty last name. Consecutive
                            // spaces produce empty entries, so "Alpha  Beta" gives ("Alpha", "").
                            string[] strings = _userName.Split(" ");
                            if (strings.Length > 1)
                            {
                                _userId = EventViewModel.CreateProfileId(strings[0], strings[1]);
                            }
                            else
                            {
                                _userId = EventViewModel.CreateProfileId(_model.CompanyName, "");
                            }
                        }
                    }
                }
            }
            // This runs even when _model is null; the null-conditional check then skips the lookup
            // and _userProfile stays null.
            if (!string.IsNullOrWhiteSpace(_model?.ConfirmationNumber))
            {
                _userProfile = EventViewModel.Current.GetProfile(_model.ConfirmationNumber);
            }
        }
        public IProfilePageModelBase Model
        {
            get
            {
                return _userProfile;
            }
        }
        public string ConfirmationNumber
        {
            get
            {
                // Each text property returns an empty string rather than null when there is no
                // model or the value is missing.
                return _model?.ConfirmationNumber ?? string.Empty;
            }
        }
        public string FirstName
        {
            get
            {
                return _model?.FirstName ?? string.Empty;
            }
        }
        public string LastName
        {
            get
            {
                return _model?.LastName ?? string.Empty;
            }
        }
        public string Title
        {
            get
            {
                return _model?.Title ?? string.Empty;
            }
        }
        public string CompanyName
        {
            get
            {
                return _model?.CompanyName ?? string.Empty;
            }
        }
        public string RegistrationType
        {
            get
            {
                return _model?.RegistrationType ?? string.Empty;
            }
        }
        public string ProfileName
        {
            get
            {
                // Only a null profile value falls back to the derived name; an empty profile name
                // is returned as is.
                return _userProfile?.ProfileName ?? _userName;
            }
        }
        public string ProfileId
        {
            get
            {
                return _userProfile?.ProfileId ?? _userId;
            }
        }
        public ImageSource ProfileImage
        {
            get
            {
                return _userProfile?.ProfileImage;
            }
        }
        public FontIconViewModel ParticipantIcon
        {
            get 
            { 
                // The add or remove icon is shown only when there is no profile image; when an
                // image exists, no icon is returned.
                if (ProfileImage == null)
                {
                    return AddParticipantIcon;
                }

                return null;
            }
        }
        public FontIconViewModel AddParticipantIcon
        {
            get
            {
                return IsSelected ? Icon.Minus : Icon.Plus;
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    // ParticipantIcon and AddParticipantIcon are both derived from IsSelected, so
                    // they are notified with it.
                    RaisePropertyChanged(nameof(ParticipantIcon));
                    RaisePropertyChanged(nameof(IsSelected));
                    RaisePropertyChanged(nameof(AddParticipantIcon));
                }
            }
        }

        #region Selection Commands

        ICommand _selectedCommand;
        public ICommand SelectedCommand => _selectedCommand ?? (_selectedCommand = new Command(() =>
        {
            ExecuteSelected();
        }));
        public void ExecuteSelected()
        {
            // EventArgs is passed as null and IsSelected is not changed here; any toggling is up
            // to subscribers.
            OnSelected?.Invoke(this, null);
        }
        #endregion

        #region Navigation Methods

        ICommand _navigateToProfileCommand;
        public ICommand NavigateToProfileCommand => _navigateToProfileCommand ?? (_navigateToProfileCommand = new Command(() =>
        {
            EventMenuViewModel.Current.NavigateToProfile(_userProfile);
        }));

        #endregion

        #region ISearchableViewModel Interface
        public bool IsSearchMatch(string searchString)
        {
            // Matching is case-insensitive through invariant upper-casing. A null or blank search
            // matches every user, and a user with a blank ProfileName matches only a blank search.
            // For example, "ann" matches a profile named "Joanne".
            var upperSearchString = searchString?.ToUpperInvariant();

            return string.IsNullOrWhiteSpace(upperSearchString) || 
                (!string.IsNullOrWhiteSpace(ProfileName) && ProfileName.ToUpperInvariant().Contains(upperSearchString));
        }
        #endregion

        /// <summary>
        /// Marks a row that acts as a load-more entry rather than a user. The flag is only stored
        /// and notified here.
        /// </summary>
        private bool _isLoadMoreButton;
        public bool IsLoadMoreButton
        {
            get { return _isLoadMoreButton; }
            set 
            {
                if (_isLoadMoreButton == value)
                {
                    return;
                }

                _isLoadMoreButton = value;
                RaisePropertyChanged(nameof(IsLoadMoreButton));

            }
        }
    }
}
