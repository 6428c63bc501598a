/*
 * Holds the attendee list and one flag per optional attendee field saying whether it is enabled.
 */
using System.Collections.Generic;

namespace LorviTix.Model
{
    public class AttendeesModel : DataUpdatePageModelBase
    {
        /// <summary>
        /// Starts as an empty list, so a new model can be read without a null check.
        /// </summary>
        public List<AttendeeDetailModel> Items { get; set; } = new List<AttendeeDetailModel>();

        public bool IsTitleEnabled { get; set; }

        public bool IsCompanyNameEnabled { get; set; }

        public bool IsEmailEnabled { get; set; }

        public bool IsMobilePhoneEnabled { get; set; }

        public bool IsLinkedInUrlEnabled { get; set; }
    }
}
