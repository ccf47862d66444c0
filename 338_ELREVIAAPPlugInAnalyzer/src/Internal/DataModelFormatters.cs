/*
 * Defines single-member internal enums over each integral underlying type, each with its own
 * value, plus a shared justification string for suppressing the S101 naming check.
 */
namespace ELREVIA.APPlugInAnalyzer.Internal {
  internal enum ByteEnumm : sbyte {
    Value = 1
  }

  internal enum Int16Enumm : short {
    Value = -2
  }

  internal enum Int32Enumm : int {
    Value = -3
  }

  internal enum Int64Enumm : long {
    Value = -4
  }

  internal enum SByteEnumm : sbyte {
    Value = -1
  }

  /// <summary>
  /// Because it is const, the text can be used in attribute arguments such as suppression
  /// justifications.
  /// </summary>
  internal static class SuppressMessageHelper {
    public const string S101Justification = "Compromise between avoiding name clashes with the System.Reflection namespace and consistent naming within the APPlugInAnalyzer.Internal namespace.";
  }

  internal enum UInt16Enumm : ushort {
    Value = 2
  }

  internal enum UInt32Enumm : uint {
    Value = 3
  }

  internal enum UInt64Enumm : ulong {
    Value = 4
  }

}
