/*
 * Holds one localized question and answer together with its SortOrder.
 */
namespace LorviTix.Model
{
    public class FaqItemModel
    {
        public LocalizedString Question { get; set; }

        public LocalizedString Answer { get; set; }

        public int SortOrder { get; set; }
    }
}
