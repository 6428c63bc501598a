namespace LorviTix
{
    public class LocalizedStringValue
    {
        /// <summary>
        /// Culture name, such as "fr-FR".
        /// </summary>
        public string Language { get; set; }

        public string Value { get; set; }
    }
}
