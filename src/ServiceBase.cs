namespace Launcher
{
   /// <summary>
   /// Base of the shared service instances.
   /// </summary>
   internal abstract class ServiceBase
   {
   }
}
