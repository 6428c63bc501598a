using System.Collections.Generic;

namespace LorviTix
{
    /// <summary>
    /// A text with its translations; DefaultValue is shown when no translation fits the culture.
    /// </summary>
    public class LocalizedString
    {
        public string DefaultValue { get; set; }

        public List<LocalizedStringValue> LocalizedValues { get; set; } = new List<LocalizedStringValue>();
    }
}
