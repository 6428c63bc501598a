/*
 * Page view model contract. Init takes an untyped object, GetModel returns a
 * DataUpdatePageModelBase, and the rest is menu display state, where only IsMenuItemSelected is
 * settable.
 */
using LorviTix.Api;

namespace LorviTix
{
    public interface IDataUpdatePageViewModel
    {
        void Init(object initData);
        DataUpdatePageModelBase GetModel();
        string PageName { get; }
        EventPage PageType { get; }
        bool IsPageHidden { get; }
        bool IsHomePage { get; }
        FontIconViewModel MenuIcon { get; }
        bool HasMenuImage { get; }
        Xamarin.Forms.ImageSource MenuImage { get; }
        bool IsMenuItemSelected { get; set; }
    }
}
