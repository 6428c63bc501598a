/*
 * Holds the speaker list, starting empty, and one flag per optional speaker field, including
 * whether items can be rated.
 */
using System.Collections.Generic;

namespace LorviTix.Model
{
    public class SpeakersModel : DataUpdatePageModelBase
    {
        public List<SpeakerDetailModel> Items { get; set; } = new List<SpeakerDetailModel>();

        public bool IsTitleEnabled { get; set; }

        public bool IsCompanyNameEnabled { get; set; }

        public bool IsMobilePhoneEnabled { get; set; }

        public bool IsEmailEnabled { get; set; }

        public bool IsBioEnabled { get; set; }

        public bool IsCompanyWebsiteEnabled { get; set; }

        public bool IsItemRatingEnabled { get; set; }
    }
}
