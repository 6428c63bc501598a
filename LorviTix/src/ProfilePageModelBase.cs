/*
 * Profile detail page holding image data, a confirmation number and an id derived from the profile
 * name.
 */
using FreshMvvm;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Xamarin.Forms;

namespace LorviTix
{
    public abstract class ProfilePageModelBase<T> : DetailPageModelBase<T>, IProfilePageModelBase where T : DataUpdatePageModelBase
    {
        public abstract string ProfileName { get; }

        public string ProfileImageData { get; set; }

        public string ConfirmationNumber { get; set; }

        /// <summary>
        /// This JsonIgnore is the System.Text.Json attribute, not the Newtonsoft one used in the
        /// other base classes.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public ImageSource ProfileImage { get; set; }

        public string ProfileId
        {
            get
            {
                // With no image and no cached id, the id is built from ProfileName and cached.
                // Once an image is set, the next read clears it to empty. For example, the first
                // read creates an id, reads after an image is set return empty, and removing the
                // image regenerates it.
                if (ProfileImage == null && string.IsNullOrWhiteSpace(_profileId))
                {
                    _profileId = ViewModel.EventViewModel.CreateProfileId(ProfileName);
                }
                else if (ProfileImage != null && !string.IsNullOrWhiteSpace(_profileId))
                {
                    _profileId = string.Empty;
                }
                return _profileId;
            }
        }
        private string _profileId = string.Empty;
    }
}
