/*
 * Maps operator keywords such as "AND" or "LT" to pairs of SafetyOpCodes, built once in the static
 * constructor. Each pair holds the same code twice, so the normal and extended codes match.
 * GetOpCode reads a pair, IsComparisonOperatorCode classifies a keyword by the numeric range of
 * its normal code, and IsOtherOperatorCode tests membership. AddMetaStringsToTable registers an
 * object's name, version and comment strings in a string table, plus a generator string taken from
 * the version service.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.SafetyVersion;

namespace PELTELOR.ElreVia.Safety
{
  /// <summary>
  /// Helper class for the SafetyCodeWriter
  /// </summary>
  public static class SafetyCodeWriterHelper
  {
    #region Variables
    [SuppressMessage("AP.Naming", "ProtectedStaticFieldName")]
    private static Dictionary<string, SafetyOpCodes[]> _stringToOtherOperatorCodes;
    #endregion

    #region Constructor
    static SafetyCodeWriterHelper()
    {
      // Uses the default string comparer, so keys are case-sensitive: "and" is not found, only
      // "AND".
      _stringToOtherOperatorCodes = new Dictionary<string, SafetyOpCodes[]>();
      _stringToOtherOperatorCodes.Add("AND", new SafetyOpCodes[] { SafetyOpCodes.AndOpCode, SafetyOpCodes.AndOpCode });
      _stringToOtherOperatorCodes.Add("OR", new SafetyOpCodes[] { SafetyOpCodes.OrOpCode, SafetyOpCodes.OrOpCode });
      _stringToOtherOperatorCodes.Add("NOT", new SafetyOpCodes[] { SafetyOpCodes.NotOpCode, SafetyOpCodes.NotOpCode });
      _stringToOtherOperatorCodes.Add("XOR", new SafetyOpCodes[] { SafetyOpCodes.XorOpCode, SafetyOpCodes.XorOpCode });
      _stringToOtherOperatorCodes.Add("ADD", new SafetyOpCodes[] { SafetyOpCodes.Add, SafetyOpCodes.Add });
      _stringToOtherOperatorCodes.Add("SUB", new SafetyOpCodes[] { SafetyOpCodes.SubOpCode, SafetyOpCodes.SubOpCode });
      _stringToOtherOperatorCodes.Add("MUL", new SafetyOpCodes[] { SafetyOpCodes.Mul, SafetyOpCodes.Mul });
      _stringToOtherOperatorCodes.Add("DIV", new SafetyOpCodes[] { SafetyOpCodes.Div, SafetyOpCodes.Div });
      _stringToOtherOperatorCodes.Add("EQ", new SafetyOpCodes[] { SafetyOpCodes.Eq, SafetyOpCodes.Eq });
      _stringToOtherOperatorCodes.Add("NE", new SafetyOpCodes[] { SafetyOpCodes.Ne, SafetyOpCodes.Ne });
      _stringToOtherOperatorCodes.Add("LT", new SafetyOpCodes[] { SafetyOpCodes.Lt, SafetyOpCodes.Lt });
      _stringToOtherOperatorCodes.Add("LE", new SafetyOpCodes[] { SafetyOpCodes.Le, SafetyOpCodes.Le });
      _stringToOtherOperatorCodes.Add("GT", new SafetyOpCodes[] { SafetyOpCodes.Gt, SafetyOpCodes.Gt });
      _stringToOtherOperatorCodes.Add("GE", new SafetyOpCodes[] { SafetyOpCodes.Ge, SafetyOpCodes.Ge });
    }
    #endregion

    #region Public Util-Methods
    internal static void GetOpCode(string stCode, out SafetyOpCodes codeNormal, out SafetyOpCodes codeExt)
    {
      // An unknown key throws KeyNotFoundException. IsComparisonOperatorCode checks membership
      // first for that reason.
      codeNormal = _stringToOtherOperatorCodes[stCode][0];
      codeExt = _stringToOtherOperatorCodes[stCode][1];
    }

    internal static bool IsComparisonOperatorCode(string stCode)
    {
      if (!_stringToOtherOperatorCodes.ContainsKey(stCode))
        return false;

      SafetyOpCodes code, codeExt;
      GetOpCode(stCode, out code, out codeExt);

      // Classifies by the numeric value of the normal code, inclusive of both bounds, not by the
      // keyword.
      return ((uint)code >= 0x30000000u && (uint)code <= 0x35000000u);
    }

    internal static bool IsOtherOperatorCode(string stCode)
    {
      return _stringToOtherOperatorCodes.ContainsKey(stCode);
    }

    internal static void AddMetaStringsToTable(IObjectMetaInfo objMetaInfo, SafetyStringTableWriter sstw)
    {
      //Add each meta string
      sstw.AddString(objMetaInfo.ObjectName);
      // AddString ignores null and skips any string already present after trimming and
      // case-folding, so repeated meta strings get a single entry.
      sstw.AddString(objMetaInfo.ObjectVersionString);
      sstw.AddString(objMetaInfo.ObjectComment);
      SafetyVersion.ISafetyVersionService safetyVersionService = APEnvironment.CreateSafetyVersionService();
      // Overwrites FormatDisplay on the passed object, so the value later looked up from
      // objMetaInfo is the one registered here. AddGeneratorString keeps only one generator entry
      // and replaces any earlier one.
      objMetaInfo.FormatDisplay = safetyVersionService.GetPartialVersionString();      
      sstw.AddGeneratorString(objMetaInfo.FormatDisplay);
    }
    #endregion

  }
}
