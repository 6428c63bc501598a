/*
 * Pairs a resource identifier with its localized label.
 */
namespace LorviTix
{
    public class LocalizerModelItem
    {
        public string ResourceID { get; set; }

        public LocalizedString Label { get; set; }
    }
}
