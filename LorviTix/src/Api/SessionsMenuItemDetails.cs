namespace LorviTix.Api
{
    /// <summary>
    /// Keys for session settings; the session catalog shares the agenda's keys for its web page and
    /// ratings.
    /// </summary>
    public class SessionsMenuItemDetails
    {
        public const string ALLOW_EDIT_SESSIONS = "AllowEditSessions";
    }
}
