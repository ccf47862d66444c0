// Stand-in for the IDE platform: the call forms the visual element model (663) uses for the object manager's load state
// and the IEC literal converter, handed on to the forms the stand-in holds.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
   public static class ObjectManagerLoadProjectFinished
   {
      /// <summary>Whether the project finished loading; the objects still to load come back in the ref argument.</summary>
      public static bool IsLoadProjectFinished(this IObjectManager objectManager, int nProjectHandle, ref int nObjectsRemaining)
      {
         return objectManager.IsLoadProjectFinished(nProjectHandle, out nObjectsRemaining);
      }
   }

   public static class LiteralConverterRefForms
   {
      /// <summary>Parses an IEC integer literal into its value and type class.</summary>
      public static void GetInteger(this ILiteralConverter converter, string stLiteral, ref object value, ref TypeClass typeClass)
      {
         converter.GetInteger(stLiteral, out value, out typeClass);
      }

      /// <summary>Parses an IEC real literal ("1.5", "REAL#1.5", "LREAL#1_000.5", "1E3") into its value and type
      /// class (LREAL where the literal says so, REAL otherwise).</summary>
      public static void GetReal(this ILiteralConverter converter, string stLiteral, ref object value, ref TypeClass typeClass)
      {
         if (stLiteral == null)
            throw new ArgumentNullException("stLiteral");
         string stText = stLiteral.Trim();
         typeClass = TypeClass.REAL;
         int nHash = stText.IndexOf('#');
         if (nHash >= 0)
         {
            if (string.Equals(stText.Substring(0, nHash), "LREAL", StringComparison.OrdinalIgnoreCase))
               typeClass = TypeClass.LREAL;
            stText = stText.Substring(nHash + 1);
         }
         value = double.Parse(stText.Replace("_", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>The precompile utilities' look-up of a compiled type by its name, which the element model's type
   /// nodes try before their keyword table. The stand-in's precompile utilities do not offer it.</summary>
   public interface IPreCompileUtilities3 : IPreCompileUtilities
   {
      PELTELOR.ElreVia.Core.LanguageModel.ICompiledType GetCompiledType(string stType);
   }
}
