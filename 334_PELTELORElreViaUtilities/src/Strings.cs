/*
 * Holds the fixed English texts used by the utilities' exceptions and messages, grouped as archive
 * signature and timestamp checks, a file size limit, and command-line parameter parsing.
 */
namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// The texts of the utilities' messages and exceptions.
   /// </summary>
   internal static class Strings
   {
      internal static string ArchiveVerificationException { get; } = "There was a problem verifying the signature of this archive. Please check that the archive signature is still valid and the signing certificate is trusted on this machine.";
      internal static string InvalidTsaContentType { get; } = "Timestamp Response content type was invalid.";
      internal static string TimestampValidationError { get; } = "Timestamp token could not be validated.";
      internal static string UnableToRetrieveTimestamp { get; } = "Unable to retrieve Timestamp.";
      /// <summary>
      /// The stated limit is files under 2 gigabytes.
      /// </summary>
      internal static string FileTooLong { get; } = "The file is too long. This operation is currently limited to supporting files less than 2 gigabytes in size.";
      /// <summary>
      /// Each text that contains {0} is a composite format string and needs one argument, such as
      /// the offending character or option name.
      /// </summary>
      internal static string IllegalParameterStart { get; } = "Illegal character '{0}' at the start of a parameter.";
      internal static string OptionOrSwitchExpected { get; } = "The name of an option or switch is expected after '{0}'.";
      internal static string OptionValueMissing { get; } = "The option '{0}' has no value.";
      /// <summary>
      /// {0} receives the rejected parameter text.
      /// </summary>
      internal static string InvalidParameter { get; } = "Invalid parameter: {0}";
      internal static string EmptyParameter { get; } = "Empty parameter.";
   }
}
