/*
 * Builds a string table section. Added strings get 15-bit running ids, while the empty string and
 * the basic type names are preloaded with ids of 0x8100 and above, which lookups return but
 * WriteSection never writes. Plain strings, "x.y" component strings and mapping FB names live in
 * separate dictionaries; a single generator string and an optional Sdd reference are kept apart.
 * Lookups compare trimmed, lower-cased text and throw SafetyException when nothing matches.
 * _nStringCount is advanced by the add methods so WriteSection can write the count before the
 * entries, so every add must happen before WriteSection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.Safety
{
  internal class SafetyStringTableWriter : SafetyCodeSectionWriter
  {
    #region Variables
    private CodeFormatSectionTags _section;
    private Dictionary<string, int> _stringToRefId = new Dictionary<string, int>();
    private Dictionary<string, int> _mappingFBStringToRefId = new Dictionary<string, int>();
    private Dictionary<string, int> _stringToCompoRefId = new Dictionary<string, int>();
    /// <summary>
    /// The generator id comes from the running counter, but unlike the other ids it is not masked
    /// with 0x7FFF.
    /// </summary>
    private KeyValuePair<string, int>? _kvpGenerator = null;
    private string _stSddRef = null;

    // the running id for strings
    private int _nCurrentId = 0;
    /// <summary>
    /// Counts only added entries, never the preloaded ones, because WriteSection writes it as the
    /// number of entries that follow.
    /// </summary>
    private int _nStringCount = 0;
    #endregion

    internal SafetyStringTableWriter(SafetyCodeWriter scw, CodeFormatSectionTags section)
      : base(scw)
    {
      _section = section;

      // add basic string-references...
      _stringToRefId.Add(string.Empty, 0xFFFF);
      // Ids of 0x8100 and above mark predefined types. IsPrefefinedString makes WriteSection skip
      // them, but GetStringRef still returns them.
      _stringToRefId.Add(SafetyTypes.stSAFEBOOL, 0x8101);
      _stringToRefId.Add(SafetyTypes.stSAFEBYTE, 0x8161);
      _stringToRefId.Add(SafetyTypes.stSAFEINT, 0x8191);
      _stringToRefId.Add(SafetyTypes.stSAFEWORD, 0x8181);
      _stringToRefId.Add(SafetyTypes.stSAFEDWORD, 0x81A1);
      _stringToRefId.Add(SafetyTypes.stSAFEDINT, 0x81B3);
      _stringToRefId.Add(SafetyTypes.stSAFETIME, 0x81A5);

      _stringToRefId.Add(SafetyTypes.stBOOL, 0x8100);
      _stringToRefId.Add(SafetyTypes.stBYTE, 0x8160);
      _stringToRefId.Add(SafetyTypes.stINT, 0x8190);
      _stringToRefId.Add(SafetyTypes.stWORD, 0x8180);
      _stringToRefId.Add(SafetyTypes.stDWORD, 0x81A0);
      _stringToRefId.Add(SafetyTypes.stDINT, 0x81B2);
      _stringToRefId.Add(SafetyTypes.stTIME, 0x81A4);

      _stringToRefId.Add("ILLEGAL", 0x810F); // illegal for usage in declaration-section, preceding comment, ...
    }

    #region SafetyWriterSection Members
    public override void WriteSection()
    {
      // Write in-section-tag
      _scw.StartSection((int)_section << 24);     

      // entries want to know how many string are comming...
      _scw.WriteInt32(_nStringCount);

      // Write strings
      foreach (KeyValuePair<string,int> pair in _stringToRefId)
      {
        if(!IsPrefefinedString(pair.Value))
        {
          // Keeps the low 16 bits. Running ids are already at most 0x7FFF.
          int nRef = 0xFFFF & pair.Value;  
          _scw.WriteCString(nRef, pair.Key);
        }
      }

      // add the generator string
      if ( _kvpGenerator != null)
        _scw.WriteGeneratorVersion(_kvpGenerator.Value.Value, _kvpGenerator.Value.Key);

      // add the mapping FB-names to string
      foreach (KeyValuePair<string,int> pair in _mappingFBStringToRefId)
      {
        int nRef = 0xFFFF & pair.Value;
        _scw.WriteMappingFB(nRef, pair.Key);
      }

      // Add the component-access strings
      foreach (KeyValuePair<string, int> pair in _stringToCompoRefId)
      {
        // Splits the key at its dot, e.g. "fb.out" into "fb" and "out". Both parts resolve because
        // AddString registered each as a plain string.
        Debug.Assert(CheckCorrectDotPositionInCompoString(pair.Key));
        
        string stComponentOf = pair.Key.Substring(0, pair.Key.IndexOf("."));
        string stComponentName = pair.Key.Substring(pair.Key.IndexOf(".") + 1);
        
        _scw.WriteComponentAccess(pair.Value, GetStringRef(stComponentOf)
                                            , GetStringRef(stComponentName));
      }

      // Add Sdd-reference
      if ( _stSddRef != null)
        _scw.WriteCString(0x8000, _stSddRef);  // refId of safedoccomment always is type 2 stringreference

      // End string-section
      _scw.EndSection();
    }
    #endregion

    #region Content-Table-Methods
    private bool IsPrefefinedString(int nStringId)
    {    
      // Ids of 0x8100 or above are predefined. This includes the empty string's 0xFFFF.
      return nStringId >= 0x8100 ? true : false;
    }

    /// <summary>
    /// Null is ignored. When bCanBeComponent is true and the text has the valid "x.y" shape, the
    /// whole string goes to the component table and both parts are added as plain strings, so
    /// "fb.out" uses three ids. Otherwise the text is added as a plain string, unless an equal
    /// string already exists.
    /// </summary>
    public void AddString(string stToAdd, bool bCanBeComponent)
    {    
      if (stToAdd == null)
        return;

      // Build Refs for component-access...
      if (bCanBeComponent && CheckCorrectDotPositionInCompoString(stToAdd))
      {       
        if (!HasCompoRef(stToAdd))
        {
          string stComponentOf = stToAdd.Substring(0, stToAdd.IndexOf("."));
          string stComponentName = stToAdd.Substring(stToAdd.IndexOf(".") + 1);
          
          // Add component-Ref...
          _stringToCompoRefId.Add(stToAdd.Trim(),0x7FFF & _nCurrentId++);
          _nStringCount++;
          
          //Add single-refs for componentof and component...
          AddString(stComponentOf, false);
          AddString(stComponentName, false);
        }
      }
      else
      {
        // No bad duplication-handling-warnings here
        if (HasStringRef(stToAdd))
          return;

        _stringToRefId.Add(stToAdd.Trim(), (0x7FFF & _nCurrentId++));
        _nStringCount++;
      }
    }

    /// <summary>
    /// Uses the indexer, so an existing key takes the new id instead of throwing. The id is not
    /// masked, and if it is below 0x8100 the entry is written like any added string.
    /// </summary>
    public void AddReservedString(string stToAdd, int nReservedId)
    {
      // Overwrites an empty string ref
      _stringToRefId[stToAdd] = nReservedId;
      _nStringCount++;
    }

    /// <summary>
    /// Mapping names get ids from the same running counter but are written through WriteMappingFB.
    /// A name already known as a plain, mapping or generator string is skipped.
    /// </summary>
    public void AddMappingFBString(string stFBName)
    {      
      if (stFBName == null)
        return;
      
      // No bad duplication-handling-warnings here
      if (HasStringRef(stFBName))
        return;

      // Only for CFC since ST uses "canonical names"
      _mappingFBStringToRefId.Add(stFBName.Trim(), 0x7FFF & _nCurrentId++);      
      _nStringCount++;

    }

    public void AddString(string stToAdd)
    {
      AddString(stToAdd, false);
    }

    /// <summary>
    /// Only the first call raises the count. A later call replaces the text and takes a fresh id,
    /// so the table holds one generator string.
    /// </summary>
    public void AddGeneratorString(string stGeneratorString)
    {
      if (_kvpGenerator == null)
        _nStringCount++;
      _kvpGenerator = new KeyValuePair<string, int>(stGeneratorString, _nCurrentId++);
    }

    /// <summary>
    /// Only the last reference is kept and written.
    /// </summary>
    public void AddSddRef(string stSddRef)
    {     
      Debug.Assert(stSddRef != null);
      _stSddRef = stSddRef;
      _nStringCount++;
    }

    /// <summary>
    /// Accepts exactly one dot, not at either end: "a.b" passes, while "a.b.c", ".a" and "a." fail.
    /// A string without a dot also fails, so it is treated as plain.
    /// </summary>
    private bool CheckCorrectDotPositionInCompoString(string stCompo)
    {
      if ( stCompo.Contains(".") == false)
        return false;

      if (stCompo.StartsWith("."))
        return false;

      if (stCompo.EndsWith("."))
        return false;

      string stAfterFirstDot = stCompo.Substring(stCompo.IndexOf(".") + 1);

      // For now a not nested component allowed, only x.y...

      if (stAfterFirstDot.Contains("."))
        return false;

      return true;
    }

    public int GetStringRef(string stToLookup)
    {
      // First lookup "normal" strings
      return GetStringRef(stToLookup, false);
    }

    /// <summary>
    /// With bCheckComponentFirst, the order is component, plain, mapping; otherwise it is plain,
    /// component, mapping. The generator string is tried last in both cases. The first match wins,
    /// so a text present in two tables resolves by this order.
    /// </summary>
    internal int GetStringRef(string stToLookup, bool bCheckComponentFirst)
    {      
      int nFoundStringRef = -1;
      
      // lookup component strings first sometimes...
      if (bCheckComponentFirst)
      {
        if (GetCompoStringRef(stToLookup, out nFoundStringRef))
        {
          return nFoundStringRef;
        }
  
        // lookup normal strings...
        if(GetContentStringRef(stToLookup, out nFoundStringRef))
        {
          return nFoundStringRef;
        }

        // lookup mapping-fbstrings...
        if (GetMappingStringRef(stToLookup, out nFoundStringRef))
        {
          return nFoundStringRef;
        }

      }
      else
      {
        // lookup normal strings first...
        if (GetContentStringRef(stToLookup, out nFoundStringRef))
        {
          return nFoundStringRef;
        }
        
        // lookup component strings...
        if(GetCompoStringRef(stToLookup, out nFoundStringRef))
        {
          return nFoundStringRef;
        }

        // lookup mapping-fbstrings...
        if (GetMappingStringRef(stToLookup, out nFoundStringRef))
        {
          return nFoundStringRef;
        }
      }

      // lookup generator-string...
      if ( _kvpGenerator != null )
      {
        // Matches the generator case-insensitively after trimming, like the other tables.
        if ( _kvpGenerator.Value.Key.Trim().ToLowerInvariant() == stToLookup.Trim().ToLowerInvariant())
        {
          return _kvpGenerator.Value.Value;
        }      
      }
      
      // no ref found internal-error
      throw new SafetyException(StringsSafety.InternalErrorOccured);
    }

    /// <summary>
    /// Scans every key because the lookup ignores case and surrounding whitespace, which the
    /// dictionary's own comparer does not. Each call is linear in the table size.
    /// </summary>
    private bool GetContentStringRef(string stToLookup, out int foundRef)
    {
      foreach (string stKey in _stringToRefId.Keys)
      {
        if (stKey.Trim().ToLowerInvariant() == stToLookup.Trim().ToLowerInvariant())
        {
          foundRef = _stringToRefId[stKey];
          return true;
        }
      }

      foundRef = -1;
      return false;
    }

    private bool GetCompoStringRef(string stToLookup, out int foundRef)
    {      
      foreach (string stKey in _stringToCompoRefId.Keys)
      {
        if (stKey.Trim().ToLowerInvariant() == stToLookup.Trim().ToLowerInvariant())
        {
          foundRef = _stringToCompoRefId[stKey];
          return true;
        }
      }
     
      foundRef = -1;
      return false;
    }

    private bool GetMappingStringRef(string stToLookup, out int foundRef)
    {
      foreach (string stKey in _mappingFBStringToRefId.Keys)
      {
        if (stKey.Trim().ToLowerInvariant() == stToLookup.Trim().ToLowerInvariant())
        {
          foundRef = _mappingFBStringToRefId[stKey];
          return true;
        }
      }

      foundRef = -1;
      return false;
    }

    /// <summary>
    /// Does not look at component strings. A null argument throws NullReferenceException at Trim.
    /// </summary>
    public bool HasStringRef(string stToLookup)
    {
      // normal strings
      foreach (string stKey in _stringToRefId.Keys)
      {
        if (stKey.Trim().ToLowerInvariant() == stToLookup.Trim().ToLowerInvariant())
        {
          return true;
        }
      }

      // mapping-msg-strings
      foreach (string stKey in _mappingFBStringToRefId.Keys)
      {
        if (stKey.Trim().ToLowerInvariant() == stToLookup.Trim().ToLowerInvariant())
        {
          return true;
        }
      }

      // generator-string
      if ( _kvpGenerator != null )
      {
        if ( _kvpGenerator.Value.Key.Trim().ToLowerInvariant() == stToLookup.Trim().ToLowerInvariant())
          return true;
      }

      return false;
    }

    private bool HasCompoRef(string stToLookup)
    {
      foreach (string stKey in _stringToCompoRefId.Keys)
      {
        if ( stKey.Trim().ToLowerInvariant() == stToLookup.Trim().ToLowerInvariant() )
          return true;
      }
      
      return false;
    }
    #endregion

  }
}
