namespace LorviTix.Model
{
    /// <summary>
    /// A page of web content, for each of the event's five custom pages.
    /// </summary>
    public class CustomPageModel : DataUpdatePageModelBase
    {
        public string PageUrl { get; set; }
    }
}
