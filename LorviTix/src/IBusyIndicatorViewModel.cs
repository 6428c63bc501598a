/*
 * Busy state contract: a read-write flag and a read-write message.
 */
namespace LorviTix
{
    public interface IBusyIndicatorViewModel
    {
        string BusyMessage { get; set; }
        bool IsBusy { get; set; }
    }
}
