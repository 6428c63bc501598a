/*
 * Navigation state: an IsNavigating flag plus start and completion calls.
 */
namespace LorviTix
{
    public interface INavigationItem
    {
        bool IsNavigating { get; set; }
        void StartNavigation();
        void NavigationComplete();
    }
}
