/*
 * Declares how shared code hands one contact's fields to a platform-specific saver.
 */
namespace LorviTix
{
    public interface ISaveContactToDevice
    {
        void SaveContact(string contactName, string title, string companyName, string email, string mobilePhone, string linkedInUrl, string notes);
    }
}
