// Stand-in for pieces of the IDE platform's language model (the platform host is not rebuilt) that the visual
// editor's integrated visualization (661's RequiredExternalMethods) calls when it writes a typed-in value to a
// variable: the scanner's date and time literals (GetDate, GetDateAndTime, GetTimeOfDay, read from the token's text),
// the scanner version with the long date and time literals (IScanner7, which the host's scanner implements), whether a
// type class is a number, and the monitoring utilities' check of an enumeration value. Called members only.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The scanner with the long date and time literals (LDATE, LDATE_AND_TIME, LTIME_OF_DAY): their values in
   /// nanoseconds (since 1970-01-01, since midnight); bHasFailed where the literal does not fit.</summary>
   [ReleasedInterface]
   public interface IScanner7 : IScanner
   {
      void GetLDate(IToken token, ref long value, out bool bHasFailed);

      void GetLDateAndTime(IToken token, ref long value, out bool bHasFailed);

      void GetLTimeOfDay(IToken token, ref long value, out bool bHasFailed);
   }

   /// <summary>The date and time literals of a scanned token: D#2024-01-31, DT#2024-01-31-12:30:00.5,
   /// TOD#12:30:00.5 (also with the long prefixes DATE#, DATE_AND_TIME#, TIME_OF_DAY#); the value is left as it was and
   /// bHasFailed set where the text is no such literal. A time of day is a DateTime on the first day (0001-01-01).</summary>
   public static class ScannerDateAndTimeLiterals
   {
      private static readonly string[] s_dateFormats = { "yyyy-M-d" };
      private static readonly string[] s_dateAndTimeFormats = { "yyyy-M-d-H:m:s.FFFFFFF", "yyyy-M-d-H:m:s", "yyyy-M-d-H:m" };
      private static readonly string[] s_timeOfDayFormats = { "H:m:s.FFFFFFF", "H:m:s", "H:m" };

      public static void GetDate(this IScanner scanner, IToken token, ref DateTime value, out bool bHasFailed)
      {
         bHasFailed = !TryParse(scanner.GetTokenText(token), s_dateFormats, ref value);
      }

      public static void GetDateAndTime(this IScanner scanner, IToken token, ref DateTime value, out bool bHasFailed)
      {
         bHasFailed = !TryParse(scanner.GetTokenText(token), s_dateAndTimeFormats, ref value);
      }

      public static void GetTimeOfDay(this IScanner scanner, IToken token, ref DateTime value, out bool bHasFailed)
      {
         DateTime time = DateTime.MinValue;
         bHasFailed = !TryParse(scanner.GetTokenText(token), s_timeOfDayFormats, ref time);
         if (!bHasFailed)
            value = new DateTime(time.TimeOfDay.Ticks);
      }

      private static bool TryParse(string stLiteral, string[] formats, ref DateTime value)
      {
         if (stLiteral == null)
            return false;
         string stValue = stLiteral.Substring(stLiteral.IndexOf('#') + 1).Replace("_", string.Empty).Trim();
         DateTime parsed;
         if (!DateTime.TryParseExact(stValue, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
            return false;
         value = parsed;
         return true;
      }
   }

   /// <summary>Whether a type class is a number: an integer or a real.</summary>
   public static class TypeInfoIsNumber
   {
      public static bool IsNumber(this ITypeInfo typeInfo, TypeClass typeClass)
      {
         return typeInfo.IsInteger(typeClass) || typeInfo.IsReal(typeClass);
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>The monitoring utilities: whether a text is a value a variable of the type may be given online.</summary>
   public interface IMonitoringUtilities
   {
      /// <summary>Throws FormatException where the text is no value of the type.</summary>
      void CheckValidValue(ICompiledType type, string stValue, Guid applicationGuid);
   }

   /// <summary>The monitoring utilities of the stand-in: an enumeration's value is checked for the form of a name
   /// (Value or Type#Value, also qualified with dots); the host checks it against the enumeration's declaration,
   /// which the stand-in has no compiler for.</summary>
   [TypeGuid("{EB4CA007-B3ED-4700-8EB8-DA77DADFE256}")]
   public sealed class MonitoringUtilities : IMonitoringUtilities
   {
      private static readonly Regex s_enumValue = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*([#.][A-Za-z_][A-Za-z0-9_]*)*$");

      public void CheckValidValue(ICompiledType type, string stValue, Guid applicationGuid)
      {
         if (type == null)
            throw new ArgumentNullException(nameof(type));
         if (stValue == null || !s_enumValue.IsMatch(stValue.Trim()))
            throw new FormatException("'" + stValue + "' is no value of the type");
      }
   }
}
