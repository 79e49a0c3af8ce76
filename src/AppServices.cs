/*
 * Keeps one lazily created instance that carries the current server list and server info, which
 * callers set and read through ListInfo and ServInfo. ResetInstance calls Release, which is empty,
 * then drops the instance, so the next GetInstance builds a fresh one with both values null.
 */
namespace Launcher
{
   internal sealed class AppServices : ServiceBase
   {
      private static AppServices Instance;
      private ServerListInfo listInfo;
      private ServerInfo servInfo;

      private AppServices()
      {
         ListInfo = null;
      }

      internal static AppServices GetInstance()
      {
         if((object.ReferenceEquals(Instance, null)))
         {
            Instance = new AppServices();
         }

         return Instance;
      }

      internal static void ResetInstance()
      {
         if(!(object.ReferenceEquals(Instance, null)))
         {
            Instance.Release();
            Instance = null;
         }
      }

      internal ServerListInfo ListInfo
      {
         get
         {
            return listInfo;
         }
         set
         {
            listInfo = value;
         }
      }

      internal ServerInfo ServInfo
      {
         get
         {
            return servInfo;
         }
         set
         {
            servInfo = value;
         }
      }

      private void Release()
      {
      }
   }
}
