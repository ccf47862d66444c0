/*
 * Writes a view-only string table whose entries sit at ids the caller chooses through ForceString.
 * Ids must be given in strictly increasing order. GetStringAt reads an entry back by id, and
 * HasContent tells whether any string was added.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.Safety
{
  internal class SafetyViewOnlyStringTableWriter : SafetyCodeSectionWriter
  {
    #region Variables
    private CodeFormatSectionTags _section;
    private Dictionary<int, string> _strings = new Dictionary<int,string>();

    // the running id for strings
    private int _nCurrentId = 0;
    private int _nStringCount = 0;
    #endregion

    internal SafetyViewOnlyStringTableWriter(SafetyCodeWriter scw)
      : base(scw)
    {
      _section = CodeFormatSectionTags.ViewOnlyStringTable;
    }

    public bool HasContent
    {
      get { return _nStringCount > 0; }
    }

    public override void WriteSection()
    {
      // Write in-section-tag
      _scw.StartSection((int)_section << 24);


      // entries want to know how many string are comming...
      _scw.WriteInt32(_nStringCount);

      // Write strings
      foreach (KeyValuePair<int,string> pair in _strings)
      {
        _scw.WriteCString(pair.Key, pair.Value);
      }

      // End string-section
      _scw.EndSection(); 
    }


    public void ForceString(string stToAdd, int forcedRef)
    {
      // The id must lie in 0..0x7FFF and not below the next free id. For example, after forcing 5
      // the next id must be 6 or more, otherwise SafetyException is thrown.
      if (forcedRef > 0x7FFF)
        throw new SafetyException(StringsSafety.InternalErrorOccured);

      if (forcedRef < _nCurrentId)
        throw new SafetyException(StringsSafety.InternalErrorOccured);

      _strings.Add(0x7FFF & forcedRef, stToAdd.Trim());      
      _nStringCount++;

      _nCurrentId = forcedRef + 1;
    }

    /// <summary>
    /// An id that was never forced throws SafetyException.
    /// </summary>
    public string GetStringAt(int index)
    {
      if (_strings.ContainsKey(index))
        return _strings[index];
      
      throw new SafetyException(StringsSafety.InternalErrorOccured);
    }
  }
}
