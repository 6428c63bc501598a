namespace LorviTix
{
    public static class MessageKeys
    {
        /// <summary>
        /// Shared constant key. Both sides of an exchange must use this same value.
        /// </summary>
        public const string Message = "message";
    }

    public interface ISortableViewModel
    {
        /// <summary>
        /// Typed as object so each view model can sort by its own key type.
        /// </summary>
        object SortKey { get; }
    }

    public interface ISearchableViewModel
    {
        bool IsSearchMatch(string searchString);
        /// <summary>
        /// Lets a list item act as a load-more button rather than a search result.
        /// </summary>
        bool IsLoadMoreButton { get; set; }
    }

    public interface ISaveImageToDevice
    {
        System.Threading.Tasks.Task SaveImageAsync(string fileName, string imageUrl);
        System.Threading.Tasks.Task SaveImageAsync(string fileName, byte[] imageData);
    }

    public interface ISaveContactToDevice
    {
        void SaveContact(string contactName, string title, string companyName, string email, string mobilePhone, string linkedInUrl, string notes);
    }
}
