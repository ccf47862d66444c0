// The exception of a refused profile name, written from its callers in 665 (Utilities.CheckProfileName); split from
// RepositoryContracts.cs, whose contracts compile in the visual object's project (164): its message reads 665's Strings,
// so it compiles in 665's project.
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
   /// <summary>
   /// A profile or extension name part (company, name or version, as Utilities.CheckProfileName numbers them: 0, 1, 2)
   /// that is empty, holds a character a path may not hold, or is the reserved legacy name.
   /// </summary>
   [Serializable]
   public class InvalidProfileNameException : Exception
   {
      private readonly int _nType;

      public InvalidProfileNameException(string stProfileName, bool bExtension, int nType)
      {
         _nType = nType;
      }

      public override string Message
      {
         get
         {
            switch (_nType)
            {
               case 0: return string.Format(Strings.ValueNotAllowed, Strings.Company);
               case 2: return Strings.InvalidVersion;
               default: return string.Format(Strings.ValueNotAllowed, Strings.Name);
            }
         }
      }
   }
}
