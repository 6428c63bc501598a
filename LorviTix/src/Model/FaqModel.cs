using System.Collections.Generic;

namespace LorviTix.Model
{
    public class FaqModel : DataUpdatePageModelBase
    {
        /// <summary>
        /// Shows the page at Url instead of the questions.
        /// </summary>
        public bool IsFaqUrlEnabled { get; set; }

        public string Url { get; set; }

        public List<FaqItemModel> Items { get; set; } = new List<FaqItemModel>();
    }
}
