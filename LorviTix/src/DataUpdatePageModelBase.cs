/*
 * Base state for pages that load data: menu placement, sort order, last update time, and
 * background and menu images. Image data strings are serialized. The ImageSource properties, Event
 * and IsSaveRequired are excluded from both Json.NET and data-contract serialization, so
 * deserialization does not restore them.
 */
using FreshMvvm;
using System;
using Xamarin.Forms;

namespace LorviTix
{
    public class DataUpdatePageModelBase : PageModelBase
    {
        public LorviTix.Api.EventPage PageType { get; set; }

        public bool IsHomePage { get; set; }

        public bool IsMenuItem { get; set; }

        public int AppMenuItemId { get; set; }

        public int SortOrder { get; set; }

        public DateTime? LastDataUpdate { get; set; }

        public bool IsDataUpdateComplete { get; set; }

        /// <summary>
        /// Getter-only and virtual, so it reads false unless a subclass overrides it.
        /// </summary>
        public virtual bool ForceApiQueryOnView { get; }

        public bool UseCustomBackgroundImage { get; set; }

        public bool UseTiledMenuImage { get; set; }

        public string CustomBackgroundImageData { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public ImageSource PageBackgroundImage
        {
            get
            {
                // With UseCustomBackgroundImage set, this returns CustomBackgroundImage even when
                // that is null. Otherwise it uses the event-wide background.
                return UseCustomBackgroundImage ? CustomBackgroundImage : ViewModel.EventViewModel.Current.EventBackgroundImage;
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public ImageSource CustomBackgroundImage { get; set; }

        public string MenuImageData { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public ImageSource MenuImage { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Model.EventModel Event { get; set; }

        /// <summary>
        /// Excluded from serialization, so a deserialized copy reads false unless a subclass
        /// overrides it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual bool IsSaveRequired { get; set; }
    }
}
