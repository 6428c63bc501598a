namespace LorviTix.Model.Enum
{
    /// <summary>
    /// Whether a chat user is a person or an organization, as the chat service sends it.
    /// </summary>
    public enum RegistrantCategory
    {
        Person = 0,
        Organization = 1,
        Both = 2
    }
}
