#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using VisualizationProfileVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.VisualizationProfileVersions;
using LibraryIdentifiersFactory = PELTELOR.ElreVia.VisualObject.CodeGeneration.LibraryIdentifiersFactory;

#endregion

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
    /// <summary>
    /// Fields are filled by Initialize and by GenerateInitFbDeclaration and read back by the
    /// generation methods, so one instance carries one element's data between those calls.
    /// </summary>
    [TypeGuid("{A07B08D1-A8F1-41b0-B1DB-B01B8A7472E3}")]
    public class AlarmTableElementInitialization : IComplexElementInitializationProvider
    {
        private readonly List<string> _lstCompileErrors = new List<string>();
        /// <summary>
        /// Function block name written into the FUNCTION_BLOCK header.
        /// </summary>
        private string _stFbName = null;
        private IVisualElem _visuElem = null;
        /// <summary>
        /// Identifier set for the visualization object; supplies the type, interface and function
        /// names substituted into every generated text.
        /// </summary>
        private ILibraryIdentifiers _identifiers = null;

        /// <summary>
        /// Local alarm groups resolved from the element's comma-separated selection, plus the flag
        /// telling whether the selection means all groups; both are outputs of
        /// DetermineAlarmGroups.
        /// </summary>
        private IAlarmGroupObject[] _alarmGroups = null;
        private bool _bAllAlarmGroupsSelected = false;

        /// <summary>
        /// Remote alarm classes and groups held as "device.name" strings. Initialize creates both
        /// lists together whenever the delegate and toolkit are present and fills them only from
        /// visualization profile 3.5.16; generated code indexes gen_sArrRemoteClName and
        /// gen_sArrRemoteGrpName by position in these lists.
        /// </summary>
        private LList<string> _remoteAlarmClasses = null;
        private LList<string> _remoteAlarmGroups = null;
        /// <summary>
        /// Largest latch-variable count among the remote devices of the counted groups, and the sum
        /// of their alarms; together they size the remote stub and latch arrays of an alarm banner.
        /// </summary>
        private int _nRemoteMaxUsedLatchVarIndex = 0;
        private int _nRemoteAlarmsCount = 0;

        /// <summary>
        /// Local alarm classes and the all-classes flag, as returned by DetermineAlarmClasses; the
        /// class filter and class declarations read both.
        /// </summary>
        private IAlarmClassObject[] _alarmClasses = null;
        private bool _bAllAlarmClassesSelected = false;

        /// <summary>
        /// Delegate that reports the element's group and class selections, priority window and
        /// visible rows. If it or the toolkit is null, Initialize stores only the name, the element
        /// and the identifiers.
        /// </summary>
        private IAlarmTableComplexElementDelegate2 _alarmTableComplexElementDelegate = null;
        private IAlarmManagerToolkit _alarmManagerToolkit = null;
        /// <summary>
        /// Stub of the application holding the alarm configuration; the root for the lookups of
        /// remote alarms, the alarm configuration object and the parent device's target settings.
        /// </summary>
        private IMetaObjectStub _mosAppl = null;

        /// <summary>
        /// Array bounds stored by GenerateInitFbDeclaration: the active bound is an IEC expression
        /// string, the storage bound the delegate's maximum number of visible rows, and the
        /// row-span bound -1 when no row-span array is declared.
        /// GenerateInitFbInitializeImplementation writes them into loops and calls, so it depends
        /// on the declaration being generated first.
        /// </summary>
        private String _iArrayUpperBoundIndexActive = null;
        private Int32 _iArrayUpperBoundIndexAlarmStorage;
        private Int32 _iArrayUpperBoundIndexRowSpan;

        private string _stAlarmGroupsCheckPragma = null;
        private string _stAlarmClassesCheckPragma = null;
        /// <summary>
        /// Distinct fonts used by the element, sorted; position i becomes gen_arrFonts[i] in both
        /// the declaration and the font assignments. Initialize sets an empty array when the
        /// element lies outside an application.
        /// </summary>
        private AlarmFontDescription[] _usedFonts = null;

        /// <summary>
        /// Set only when the element names a data-source variable list; then every public
        /// generation method forwards to it and the rest of this class stays unused.
        /// </summary>
        private AlarmTableComplexElementCallHMI _alarmTableComplexElementCallHMI;

        /// <summary>
        /// Lazy map from each alarm group instance to the alarms of the templates behind it; built
        /// on first use by CountBelongingAlarmInstanceAlarms and set back to null at the start of
        /// each implementation pass.
        /// </summary>
        Dictionary<IAlarmGroupObject, IEnumerable<IAlarm>> _templateAlarms;

        #region IComplexElementInitializationProvider Members

        public void Initialize(IMetaObject moVisu, IVisualElem elem, object initData, string stFbName, bool bImplicit)
        {
            // Debug.Assert runs only in debug builds; release builds carry on with whatever was
            // passed.
            Debug.Assert(moVisu != null);
            Debug.Assert(elem != null);
            Debug.Assert(stFbName != null);

            // ReSharper disable PossibleNullReferenceException

            _stFbName = stFbName;
            _visuElem = elem;

            // Identifiers are created before any early return because the HMI path below receives
            // them as well.
            _identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(moVisu);

            // Reading the property creates and caches the toolkit and queues an error if creation
            // fails; it also gives null when the toolkit lacks IAlarmManagerToolkit4.
            IAlarmManagerToolkit alarmManagerToolkit = AlarmManagerToolkit;
            _alarmTableComplexElementDelegate = APEnvironment.TryCreateAlarmTableComplexElementDelegate();
            if (_alarmTableComplexElementDelegate != null && alarmManagerToolkit != null)
            {
                _alarmTableComplexElementDelegate.Initialize(elem);
                string stAlarmManagerNamespace = GeneratedAlarmGVL;


                var newDelegate = _alarmTableComplexElementDelegate as IAlarmTableComplexElementDelegate3;
                // Without the newer delegate interface, or for compilers before 3.5.1, the
                // application is found by walking up from the visualization object to its owning
                // application object; otherwise the delegate names the application that contains
                // the alarm configuration.
                if (newDelegate == null || CompilerVersions.LT_V35_1) // Do it manually
                {
                    _mosAppl = APEnvironment.ObjectManagerUtilities.FindOwningObject(moVisu.ProjectHandle, moVisu.ObjectGuid, typeof(IApplicationObject));
                }
                else
                {
                    _mosAppl = newDelegate.GetAlarmConfigurationContainingApplication(moVisu);
                }

                String stResult;
                // From compiler 3.5.10, a non-empty string in the element's m_sDatasource member
                // switches to the variable-list path: the HMI handler gets the same arguments and
                // Initialize returns at once, leaving every alarm field at its default. A null,
                // empty or non-string value falls through to the normal alarm-configuration path.
                if (CompilerVersions.GE_V35_10)
                {
                    IVisualElemMember visuelemMember = elem.GetVisualElemMember("m_sDatasource");
                    if (visuelemMember != null)
                    {
                        if (visuelemMember.Value != null)
                        {
                            string stVarListName = visuelemMember.Value as string;
                            if (String.IsNullOrEmpty(stVarListName) == false)
                            {
                                // The alarm band is linked with an IEC variable list.
                                _alarmTableComplexElementCallHMI = new AlarmTableComplexElementCallHMI(_identifiers, stVarListName);
                                _alarmTableComplexElementCallHMI.Initialize(moVisu, elem, initData, stFbName, bImplicit);
                                return;
                            }
                        }
                    }
                }

                String stStrings = _alarmTableComplexElementDelegate.GetAlarmGroups();

                if (CompilerVersions.GE_V35_8 && _mosAppl == null)
                {
                    string stError;
                    if (_visuElem.ElementName.Equals("AlarmBanner"))
                    {
                        stError = Strings.AlarmbannerInPouNotSupported_Error;
                    }
                    else
                    {
                        stError = Strings.AlarmtableInPouNotSupported_Error;
                    }
                    _lstCompileErrors.Add(stError);
                    _usedFonts = new AlarmFontDescription[0];
                    return;
                }

                // Resolves the selection into local group objects and the all-groups flag; a
                // non-empty return is an error message that is queued, not thrown, so
                // initialization continues.
                stResult = alarmManagerToolkit.DetermineAlarmGroups(
                    stStrings,
                    _mosAppl,
                    out _alarmGroups,
                    out _bAllAlarmGroupsSelected);
                if (String.IsNullOrEmpty(stResult) == false)
                {
                    _lstCompileErrors.Add(stResult);
                }

                // The remote lists are created empty for every profile that reaches here, so the
                // Find and Count calls made on them later work even before profile 3.5.16.
                _remoteAlarmClasses = new LList<string>();
                _remoteAlarmGroups = new LList<string>();
                _nRemoteAlarmsCount = 0;

                if (VisualizationProfileVersions.GE_V35_16)
                {
                    // With all groups selected, every group of every remote device in the first
                    // remote-alarms object below the application is taken. Example: device D1 with
                    // 3 latch variables and groups G1 (4 alarms) and G2 (2), and device D2 with 5
                    // latch variables and group G3 (1), give D1.G1, D1.G2, D2.G3, a latch maximum
                    // of 5 and 7 alarms.
                    if (_bAllAlarmGroupsSelected)
                    {
                        IRemoteAlarmsObject remoteAlarmsConfiguration = Utilities.GetAllObjectsOfTypeBelow<IRemoteAlarmsObject>(_mosAppl.ProjectHandle, _mosAppl.ObjectGuid).FirstOrDefault();

                        if (remoteAlarmsConfiguration != null && remoteAlarmsConfiguration.RemoteDevices != null)
                        {
                            foreach (IRemoteDevice remDev in remoteAlarmsConfiguration.RemoteDevices)
                            {
                                if (remDev.AlarmConfiguration.AlarmGroups != null)
                                {
                                    foreach (IRemoteAlarmGroup remAlarmGroup in remDev.AlarmConfiguration.AlarmGroups)
                                    {
                                        _remoteAlarmGroups.Add(String.Format("{0}.{1}", remDev.Name, remAlarmGroup.Name));
                                        _nRemoteMaxUsedLatchVarIndex = Math.Max(_nRemoteMaxUsedLatchVarIndex, remDev.AlarmConfiguration.CountLatchVariables);
                                        _nRemoteAlarmsCount += remAlarmGroup.CountAlarms;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        IRemoteAlarmsObject remoteAlarmsConfiguration = Utilities.GetAllObjectsOfTypeBelow<IRemoteAlarmsObject>(_mosAppl.ProjectHandle, _mosAppl.ObjectGuid).FirstOrDefault();

                        // Only entries with exactly one dot count as remote, since IndexOf and
                        // LastIndexOf agree only then: " D1.G1" is taken and trimmed, "Local" has
                        // no dot and "A.B.C" has two, so both are skipped. A remote-looking entry
                        // is added even when no device matches it, adding 0 alarms and 0 latch
                        // variables.
                        string[] strAlarmGroups = stStrings.Split(',');
                        for (int i = 0; i < strAlarmGroups.Length; ++i)
                        {
                            var idx = strAlarmGroups[i].IndexOf('.');
                            var lastIdx = strAlarmGroups[i].LastIndexOf('.');
                            if (idx != -1 && lastIdx == idx)
                            {
                                int deviceLatchVariableCount = 0;
                                int alarmCount = 0;
                                bool bFoundEntry = false;
                                if (remoteAlarmsConfiguration != null && remoteAlarmsConfiguration.RemoteDevices != null)
                                {
                                    foreach (IRemoteDevice remDev in remoteAlarmsConfiguration.RemoteDevices)
                                    {
                                        if (remDev.AlarmConfiguration.AlarmGroups != null)
                                        {
                                            foreach (IRemoteAlarmGroup remAlarmGroup in remDev.AlarmConfiguration.AlarmGroups)
                                            {
                                                if (strAlarmGroups[i].Trim() == String.Format("{0}.{1}", remDev.Name, remAlarmGroup.Name))
                                                {
                                                    deviceLatchVariableCount = remDev.AlarmConfiguration.CountLatchVariables;
                                                    alarmCount = remAlarmGroup.CountAlarms;
                                                    bFoundEntry = true;
                                                    break;
                                                }
                                            }
                                        }
                                        if (bFoundEntry)
                                        {
                                            break;
                                        }
                                    }
                                }
                                _remoteAlarmGroups.Add(strAlarmGroups[i].Trim());
                                _nRemoteMaxUsedLatchVarIndex = Math.Max(_nRemoteMaxUsedLatchVarIndex, deviceLatchVariableCount);
                                _nRemoteAlarmsCount += alarmCount;
                            }
                        }
                    }
                }

                if (!_bAllAlarmGroupsSelected && stStrings != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("{implicit on}");
                    string[] alarmGroups = stStrings.Split(',');
                    for (int iAlarmGroup = 0; iAlarmGroup < alarmGroups.Length; ++iAlarmGroup)
                    {
                        string stAlarmGroup = alarmGroups[iAlarmGroup].Trim();
                        // Entries found in the remote list are checked against the remote-alarms
                        // constants with the dot replaced: D1.G1 tests
                        // __GVL_RemoteAlarms_Constants.gc_xD1_G1. The error text is formatted
                        // after the replacement, so it names D1_G1. Before profile 3.5.16 the list
                        // is empty and every entry takes the local branch.
                        if (_remoteAlarmGroups.Find(x => x.Equals(stAlarmGroup, StringComparison.OrdinalIgnoreCase)) != null)
                        {
                            stAlarmGroup = stAlarmGroup.Replace('.', '_');

                            stResult = String.Format(
                                Strings.AlarmGroupNotFound_Error,
                                stAlarmGroup);
                            sb.AppendLine(String.Format("\r\n{{IF NOT defined(variable:__GVL_RemoteAlarms_Constants.gc_x{0})}}\r\n\t{{error '{1}' show_compile}}\r\n{{END_IF}}", stAlarmGroup, stResult));
                        }
                        else
                        {
                            stResult = String.Format(
                                Strings.AlarmGroupNotFound_Error,
                                stAlarmGroup);

                            sb.AppendLine(String.Format(
                                "\r\n" + "{{IF NOT defined(variable:{0}.{3}.gen_Inst_{1}_AlarmGroup)}}"
                                    + "\r\n\t" + "{{error '{2}' show_compile}}"
                                    + "\r\n" + "{{END_IF}}",
                                stAlarmManagerNamespace,
                                stAlarmGroup,
                                stResult,
                                "g_instWrapper.g_Inst"
                                ));
                        }

                    }
                    sb.AppendLine("{implicit of}");
                    _stAlarmGroupsCheckPragma = sb.ToString();
                }

                stStrings = _alarmTableComplexElementDelegate.GetAlarmClasses();
                stResult = alarmManagerToolkit.DetermineAlarmClasses(
                    stStrings,
                    _mosAppl,
                    out _alarmClasses,
                    out _bAllAlarmClassesSelected);
                if (String.IsNullOrEmpty(stResult) == false)
                {
                    _lstCompileErrors.Add(stResult);
                }

                // Remote classes are gathered like remote groups but without counts: every class
                // of every remote device when all classes are selected, otherwise each selected
                // entry with exactly one dot, trimmed.
                if (VisualizationProfileVersions.GE_V35_16)
                {
                    if (_bAllAlarmClassesSelected)
                    {
                        IRemoteAlarmsObject remAlarmObj = Utilities.GetAllObjectsOfTypeBelow<IRemoteAlarmsObject>(_mosAppl.ProjectHandle, _mosAppl.ObjectGuid).FirstOrDefault();

                        if (remAlarmObj != null && remAlarmObj.RemoteDevices != null)
                        {
                            foreach (IRemoteDevice remDev in remAlarmObj.RemoteDevices)
                            {
                                if (remDev.AlarmConfiguration.AlarmClasses != null)
                                {
                                    foreach (IRemoteAlarmClass remAlarmClass in remDev.AlarmConfiguration.AlarmClasses)
                                    {
                                        _remoteAlarmClasses.Add(String.Format("{0}.{1}", remDev.Name, remAlarmClass.Name));
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        string[] strAlarmClasses = stStrings.Split(',');
                        for (int i = 0; i < strAlarmClasses.Length; ++i)
                        {
                            var idx = strAlarmClasses[i].IndexOf('.');
                            var lastIdx = strAlarmClasses[i].LastIndexOf('.');
                            if (idx != -1 && lastIdx == idx)
                            {
                                _remoteAlarmClasses.Add(strAlarmClasses[i].Trim());
                            }
                        }
                    }
                }

                // From compiler 3.5.2 fonts are collected in a dictionary used as a set, seeded
                // with Arial 12 style 0, so this path always yields at least one font; later fonts
                // are added only when no equal key exists yet.
                if (CompilerVersions.GE_V35_2)
                {
                    Dictionary<AlarmFontDescription, object> dic = new Dictionary<AlarmFontDescription, object>();
                    AlarmFontDescription afd = new AlarmFontDescription("Arial", 12.0f, 0);
                    dic.Add(afd, null);

                    if (CompilerVersions.GE_V35_6)
                    {
                        // From 3.5.6 the element's static-text font is read from the first entry
                        // of its font list; a value that is not an IFontDescription adds nothing.
                        IVisualElemMember visuelemMember = elem.GetVisualElemMember("m_pStaticTextProperties..Font");
                        if (visuelemMember != null)
                        {
                            // Attention: visuelemMember.Value is of type System.Collections.ArrayList, but VisuElem.FontDescription[] is needed.
                            ArrayList vfd = visuelemMember.Value as ArrayList;
                            if (vfd != null)
                            {
                                IFontDescription fontDescription = vfd[0] as IFontDescription;
                                if (fontDescription != null)
                                {
                                    // From 3.5.13 a named style font is kept whole through its own
                                    // constructor; an unnamed font gets its style from
                                    // ConvertFontStyle from 3.5.14, or the raw Style cast to int
                                    // before that. Below 3.5.13 the raw Style is always used.
                                    if (CompilerVersions.GE_V35_13)
                                    {
                                        INamedFontDescription nfd = fontDescription as INamedFontDescription;
                                        if (nfd == null)
                                        {
                                            ushort styleFlags = Utilities.ConvertFontStyle(fontDescription);
                                            if (CompilerVersions.GE_V35_14)
                                            {
                                                afd = new AlarmFontDescription(fontDescription.Name, (float)fontDescription.Size, styleFlags);
                                            }
                                            else
                                            {
                                                afd = new AlarmFontDescription(fontDescription.Name, (float)fontDescription.Size, (int)fontDescription.Style);
                                            }
                                        }
                                        else
                                        {
                                            afd = new AlarmFontDescription(nfd);
                                        }
                                    }
                                    else
                                    {
                                        afd = new AlarmFontDescription(fontDescription.Name, (float)fontDescription.Size, (int)fontDescription.Style);
                                    }
                                    if (!dic.ContainsKey(afd))
                                    {
                                        dic.Add(afd, null);
                                    }
                                }
                            }
                        }
                    }

                    // Collects a font for every alarm state of each class, from 0 through the highest,
                    // ActiveAcknowledged; a value between that names no state has no display options.
                    for (int c = 0; _alarmClasses != null && c < _alarmClasses.Length; c++)
                    {
                        for (AlarmState state = 0; state <= AlarmState.ActiveAcknowledged; ++state)
                        {
                            IDisplayOptions displayOption = _alarmClasses[c].GetDisplayOptions(state);
                            if (displayOption != null)
                            {
                                // A display option without a font name adds nothing; here the
                                // style is always the raw value cast to int, with none of the
                                // version rules applied to the element font.
                                if (!String.IsNullOrEmpty(displayOption.FontName))
                                {
                                    afd = new AlarmFontDescription(displayOption.FontName, displayOption.FontSize, (int)displayOption.Style);
                                    if (!dic.ContainsKey(afd))
                                    {
                                        dic.Add(afd, null);
                                    }
                                }
                            }
                        }
                    }

                    // The sorted array is stored, and each font's position in it is the
                    // gen_arrFonts index used by the declaration and by the Setup branch.
                    var lstFonts = new List<AlarmFontDescription>();
                    lstFonts.AddRange(dic.Keys);
                    lstFonts.Sort(AlarmFontDescriptionComparer.Instance);
                    _usedFonts = lstFonts.ToArray();
                }

                // Class existence checks, built like the group checks and emitted after them at
                // the top of the implementation.
                if (!_bAllAlarmClassesSelected && stStrings != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("{implicit on}");
                    string[] alarmClasses = stStrings.Split(',');
                    for (int iAlarmClass = 0; iAlarmClass < alarmClasses.Length; ++iAlarmClass)
                    {
                        string stAlarmClass = alarmClasses[iAlarmClass].Trim();
                        // Remote classes keep the dotted name in the error text, because the
                        // message is formatted before the dot becomes an underscore: D1.Warn tests
                        // gc_xD1_Warn but reports D1.Warn.
                        if (_remoteAlarmClasses.Find(x => x.Equals(stAlarmClass, StringComparison.OrdinalIgnoreCase)) != null)
                        {
                            stResult = String.Format(
                                Strings.AlarmClassNotFound_Error,
                                stAlarmClass);
                            stAlarmClass = stAlarmClass.Replace('.', '_');

                            sb.AppendLine(String.Format("\r\n{{IF NOT defined(variable:__GVL_RemoteAlarms_Constants.gc_x{0})}}\r\n\t{{error '{1}' show_compile}}\r\n{{END_IF}}", stAlarmClass, stResult));
                        }
                        else
                        {
                            stResult = String.Format(
                                Strings.AlarmClassNotFound_Error,
                                stAlarmClass);
                            // A local name with a dot is split at the last dot: Lib.Warn tests
                            // Lib.__Alm__Warn_GVL.g_instAlarmClass and A.B.C tests
                            // A.B.__Alm__C_GVL.g_instAlarmClass; a name without a dot gets an
                            // empty prefix.
                            string stPrefix = string.Empty;
                            if (!string.IsNullOrEmpty(stAlarmClass) && stAlarmClass.Contains(".")) // local namespaced Alarm Class
                            {
                                stPrefix = stAlarmClass.Substring(0, stAlarmClass.LastIndexOf('.') + 1);
                                stAlarmClass = stAlarmClass.Substring(stAlarmClass.LastIndexOf('.') + 1);
                            }
                            sb.AppendLine(String.Format(
                                "\r\n" + "{{IF NOT defined(variable:{2}__Alm__{0}_GVL.g_instAlarmClass)}}"
                                    + "\r\n\t" + "{{error '{1}' show_compile}}"
                                    + "\r\n" + "{{END_IF}}",
                                stAlarmClass,
                                stResult, 
                                stPrefix));
                        }
                    }
                    sb.AppendLine("{implicit of}");
                    _stAlarmClassesCheckPragma = sb.ToString();
                }
            }

            // ReSharper restore PossibleNullReferenceException
        }

        /// <summary>
        /// Provides access to the alarm configuration object as instance of type <see cref="IAlarmConfigurationObject3"/> or <see langword="null"/>.
        /// </summary>
        private IAlarmConfigurationObject3 AlarmConfigurationObject
        {          
            // ReSharper disable once SuggestBaseTypeForParameter
            get { return  _mosAppl == null ? null : Utilities.FindFirstChildObject<IAlarmConfigurationObject3>(_mosAppl.ProjectHandle, _mosAppl.ObjectGuid); }                
        }

        /// <summary>
        /// Provides access to the alarm instance manager of the application or <see langword="null"/> if not available.
        /// </summary>
        private IAlarmInstanceManager AlarmInstanceManager
        {
            // ReSharper disable once PossibleNullReferenceException
            get { return AlarmConfigurationObject?.AlarmInstanceManager; }
        }

        /// <summary>
        /// Helper method to retrieve the number of alarm (or event) instances belonging to the given alarm group object.
        /// </summary>
        /// <param name="alarmGroupObject">The alarm group object for which the number of belonging alarm instances should be determined.</param>
        /// <param name="bAllAlarmsEvents">Boolean indicating if all (alarm) instances (both, alarm and event) should be counted</param>
        /// <param name="bOnlyEvents">Boolean indicating if events should be counted. Otherwise, alarms are counted.</param>
        /// <returns>The number of elements (alarms or events) as <see cref="int"/>.</returns>
        private int CountBelongingAlarmInstanceAlarms(IAlarmGroupObject alarmGroupObject, bool bAllAlarmsEvents, bool bOnlyEvents)
        {
            // AlarmInstanceManager queries the alarm configuration again on each access; without
            // an application or configuration there are no instances, so the count is 0.
            if (AlarmInstanceManager == null)
            {
                return 0;
            }

            // The map is built once per implementation pass, because
            // GenerateInitFbInitializeImplementation resets it before generating.
            if (_templateAlarms == null)
            {
                CreateTemplateAlarmsMapping();                
            }

            // check whether the current group has alarm instances
            if (!_templateAlarms.ContainsKey(alarmGroupObject))
            {
                return 0;
            }
            else
            {
                // bAllAlarmsEvents takes precedence over bOnlyEvents. Otherwise events are alarms
                // whose observation type is Event and everything else counts as an alarm; counting
                // enumerates the whole concatenated sequence, so every merged template is
                // included.
                if (bAllAlarmsEvents)
                {
                    return _templateAlarms[alarmGroupObject].Count();
                }
                else if (bOnlyEvents)
                {
                    return _templateAlarms[alarmGroupObject].Count(al => (al.ObservationType.Type == ObservationType.Event));
                }
                else
                {
                    return _templateAlarms[alarmGroupObject].Count(al => (al.ObservationType.Type != ObservationType.Event));
                }
            }
        }

        // Create a mapping from the alarm group objects to the template alarms
        // of instances created for the application
        private void CreateTemplateAlarmsMapping()
        {
            // Only instances flagged CreateAlarm are used. Each one adds its own template and then
            // every template of its base-definition hierarchy under the same group instance, so a
            // group reached through several instances or levels accumulates all their alarms.
            _templateAlarms = new Dictionary<IAlarmGroupObject, IEnumerable<IAlarm>>();

            // alarm group templates might be used in multiple instances and template hierarchies
            foreach (IAlarmInstance instance in AlarmInstanceManager.AlarmInstances.Where(i => i.CreateAlarm))
            {
                // alarm group instance
                IAlarmGroupObject alarmGroup = instance.GetAlarmGroupInstance(_mosAppl.ProjectHandle, _mosAppl.ObjectGuid);
                IAlarmGroupTemplateObject alarmTemplate = instance.GetAlarmGroupTemplate(_mosAppl.ProjectHandle, _mosAppl.ObjectGuid);
                List<IAlarmGroupTemplateObject> alarmTemplateBaseDefinition = instance.GetAlarmGroupTemplateBaseDefinition(_mosAppl.ProjectHandle, _mosAppl.ObjectGuid);

                // for each instance add alarm template entry
                AddTemplateAlarmsDictionary(alarmGroup, alarmTemplate);

                // hierarchical template
                if ((alarmTemplateBaseDefinition != null) && (alarmTemplateBaseDefinition.Count > 0))
                {
                    foreach (IAlarmGroupTemplateObject template in alarmTemplateBaseDefinition)
                    {
                        AddTemplateAlarmsDictionary(alarmGroup, template);                                      
                    }
                }
            }
        }

        /// <summary>
        /// A null group is ignored, and a template that is not an IAlarmGroupObject4 adds nothing.
        /// The first template for a group stores its AlarmsFast collection; later ones are appended
        /// with Concat, which is lazy and is only enumerated when the counts are taken.
        /// </summary>
        private void AddTemplateAlarmsDictionary(IAlarmGroupObject alarmGroup, IAlarmGroupTemplateObject alarmTemplate)
        {
            if (alarmGroup != null)
            {
                // use collection which also returns "hidden" alarm and event instances
                IAlarmGroupObject4 alarmObject = alarmTemplate as IAlarmGroupObject4;
                if (alarmObject != null)
                {
                    if (!_templateAlarms.ContainsKey(alarmGroup))
                    {
                        _templateAlarms[alarmGroup] = alarmObject.AlarmsFast;
                    }
                    else
                    {
                        // merge existing entries with the ones provided by the instance
                        _templateAlarms[alarmGroup] = _templateAlarms[alarmGroup].Concat(alarmObject.AlarmsFast);
                    }

                }
            }            
        }

        /// <summary>
        /// Builds the FUNCTION_BLOCK text with one VAR block. Most bounds are IEC constant
        /// expressions that the IEC compiler evaluates: with all-alarms constant C and 5 remote
        /// alarms the active arrays run to C + 5 - 1. It also stores the bounds the implementation
        /// reads later.
        /// </summary>
        public string GenerateInitFbDeclaration()
        {
            if (_alarmTableComplexElementCallHMI != null)
            {
                return _alarmTableComplexElementCallHMI.GenerateInitFbDeclaration();
            }

            string stAllAlarms = AlarmConfigurationUtils.GetConstantAlarmConfigurationAllAlarms();
            string stAllAlarmGroupCount = AlarmConfigurationUtils.GetConstantAlarmConfigurationAllAlarmGroupCount();

            // Attention: Do not declare such arrays with length zero! The type checker says a dimension length of less than zero is illegal.

            string stMaxCountAlmsAndEvts = stAllAlarms + " - 1";
            // Active stub arrays hold local and remote alarms together, so their bound adds the
            // remote count to the local constant.
            _iArrayUpperBoundIndexActive = stAllAlarms + " + " + _nRemoteAlarmsCount + " - 1";
            string stKOZ = stAllAlarmGroupCount + " - 1";
            // Storage arrays run from 0 to the delegate's maximum number of visible rows, so 10
            // rows give 11 elements; the same number is passed as the storage count to every
            // SetRelevantAlarms variant.
            _iArrayUpperBoundIndexAlarmStorage = _alarmTableComplexElementDelegate.GetMaximumNumberOfVisibleRows();

            string stAlarmGroupDeclaration = CreateAlarmGroupDeclarations();
            string stAlarmClassDeclaration = CreateAlarmClassDeclarations();
            byte byPriorityFrom = _alarmTableComplexElementDelegate.GetPriorityFrom();
            byte byPriorityTo = _alarmTableComplexElementDelegate.GetPriorityTo();

            // Arrays indexed by alarm group run to the all-group-count constant minus 1 and are
            // filled by the Register branch; the second storage stub array shares the storage
            // bound.
            string stAdditionalAlarmTableMembers = string.Format(
                              @"gen_sarrName :  ARRAY [0..{0}] OF STRING;
                    gen_iarrCountAlarms : ARRAY [0..{0}] OF INT;
                    gen_iarrCountEvents : ARRAY [0..{0}] OF INT;
                    genp_ArrAlarmStorageAlarmStubs2 : ARRAY [0..{1}] OF AlarmManager.IAlarmMetaObjectStub3Setter2;",
                stKOZ,
                _iArrayUpperBoundIndexAlarmStorage);

            string stRowSpans = string.Empty;
            // From compiler 3.5.11 no row-span array is declared and the bound is -1, so the
            // generated calls pass a row-span count of 0; earlier compilers get one USINT per
            // storage row.
            if (CompilerVersions.GE_V35_11)
            {
                _iArrayUpperBoundIndexRowSpan = -1;
                stRowSpans = string.Empty;
            }
            else
            {
                _iArrayUpperBoundIndexRowSpan = _iArrayUpperBoundIndexAlarmStorage;
                stRowSpans = String.Format("gen_iarrRowSpans : ARRAY [0..{0}] OF USINT;", _iArrayUpperBoundIndexRowSpan);
            }

            // _usedFonts is null only when the compiler is older than 3.5.2 or Initialize returned
            // before building it; no font array is declared then.
            string stAdditionalMembers = _usedFonts == null ? string.Empty : String.Format(
                "  gen_arrFonts : ARRAY [0..{0}] OF VisuElemsAlarm.VisuStructFont;",
                _usedFonts.Length - 1);

            // MAX_LATCH_VARIABLES sets the inner bound of the local latch arrays; the
            // InitAlarmTable branch later points each active and storage stub at its own row.
            String stLatchVariablesMaxRange = string.Format("{0}.{1}",
                                                 "__Alm_Constants_GVL",
                                                 "MAX_LATCH_VARIABLES");
            string stLatchVariables = String.Format(
                @"
                m_aLatchVariablesActive : ARRAY [0..{0}] OF ARRAY [1..{1}] OF {2};",
                _iArrayUpperBoundIndexActive,
                stLatchVariablesMaxRange,
                _identifiers.AlarmTableIdentifiers.ValueTypeBundle);

            string stLatchVariablesForStorage = String.Format(
                @"
                m_aLatchVariablesStorage : ARRAY [0..{0}] OF ARRAY [1..{1}] OF {2};",
                _iArrayUpperBoundIndexAlarmStorage,
                stLatchVariablesMaxRange,
                _identifiers.AlarmTableIdentifiers.ValueTypeBundle);

            string stAdditionalDefinitions = string.Empty;

            // The filter-criteria structure is declared only from compiler 3.5.15.
            if (CompilerVersions.GE_V35_15)
            {
                stAdditionalDefinitions = @"strSetFiltCriteria : VisuElemsAlarm.VisuStructAlarmSetFilterCriteria;";
            }

            string stAlarmTableAdditionalRemoteAlarms = string.Empty;
            // Remote declarations must match the FilterChanged branch: each name array exists only
            // when its list is non-empty, and the assignments pass 0 instead of an address
            // otherwise. Checking _remoteAlarmGroups alone suffices because Initialize creates
            // both lists together.
            if (VisualizationProfileVersions.GE_V35_16 && _remoteAlarmGroups != null)
            {
                if (_remoteAlarmGroups.Count > 0)
                {
                    stAlarmTableAdditionalRemoteAlarms = String.Format(@"
						gen_sArrRemoteGrpName : ARRAY [0..{0}] OF STRING;", _remoteAlarmGroups.Count - 1);
                }
                if (_remoteAlarmClasses.Count > 0)
                {
                    stAlarmTableAdditionalRemoteAlarms += String.Format(@"
						gen_sArrRemoteClName : ARRAY [0..{0}] OF STRING;", _remoteAlarmClasses.Count - 1);
                }
                stAlarmTableAdditionalRemoteAlarms += @"
					strSetRemoteAlmHandling : VisuElemsAlarm.VisuStructAlarmSetRemoteAlmHandling;
					strSetRelevantAlarms : VisuElemsAlarm.VisuStructAlarmSetRelevantAlarms;";
                // Only an alarm banner with at least one remote alarm gets remote stub arrays
                // sized by the remote alarm count, with latch rows of _nRemoteMaxUsedLatchVarIndex
                // entries; the InitAlarmTable branch wires them under the same condition.
                if (_visuElem.ElementName.Equals("AlarmBanner") && _nRemoteAlarmsCount > 0)
                {
                    stAlarmTableAdditionalRemoteAlarms += String.Format(@"
						genp_ArrRemoteActiveAlarmStubs : ARRAY [0..{0}] OF {1};
						genp_ArrRemoteActiveAlarmStubsImpl : ARRAY[0..{0}] OF {2};
						m_aRemoteLatchVariablesActive : ARRAY [0..{0}] OF ARRAY [1..{3}] OF {4};",
                    _nRemoteAlarmsCount - 1,
                    _identifiers.AlarmTableIdentifiers.IAlarmMetaObjectStub5,
                    _identifiers.AlarmTableIdentifiers.VisuFbAlarmMetaObjectStub,
                    _nRemoteMaxUsedLatchVarIndex,
                    _identifiers.AlarmTableIdentifiers.ValueTypeBundle);
                }
            }

            string stResult = String.Format(@"{{implicit}}FUNCTION_BLOCK {0} EXTENDS {1} IMPLEMENTS {2}
VAR
	genp_ArrAlarms : ARRAY [0..{3}] OF POINTER TO VisuElemsAlarm.{4};
    iCountAlarms : INT;
	generatedCodeCallback : {5};
	genp_ArrActiveAlarmStubs : ARRAY [0..{19}] OF VisuElemsAlarm.{6};
	genp_ArrActiveAlarmStubsImpl : ARRAY [0..{19}] OF {7};
	genp_ArrAlarmStorageAlarmStubs : ARRAY [0..{8}] OF VisuElemsAlarm.{6};
	genp_ArrAlarmStorageAlarmStubsImpl : ARRAY [0..{8}] OF {7};
	{9}
	{10}
	byPriorityFrom : BYTE := {11};
	byPriorityTo : BYTE := {12};
    {13}
    {14}
    {15}
    {16}
    {17}
    {18}
	{20}
END_VAR
",
                _stFbName,
                _identifiers.Visu_FbComplexElementCallBase,
                _identifiers.Interfaces.IComplexElementCall,
                stMaxCountAlmsAndEvts,
                _identifiers.AlarmTableIdentifiers.Alarm,
                _identifiers.AlarmTableIdentifiers.IGeneratedCodeCallback,
                _identifiers.AlarmTableIdentifiers.IAlarmMetaObjectStub3,
                _identifiers.AlarmTableIdentifiers.VisuFbAlarmMetaObjectStub,
                _iArrayUpperBoundIndexAlarmStorage,
                stAlarmGroupDeclaration,
                stAlarmClassDeclaration,
                byPriorityFrom,
                byPriorityTo,
                stAdditionalAlarmTableMembers,
                stRowSpans,
                stAdditionalMembers,
                stLatchVariables,
                stLatchVariablesForStorage,
                stAdditionalDefinitions,
                _iArrayUpperBoundIndexActive,
                stAlarmTableAdditionalRemoteAlarms);

            return stResult;
        }

        #region GenerateInitFbInitializeDeclaration

        /// <summary>
        /// Emits the METHOD header. The locals are those the generated body uses:
        /// pAlarmTabularElement, pElementCallParam, iTargetIndex for filtered alarm pointers, i as
        /// loop counter, and the class variables filled through itfAlarmClass. The body assigns
        /// dwFlags directly to pElementCallParam, which is how the call parameter reaches it.
        /// </summary>
        public string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit)
        {
            if (_alarmTableComplexElementCallHMI != null)
            {
                return _alarmTableComplexElementCallHMI.GenerateInitFbInitializeDeclaration(stMethodName, bImplicit);
            }

            const string stType__XWORD = "__XWORD";
            const string stStructAlarmClass = "itfAlarmClass : {0}; usiPriority : USINT; sAlarmClassName : STRING;";

            string stAlarmClassVariables = String.Format(stStructAlarmClass,
                _identifiers.AlarmTableIdentifiers.IAlarmClass
                );

            string stVarDeclInt = "INT";
            // From compiler 3.5.16 the loop counter i is declared DINT instead of INT.
            if (CompilerVersions.GE_V35_16)
            {
                stVarDeclInt = "DINT";
            }

            string stResult = String.Format(@"METHOD {0} : BOOL

VAR_INPUT
      pVisElement : POINTER TO BYTE;
      parentVis : {1};
      dwFlags : {4};
END_VAR
VAR
    pAlarmTabularElement : POINTER TO {2};
	pElementCallParam : POINTER TO {3};
    iTargetIndex : INT;
    i : {6};
{5}
END_VAR
",                                            
                stMethodName,
                _identifiers.Interfaces.IVisualization,
                _identifiers.AlarmTableIdentifiers.VisuFbElemAlarmTabularElement,
                _identifiers.AlarmTableIdentifiers.VisuStructAlarmTableElementCallParam3,
                stType__XWORD,
                stAlarmClassVariables,
                stVarDeclInt);

            return stResult;
        }

        #endregion

        #region GenerateInitFbInitializeImplementation

        public string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit)
        {
            // ReSharper disable ExceptionNotDocumented

            if (_alarmTableComplexElementCallHMI != null)
            {
                return _alarmTableComplexElementCallHMI.GenerateInitFbInitializeImplementation(stMethodName, bImplicit);
            }

            // Resetting the map makes this pass count template alarms from the instance manager's
            // current state.
            _templateAlarms = null;
            StringBuilder sbStatements = new StringBuilder();
            if (!String.IsNullOrEmpty(_stAlarmGroupsCheckPragma))
            {
                sbStatements.Append(_stAlarmGroupsCheckPragma);
            }
            if (!String.IsNullOrEmpty(_stAlarmClassesCheckPragma))
            {
                sbStatements.Append(_stAlarmClassesCheckPragma);
            }

            sbStatements.AppendLine("pElementCallParam := dwFlags;");
            sbStatements.AppendLine("{implicit on}");

            // Without the generated instance wrapper, the whole CASE is replaced by the
            // AlarmConfigurationMissing compile error.
            sbStatements.AppendLine(String.Format("{{IF defined(variable:{0}.{1})}}", GeneratedAlarmGVL, "g_instWrapper.g_Inst"));

            sbStatements.AppendLine("CASE pElementCallParam^.iCallType OF");
            
            if (CompilerVersions.GE_V35_1)
            {
                // Branch labels are the numeric values of CallType; the Register branch exists
                // only from compiler 3.5.1.
                sbStatements.Append((int)CallType.Register).AppendLine(":");
                sbStatements.Append(CreateRegisterStatements());
            }

            sbStatements.Append((int)CallType.InitAlarmTable).AppendLine(":");
            sbStatements.Append(CreateAlarmTableInitializationStatements());

            sbStatements.Append((int)CallType.Update).AppendLine(":");
            sbStatements.Append(CreateUpdateStatements());

            // The visible-rows branch fetches the callback from the call parameter and hands it
            // that parameter through RetrieveData.
            sbStatements.Append((int)CallType.GetNumberOfVisibleRows).AppendLine(":");
            
            sbStatements.AppendLine("generatedCodeCallback := pElementCallParam^.generatedCodeCallback;");

            sbStatements.AppendLine("generatedCodeCallback.RetrieveData(pElementCallParam);");
            
            sbStatements.Append((int)CallType.GetAlarmStateTransitionID).AppendLine(":");

            // Counters come from AlarmGlobals; from 3.5.1 they are qualified by the containing
            // application and, from profile 3.5.16, by AlarmManager. With containing application
            // App this gives App.AlarmManager.AlarmGlobals.g_diAlarmStateTransitionCounter; with
            // none and an older profile, AlarmGlobals.g_diAlarmStateTransitionCounter.
            if (CompilerVersions.LT_V35_1)
            {
                sbStatements.AppendLine("pElementCallParam^.diAlarmStateTransitionCounter := AlarmManager.AlarmGlobals.g_diAlarmStateTransitionCounter;");
                sbStatements.Append((int)CallType.GetAlarmStorageStateChangeID).AppendLine(":");
                sbStatements.AppendLine("pElementCallParam^.diAlarmStorageCounter := AlarmManager.AlarmGlobals.g_diAlarmStorageCounter;");
            }
            else
            {
                var alarmconfigUnit = AlarmConfigurationContainingApplication;
                var config_machine_var_ns_qualifier = string.Empty; // alarm manager version is larger equal 3.5.16.0
                if (VisualizationProfileVersions.GE_V35_16)
                {
                    config_machine_var_ns_qualifier = "AlarmManager.";
                }
                sbStatements.AppendLine(string.Format("pElementCallParam^.diAlarmStateTransitionCounter := {0}{1}AlarmGlobals.g_diAlarmStateTransitionCounter;", alarmconfigUnit, config_machine_var_ns_qualifier));
                sbStatements.Append((int)CallType.GetAlarmStorageStateChangeID).AppendLine(":");
                sbStatements.AppendLine(string.Format("pElementCallParam^.diAlarmStorageCounter := {0}{1}AlarmGlobals.g_diAlarmStorageCounter;", alarmconfigUnit, config_machine_var_ns_qualifier));
            }

            sbStatements.Append((int)CallType.GetNumberOfRowsInAlarmStorage).AppendLine(":");

            // From 3.5.1 the row count goes through VisuFctGetNumberOfRowsInAlarmStorage only when
            // that function and the request fields exist; otherwise the callback method is used.
            if (CompilerVersions.GE_V35_1)
            {
                sbStatements.AppendLine("{IF defined(pou:VisuFctGetNumberOfRowsInAlarmStorage) AND defined(variable:pElementCallParam^.bGetCountReplyPending) AND defined(variable:pElementCallParam^.diRequestID)}");
                sbStatements.AppendLine("pElementCallParam^.diCountRowsInAlarmStorage := VisuFctGetNumberOfRowsInAlarmStorage(generatedCodeCallback, diRequestID:=pElementCallParam^.diRequestID, xReplyPending=>pElementCallParam^.bGetCountReplyPending);");
                sbStatements.AppendLine("{ELSE}");
                sbStatements.AppendLine("pElementCallParam^.diCountRowsInAlarmStorage := generatedCodeCallback.GetNumberOfRowsInAlarmStorage();");
                sbStatements.AppendLine("{END_IF}");
            }
            else
            {
                sbStatements.AppendLine("pElementCallParam^.diCountRowsInAlarmStorage := generatedCodeCallback.GetNumberOfRowsInAlarmStorage();");
            }


            sbStatements.Append((int)CallType.Setup).AppendLine(":");

            sbStatements.AppendLine("generatedCodeCallback := pElementCallParam^.generatedCodeCallback;");

            // Positional fallback used when no SetRelevantAlarms function is defined; its last
            // argument is the storage upper bound.
            var stVisuFctSetRelevantAlarms1 = @"generatedCodeCallback.SetRelevantAlarms(ADR(genp_ArrAlarms),
	iCountAlarms, 
	ADR(genp_ArrActiveAlarmStubs),
	ADR(pAlarmTabularElement^.m_ElementCallParam), 
	ADR(genp_ArrAlarmStorageAlarmStubs),
	" + _iArrayUpperBoundIndexAlarmStorage.ToString() + ");";

            // The Setup branch tries the newest defined SetRelevantAlarms function and falls back
            // step by step: version 3 (profile 3.5.16), version 2, version 1, then the callback
            // method. Font passing exists only on this 3.5.2 path.
            if (CompilerVersions.GE_V35_2)
            {
                if (VisualizationProfileVersions.GE_V35_16)
                {
                    sbStatements.AppendLine("{IF defined(pou:VisuFctSetRelevantAlarms3)}");
                    sbStatements.AppendLine(FunctionCallVisuFctSetRelevantAlarms3);
                    sbStatements.AppendLine("{ELSIF defined(pou:VisuFctSetRelevantAlarms2)}");
                }
                else
                {
                    sbStatements.AppendLine("{IF defined(pou:VisuFctSetRelevantAlarms2)}");
                }
                sbStatements.AppendLine(FunctionCallVisuFctSetRelevantAlarms2);
                sbStatements.AppendLine("{ELSIF defined(pou:VisuFctSetRelevantAlarms)}");
                sbStatements.AppendLine(FunctionCallVisuFctSetRelevantAlarms);
                sbStatements.AppendLine("{ELSE}");
                sbStatements.AppendLine(stVisuFctSetRelevantAlarms1);
                sbStatements.AppendLine("{END_IF}");

                // Übergabe Fonts 
                for (int i = 0; i < _usedFonts.Length; i++)
                {
                    if (CompilerVersions.GE_V35_13)
                    {
                        INamedFontDescription namedFont = _usedFonts[i].StyleFont;
                        if (namedFont != null)
                        {
                            var qualifiedIdentifier = StylesNamedObjectsHelper.GetNamedObjectIdentifier(namedFont.Identifier, true);
                            sbStatements.AppendLine(string.Format("{{IF defined(variable:{0})}}", qualifiedIdentifier));
                            sbStatements.AppendLine(string.Format("gen_arrFonts[{0}] := {1};", i, qualifiedIdentifier));
                            sbStatements.AppendLine("{ELSE}");
                            sbStatements.AppendLine(string.Format("gen_arrFonts[{0}].Name := '{1}';", i, namedFont.Name));
                            sbStatements.AppendLine(string.Format("gen_arrFonts[{0}].Height := {1};", i, namedFont.Size));
                            sbStatements.AppendLine(string.Format("gen_arrFonts[{0}].Flags := {1};", i, namedFont.Style));
                            sbStatements.AppendLine("{END_IF}");
                        }
                        else
                        {
                            AddFontAssignments_LT_3_5_13_0(sbStatements, i);
                        }
                    }
                    else
                    {
                        AddFontAssignments_LT_3_5_13_0(sbStatements, i);
                    }
                }

                // SetFontInformation receives the array address and the font count, which equals
                // the declared length of gen_arrFonts.
                sbStatements.AppendLine(String.Format("{{IF defined(pou:{0})}}", _identifiers.AlarmTableIdentifiers.VisuFctSetFontInformation));

                sbStatements.AppendLine(_identifiers.AlarmTableIdentifiers.VisuFctSetFontInformation + @"(generatedCodeCallback,
                            ADR(gen_arrFonts),
                            " + _usedFonts.Length.ToString() + @");");

                sbStatements.AppendLine("{END_IF}");
            }
            else if (CompilerVersions.GE_V35_1)
            {
                sbStatements.AppendLine("{IF defined(pou:VisuFctSetRelevantAlarms)}");
                sbStatements.AppendLine(FunctionCallVisuFctSetRelevantAlarms);
                sbStatements.AppendLine("{ELSE}");
                sbStatements.AppendLine(stVisuFctSetRelevantAlarms1);
                sbStatements.AppendLine("{END_IF}");
            }
            else
            {
                sbStatements.AppendLine(stVisuFctSetRelevantAlarms1);
            }

            // The FilterChanged branch copies the declared filter variables into
            // strSetFiltCriteria; each optional latch or filter-type variable passes its pointer
            // when configured and 0 otherwise.
            sbStatements.Append((int)CallType.FilterChanged).AppendLine(":");

            sbStatements.AppendLine("generatedCodeCallback := pElementCallParam^.generatedCodeCallback;");

            sbStatements.AppendLine("strSetFiltCriteria.pstArrAlarmGroups  := ADR(gen_ArrAlarmGroups);");
            sbStatements.AppendLine("strSetFiltCriteria.iCountAlarmGroups  := iCountAlarmGroups;");
            sbStatements.AppendLine("strSetFiltCriteria.bAllAlarmGroups    := bAllAlarmGroups;");
            sbStatements.AppendLine("strSetFiltCriteria.pstArrAlarmClasses := ADR(gen_ArrAlarmClasses);");
            sbStatements.AppendLine("strSetFiltCriteria.iCountAlarmClasses := iCountAlarmClasses;");
            sbStatements.AppendLine("strSetFiltCriteria.bAllAlarmClasses   := bAllAlarmClasses;");
            sbStatements.AppendLine("strSetFiltCriteria.usiPriorityFrom    := byPriorityFrom;");
            sbStatements.AppendLine("strSetFiltCriteria.usiPriorityTo      := byPriorityTo;");
            
            sbStatements.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatch1Var <> 0 THEN");
            sbStatements.AppendLine("strSetFiltCriteria.pLatch1Variable := pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatch1Var^.pVariable;");
            sbStatements.AppendLine("strSetFiltCriteria.dwLatch1VarType := pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatch1Var^.dwVarType;");
            sbStatements.AppendLine("ELSE");
            sbStatements.AppendLine("strSetFiltCriteria.pLatch1Variable := 0;");
            sbStatements.AppendLine("END_IF");

            sbStatements.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatchTypeVar <> 0 THEN");
            sbStatements.AppendLine("strSetFiltCriteria.pFiltTypeVariable := pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatchTypeVar^.pVarNumber;");
            sbStatements.AppendLine("strSetFiltCriteria.dwFiltTypeVarType := pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatchTypeVar^.dwVarNumberType;");
            sbStatements.AppendLine("ELSE");
            sbStatements.AppendLine("strSetFiltCriteria.pFiltTypeVariable := 0;");
            sbStatements.AppendLine("END_IF");

            // Time-range filters are passed only from compiler 3.5.16, with the same pointer-or-0
            // rule.
            if (CompilerVersions.GE_V35_16)
            {
                sbStatements.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterFromVar <> 0 THEN");
                sbStatements.AppendLine("strSetFiltCriteria.pdtFiltFromVar := ADR(pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterFromVar^.dtValue);");
                sbStatements.AppendLine("ELSE");
                sbStatements.AppendLine("strSetFiltCriteria.pdtFiltFromVar := 0;");
                sbStatements.AppendLine("END_IF");

                sbStatements.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterToVar <> 0 THEN");
                sbStatements.AppendLine("strSetFiltCriteria.pdtFiltToVar := ADR(pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterToVar^.dtValue);");
                sbStatements.AppendLine("ELSE");
                sbStatements.AppendLine("strSetFiltCriteria.pdtFiltToVar := 0;");
                sbStatements.AppendLine("END_IF");

                sbStatements.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterTrType <> 0 THEN");
                sbStatements.AppendLine("strSetFiltCriteria.pFiltTrType := pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterTrType^.pVarNumber;");
                sbStatements.AppendLine("strSetFiltCriteria.dwFiltTrType := pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterTrType^.dwVarNumberType;");
                sbStatements.AppendLine("ELSE");
                sbStatements.AppendLine("strSetFiltCriteria.pFiltTrType := 0;");
                sbStatements.AppendLine("END_IF");
            }

            sbStatements.AppendLine("VisuFctSetFilterCriteria(generatedCodeCallback, ADR(strSetFiltCriteria));");

            // Remote names are written as string literals in list order, matching the arrays
            // GenerateInitFbDeclaration declared for non-empty lists.
            if (VisualizationProfileVersions.GE_V35_16 && _remoteAlarmGroups != null)
            {
                for (int i = 0; i < _remoteAlarmGroups.Count; ++i)
                {
                    sbStatements.AppendLine(String.Format(@"gen_sArrRemoteGrpName[{0}] := '{1}';", i, _remoteAlarmGroups[i]));
                }
                if (_remoteAlarmGroups.Count > 0)
                {
                    sbStatements.AppendLine("strSetRemoteAlmHandling.pasName := ADR(gen_sArrRemoteGrpName);");
                }
                else
                {
                    sbStatements.AppendLine("strSetRemoteAlmHandling.pasName := 0;");
                }
                sbStatements.AppendLine(String.Format("strSetRemoteAlmHandling.iGroupCount := {0};", _remoteAlarmGroups.Count));
                sbStatements.AppendLine("strSetRemoteAlmHandling.bAllAlarmGroups := bAllAlarmGroups;");

                for (int i = 0; i < _remoteAlarmClasses.Count; ++i)
                {
                    sbStatements.AppendLine(String.Format(@"gen_sArrRemoteClName[{0}] := '{1}';", i, _remoteAlarmClasses[i]));
                }
                if (_remoteAlarmClasses.Count > 0)
                {
                    sbStatements.AppendLine("strSetRemoteAlmHandling.pasClName := ADR(gen_sArrRemoteClName);");
                }
                else
                {
                    sbStatements.AppendLine("strSetRemoteAlmHandling.pasClName := 0;");
                }
                sbStatements.AppendLine(String.Format("strSetRemoteAlmHandling.iClCount := {0};", _remoteAlarmClasses.Count));
                sbStatements.AppendLine("strSetRemoteAlmHandling.bAllAlarmClasses := bAllAlarmClasses;");
                sbStatements.AppendLine("VisuFctSetRemoteAlmHandling(generatedCodeCallback, ADR(strSetRemoteAlmHandling));");
            }

            if (CompilerVersions.GE_V35_2)
            {
                sbStatements.Append((int)CallType.GetIStringApproxMeasurer).AppendLine(":");

                sbStatements.AppendLine(String.Format("{{IF defined(pou:{0}) AND defined(variable:pElementCallParam^.itfStringApproxMeasurer)}}", _identifiers.AlarmTableIdentifiers.VisuFctGetStringApproxMeasurer));
                sbStatements.AppendLine(String.Format("  pElementCallParam^.itfStringApproxMeasurer := {0}(generatedCodeCallback);", _identifiers.AlarmTableIdentifiers.VisuFctGetStringApproxMeasurer));
                sbStatements.AppendLine("{END_IF}");
            }

            if (CompilerVersions.GE_V35_9)
            {
                sbStatements.Append((int)CallType.GetAlarmStorageErrorCode).AppendLine(":");

                sbStatements.AppendLine(String.Format("{{IF defined(pou:{0})}}", _identifiers.AlarmTableIdentifiers.VisuFctGetAlarmStorageErrorCode));
                sbStatements.AppendLine(String.Format("  pElementCallParam^.error := {0}(generatedCodeCallback);", _identifiers.AlarmTableIdentifiers.VisuFctGetAlarmStorageErrorCode));
                sbStatements.AppendLine("{END_IF}");
            }

            // Historic-alarm sorting is reported TRUE unless the target settings of the
            // application's parent device disable it; a null device identification passes null
            // settings to SortingDisabledForHistoryHelp.
            if (CompilerVersions.GE_V35_10 && _mosAppl != null)
            {
                sbStatements.Append((int)CallType.GetHistorySortingSetting).AppendLine(":");

                sbStatements.AppendLine("{IF defined(variable:pElementCallParam^.xCanSortHistoricAlarms)}");

                string stSortingEnabled = "TRUE";
                var parentDevId = Utilities.GetParentDeviceIdentification(_mosAppl.ProjectHandle, _mosAppl.ObjectGuid);
                if (LocalTargetSettings.SortingDisabledForHistoryHelp(parentDevId != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(parentDevId) : null))
                {
                    stSortingEnabled = "FALSE";
                }

                sbStatements.AppendLine("pElementCallParam^.xCanSortHistoricAlarms := " + stSortingEnabled + ";");

                sbStatements.AppendLine("{END_IF}");
            }

            // From 3.5.12 the callback's multiple-datablock interface is stored through
            // __QUERYINTERFACE when the call parameter has a field for it.
            if (CompilerVersions.GE_V35_12)
            {
                sbStatements.Append((int)CallType.SetGeneratedCodeEvaluationMultipleDatablocks).AppendLine(":");
                sbStatements.AppendLine("{IF defined(variable:pElementCallParam^.itfGeneratedCodeCallbackSupportsMultipleDatablocks)}");
                sbStatements.AppendLine("__QUERYINTERFACE(pElementCallParam^.generatedCodeCallback, pElementCallParam^.itfGeneratedCodeCallbackSupportsMultipleDatablocks);");
                sbStatements.AppendLine("{END_IF}");
            }

            if (CompilerVersions.GE_V35_15)
            {
                sbStatements.Append((int)CallType.GetActivityOnFilterCriteria).AppendLine(":");

                sbStatements.AppendLine("{IF defined(pou:VisuFctActivityOnFilterCriteria)}");
                // From 3.5.15 the filter-activity query passes the request ID and returns a value
                // through the call parameter.
                sbStatements.AppendLine("VisuFctActivityOnFilterCriteria(pElementCallParam^.generatedCodeCallback, pElementCallParam^.eRequestID, dwValue => pElementCallParam^.dwValue);");
                sbStatements.AppendLine("{END_IF}");
            }

            sbStatements.AppendLine("END_CASE");

            sbStatements.AppendLine("{ELSE}");
            sbStatements.AppendLine(String.Format("{{error '{0}' show_compile}}", Strings.AlarmConfigurationMissing_Error));
            sbStatements.AppendLine("{END_IF}");
            sbStatements.AppendLine("{implicit off}");

            var sbError = new StringBuilder();
            if (_lstCompileErrors.Count > 0)
            {
                foreach (string stCompileError in _lstCompileErrors)
                {
                    sbError.AppendFormat(
                        @"{{error '{0}' show_compile}}",
                        stCompileError);
                }
                return sbError.ToString();
            }
            return String.Format(
            @"
pAlarmTabularElement := pVisElement;

{0}
",
                sbStatements);
            // ReSharper restore ExceptionNotDocumented
        }

        /// <summary>
        /// Writes a font as literal name, height and flags; the size is cast to int, so 12.5
        /// becomes 12.
        /// </summary>
        private void AddFontAssignments_LT_3_5_13_0(StringBuilder sbAssignments, int i)
        {
            sbAssignments.AppendLine(string.Format("gen_arrFonts[{0}].Name := '{1}';", i, _usedFonts[i].Name));
            sbAssignments.AppendLine(string.Format("gen_arrFonts[{0}].Height := {1};", i, (int)_usedFonts[i].Size));
            sbAssignments.AppendLine(string.Format("gen_arrFonts[{0}].Flags := {1};", i, _usedFonts[i].Style));
        }

        /// <summary>
        /// Used when DetermineActiveAlarms2 and all its call-parameter fields exist; it also
        /// returns row spans through the call parameter.
        /// </summary>
        private String FunctionCallDetermineActiveAlarms2
        {
            get
            {
                return @"pElementCallParam^.alarmDataBlock := DetermineActiveAlarms2(
                                generatedCodeCallback, 
                                diRequestID     := pElementCallParam^.diRequestID, 
                                xReplyPending   => pElementCallParam^.bGetAlarmsReplyPending,
                                pausiRowSpans   => pElementCallParam^.pausiRowSpans,
                            	iCountRowSpans  => pElementCallParam^.iCountRowSpans);";
            }
        }

        private String FunctionCallDetermineActiveAlarms
        {
            get
            {
                return @"pElementCallParam^.alarmDataBlock := DetermineActiveAlarms(
                                generatedCodeCallback, 
                                diRequestID         := pElementCallParam^.diRequestID, 
                                xReplyPending       => pElementCallParam^.bGetAlarmsReplyPending);"; 
            }
        }

        private string MethodCallDetermineActiveAlarms
        {
            get
            {
                return @"pElementCallParam^.alarmDataBlock := generatedCodeCallback.DetermineActiveAlarms();"; 
            }
        }

        /// <summary>
        /// Fills strSetRelevantAlarms field by field and passes its address to
        /// VisuFctSetRelevantAlarms3; the stop index adds the remote count to the all-alarms
        /// constant.
        /// </summary>
        private string FunctionCallVisuFctSetRelevantAlarms3
        {
            get
            {
                // Index where getting alarms stops - say one frame will not get all required alarms "without any break"
                string stStopIndex = string.Format(
                    "{0} + {1}",
                    AlarmConfigurationUtils.GetConstantAlarmConfigurationAllAlarms(),
                    _nRemoteAlarmsCount);

                // The row-span pointer is always 0 here; the row-span count is the stored bound
                // plus 1, which is 0 from compiler 3.5.11. The storage count is the storage upper
                // bound.
                string stVisuFctSetRelevantAlarms = String.Format(@"strSetRelevantAlarms.pArrLocalAlarms := ADR(genp_ArrAlarms);
					strSetRelevantAlarms.iLocalCountAlarms := iCountAlarms;
					strSetRelevantAlarms.pArrActiveAlarmStubs := ADR(genp_ArrActiveAlarmStubs);
					strSetRelevantAlarms.pElementCallParam := ADR(pAlarmTabularElement ^.m_ElementCallParam);
					strSetRelevantAlarms.pArrAlarmStorageAlarmStubs := ADR(genp_ArrAlarmStorageAlarmStubs);
					strSetRelevantAlarms.pArrAlarmStorageAlarmStubs2 := ADR(genp_ArrAlarmStorageAlarmStubs2);
					strSetRelevantAlarms.iCountAlarmStorageAlarmStubs := {0};
					strSetRelevantAlarms.pausiRowSpans := 0;
					strSetRelevantAlarms.iCountRowSpans := {1};
					strSetRelevantAlarms.iCountAlarmsStubs := {2};",
                    _iArrayUpperBoundIndexAlarmStorage,
                    _iArrayUpperBoundIndexRowSpan + 1, // Count = UpperBoundIndex - LowerBoundIndex + 1
                    stStopIndex);

                // Only a banner fills the remote stub fields: the stub array address when remote
                // alarms exist, else 0, plus the remote count.
                if (_visuElem.ElementName.Equals("AlarmBanner"))
                {
                    if (_nRemoteAlarmsCount > 0)
                    {
                        stVisuFctSetRelevantAlarms += @"
							strSetRelevantAlarms.pArrRemoteActiveAlarmStubs := ADR(genp_ArrRemoteActiveAlarmStubs);";
                    }
                    else
                    {
                        stVisuFctSetRelevantAlarms += @"
							strSetRelevantAlarms.pArrRemoteActiveAlarmStubs := 0;";
                    }

                    stVisuFctSetRelevantAlarms += String.Format(@"
						strSetRelevantAlarms.iCountRemoteAlarmsStubs := {0};",
                     _nRemoteAlarmsCount);
                }

                return String.Format(@"{0}
						VisuFctSetRelevantAlarms3(generatedCodeCallback, ADR(strSetRelevantAlarms));",
                    stVisuFctSetRelevantAlarms);
            }
        }

        /// <summary>
        /// The row-span argument follows the declaration: ADR(gen_iarrRowSpans) before 3.5.11,
        /// where the array exists, and 0 from then on. With 10 visible rows before 3.5.11 the count
        /// is 11; from 3.5.11 it is 0.
        /// </summary>
        private string FunctionCallVisuFctSetRelevantAlarms2
        {
            get
            {
                string pausiRowSpans = "ADR(gen_iarrRowSpans)";

                if (CompilerVersions.GE_V35_11)
                {
                    pausiRowSpans = "0";
                }

                String stResult = @"VisuFctSetRelevantAlarms2(generatedCodeCallback,
                            ADR(genp_ArrAlarms),
	                        iCountAlarms, 
	                        ADR(genp_ArrActiveAlarmStubs),
	                        ADR(pAlarmTabularElement^.m_ElementCallParam), 
	                        ADR(genp_ArrAlarmStorageAlarmStubs),
                            ADR(genp_ArrAlarmStorageAlarmStubs2),
	                        " + _iArrayUpperBoundIndexAlarmStorage.ToString() + @",
                            " + pausiRowSpans + @",
                            " + (_iArrayUpperBoundIndexRowSpan + 1).ToString() + ");";

                return stResult;
            }
        }

        /// <summary>
        /// Version 1 takes the same arguments as version 2 except the row-span pointer and count.
        /// </summary>
        private string FunctionCallVisuFctSetRelevantAlarms
        {
            get
            {
                String stResult = @"VisuFctSetRelevantAlarms(generatedCodeCallback,
                            ADR(genp_ArrAlarms),
	                        iCountAlarms, 
	                        ADR(genp_ArrActiveAlarmStubs),
	                        ADR(pAlarmTabularElement^.m_ElementCallParam), 
	                        ADR(genp_ArrAlarmStorageAlarmStubs),
                            ADR(genp_ArrAlarmStorageAlarmStubs2),
	                        " + _iArrayUpperBoundIndexAlarmStorage.ToString() + ");";

                return stResult;
            }
        }

        /// <summary>
        /// Counts the group's own alarms, treating an observation type implementing
        /// IEventObservation as an event, then adds the alarms and events of its instance
        /// templates. The totals only decide whether the alarm and event loops are emitted; the
        /// loop bounds come from generated constants.
        /// </summary>
        private void DetermineAlarmAndEventCount(IAlarmGroupObject alarmGroup, out int iCountAlarms, out int iCountEvents)
        {
            IAlarm[] alarms = alarmGroup.Alarms;

            iCountAlarms = 0;
            iCountEvents = 0;

            if (alarms != null)
            {
                for (int iForIndex = 0; iForIndex < alarms.Length; ++iForIndex)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    if (alarms[iForIndex].ObservationType is IEventObservation)
                    {
                        ++iCountEvents;
                    }
                    else
                    {
                        ++iCountAlarms;
                    }
                }
            }

            iCountEvents += CountBelongingAlarmInstanceAlarms(alarmGroup, false, true);
            iCountAlarms += CountBelongingAlarmInstanceAlarms(alarmGroup, false, false);
        }
        
        /// <summary>
        /// Register branch: for each resolved group i it writes the name and the alarm and event
        /// count constants into the group-indexed arrays, then sets the latch-variable count when
        /// that function exists. With no groups resolved the branch stays empty.
        /// </summary>
        private String CreateRegisterStatements()
        {
            var sbAssignments = new StringBuilder();
            if (_alarmGroups != null)
            {
                for (int i = 0; i < _alarmGroups.Length; i++)
                {
                    // Names and indices follow _alarmGroups order, so gen_sarrName[i] and the
                    // count arrays describe the same group.
                    string stgroupName = _alarmGroups[i].MetaObject.Name;
                    // ReSharper disable PossibleNullReferenceException
                    sbAssignments.AppendLine(string.Format("gen_sarrName[{0}] := '{1}';", i, stgroupName));

                    sbAssignments.AppendLine(string.Format(
                        @"gen_iarrCountAlarms[{0}] := TO_INT({1});",
                        i,
                        AlarmConfigurationUtils.GetConstantAlarmGroupCountAlarms(AlarmManagerToolkit, _alarmGroups[i], "")));
                    sbAssignments.AppendLine(string.Format(
                        @"gen_iarrCountEvents[{0}] := TO_INT({1});",
                        i,
                        AlarmConfigurationUtils.GetConstantAlarmGroupCountEvents(AlarmManagerToolkit, _alarmGroups[i], "")));
                }
                
                sbAssignments.AppendLine("generatedCodeCallback := pElementCallParam^.generatedCodeCallback;");

                // Set number of latch variables in the AlarmTable
                sbAssignments.AppendLine("{IF defined(pou:VisuFctSetNumberOfLatchVariables)}");
                String stLatchVariablesMaxRange = String.Format("{0}.{1}",
                                     "__Alm_Constants_GVL",
                                     "MAX_LATCH_VARIABLES");

                sbAssignments.AppendLine(String.Format("VisuFctSetNumberOfLatchVariables(generatedCodeCallback, TO_INT({0}));", stLatchVariablesMaxRange));
                sbAssignments.AppendLine("{END_IF}");
                // ReSharper restore PossibleNullReferenceException
            }

            return sbAssignments.ToString();
        }

        /// <summary>
        /// InitAlarmTable branch, emitted only when groups, classes, delegate, toolkit and
        /// application are all present. For each group GetAlarms is called on its generated
        /// instance and matching alarm pointers are appended to genp_ArrAlarms through
        /// iTargetIndex; the final index becomes iCountAlarms.
        /// </summary>
        private string CreateAlarmTableInitializationStatements()
        {
            var sbAssignments = new StringBuilder();

            if (_alarmGroups != null
                && _alarmClasses != null
                && _alarmTableComplexElementDelegate != null
                && AlarmManagerToolkit != null
                && _mosAppl != null)
            {
                byte byPriorityFrom = _alarmTableComplexElementDelegate.GetPriorityFrom();
                byte byPriorityTo = _alarmTableComplexElementDelegate.GetPriorityTo();

                // access the alarm manager namespace

                string stAlarmManagerNamespace = GeneratedAlarmGVL;

                sbAssignments.AppendLine("iTargetIndex := 0;");
                sbAssignments.AppendLine("{implicit on}");
                for (int iAlarmGroup = 0; iAlarmGroup < _alarmGroups.Length; ++iAlarmGroup)
                {
                    sbAssignments.AppendLine(String.Format("{0}.GetAlarms();",
                        AlarmConfigurationUtils.GetGeneratedAlarmGroupInstanceName(AlarmManagerToolkit, _alarmGroups[iAlarmGroup], stAlarmManagerNamespace)));
                    CreateInitializationStatements(_alarmGroups[iAlarmGroup], sbAssignments, byPriorityFrom, byPriorityTo);
                }
                sbAssignments.AppendLine("{implicit off}");
                sbAssignments.AppendLine("iCountAlarms := iTargetIndex;");
                
                // Each active stub interface is pointed at its implementation; its latch row is
                // attached only when hasconstantvalue finds MAX_LATCH_VARIABLES to be a constant
                // above 0.
                sbAssignments.AppendLine(String.Format("FOR i := 0 TO {0} DO", _iArrayUpperBoundIndexActive));
                sbAssignments.AppendLine("genp_ArrActiveAlarmStubs[i] := genp_ArrActiveAlarmStubsImpl[i];");
                String stLatchVariablesMaxRange = String.Format("{0}.{1}",
                                                     "__Alm_Constants_GVL",
                                                     "MAX_LATCH_VARIABLES");
                sbAssignments.AppendLine(String.Format("{{IF hasconstantvalue({0}, 0, >)}}", stLatchVariablesMaxRange));
                sbAssignments.AppendLine("genp_ArrActiveAlarmStubsImpl[i].m_paLatchVariables := ADR(m_aLatchVariablesActive[i]);");
                sbAssignments.AppendLine(String.Format("genp_ArrActiveAlarmStubsImpl[i].m_usiCountLatchVariables := TO_USINT({0});", stLatchVariablesMaxRange));
                sbAssignments.AppendLine("{END_IF}");
                sbAssignments.AppendLine("END_FOR");

                // Storage stubs get latch rows from 3.5.8, without the constant check, and the
                // second interface array is filled from 3.5.1; IEC FOR bounds are inclusive, so a
                // bound of 10 runs 11 times.
                sbAssignments.AppendLine(String.Format("FOR i := 0 TO {0} DO", _iArrayUpperBoundIndexAlarmStorage));
                sbAssignments.AppendLine("genp_ArrAlarmStorageAlarmStubs[i] := genp_ArrAlarmStorageAlarmStubsImpl[i];");

                if (CompilerVersions.GE_V35_8)
                {
                    sbAssignments.AppendLine("genp_ArrAlarmStorageAlarmStubsImpl[i].m_paLatchVariables := ADR(m_aLatchVariablesStorage[i]);");
                    sbAssignments.AppendLine(String.Format("genp_ArrAlarmStorageAlarmStubsImpl[i].m_usiCountLatchVariables := TO_USINT({0});", stLatchVariablesMaxRange));
                }

                if (CompilerVersions.GE_V35_1)
                {
                    sbAssignments.AppendLine("genp_ArrAlarmStorageAlarmStubs2[i] := genp_ArrAlarmStorageAlarmStubsImpl[i];");
                }
                sbAssignments.AppendLine("END_FOR");

                // Banner remote stubs are wired under the same condition that declared them, each
                // with a latch row of the largest remote latch count.
                if (VisualizationProfileVersions.GE_V35_16 && _visuElem.ElementName.Equals("AlarmBanner") && _nRemoteAlarmsCount > 0)
                {
                    sbAssignments.AppendLine(String.Format("FOR i := 0 TO {0} DO", _nRemoteAlarmsCount - 1));
                    sbAssignments.AppendLine("genp_ArrRemoteActiveAlarmStubs[i] := genp_ArrRemoteActiveAlarmStubsImpl[i];");
                    sbAssignments.AppendLine("genp_ArrRemoteActiveAlarmStubsImpl[i].m_paLatchVariables := ADR(m_aRemoteLatchVariablesActive[i]);");
                    sbAssignments.AppendLine(String.Format("genp_ArrRemoteActiveAlarmStubsImpl[i].m_usiCountLatchVariables := {0};", _nRemoteMaxUsedLatchVarIndex));
                    sbAssignments.AppendLine("END_FOR");
                }
            }

            return sbAssignments.ToString();            
        }

        /// <summary>
        /// Emits an inclusive priority window: with from 2 and to 5, alarms of priority 2 to 5 are
        /// stored at genp_ArrAlarms[iTargetIndex] and the index advances. The i refers to the
        /// caller's FOR loop variable.
        /// </summary>
        private void AddPriorityFilter(StringBuilder sbAssignments, string stPriority, string stArrayVariable, byte byPriorityFrom, byte byPriorityTo)
        {
            sbAssignments.AppendFormat("IF {0} >= {1} AND {0} <= {2} THEN", stPriority, byPriorityFrom, byPriorityTo); sbAssignments.AppendLine();
            sbAssignments.AppendFormat("genp_ArrAlarms[iTargetIndex] := ADR({0}[i]);", stArrayVariable); sbAssignments.AppendLine();
            sbAssignments.AppendLine("iTargetIndex := iTargetIndex + 1;");
            sbAssignments.AppendLine("END_IF");
        }

        /// <summary>
        /// Opens an IF matching the class name against each selected class: classes A and B give IF
        /// x = 'A' OR x = 'B' then THEN. It emits nothing when all classes are selected or none are
        /// resolved, and callers close it only under the same condition, keeping IF and END_IF
        /// paired.
        /// </summary>
        private void AddAlarmClassFilter(StringBuilder sbAssignments, string stVariableToCompare)
        {
            if (!_bAllAlarmClassesSelected && _alarmClasses != null)
            {
                sbAssignments.Append("IF ");
                for (int iClass = 0; iClass < _alarmClasses.Length; ++iClass)
                {
                    if (0 < iClass)
                    {
                        sbAssignments.Append(" OR ");
                    }
                    // ReSharper disable PossibleNullReferenceException
                    sbAssignments.AppendFormat("{0} = '{1}'", stVariableToCompare, _alarmClasses[iClass].MetaObject.Name);
                    // ReSharper restore PossibleNullReferenceException
                }
                sbAssignments.AppendLine("THEN");
            }
        }

        // Handles alarm groups of non and event type.
        private void CreateInitializationStatementsForAlarmGroup(IAlarmGroupObject alarmGroup, StringBuilder sbAssignments, String stArrayPrefix, String stArraySuffix, byte byPriorityFrom, byte byPriorityTo, string stCountAlarmsOrEvents)
        {
            // Array name: containing-application prefix, toolkit prefix, group name and the alarm
            // or event suffix.
            String stArray = string.Format(
                "{0}{1}{2}{3}",
                AlarmConfigurationContainingApplication, // Not null or empty for older alarm manager versions
                stArrayPrefix,
                alarmGroup.MetaObject.Name,
                stArraySuffix);
            sbAssignments.AppendLine(String.Format("FOR i := 0 TO {0} - 1 DO", stCountAlarmsOrEvents));

            string stAlarmClass = String.Format("{0}[i].m_alarmClass.m_sName", stArray);
            string stNumPriority = String.Format("{0}[i].m_AlarmClass.m_usiPriority", stArray);

            // When the version constant for alarm manager 3.5.7 or later exists, class and
            // priority come through the class interface; otherwise the direct members are read.
            // Both halves apply the same class and priority filters.
            sbAssignments.AppendLine(string.Format("{{IF defined(variable:{0})}}", _identifiers.AlarmTableIdentifiers._ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_7_0_));

            sbAssignments.AppendLine(string.Format("itfAlarmClass := {0}[i].GetAlarmClass();", stArray));
            sbAssignments.AppendLine("usiPriority := itfAlarmClass.GetPriority();");
            sbAssignments.AppendLine("sAlarmClassName := itfAlarmClass.GetName();");
            if (_alarmClasses != null && _alarmClasses.Length != 0)
            {
                AddAlarmClassFilter(sbAssignments, "sAlarmClassName");            
            }

            string stPriority = "usiPriority";
            AddPriorityFilter(sbAssignments, stPriority, stArray, byPriorityFrom, byPriorityTo);

            // close if statement
            if (!_bAllAlarmClassesSelected && _alarmClasses != null && _alarmClasses.Length != 0)
            {
                sbAssignments.AppendLine("END_IF");
            }

            sbAssignments.AppendLine(string.Format("{{ELSE}}"));

            if (_alarmClasses != null && _alarmClasses.Length != 0)
            {
                AddAlarmClassFilter(sbAssignments, stAlarmClass);                
            }

            AddPriorityFilter(sbAssignments, stNumPriority, stArray, byPriorityFrom, byPriorityTo);

            // close if statement
            if (!_bAllAlarmClassesSelected && _alarmClasses != null && _alarmClasses.Length != 0)
            {
                sbAssignments.AppendLine("END_IF");
            }

            sbAssignments.AppendLine(string.Format("{{END_IF}}"));
            sbAssignments.AppendLine("END_FOR");
        }

        /// <summary>
        /// Emits nothing while the instance manager is updating alarm instances or when no toolkit
        /// is available. A group with 3 alarms and no events gets only the loop over its
        /// alarm-suffixed array, bounded by the group's alarm count constant.
        /// </summary>
        private void CreateInitializationStatements(IAlarmGroupObject alarmGroup, StringBuilder sbAssignments, byte byPriorityFrom, byte byPriorityTo)
        {
            bool bUpdateMode = AlarmInstanceManager != null ? AlarmInstanceManager.UpdatingAlarmInstances : false;

            // ReSharper disable once PossibleNullReferenceException
            if ((AlarmManagerToolkit == null) || bUpdateMode)
            {
                return;
            }

            string stArrayPrefix;
            string stArraySuffix1;
            string stArraySuffix2;

            // ReSharper disable once PossibleNullReferenceException
            ((IAlarmManagerToolkit2)AlarmManagerToolkit).GetGeneratedArraySubstrings(out stArrayPrefix, out stArraySuffix1, out stArraySuffix2);

            int iCountAlarms;
            int iCountEvents;
            DetermineAlarmAndEventCount(alarmGroup, out iCountAlarms, out iCountEvents);

            if (0 < iCountAlarms)
            {
                string stCountAlarms = AlarmConfigurationUtils.GetConstantAlarmGroupCountAlarms(AlarmManagerToolkit, alarmGroup, "");

                CreateInitializationStatementsForAlarmGroup(alarmGroup, sbAssignments, stArrayPrefix, stArraySuffix1, byPriorityFrom, byPriorityTo, stCountAlarms);
            }

            if (0 < iCountEvents)
            {
                string stCountEvents = AlarmConfigurationUtils.GetConstantAlarmGroupCountEvents(AlarmManagerToolkit, alarmGroup, "");

                CreateInitializationStatementsForAlarmGroup(alarmGroup, sbAssignments, stArrayPrefix, stArraySuffix2, byPriorityFrom, byPriorityTo, stCountEvents);
            }
        }

        /// <summary>
        /// Update branch: from 3.5.2 it picks DetermineActiveAlarms2 when it and all its
        /// call-parameter fields exist, else DetermineActiveAlarms, else the callback method; 3.5.1
        /// offers the last two, older compilers call the method directly.
        /// </summary>
        private string CreateUpdateStatements()
        {
            StringBuilder sbAssignments = new StringBuilder();

            if (CompilerVersions.GE_V35_2)
            {
                sbAssignments.AppendLine("{IF defined(pou:DetermineActiveAlarms2) AND defined(variable:pElementCallParam^.bGetAlarmsReplyPending) AND defined(variable:pElementCallParam^.diRequestID) AND defined(variable:pElementCallParam^.pausiRowSpans) AND defined(variable:pElementCallParam^.iCountRowSpans)}");
                sbAssignments.AppendLine(FunctionCallDetermineActiveAlarms2);
                sbAssignments.AppendLine("{ELSIF defined(pou:DetermineActiveAlarms) AND defined(variable:pElementCallParam^.bGetAlarmsReplyPending) AND defined(variable:pElementCallParam^.diRequestID)}");
                sbAssignments.AppendLine(FunctionCallDetermineActiveAlarms);
                sbAssignments.AppendLine("{ELSE}");
                sbAssignments.AppendLine(MethodCallDetermineActiveAlarms);
                sbAssignments.AppendLine("{END_IF}");                
            }
            else if (CompilerVersions.GE_V35_1)
            {
                sbAssignments.AppendLine("{IF defined(pou:DetermineActiveAlarms) AND defined(variable:pElementCallParam^.bGetAlarmsReplyPending) AND defined(variable:pElementCallParam^.diRequestID)}");
                sbAssignments.AppendLine(FunctionCallDetermineActiveAlarms);
                sbAssignments.AppendLine("{ELSE}");
                sbAssignments.AppendLine(MethodCallDetermineActiveAlarms);
                sbAssignments.AppendLine("{END_IF}");
            }
            else
            {
                sbAssignments.AppendLine(MethodCallDetermineActiveAlarms);
            }

            return sbAssignments.ToString();
        }

        /// <summary>
        /// With all groups selected or none resolved: ARRAY[0..0], count 0. Otherwise the count is
        /// the all-group-count constant, the bound that constant minus 1 (0 for an empty list) and
        /// the initializer the InternalIDs: 4 and 7 give := [4,7]. The flag is written with C# bool
        /// formatting, True or False.
        /// </summary>
        private string CreateAlarmGroupDeclarations()
        {
            string stAllAlarmGroupsCount = "0";
            string stMaxAlarmGroupsCount = "0";

            string stAlarmGroupsInitializer = string.Empty;

            if (!_bAllAlarmGroupsSelected  && _alarmGroups != null)
            {
                stAllAlarmGroupsCount = AlarmConfigurationUtils.GetConstantAlarmConfigurationAllAlarmGroupCount();
                stMaxAlarmGroupsCount = _alarmGroups.Length == 0 ? "0" : stAllAlarmGroupsCount + "- 1";

                StringBuilder sbInitializer = new StringBuilder();
                for (int i = 0; i < _alarmGroups.Length; ++i)
                {
                    if (0 < i)
                    {
                        sbInitializer.Append(",");
                    }
                    // ReSharper disable once PossibleNullReferenceException
                    sbInitializer.Append(_alarmGroups[i].InternalID);
                }
                if (0 < sbInitializer.Length)
                {
                    stAlarmGroupsInitializer = string.Format(" := [{0}]", sbInitializer.ToString());
                }
            }

            return @"gen_ArrAlarmGroups : ARRAY[0.." + stMaxAlarmGroupsCount + @"] OF UDINT" + stAlarmGroupsInitializer + @";
	iCountAlarmGroups : INT := TO_INT(" + stAllAlarmGroupsCount + @");
	bAllAlarmGroups : BOOL := " + (bool)_bAllAlarmGroupsSelected + @";";
        }

        /// <summary>
        /// Same shape as the group declaration, but with the literal class count: 3 classes give
        /// ARRAY[0..2], a count of 3 and an initializer of their InternalIDs.
        /// </summary>
        private string CreateAlarmClassDeclarations()
        {
            int iMaxAlarmClassesCount = 0;
            int iAlarmClassesCount = 0;

            string stAlarmClassesInitializer = string.Empty;
            if (!_bAllAlarmClassesSelected && _alarmClasses != null)
            {
                iAlarmClassesCount = _alarmClasses.Length;
                iMaxAlarmClassesCount = Math.Max(0,iAlarmClassesCount - 1); // for _alarmClasses.Length == 0

                StringBuilder sbInitializer = new StringBuilder();
                for (int i = 0; i < iAlarmClassesCount; ++i)
                {
                    if (0 < i)
                    {
                        sbInitializer.Append(",");
                    }
                    // InternalID is read through IAlarmClassObject2, so every resolved class is
                    // cast to that interface.
                    sbInitializer.Append(((IAlarmClassObject2)_alarmClasses[i]).InternalID);
                }

                if (0 < sbInitializer.Length)
                {
                    stAlarmClassesInitializer = string.Format(" := [{0}]", sbInitializer.ToString());
                }
            }

            string stResult = @"gen_ArrAlarmClasses : ARRAY[0.." + iMaxAlarmClassesCount + @"] OF UDINT" + stAlarmClassesInitializer + @";
	iCountAlarmClasses : INT := " + iAlarmClassesCount + @";
	bAllAlarmClasses : BOOL := " + (bool)_bAllAlarmClassesSelected + @";
";
            return stResult;
        }

        /// <summary>The name of the variable/pou container where the alarm configuration gets compiled in can be dynamic: from alarm manager 3.5.16.0.</summary>
        // When the alarm configuration gets compiled into an instance (also subject to change) this is the prefix. 
        private string AlarmConfigurationContainingApplication
        {
            // Returns the containing application with a trailing dot, so App becomes App., or an
            // empty string when the delegate lacks the newer interface or returns nothing; callers
            // prefix it straight onto names.
            get
            {
                string stResult = string.Empty;
                var del= _alarmTableComplexElementDelegate as IAlarmTableComplexElementDelegate3;
                if (del != null)
                {
                    stResult = del.GetAlarmConfigurationContainingApplication();
                }
                if (!string.IsNullOrEmpty(stResult))
                    stResult += ".";
                return stResult;
            }
        }

        /// <summary>
        /// From 3.5.1 the GVL name carries the containing-application prefix, App.__Alm__GVL;
        /// before that it is plain __Alm__GVL.
        /// </summary>
        private string GeneratedAlarmGVL
        {
            get
            {
                var gvl = "__Alm__GVL";
                if (CompilerVersions.GE_V35_1)
                {
                    gvl = AlarmConfigurationContainingApplication + gvl;
                }
                return gvl;
            }
        }

        /// <summary>
        /// Creates the toolkit on first use and caches it. While creation keeps failing, each
        /// access retries and queues another NoAlarmManagerToolkit error; a toolkit without
        /// IAlarmManagerToolkit4 is cached but read as null.
        /// </summary>
        private IAlarmManagerToolkit4 AlarmManagerToolkit
        {
            get
            {
                if (_alarmManagerToolkit == null)
                {
                    _alarmManagerToolkit = APEnvironment.TryCreateAlarmManagerToolkit();
                    if (_alarmManagerToolkit == null)
                    {
                        _lstCompileErrors.Add(Strings.NoAlarmManagerToolkit_Error);
                    }
                }
                return _alarmManagerToolkit as IAlarmManagerToolkit4;
            }
        }


        #endregion

        #endregion
    }
}
