/*
 * Turns a byte array holding a run of code objects into a list of ICodeObject, one per entry in
 * appPositions.ObjectPositions. Each object gets its own ObjectStreamReader starting at the
 * running byte offset. The reader reads, in fixed order, the meta info section (which yields the
 * object length), the meta string table, a set of sections chosen by object type, any excess
 * sections and finally the object CRC. The reader's position after the CRC is where the next
 * object starts. A message exception in any object is reported as fatal at that object's position
 * and ends parsing with ReportedAbortException; a short object count is only signalled through the
 * out flag.
 */
using System.Collections.Generic;
using _3S.ElreVia.SafetyChecker.CodeChecker;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
  [ConditionalActivateMessagesAttribute("AP.Safety")]
  internal class ApplicationParser
  {
    /// <summary>
    /// Passed into every ObjectStreamReader this parser creates; the reporter also receives the
    /// CheckerParams read from an App object.
    /// </summary>
    private CrcHandling _crcHandler;
    private Reporter _rep;

    internal ApplicationParser(CrcHandling crcHandler, Reporter rep)
    {
      _crcHandler = crcHandler;
      _rep = rep;
    }

    /// <summary>
    /// Reads an application from the binary code and converts into an application model
    /// </summary>
    /// <param name="abyApp"> binary sources of the application </param>
    /// <param name="appPositions"> Structure with some positions (see description there) </param>
    /// <param name="bAppPositionsObjectCountOk"> true if Code fits structure with some fields (see description there) </param>
    internal List<ICodeObject> BuildApplicationFromCode(byte[] abyApp, ApplicationPositions appPositions, out bool bAppPositionsObjectCountOk)
    {
      var objs = new List<ICodeObject>();
      // Byte offset where the next object starts; advanced only after an object and its CRC were
      // read without error.
      long pos = 0;  // position in code
      int c = 0;     // object counter
      // Stops when the bytes run out or every expected position is used, whichever comes first, so
      // bytes after the last expected object are never parsed. For example, with three expected
      // positions and bytes ending after two objects, two objects are returned and the flag is
      // false.
      while (pos < abyApp.Length && c < appPositions.ObjectPositions.Count)
      {
        try
        {
          // The reader is also given the expected position of object c, so its diagnostics refer
          // to that object.
          var scr = new ObjectStreamReader(abyApp, pos, _crcHandler, _rep, appPositions.ObjectPositions[c]);
          var obj = MyBuildNextObjectFromCode(scr);
          // The CRC follows the whole object body, so it can only be read once every section of
          // the object has been consumed.
          scr.ReadAndCheckObjectCrc();
          objs.Add(obj);
          pos = scr.Position;
        }
        catch (AbstractMessageException e)
        {
          // Any AbstractMessageException from reading, building or the CRC check is reported as
          // fatal at object c, and no partial list is returned; other exception types pass through
          // unchanged.
          _rep.Fatal(new ObjGenericPosition(appPositions.ObjectPositions[c]),
                        e.Key,
                        e.GetArgs());
          throw new ReportedAbortException();
        }
        c++;
      }
      // Covered: No code, op code, crc after every code, wrong count -> Ok
      // Before: tBefore#BeforeCheck1RollbackCompile
      // What happens, when pou with safety flag in sc is removed from application
      // No Messages and Error, but rollbackcompile can't handle, only in cscomponent's bbuildimop to count pous?
      // So we make a special case
      bAppPositionsObjectCountOk = objs.Count == appPositions.ObjectPositions.Count;

      // The list is returned even when its count differs from the expected positions, so callers
      // must check bAppPositionsObjectCountOk.
      return objs;
    }

    private ICodeObject MyBuildNextObjectFromCode(ObjectStreamReader scr)
    {
      // Taken before the sections are read, and asked again in the default case below, after the
      // type-specific reads have been skipped.
      ObjectFormatChecker formatChecker = scr.FormatChecker;
      var smir = new SafetyMetaInfoReader(scr);
      // The object length comes out of the meta info section and is set on the reader before any
      // later section is read.
      int objectLength = smir.ReadSection();
      scr.SetObjectLength(objectLength);
      var sstrMeta = new SafetyStringTableReader(scr);
      sstrMeta.ReadSection(CodeSectionTags.MetaStringTable);
      // The meta string table has to be read first because the meta info object is resolved
      // against it.
      ObjectMetaInfo omi = smir.GetMetaInfoObject(sstrMeta);
      var gco = new GenericCodeObject(omi, formatChecker);
      bool bKnownType = true;
      // The object type picks which sections follow: App reads the app sections; Task reads
      // declaration tables, the task time section and task code; Program and FunctionBlock read
      // declaration tables and call code; Mapping reads pre code and then post code; GVL and
      // Config read declaration tables only.
      switch (omi.Type)
      {
        case SafetyObjectType.App:
          _rep.CheckerParams = gco.ReadAppSections(scr);
          break;
        case SafetyObjectType.Task:
          gco.ReadDeclarationRelatedTables(scr);
          var sttr = new SafetyTaskTimeReader(scr);
          sttr.ReadSection();
          gco.ReadCodeSection(scr, CodeSectionTags.ModTaskCode);
          break;
        case SafetyObjectType.GVL:
          gco.ReadDeclarationRelatedTables(scr);
          break;
        case SafetyObjectType.Program:
        case SafetyObjectType.FunctionBlock:
          gco.ReadDeclarationRelatedTables(scr);
          gco.ReadCodeSection(scr, CodeSectionTags.InstCallCode);
          break;
        case SafetyObjectType.Mapping:
          gco.ReadDeclarationRelatedTables(scr);
          gco.ReadCodeSection(scr, CodeSectionTags.ModPreCode);
          gco.ReadCodeSection(scr, CodeSectionTags.ModPostCode);
          break;
        case SafetyObjectType.Config:
          gco.ReadDeclarationRelatedTables(scr);
          break;
        default:
          // An unknown object type is tolerated only when the format checker has met incompatible
          // newer codes; otherwise it is an internal logic error.
          if (!formatChecker.EncounteredIncompatFwdNewCodes)
            throw new InternalLogicErrorException();
          bKnownType = false;
          break;
      }
      var sesr = new SafetyExcessSectionsReader(scr);
      // Runs for every object, known or unknown type, with bKnownType telling the reader whether
      // the type-specific sections were read.
      sesr.ReadExcessSections(bKnownType);
      return gco;
    }

    /// <summary>
    /// Holds the section readers of one parsed object and exposes them through ICodeObject. The
    /// string and value tables are the readers themselves, and each code list stays null unless its
    /// section was read.
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    private class GenericCodeObject : ICodeObject
    {
      #region ICodeObject Members

      public virtual IObjectMetaInfo ObjectMetaInfo { get { return _objectMetaInfo; } }

      #endregion
      IFormatReport   _formatreport;
      #region ICodeObject Members

      public IFormatReport FormatReport
      {
        get
        {
          return _formatreport;
        }
      }
      SafetyStringTableReader _sstr;

      public IStringTable StringTable
      {
        get
        {
          return _sstr;
        }
      }
      SafetyValueTableReader _svtr;
      public IValueTable ValueTable
      {
        get 
        {
          return _svtr;
        }
      }

      SafetyDeclarationTableReader _sdtr;
      public List<DeclarationEntry> DeclarationTable
      {
        get 
        {
          // Without a declaration reader a new empty list is returned on every call; otherwise
          // GetDeclarations2 is called on every access.
          return (_sdtr == null)
                    ? new List<DeclarationEntry>()
                    : _sdtr.GetDeclarations2();
        }
      }
      internal GenericCodeObject(ObjectMetaInfo omi, IFormatReport formatreport)
      {
        _objectMetaInfo = omi;
        _formatreport = formatreport;
      }
      /// <summary>
      /// Replaced by the constructor's argument, so this initial value only lasts until the
      /// constructor body runs.
      /// </summary>
      ObjectMetaInfo _objectMetaInfo = new ObjectMetaInfo();

      #endregion
      #region ICodeObject Members

      List<Instruction> _precode;
      public List<Instruction> Precode
      {
        get 
        {
          return _precode;
        }
      }

      List<Instruction> _taskcode;
      
      public List<Instruction> Taskcode
      {
        get 
        {
          return _taskcode;
        }
      }
      List<Instruction> _postcode;
      public List<Instruction> Postcode
      {
        get 
        {
          return _postcode;
        }
      }
      List<Instruction> _callcode;
      public List<Instruction> Callcode
      {
        get 
        { 
          return _callcode;
        }
      }

      #endregion

      /// <summary>
      /// The content string table, value table and declaration table are read in this order, which
      /// must match their order in the stream.
      /// </summary>
      internal void ReadDeclarationRelatedTables(ObjectStreamReader scr)
      {
        _sstr = new SafetyStringTableReader(scr);
        _sstr.ReadSection(CodeSectionTags.ContentStringTable);

        _svtr = new SafetyValueTableReader(scr);
        _svtr.ReadSection();


        _sdtr = new SafetyDeclarationTableReader(scr);
        _sdtr.ReadSection();
      }
      /// <summary>
      /// Reads the content string table and then the app parameter section, which depends on the
      /// creator display from the meta info; the CheckerParams built from that section are
      /// returned.
      /// </summary>
      internal CheckerParams ReadAppSections(ObjectStreamReader scr)
      {
        _sstr = new SafetyStringTableReader(scr);
        _sstr.ReadSection(CodeSectionTags.ContentStringTable);
        _svtr = new SafetyValueTableReader(scr);
        _sdtr = new SafetyDeclarationTableReader(scr);
        var sprar = new SafetyAppParamsReader(scr);
        sprar.ReadAppSection(_objectMetaInfo.CreatorDisplay);
        CheckerParams cp = sprar.GetCheckerParams();
        return cp;
      }
      internal void ReadCodeSection(ObjectStreamReader scr, CodeSectionTags codetag)
      {
        // external code is not read -> code could not be compared -> keep: null
        
        List<Instruction> codeSection = null;

        // For External level nothing is read from the stream here and the matching code field
        // stays null.
        if (this.ObjectMetaInfo.Level != SafetyCodeLevel.External)
        {
          var scer = new SafetyCodeSectionReader(scr);
          codeSection = scer.ReadSection(codetag);

          // The section is stored in the field that matches its tag; an unexpected tag throws only
          // after the section has already been read.
          switch (codetag)
          {
            case CodeSectionTags.InstCallCode:
              _callcode = codeSection;
              break;
            case CodeSectionTags.ModPreCode:
              _precode = codeSection;
              break;
            case CodeSectionTags.ModPostCode:
              _postcode = codeSection;
              break;
            case CodeSectionTags.ModTaskCode:
              _taskcode = codeSection;
              break;
            default:
              throw new InternalLogicErrorException(CodesClass.SectionTags);
          }
        }
      }
    }
  }
}
