/*
 * Builds an insert-contact intent carrying the name, job title, company, e-mail, phone and notes,
 * and starts it through the context given at construction. The contacts app then opens with the
 * fields filled in. NewTask is added because Android needs it when an activity is started from a
 * context that is not an activity.
 */
using Android.Content;
using Android.Provider;

namespace LorviTix.Droid
{
    /// <summary>
    /// Hands a contact to the device's contacts app, which lets the user save it.
    /// </summary>
    public abstract class SaveContactToDevice
    {
        private readonly Context _context;

        protected SaveContactToDevice(Context context)
        {
            _context = context;
        }

        public void SaveContact(string contactName, string title, string companyName, string email, string mobilePhone, string linkedInUrl, string notes)
        {
            var intent = new Intent(ContactsContract.Intents.Insert.Action);
            intent.SetType(ContactsContract.RawContacts.ContentType);
            intent.PutExtra(ContactsContract.Intents.Insert.Name, contactName);
            intent.PutExtra(ContactsContract.Intents.Insert.JobTitle, title);
            intent.PutExtra(ContactsContract.Intents.Insert.Company, companyName);
            intent.PutExtra(ContactsContract.Intents.Insert.Email, email);
            intent.PutExtra(ContactsContract.Intents.Insert.Phone, mobilePhone);
            // The LinkedIn address is appended to the notes on its own line; a blank address
            // leaves the notes as given.
            intent.PutExtra(ContactsContract.Intents.Insert.Notes, string.IsNullOrWhiteSpace(linkedInUrl) ? notes : $"{notes}\n{linkedInUrl}");
            intent.AddFlags(ActivityFlags.NewTask);
            _context.StartActivity(intent);
        }
    }
}
