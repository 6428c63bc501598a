namespace LorviTix.Model
{
    /// <summary>
    /// Where agenda items and sessions take place, matched to them by name.
    /// </summary>
    public class LocationModel : PageModelBase
    {
        public LocalizedString Name { get; set; }

        public LocalizedString Description { get; set; }

        public string MapAddress { get; set; }

        public string PhoneNumber { get; set; }

        public string URLName { get; set; }

        /// <summary>
        /// Base64 map image, or null.
        /// </summary>
        public string MapImageData { get; set; }
    }
}
