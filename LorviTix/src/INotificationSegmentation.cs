/*
 * Sets segmentation from an event ID and two strings, or clears it.
 */
namespace LorviTix
{
    public interface INotificationSegmentation
    {
        void SetSegmentation(int eventId, string regType, string confId);
        void ClearSegmentation();
    }
}
