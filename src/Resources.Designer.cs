namespace Launcher
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;

    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal sealed class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("QuavaVel.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string CysaNoFont
        {
            get
            {
                return ResourceManager.GetString("CysaNoFont", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap fastping
        {
            get
            {
                object obj = ResourceManager.GetObject("fastping", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap fastping_hover
        {
            get
            {
                object obj = ResourceManager.GetObject("fastping_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap frame_real
        {
            get
            {
                object obj = ResourceManager.GetObject("frame_real", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static byte[] HtmlAgilityPack
        {
            get
            {
                object obj = ResourceManager.GetObject("HtmlAgilityPack", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Drawing.Icon Icon
        {
            get
            {
                object obj = ResourceManager.GetObject("icon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static byte[] ICSharpCode_SharpZipLib
        {
            get
            {
                object obj = ResourceManager.GetObject("ICSharpCode.SharpZipLib", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Drawing.Bitmap install_client
        {
            get
            {
                object obj = ResourceManager.GetObject("install_client", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap install_client_hover
        {
            get
            {
                object obj = ResourceManager.GetObject("install_client_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static byte[] Interop_MediaPlayer
        {
            get
            {
                object obj = ResourceManager.GetObject("Interop.MediaPlayer", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Newtonsoft_Json
        {
            get
            {
                object obj = ResourceManager.GetObject("Newtonsoft.Json", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.Drawing.Bitmap test_back
        {
            get
            {
                object obj = ResourceManager.GetObject("test_back", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
