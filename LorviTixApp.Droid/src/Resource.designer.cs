#pragma warning disable 1591

namespace LorviTixApp.Droid {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource {
        public partial class Styleable {
            private Styleable() {
            }
        }
        /// <summary>
        /// <para xml:lang="en">XML resources</para>
        /// <para>Resource IDs:</para>
        /// <list type="bullet">
        /// <item>
        /// <term>2131886080</term>
        /// <description>AAPT Resource path: res/xml/file_paths.xml</description>
        /// </item>
        /// <item>
        /// <term>2131886081</term>
        /// <description>AAPT Resource path: res/xml/image_share_filepaths.xml</description>
        /// </item>
        /// <item>
        /// <term>2131886082</term>
        /// <description>AAPT Resource path: res/xml/standalone_badge.xml</description>
        /// </item>
        /// <item>
        /// <term>2131886083</term>
        /// <description>AAPT Resource path: res/xml/standalone_badge_gravity_bottom_end.xml</description>
        /// </item>
        /// <item>
        /// <term>2131886084</term>
        /// <description>AAPT Resource path: res/xml/standalone_badge_gravity_bottom_start.xml</description>
        /// </item>
        /// <item>
        /// <term>2131886085</term>
        /// <description>AAPT Resource path: res/xml/standalone_badge_gravity_top_start.xml</description>
        /// </item>
        /// <item>
        /// <term>2131886086</term>
        /// <description>AAPT Resource path: res/xml/standalone_badge_offset.xml</description>
        /// </item>
        /// <item>
        /// <term>2131886087</term>
        /// <description>AAPT Resource path: res/xml/xamarin_essentials_fileprovider_file_paths.xml</description>
        /// </item>
        /// </list>
        /// </summary>
        public partial class Xml {
            
            // aapt resource value: 0x7f0f0000
            public const int file_paths = 2131886080;
            
            // aapt resource value: 0x7f0f0001
            public const int image_share_filepaths = 2131886081;
            
            // aapt resource value: 0x7f0f0002
            public const int standalone_badge = 2131886082;
            
            // aapt resource value: 0x7f0f0003
            public const int standalone_badge_gravity_bottom_end = 2131886083;
            
            // aapt resource value: 0x7f0f0004
            public const int standalone_badge_gravity_bottom_start = 2131886084;
            
            // aapt resource value: 0x7f0f0005
            public const int standalone_badge_gravity_top_start = 2131886085;
            
            // aapt resource value: 0x7f0f0006
            public const int standalone_badge_offset = 2131886086;
            
            // aapt resource value: 0x7f0f0007
            public const int xamarin_essentials_fileprovider_file_paths = 2131886087;
            
            static Xml() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591
