/*
 * Two scanning option keys held as string constants.
 */
namespace LorviTix.Api
{
    public class ScanMenuItemDetail
    {
        public const string PERSON_TO_PERSON_SCANNING = "PersonToPersonScanning";
        public const string LEAD_RETRIEVAL = "LeadRetrieval";
    }
}
