namespace LorviTix.Model
{
    /// <summary>
    /// Someone who can take part in chats.
    /// </summary>
    public class ChatUserModel : Api.Dto.ActiveRegistrant
    {
        /// <summary>
        /// A Enum.RegistrantCategory value: a person, an organization, or both.
        /// </summary>
        public int RegCategory { get; set; }
    }
}
