using LorviTix.Api;

namespace LorviTix.Model
{
    /// <summary>
    /// The event's login page: how attendees log in and the values entered. Neither password is
    /// written to storage.
    /// </summary>
    public class EventLoginModel : DataUpdatePageModelBase
    {
        public LoginConfiguration LoginConfiguration { get; set; }

        public bool ShowForgotLogin { get; set; }

        public bool ShowAdminLogin { get; set; }

        public string Credential1 { get; set; }

        /// <summary>
        /// Not stored for username and password logins, where it is the password.
        /// </summary>
        public string Credential2 { get; set; }

        public bool ShouldSerializeCredential2() => LoginConfiguration != LoginConfiguration.UsernameAndPassword;

        public string AdminUsername { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string AdminPassword { get; set; }
    }
}
