// Stand-in member of the platform host's literal converter: the value of an IEC BOOL literal, which the
// EtherCAT editor (035) reads from an SDO parameter's "abort if error" flag.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class LiteralBooleanConversion
   {
      /// <summary>The value of TRUE/FALSE (optionally typed BOOL#, any case) or 1/0; FormatException otherwise.</summary>
      public static bool GetBoolean(this IConverterFromIEC converter, string stLiteral)
      {
         string st = stLiteral.Trim().ToUpperInvariant();
         if (st.StartsWith("BOOL#"))
         {
            st = st.Substring(5);
         }
         switch (st)
         {
            case "TRUE":
            case "1":
               return true;
            case "FALSE":
            case "0":
               return false;
         }
         throw new FormatException("Not a BOOL literal: " + stLiteral);
      }
   }
}
