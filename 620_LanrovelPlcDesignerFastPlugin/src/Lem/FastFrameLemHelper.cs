/*
 * Keeps user group names that are stored as parameters on the PLC's LEM parent connector. Read
 * scans parameters with consecutive IDs, starting at the first target-group ID, until one is
 * missing. It parses each quoted value, in the form "#lang_<culture>:<name>,#lang_...", into
 * per-language entries, then reads the group assignment as an integer. ChangeEntry edits names in
 * place. WriteToElreviaParameter rebuilds each value and writes it only if it differs.
 * GetUserGroups filters the names by culture. Read must run before the other members, since they
 * index the list it fills.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Object = PELTELOR.ElreVia.Core.Objects.IObject;

namespace Lanrovel.PlcDesigner.Fast.Plugin.Lem
{
  internal class FastFrameLemHelper
  {
    /// <summary>
    /// Name is settable so that ChangeEntry can rename a group in one language without rebuilding
    /// the entry.
    /// </summary>
    private class Language
    {
      public Language(string name, CultureInfo languageCode)
      {
        Name = name;
        LanguageCode = languageCode;
      }

      public CultureInfo LanguageCode { get; private set; }
      public string Name { get; set; }
    }

    /// <summary>
    /// Position is the zero-based offset of the group's parameter from ParIdFirstTargetGroup.
    /// </summary>
    private class UserGroupEntry
    {
      public UserGroupEntry(int pos, Language[] languages)
      {
        this.Position = pos;
        this.Languages = languages;
      }

      public int Position { get; private set; }
      public Language[] Languages { get; set; }
    }

    private const int FastFrameLemConnectorModuleIdParent = 33300; // 0x8214 FastFrameLEMConnectorParent (33300) FB16Lem parameters by parent connector
    private const int FastFrameLemConnectorModuleIdChild = 33301; // 0x8215 FastFrameLEMConnectorChild (33301) FB16Lem parameters by child connector

    private const string LanguagePrefixFirst = "#lang_";
    /// <summary>
    /// This prefix includes the comma separator, which marks where one language entry ends and the
    /// next begins.
    /// </summary>
    private const string LanguagePrefixNext = ",#lang_";
    private const long ParIdFirstTargetGroup = 0x80000010;
    private const long ParIdFirstLanrovelGroupAssignment = 0x8000001E;

    private readonly Guid guidPlc;
    private readonly List<UserGroupEntry> userGroupList = new List<UserGroupEntry>(5);

    public FastFrameLemHelper(Guid guidPlc)
    {
      this.guidPlc = guidPlc;
    }

    /// <summary>
    /// Returns the first connector that has the parent role and the parent LEM module type. Returns
    /// null for a null device or when no connector matches.
    /// </summary>
    public IConnector GetLemDeviceConnector(IDeviceObject devPlc)
    {
      if (devPlc == null)
      {
        return null;
      }
      foreach (IConnector c in devPlc.Connectors)
      {
        if ((c.ConnectorRole == ConnectorRole.Parent) && (c.ModuleType == FastFrameLemConnectorModuleIdParent))
        {
          return c;
        }
      }
      return null;
    }

    /// <summary>
    /// Read fills this from the assignment parameter, and WriteToElreviaParameter writes it back as
    /// a decimal string.
    /// </summary>
    public int LanrovelGroup1ToUserGroup { get; set; }

    public int Count
    {
      get
      {
        return this.userGroupList.Count;
      }
    }

    public bool HasFastFrameLem
    {
      get
      {
        // Fetches the PLC object again on every access, so the result tracks the current project.
        return GetLemDeviceConnector(APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, this.guidPlc)?.Object as IDeviceObject) != null;
      }
    }

    public void Read()
    {
      try
      {
        // Clearing first stops repeated reads from adding duplicates. When there is no LEM
        // connector, the list stays empty.
        this.userGroupList.Clear();
        IConnector fastFrameLemDev = GetLemDeviceConnector(APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, this.guidPlc)?.Object as IDeviceObject);
        if (fastFrameLemDev == null)
        {
          return;
        }
        long par = ParIdFirstTargetGroup;
        IParameter parameter;
        int i = 0;
        // The do-while loop stops at the first missing ID, so any groups after a gap are not read.
        do
        {
          parameter = fastFrameLemDev.HostParameterSet.GetParameter(par++);
          if (parameter != null)
          {
            string val = parameter.Value;
            // Drops the first and last characters, so "'abc'" becomes "abc".
            if (val.StartsWith("'"))
            {
              val = parameter.Value.Substring(1, parameter.Value.Length - 2);
            }

            int idx = 0;
            var lang = new List<Language>();
            // Worked example: "#lang_en:A,#lang_de:B" gives i0=0, ix=8 and ie=10, which yields
            // culture "en" with name "A". The scan then resumes at 10 and finds culture "de" with
            // name "B", which runs to the end of the string.
            while (true)
            {
              int i0 = val.IndexOf(LanguagePrefixFirst, idx, StringComparison.Ordinal);
              if (i0 < 0)
              {
                break;
              }
              int ix = val.IndexOf(":", i0, StringComparison.Ordinal);
              if (ix < 0)
              {
                break;
              }
              int ie = val.IndexOf(LanguagePrefixNext, ix, StringComparison.Ordinal);
              if (ie < 0)
              {
                //last or only lang
                ie = val.Length;
              }
              idx = ie;
              int i0len = i0 + LanguagePrefixFirst.Length;
              // An unknown culture code makes the CultureInfo constructor throw, and the catch
              // below handles it.
              lang.Add(new Language(val.Substring(ix + 1, ie - ix - 1), new CultureInfo(val.Substring(i0len, ix - i0len))));
            }
            // Entries are added only until the first missing parameter, so Position equals the
            // entry's list index.
            this.userGroupList.Add(new UserGroupEntry(i, lang.ToArray()));
          }
          i++;
        } while (parameter != null);

        parameter = fastFrameLemDev.HostParameterSet.GetParameter(ParIdFirstLanrovelGroupAssignment);
        if (parameter != null)
        {
          // A non-numeric value makes int.Parse throw, which the outer handler reports.
          this.LanrovelGroup1ToUserGroup = int.Parse(parameter.Value);
        }
      }
      catch (Exception e)
      {
        // Groups read before the failure stay in the list.
        APEnvironment.Engine.MessageService.Error(
          "An error occurs in method FastFrameLemHelper.Read" + "\n\n" + "Error Message:" + "\n" + e.Message);
      }
    }

    public void ChangeEntry(int pos, List<string> languages)
    {
      if (pos >= this.userGroupList.Count)
      {
        return;
      }
      // Names are matched to languages by position, so the list must follow the language order
      // that Read parsed.
      for (int i = 0; i < languages.Count; i++)
      {
        this.userGroupList[pos].Languages[i].Name = languages[i];
      }
    }

    public void WriteToElreviaParameter()
    {
      IMetaObject mo = null;
      bool bWriteBack = false;

      try
      {
        // The finally block always returns the object to the manager, passing whether any
        // parameter was actually changed.
        mo = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, this.guidPlc);
        IConnector fastFrameLemDev = GetLemDeviceConnector(mo?.Object as IDeviceObject);

        long par = ParIdFirstTargetGroup;
        IParameter parameter;
        int groupNr = 0;
        do
        {
          parameter = fastFrameLemDev.HostParameterSet.GetParameter(par++);
          if (parameter != null)
          {
            // groupNr walks the list in parameter order, matching the order in which Read loaded
            // it.
            string towrite = this.CreateWriteString(this.userGroupList[groupNr++]);
            // Writing only on a difference leaves bWriteBack false when nothing changed.
            if (parameter.Value != towrite)
            {
              parameter.Value = towrite;
              bWriteBack = true;
            }
          }
        } while (parameter != null);

        parameter = fastFrameLemDev.HostParameterSet.GetParameter(ParIdFirstLanrovelGroupAssignment);
        if (parameter != null)
        {
          string towrite = this.LanrovelGroup1ToUserGroup.ToString();
          if (parameter.Value != towrite)
          {
            parameter.Value = towrite;
            bWriteBack = true;
          }
        }
      }
      finally
      {
        if (mo != null)
        {
          APEnvironment.ObjectMgr.SetObject(mo, bWriteBack, null);
        }
      }
    }

    public string[] GetUserGroupsDefaultLanguage()
    {
      return GetUserGroups(new CultureInfo("en")); // Languageselection by controller creator 'NOT' possible so EN is ok 
    }

    private string CreateWriteString(UserGroupEntry entry)
    {
      string ret = null;
      foreach (Language l in entry.Languages)
      {
        // Uses the culture name, for example "en", which is the same form Read passed to the
        // CultureInfo constructor.
        string s = LanguagePrefixFirst + l.LanguageCode.Name + ":" + l.Name;
        if (ret == null)
        {
          ret = s;
        }
        else
        {
          ret += "," + s;
        }
      }
      // The value is quoted to match the stripping in Read. For example, English "A" and German
      // "B" give "'#lang_en:A,#lang_de:B'", and an entry with no languages gives "''".
      return "'" + ret + "'";
    }

    public string[] GetUserGroups(CultureInfo languageCode)
    {
      // Matches by LCID. A group that lacks the language adds nothing, so the array can be shorter
      // than Count and positions shift.
      IEnumerable<string> val = userGroupList.SelectMany(userGroup => userGroup.Languages, (userGroup, language) => new { userGroup, language })
        .Where(e => e.language.LanguageCode.LCID == languageCode.LCID).Select(e => e.language.Name);

      List<string> tg = new List<string>();
      tg.AddRange(val);
      return tg.ToArray();
    }
  }
}
