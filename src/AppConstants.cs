/*
 * Holds launcher-wide settings that are filled once, when the type is first used, from the
 * StringTable and IntConstants lookups and from embedded resources. Every field stays fixed for
 * the life of the process except AppIcon, which is not readonly.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Launcher
{
   internal static class AppConstants
   {
      /// <summary>
      /// True only when the looked-up constant is nonzero.
      /// </summary>
      internal static readonly bool IsDebugBuild = IntConstants.Constant(0) != 0;
      internal static readonly string LauncherFileName = StringTable.GetString(1);
      internal static System.Drawing.Icon AppIcon = Resources.Icon;
      internal static readonly int RetryCount = IntConstants.Constant(4);
      internal static readonly string ServerUrl = StringTable.GetString(10);
      internal static readonly List<string> ServerUrls = new System.Collections.Generic.List<string>()
{
   StringTable.GetString(105)
};
      internal static readonly string ApiEndpoint = StringTable.GetString(194);
      internal static readonly List<string> FallbackUrls = new System.Collections.Generic.List<string>()
{
   StringTable.GetString(268)
};
   }
}
