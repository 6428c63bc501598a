namespace LorviTix.Model
{
    /// <summary>
    /// The organizer's check-in page: registration totals and the scanning mode.
    /// </summary>
    public class CheckInModel : DataUpdatePageModelBase
    {
        public int TotalRegistered { get; set; }

        public int TotalCheckedIn { get; set; }

        public bool IsContinuousScanEnabled { get; set; }

        /// <summary>
        /// The totals change with every check-in, so they are read again each time the page shows.
        /// </summary>
        public override bool ForceApiQueryOnView => true;
    }
}
