/*
 * Defines an attribute that accepts a string argument and discards it.
 */
namespace Launcher
{
   internal class AssemblyInfoAttribute : System.Attribute
   {
      public AssemblyInfoAttribute(string str)
      {

      }
   }
}
