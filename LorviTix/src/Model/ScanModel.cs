namespace LorviTix.Model
{
    /// <summary>
    /// The badge page: the user's own badge code and which scans the event allows.
    /// </summary>
    public class ScanModel : DataUpdatePageModelBase
    {
        public bool IsPersonToPersonScanningEnabled { get; set; }

        public bool IsLeadRetrievalEnabled { get; set; }
    }
}
