/*
 * Version kind for "=", which ToString prints back as "=".
 */
namespace PELTELOR.ElreVia.LibManEditor
{
   internal class SameAsContainerVersion : AbstractVersion
   {
      public override string ToString()
      {
         return "=";
      }
   }
}
