/*
 * Item kinds numbered 0 to 2; GetAppItemRatings in IMobileApi takes one.
 */
namespace LorviTix.Api
{
    public enum AppItemType
    {
        Sessions = 0,
        Agenda = 1,
        Speaker = 2
    }
}
