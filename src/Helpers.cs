using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;

namespace Launcher
{
    internal static class StringJoiner2
    {
        internal static string Concatenate(string a, string b)
        {
            return string.Concat(a, b);
        }
    }

    internal static class StringJoiner3
    {
        internal static string Concatenate(string a, string b, string c)
        {
            return string.Concat(a, b, c);
        }
    }

    internal static class StringArrayFactory
    {
        internal static string[] CreateStringArray(int a)
        {
            return new string[a];
        }
    }

    internal static class StringArrayLength
    {
        internal static int Length(string[] a)
        {
            return a.Length;
        }
    }

    internal static class StringUnbox
    {
        internal static string ToString(object a)
        {
            return (string)a;
        }
    }

    internal static class ImageUnbox
    {
        internal static Image ToImage(object a)
        {
            return (Image)a;
        }
    }

    internal static class FileHelper2
    {
        internal static void WriteAllBytes(string a, byte[] b)
        {
            File.WriteAllBytes(a, b);
        }
    }

    internal static class ReflectedTypeHandle2
    {
        /// <summary>
        /// The handle of the form whose resources MessageDialog.InitializeComponent loads.
        /// </summary>
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(MessageDialog).TypeHandle;
        }
    }

    // Each holder field stands for null of its type.
    internal static class StringHolder
    {
        internal static readonly string Text = null;
    }

    internal static class ImageHolder
    {
        internal static readonly Image Image = null;
    }

    internal static class ThreadHolder
    {
        internal static readonly Thread Thread = null;
    }

    internal static class ObjectHolder
    {
        internal static readonly object Value = null;
    }

    internal static class ZipFileHolder
    {
        internal static readonly StepRunner ZipFile = null;
    }

    internal static class HttpRequestHolder
    {
        internal static readonly HttpWebRequest Request = null;
    }

    internal static class HttpResponseHolder
    {
        internal static readonly HttpWebResponse Response = null;
    }

    internal static class MediaPlayerHolder
    {
        internal static readonly MediaPlayer.MediaPlayerClass Player = null;
    }
}
