/*
 * Root page model holding the localized name, icon and hidden flag shared by all derived page
 * models.
 */
using FreshMvvm;
using Newtonsoft.Json;
using System.Reflection.Emit;
using System.Xml.Serialization;

namespace LorviTix
{
    public class PageModelBase
    {
        public LocalizedString PageName { get; set; }

        public FontIconModel PageIcon { get; set; }

        public bool IsPageHidden { get; set; }
    }
}
