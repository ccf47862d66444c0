/*
 * Collects constants for a value table section. Each constant is keyed by a string of value, type,
 * value info, layout info and usage, so the same constant added twice gets one entry and one id.
 * Ids come from a running counter in order of first addition. The GetValueId overloads rebuild the
 * same key and return the stored id, throwing SafetyException when the constant was not added
 * first. The string overloads derive type, value info and layout info through SafetyValueEncoder
 * and SafetyValueChecker, so adding and looking up the same literal produce the same key.
 * WriteSection writes the entry count and then each entry, choosing the writer call by usage.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.Safety
{
  internal class SafetyValueTableWriter : SafetyCodeSectionWriter
  {
    #region Variables
    private Dictionary<string, Constant> _valueTable = new Dictionary<string, Constant>();
    /// <summary>
    /// Never reset, so ids stay unique across every AddValue call on this instance.
    /// </summary>
    private int _nCurrValueId = 0;
    #endregion

    internal SafetyValueTableWriter(SafetyCodeWriter scw)
      : base(scw)
    {
    }

    public override void WriteSection()
    {
      _scw.StartSection(0x12000000);

      // The count includes the reserved entry when AddReservedValue was called.
      _scw.WriteInt32(_valueTable.Count); // contains offset

      // write all constants
      foreach(KeyValuePair<string, Constant> kvp in _valueTable)
      {
        // InputOffset and OutputOffset entries carry only id and binary value. ParameterCrc is
        // marked first and then written like a normal entry; any other usage is written normally.
        switch(kvp.Value.Usage)
        {
          case ConstantUsage.InputOffset:
            // Keeps the low 24 bits of the id.
            _scw.WriteInputOffsetEntry(0xFFFFFF & kvp.Value.nId, kvp.Value.nBinaryVal);   
            break;

          case ConstantUsage.OutputOffset:
            _scw.WriteOutputOffsetEntry(0xFFFFFF & kvp.Value.nId, kvp.Value.nBinaryVal); 
            break;

          case ConstantUsage.ParameterCrc:
            _scw.MarkParameterCrcValueEntry();
            _scw.WriteValueTableEntry(0xFFFFFF & kvp.Value.nId, kvp.Value.nBinaryVal, kvp.Value.nValueInfo, kvp.Value.nLayoutInfo);
            break;

          default:
            _scw.WriteValueTableEntry(0xFFFFFF & kvp.Value.nId, kvp.Value.nBinaryVal, kvp.Value.nValueInfo, kvp.Value.nLayoutInfo);
            break;
        }        
      }     
      
      _scw.EndSection();
    }

    public void AddValue(string stType, int nValue, int nValueInfo, int nLayoutInfo)
    {
      // Always keys with Normal usage, matching the first GetValueId overload.
      string stCode = BuildLookupKey(nValue.ToString(), stType, nValueInfo.ToString(), nLayoutInfo.ToString(), ConstantUsage.Normal.ToString());

      // Do not propagate constants twice...
      if (!_valueTable.ContainsKey(stCode))
      {
        Constant cnst = new Constant();
        cnst.nId = _nCurrValueId++;
        cnst.nBinaryVal = nValue;
        cnst.nValueInfo = nValueInfo;
        cnst.nLayoutInfo = nLayoutInfo;
        
        // The ContainsKey check above means this line only ever inserts.
        _valueTable[stCode] = cnst; // do fast adding, maybe overwriting...
      }
    }

    public void AddValue(int nValue, CodeFormatBaseType type, ConstantUsage usage)
    {
      // Value info is the enum's integer and layout is 0. For example, 5 as SAFEINT with Normal
      // usage gives "5|SAFEINT|<SAFEINT as int>|0|Normal".
      string stCode = BuildLookupKey(nValue.ToString(), type.ToString(), ((int)type).ToString(), 0.ToString(), usage.ToString());

      // Do not propagate constants twice...
      if (!_valueTable.ContainsKey(stCode))
      {
        Constant cnst = new Constant();
        cnst.nId = _nCurrValueId++;
        cnst.nBinaryVal = nValue;
        cnst.nValueInfo = (int)type;
        cnst.nLayoutInfo = 0;
        cnst.Usage = usage;

        _valueTable[stCode] = cnst; // do fast adding, maybe overwriting...
      }
    }

    /// <summary>
    /// Defaults the type to SAFEINT. The matching GetValueId(int, ConstantUsage) does the same.
    /// </summary>
    public void AddValue(int nValue, ConstantUsage usage)
    {
      AddValue(nValue, CodeFormatBaseType.SAFEINT, usage);
    }

    public void AddValue(string stValue)
    {
      int nTypeCode, nValueInfo, nLayoutInfo;      
      string stValuValueRelevant;
      // GetValueId(string) derives these values and passes them in the same argument positions, so
      // a literal added here is found there.
      SafetyValueEncoder.DetermineConstant(stValue, out nTypeCode, out stValuValueRelevant, out nValueInfo, out nLayoutInfo);

      AddValue(stValuValueRelevant, nTypeCode, nValueInfo, nLayoutInfo);
    }

    public void AddValue(string stValue, string stType)
    {
      int nValueInfo, nLayoutInfo;
      // SafetyValueChecker supplies the binary value. EncodeLiteralFormat derives value info and
      // layout info for the given type name.
      SafetyValueChecker svc = new SafetyValueChecker(stValue);
      SafetyValueEncoder.EncodeLiteralFormat(stValue, SafetyTypes.ToBaseType(stType), out nValueInfo, out nLayoutInfo);
      AddValue(stType, svc.Value, nValueInfo, nLayoutInfo);
    }

    /// <summary>
    /// Stored under the empty-string key, so a second call replaces the first. The id is the
    /// caller's, not the running counter's.
    /// </summary>
    public void AddReservedValue(int nValue, int nValueId)
    {
      // Overwrites an empty string ref
      Constant cnst = new Constant();
      cnst.nId = nValueId;
      cnst.nBinaryVal = nValue;      
      
      _valueTable[string.Empty] = cnst; 
    }

    public int GetValueId(string stType, int nValue, int nValueInfo, int nLayoutInfo)
    {
      // now lookup string in our table
      string stCode = BuildLookupKey(nValue.ToString(), stType,  nValueInfo.ToString() , nLayoutInfo.ToString(), ConstantUsage.Normal.ToString());

      // Looks for the ID and returns it...since we make sure these keys are in here.
      if (_valueTable.ContainsKey(stCode))
      {
        return _valueTable[stCode].nId;
      }
      
      throw new SafetyException(StringsSafety.InternalErrorOccured);
    }

    public int GetValueId(int nValue, CodeFormatBaseType type, ConstantUsage usage)
    {
      // Mirrors the key built in AddValue(int, CodeFormatBaseType, ConstantUsage).
      string stCode = BuildLookupKey(nValue.ToString(), type.ToString(), ((int)type).ToString(), 0.ToString(), usage.ToString());
      if (_valueTable.ContainsKey(stCode))
      {
        return _valueTable[stCode].nId;
      }

      throw new SafetyException(StringsSafety.InternalErrorOccured);
    }

    public int GetValueId(int nValue, ConstantUsage usage)
    {
      return GetValueId(nValue, CodeFormatBaseType.SAFEINT, usage);
    }

    public int GetValueId(string stValue)
    {
      int nTypeCode, nValueInfo, nLayoutInfo;
      string stRelevantValue;
      SafetyValueEncoder.DetermineConstant(stValue, out nTypeCode, out stRelevantValue, out nValueInfo, out nLayoutInfo);

      int nId = GetValueId(stRelevantValue, nTypeCode, nValueInfo, nLayoutInfo);

      return nId;
    }

    public int GetValueId(string stValue, string stType)
    {
      int nValueInfo, nLayoutInfo;
      SafetyValueChecker svc = new SafetyValueChecker(stValue);
      SafetyValueEncoder.EncodeLiteralFormat(stValue, SafetyTypes.ToBaseType(stType), out nValueInfo, out nLayoutInfo);

      int nId = GetValueId(stType, svc.Value, nValueInfo, nLayoutInfo);

      return nId;
    }

    // not realy that elegant but working quite nice..
    private string BuildLookupKey(string stValue, string stType, string stValueInfo, string stLayoutInfo, string stUsage)
    {
      // Joins value, type, value info, layout info and usage with '|'; e.g. 5, "SAFEINT", 3, 0,
      // Normal gives "5|SAFEINT|3|0|Normal".
      string stLookupKey = stValue + "|" + stType + "|" + stValueInfo + "|" + stLayoutInfo + "|" + stUsage;
      return stLookupKey;
    }
  }
}
