/*
 * Collects rules, naming conventions and metrics from the static analysis participators, applies
 * stored per-user settings to them, and drives the participators through the compile pipeline.
 * OnAllSystemInstancesAvailable must run first: it subscribes to compile, option, project switch
 * and message output events and decides the light flag. The three collections are built lazily and
 * set back to null by Reset whenever a static analysis option changes or the primary project
 * switches. Participators report findings through AddError and AddMessage, which update the error
 * and warning counters, and DoMessageOutput republishes that list with start and end lines in the
 * static analysis category, plus a summary in the build category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ObjectsWin;
using System.Xml;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    [TypeGuid("{B06FA3F9-43F7-410B-B5EF-8B60BE4BBA99}")]
    [SystemInterface("PELTELOR.ElreVia.StaticAnalysis.IStaticAnalysisManager")]
    public class StaticAnalysisManager : IStaticAnalysisManager3, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Keyed by rule Id; the first rule seen for an Id is kept. Null means not built yet,
        /// reset, or no participator supplied any rule.
        /// </summary>
        private Dictionary<uint, IStaticAnalysisRule> _htRules;
        private Dictionary<uint, INamingConvention> _htNamingConventions;
        /// <summary>
        /// Not deduplicated: every metric from every participator is appended in participator
        /// order.
        /// </summary>
        private List<IStandardMetric> _alMetrics;

        /// <summary>
        /// Must be created by Initialise or ClearMessages before AddMessage is called, since
        /// AddMessage adds to it directly.
        /// </summary>
        private List<IStaticAnalysisMessage> _alMessages;
        /// <summary>
        /// These counters are reset only by ClearMessages; Reset leaves them and the message list
        /// untouched.
        /// </summary>
        private int _nErrorCount = 0;
        private int _nWarningCount = 0;

        private ICompilerVersionManager6 _compman;

        private IStaticAnalysisUtilities _utilities;

        /// <summary>
        /// While set, the compile hooks run participators even when PerformStaticAnalysis is false,
        /// and the after-compile and after-generate-code hooks neither clear nor publish messages,
        /// so results stay in the list.
        /// </summary>
        private bool _bExecutingMetricsCommand = false;

        /// <summary>
        /// Stays true until OnAllSystemInstancesAvailable finds a participator reporting
        /// LightVersion false.
        /// </summary>
        private bool _bLightVersion = true;

        public StaticAnalysisManager()
            : base()
        {
        }


        /// <summary>
        /// Subscribes every handler this manager uses, so no compile or option event reaches the
        /// manager until this has run; it also fetches the compiler version manager that
        /// CompilerVersionGE35400 depends on.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            _compman = APEnvironment.CompilerVersionMgr;

            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += OnAfterPrimaryProjectSwitched;

            Common.LMM.BeforeCompile += OnBeforeCompile;
            Common.LMM.AfterLocation += OnAfterLocation;
            Common.LMM.AfterCompile += OnAfterCompile;
            Common.LMM.AfterGenerateCode += OnAfterGenerateCode;

            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
            APEnvironment.OptionStorage.OptionCreated += OnOptionChanged;
            APEnvironment.OptionStorage.OptionDeleted += OnOptionChanged;

            APEnvironment.LanguageModelMgr.AfterMessageOutput += LanguageModelMgrOnAfterMessageOutput;

            _bLightVersion = true;
            foreach (IStaticAnalysisParticipator participator in APEnvironment.StaticAnalysisParticipators)
            {
                // A participator whose LightVersion throws is skipped and leaves the flag
                // unchanged, instead of stopping the startup of the manager.
                try
                {
                    if (!participator.LightVersion)
                    {
                        _bLightVersion = false;
                    }
                }
                catch
                {
                }
            }

        }


        public bool bLightVersion
        {
            get { return _bLightVersion; }
        }

        /// <summary>
        /// The summary message goes to this category, so it shows in the general build output and
        /// not only in the static analysis category.
        /// </summary>
        private static readonly IMessageCategory BuildCategory = APEnvironment.CreateBuildMessageCategory();

        public bool UpToDate
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Walks from the changed key up through its parents, so a change to any value below the
        /// static analysis root, for example Rules/12/bActive, drops all cached collections; keys
        /// outside the root are ignored.
        /// </summary>
        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            for (IOptionKey ok = e.OptionKey; ok != null; ok = ok.ParentKey)
            {
                if (ok.Name == OptionsHelper.SUB_KEY_STATICANALYSIS_ROOT)
                {
                    Reset();
                    return;
                }
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public IStaticAnalysisUtilities Utilities
        {
            get
            {
                if (_utilities == null)
                {
                    _utilities = new StaticAnalysisUtilities();
                }
                return _utilities;
            }
        }

        /// <summary>
        /// With no settings configurator available, the XML is imported into an option control and
        /// saved, returning false if the import fails; otherwise the configurator applies the XML
        /// and its result is returned.
        /// </summary>
        public bool Configure(XmlDocument xmlDoc)
        {
            object configurator = SANEnvironment.TryCreateStaticAnalysisSettingsConfigurator();

            if (configurator == null)
            {
                OptionControlProfessionalLE4_2_4_0 optionControlProfessional = new OptionControlProfessionalLE4_2_4_0();

                if (optionControlProfessional.ImportXML(xmlDoc))
                    return optionControlProfessional.Save();
            }
            else
            {
                return SANEnvironment.Configure(configurator, xmlDoc);
            }
            return false;
        }

        public bool ExecutingMetricsCommand
        {
            get
            {
                return _bExecutingMetricsCommand;
            }
            set
            {
                _bExecutingMetricsCommand = value;
            }
        }

        public bool PerformStaticAnalysis
        {
            // Licensed: the stored option alone decides. Unlicensed: analysis runs whenever at
            // least one rule is active, which forces the rules to be loaded from the
            // participators.
            get
            {
                if (Common.bLicensed)
                    return OptionsHelper.bPerformStaticAnalysis;
                else
                {
                    if (RulesActive)
                        return true;
                    else
                        return false;
                }
            }

            set
            {
                // Writes the stored option even when unlicensed, where the getter ignores it.
                OptionsHelper.bPerformStaticAnalysis = value;
            }
        }

        public Dictionary<uint, IStaticAnalysisRule> Rules
        {
            get 
            {
                // Can still return null after initialisation if no participator supplies any rule.
                if (_htRules == null)
                    InitialiseRules();
                return _htRules; 
            }
        }

        public Dictionary<uint, INamingConvention> NamingConventions
        {
            get 
            {
                if (_htNamingConventions == null)
                    InitialiseNamingConventions();
                return _htNamingConventions; 
            }
        }

        public List<IStandardMetric> Metrics
        {
            get
            {
                if (_alMetrics == null)
                    InitialiseMetrics();
                return _alMetrics;
            }
        }

        /// <summary>
        /// Linear search by GUID that returns null when nothing matches or no metric exists; with
        /// duplicate GUIDs the first metric in participator order wins.
        /// </summary>
        public IStandardMetric GetMetric(Guid guidMetric)
        {
            List<IStandardMetric> alMetrics = this.Metrics;
            if (alMetrics == null)
                return null;

            foreach (IStandardMetric metric in alMetrics)
            {
                if (metric.MetricGuid == guidMetric)
                    return metric;
            }

            return null;
        }

        public int ErrorCount
        {
            get { return _nErrorCount; }
        }

        public int WarningCount
        {
            get { return _nWarningCount; }
        }

        public void AddError(string stError, Severity severity, ISourcePosition position, bool bShowIcon)
        {
            IStaticAnalysisMessage message = new StaticAnalysisMessage(stError, severity, position, bShowIcon);
            AddMessage(message);
        }

        public void AddError(IStaticAnalysisRule rule, ISourcePosition position, string stError)
        {
            IStaticAnalysisMessage message = new StaticAnalysisMessage(rule, position, stError);
            AddMessage(message);
        }


        public void AddError(INamingConvention nc, ISourcePosition position, string stError)
        {
            IStaticAnalysisMessage message = new NamingConventionMessage(stError, position, nc);
            AddMessage(message);
        }

        /// <summary>
        /// Information messages are stored but not counted, Warning counts as a warning and every
        /// other severity as an error. The result is always true.
        /// </summary>
        public bool AddMessage(IStaticAnalysisMessage message)
        {
            if (message.Severity != Severity.Information)
            {
                if (message.Severity != Severity.Warning)
                {
                    _nErrorCount++;
                }
                else
                {
                    _nWarningCount++;
                }
            }
            _alMessages.Add(message);
            return true;
        }

        /// <summary>
        /// Reset followed by Initialise rebuilds all collections at once, so stored settings are
        /// read again right after the switch.
        /// </summary>
        private void OnAfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            Reset();
            Initialise();
        }

        /// <summary>
        /// Only drops the cached collections; the next accessor or Initialise rebuilds them and
        /// reads stored settings again. Messages and counters are kept.
        /// </summary>
        public void Reset()
        {
            _htRules = null;
            _htNamingConventions = null;
            _alMetrics = null;
        }

        /// <summary>
        /// Builds each collection that is null and creates the message list once; collections that
        /// already exist are kept as they are.
        /// </summary>
        public void Initialise()
        {
            InitialiseRules();
            InitialiseNamingConventions();
            InitialiseMetrics();
            if (_alMessages == null)
            {
                _alMessages = new List<IStaticAnalysisMessage>();
            }
        }

        /// <summary>
        /// Non-light participators are loaded before light ones so that a non-light rule claims a
        /// shared Id first. When any non-light participator exists, SAP.ActivateLightRules is
        /// called before any rule is loaded.
        /// </summary>
        private void InitialiseRules()
        {
            if (_htRules == null)
            {
               IEnumerable<IStaticAnalysisParticipator> participants = APEnvironment.StaticAnalysisParticipators;

                bool bProRulesActive = false;
                foreach (IStaticAnalysisParticipator participator in participants)
                {
                    if (!participator.LightVersion)
                        bProRulesActive = true;
                }
                if (bProRulesActive)
                    SAP.ActivateLightRules();

                // Order matters: for an Id offered by both groups, the rule from this first call
                // is the one kept in _htRules.
                InitialiseParticipants(participants.Where(participator => !participator.LightVersion));
                InitialiseParticipants(participants.Where(participator => participator.LightVersion));
            }
        }

        /// <summary>
        /// Adds each new rule after reading its stored settings. For a duplicate Id, the later rule
        /// is switched off and the stored settings are read again into the rule already kept.
        /// Example: a non-light and a light participator both offering rule 12 leave the non-light
        /// rule in the table and the light copy with Active false.
        /// </summary>
        private void InitialiseParticipants(IEnumerable<IStaticAnalysisParticipator> participants)
        {
            if (participants != null && participants.Any())
            {
                foreach (IStaticAnalysisParticipator participator in participants)
                {
                    if (participator.Rules != null)
                    {
                        foreach (IStaticAnalysisRule rule in participator.Rules.Values)
                        {
                            // Created only when the first rule arrives, so _htRules stays null
                            // when no participator supplies any rule.
                            if (_htRules == null)
                            {
                                _htRules = new Dictionary<uint, IStaticAnalysisRule>();
                            }

                            IStaticAnalysisRule ruleExists;
                            if (_htRules.TryGetValue(rule.Id, out ruleExists))
                            {
                                rule.Active = false;
                                OptionsHelper.ReadRule(ruleExists);
                            }
                            else
                            {
                                OptionsHelper.ReadRule(rule);

                                _htRules.Add(rule.Id, rule);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forces the rules to be loaded first. If no participator supplied any rule, _htRules is
        /// null and no rule counts as active.
        /// </summary>
        private bool RulesActive
        {
            get
            {
                this.InitialiseRules();
                if (_htRules == null)
                    return false;

                foreach (IStaticAnalysisRule rule in _htRules.Values)
                {
                    if (rule.Active)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// For duplicate Ids the first convention is kept; later ones are neither added nor have
        /// their settings read.
        /// </summary>
        private void InitialiseNamingConventions()
        {
            if (_htNamingConventions == null)
            {
                foreach (IStaticAnalysisParticipator participator in APEnvironment.StaticAnalysisParticipators)
                {
                    if (participator.NamingConventions != null)
                    {
                        foreach (INamingConvention nc in participator.NamingConventions.Values)
                        {
                            if (_htNamingConventions == null)
                            {
                                _htNamingConventions = new Dictionary<uint, INamingConvention>();
                            }

                            if (!_htNamingConventions.ContainsKey(nc.Id))
                            {
                                OptionsHelper.ReadNamingConvention(nc);

                                _htNamingConventions.Add(nc.Id, nc);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every metric gets its stored settings read and is appended, including duplicates from
        /// different participators; the list stays null when no participator supplies a metric.
        /// </summary>
        private void InitialiseMetrics()
        {
            if (_alMetrics == null)
            {
                foreach (IStaticAnalysisParticipator participator in APEnvironment.StaticAnalysisParticipators)
                {
                    if (participator.Metrics != null)
                    {
                        foreach (IStandardMetric metric in participator.Metrics)
                        {
                            if (_alMetrics == null)
                            {
                                _alMetrics = new List<IStandardMetric>();
                            }

                            OptionsHelper.ReadMetric(metric);

                            _alMetrics.Add(metric);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the list if needed, empties it, zeroes both counters and removes this category's
        /// messages from the message storage, so local state and displayed output start empty
        /// together.
        /// </summary>
        public void ClearMessages()
        {
            if (_alMessages == null)
            {
                _alMessages = new List<IStaticAnalysisMessage>();
            }
            _alMessages.Clear();
            _nErrorCount = 0;
            _nWarningCount = 0;

            APEnvironment.MessageStorage.ClearMessages(StaticAnalysisMessageCategory.Singleton);
        }

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            // Messages are cleared on every compile, even with analysis off, so results from an
            // earlier build don't remain.
            ClearMessages();

            if (PerformStaticAnalysis || _bExecutingMetricsCommand)
            {
                // Initialise here makes sure the collections and the message list exist before
                // participators start calling AddMessage.
                Initialise();

                foreach (IStaticAnalysisParticipator participator in APEnvironment.StaticAnalysisParticipators)
                {
                    participator.ExecuteBeforeCompile(e.ApplicationGuid);
                }
            }
        }

        /// <summary>
        /// Does nothing when compilation reported errors. Outside metrics mode it also needs the
        /// primary project to pass the professional static analysis check, then clears earlier
        /// messages, runs the participators and publishes the results.
        /// </summary>
        private void OnAfterCompile(object sender, CompileEventArgs e)
        {
            AfterCompileEventArgs args = e as AfterCompileEventArgs;
            if (args.ErrorsOccured)
                return;
                
            if (PerformStaticAnalysis || _bExecutingMetricsCommand)
            {
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (primaryProject == null)
                    return;

                if (!Common.IsLibraryConsideringStaticAnalysisProfessionalVersion(primaryProject) && !_bExecutingMetricsCommand)
                {
                    return;
                }

                // In metrics mode messages from earlier phases are kept and nothing is published
                // here.
                if (!_bExecutingMetricsCommand)
                {
                    ClearMessages();
                }
                    
                foreach (IStaticAnalysisParticipator participator in APEnvironment.StaticAnalysisParticipators)
                {
                    participator.ExecuteAfterCompile(e.ApplicationGuid);
                }

                if (!_bExecutingMetricsCommand)
                {
                    DoMessageOutput();
                }
            }
        }

        /// <summary>
        /// Outside metrics mode messages are cleared before the participators run, and nothing is
        /// published here; the after-compile, after-generate-code or message output handlers
        /// publish them later.
        /// </summary>
        private void OnAfterLocation(object sender, CompileEventArgs e)
        {
            if (PerformStaticAnalysis || _bExecutingMetricsCommand)
            {
                if (!_bExecutingMetricsCommand)
                {
                    ClearMessages();
                }

                foreach (IStaticAnalysisParticipator participator in APEnvironment.StaticAnalysisParticipators)
                {
                    participator.ExecuteAfterLocation(e.ApplicationGuid);
                }
            }
        }

        /// <summary>
        /// Appends to the messages collected so far without clearing them, then publishes the whole
        /// list unless in metrics mode.
        /// </summary>
        private void OnAfterGenerateCode(object sender, CompileEventArgs e)
        {
            if (PerformStaticAnalysis || _bExecutingMetricsCommand)
            {
                foreach (IStaticAnalysisParticipator participator in APEnvironment.StaticAnalysisParticipators)
                {
                    participator.ExecuteAfterGenerateCode(e.ApplicationGuid);
                }

                if (!_bExecutingMetricsCommand)
                {
                    DoMessageOutput();
                }
            }
        }

        /// <summary>
        /// Each time the language model finishes its message output, the static analysis messages
        /// are published again.
        /// </summary>
        private void LanguageModelMgrOnAfterMessageOutput(object sender, MessageOutputEventArgs messageOutputEventArgs)
        {
            DoMessageOutput();
        }

        /// <summary>
        /// Rebuilds the category from scratch: a start line, every collected message, an end line
        /// with the counts, and a summary in the build category when any message exists. Unlicensed
        /// output folds warnings into errors: 2 errors and 3 warnings are reported as 5 errors and
        /// 0 warnings.
        /// </summary>
        private void DoMessageOutput()
        {
            APEnvironment.MessageStorage.ClearMessages(StaticAnalysisMessageCategory.Singleton);

            if (Common.bLicensed)
            {
                APEnvironment.MessageStorage.AddMessage(StaticAnalysisMessageCategory.Singleton, new StaticAnalysisMessage(Strings.StartStaticAnalysis, Severity.Information, null, false));
            }
            else
            {
                APEnvironment.MessageStorage.AddMessage(StaticAnalysisMessageCategory.Singleton, new StaticAnalysisMessage(Strings.StartAdditionalCodeChecks, Severity.Information, null, false));
            }

            bool bMessages = false;
            
            if (_alMessages != null)
            {
                foreach (IStaticAnalysisMessage message in _alMessages)
                {
                    bMessages = true;
                    APEnvironment.MessageStorage.AddMessage(StaticAnalysisMessageCategory.Singleton, message);
                }
            }

            int nErrors = _nErrorCount;
            int nWarnings = _nWarningCount;

            if (!Common.bLicensed)
            {
                nErrors = nErrors + _nWarningCount;
                nWarnings = 0;
            }

            string stErrors = string.Empty;
            // Singular text is used only for exactly one; zero and all other counts use the
            // formatted plural text.
            if (nErrors == 1)
                stErrors = Strings.Error;
            else
                stErrors = string.Format(Strings.Errors, nErrors);

            string stWarnings = string.Empty;
            if (nWarnings == 1)
                stWarnings = Strings.Warning;
            else
                stWarnings = string.Format(Strings.Warnings, nWarnings);

            string stSummary = stErrors;
            if (!string.IsNullOrEmpty(stWarnings))
                stSummary = stSummary + ", " + stWarnings;

            if (Common.bLicensed)
            {
                APEnvironment.MessageStorage.AddMessage(StaticAnalysisMessageCategory.Singleton, new StaticAnalysisMessage(string.Format(Strings.EndStaticAnalysis, stSummary), Severity.Information, null, false));
            }
            else
            {
                // The unlicensed end line shows only the error text, since warnings were folded
                // into errors above.
                APEnvironment.MessageStorage.AddMessage(StaticAnalysisMessageCategory.Singleton, new StaticAnalysisMessage(string.Format(Strings.EndAdditionalCodeChecks, stErrors), Severity.Information, null, false));
            }

            if (bMessages)
            {
                AddSummaryMessage(nErrors);
            }
        }

        /// <summary>
        /// Severity is Error when any error was counted and Warning otherwise; the text names the
        /// static analysis category so the user can find the details there.
        /// </summary>
        private static void AddSummaryMessage(int nErrors)
        {
            string stMessage = string.Format(Common.bLicensed ? Strings.StaticAnalysisMessagesAvailableText : Strings.StaticAnalysisLightMessagesAvailableText,
                StaticAnalysisMessageCategory.Singleton.Text);
            Severity severity = nErrors > 0 ? Severity.Error : Severity.Warning;

            APEnvironment.MessageStorage.AddMessage(BuildCategory, new StaticAnalysisSummaryMessage(stMessage, severity));
        }

        /// <summary>
        /// Needs OnAllSystemInstancesAvailable to have set _compman first.
        /// </summary>
        public bool CompilerVersionGE35400
        {
            get
            {
                if (_compman.CompilerVersionGreaterEq(3, 5, 4, 0))
                {
                    return true;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Location of a finding in a project object; only Length can change after construction, and
    /// the two-argument constructor leaves the position fields and Length at zero.
    /// </summary>
    public class SourcePosition : ISourcePosition
    {
        private int _nProjectHandle;
        private Guid _objectGuid;
        private long _lPosition;
        private short _sPositionOffset;
        private long _lPositionCombination;
        private short _sLength;

        public SourcePosition(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        public SourcePosition(int nProjectHandle, Guid objectGuid, long lPosition, short sPositionOffset,
            long lPositionCombination, short sLength)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _lPosition = lPosition;
            _sPositionOffset = sPositionOffset;
            _lPositionCombination = lPositionCombination;
            _sLength = sLength;
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public long Position
        {
            get { return _lPosition; }
        }

        public short PositionOffset
        {
            get { return _sPositionOffset; }
        }

        public long PositionCombination
        {
            get { return _lPositionCombination; }
        }

        public short Length
        {
            get { return _sLength; }
            set { _sLength = value; }
        }
    }

    /// <summary>
    /// A finding is an Error unless it was built from a rule whose Warning flag is set. Position
    /// getters return -1, and ObjectGuid returns Guid.Empty, when no position is given.
    /// </summary>
    [TypeGuid("{62A946DA-89C9-49e7-855F-49AAAA157B30}")]
    public class StaticAnalysisMessage : IStaticAnalysisMessage
    {
        private static readonly System.Drawing.Icon ERROR_ICON = Common.GetIcon(Common.ICON_STATIC_ANALYSIS);
        private static readonly System.Drawing.Icon ERROR_ICON_LIGHT = Common.GetIcon(Common.ICON_STATIC_ANALYSIS_LIGHT);
        private static readonly System.Drawing.Icon WARNING_ICON_LIGHT = APEnvironment.Engine.ResourceManager.GetIcon(typeof(StaticAnalysisMessage), "PELTELOR.ElreVia.StaticAnalysisManager.Resources.Warning.ico");

        private string _stMessage = string.Empty;
        private Severity _severity = Severity.Error;
        private IStaticAnalysisRule _rule;
        private bool _bShowIcon;
        private ISourcePosition _position;
        /// <summary>
        /// Copied from the position in the constructor, so later changes to the position's Length
        /// don't show in this message.
        /// </summary>
        private short _sLength;

        public StaticAnalysisMessage()
        {
        }

        public StaticAnalysisMessage(string stError, Severity severity, ISourcePosition position, bool bShowIcon)
        {
            _stMessage = stError;
            _severity = severity;
            _position = position;
            if (position != null)
            {
                _sLength = position.Length;
            }
            else
            {
                _sLength = 0;
            }
            _bShowIcon = bShowIcon;
        }

        public StaticAnalysisMessage(IStaticAnalysisRule rule, ISourcePosition position, string stMessage)
        {
            _rule = rule;
            _position = position;
            _stMessage = stMessage;
            if (rule.Warning)
            {
                _severity = Severity.Warning;
            }
            if (position != null)
            {
                _sLength = position.Length;
            }
            else
            {
                _sLength = 0;
            }
        }

        public int ProjectHandle
        {
            get 
            {
                if (_position == null)
                    return -1;
                return _position.ProjectHandle; 
            }
        }

        public Guid ObjectGuid
        {
            get 
            {
                if (_position == null)
                    return Guid.Empty;
                return _position.ObjectGuid; 
            }
        }

        public long Position
        {
            get 
            {
                if (_position == null)
                    return -1;
                return _position.Position; 
            }
        }

        public short PositionOffset
        {
            get 
            {
                if (_position == null)
                    return -1;
                return _position.PositionOffset; 
            }
        }

        public short Length
        {
            get { return _sLength; }
        }

        public string Text
        {
            get { return _stMessage; }
            set { _stMessage = value; }
        }

        public Severity Severity
        {
            get { return _severity; }
        }

        public MessageDetailsHandler DetailsHandler
        {
            get { return null; }
        }

        public object DetailsHandlerData
        {
            get { return null; }
        }

        public System.Drawing.Color FontColor
        {
            get { return System.Drawing.Color.Empty; }
        }

        public System.Drawing.Icon Icon
        {
            get
            {
                // An icon is shown only for rule messages or when requested. Licensed builds pick
                // the icon by severity, treating every severity other than Error as a warning.
                if (_rule != null || _bShowIcon)
                {
                    if (Common.bLicensed)
                    {
                        if (_severity == Severity.Error)
                            return ERROR_ICON;
                        else
                            return WARNING_ICON_LIGHT;
                    }
                    else
                    {
                        return ERROR_ICON_LIGHT; // Die "Light-Version" zeigt auch die Warnungen als Fehler an
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The rule's Id when the message comes from a rule, otherwise null.
        /// </summary>
        public uint? Number
        {
            get
            {
                if (_rule != null)
                {
                    return _rule.Id;
                }
                return null;
            }
        }

        public string Prefix
        {
            get { return "SA"; }
        }
    }

    /// <summary>
    /// Shown in the build category; passing true for bShowIcon gives it an icon, and activating it
    /// selects the static analysis category.
    /// </summary>
    public class StaticAnalysisSummaryMessage : StaticAnalysisMessage, IMessageWithCustomActivationMethod
    {
        internal StaticAnalysisSummaryMessage(string stMessage, Severity severity) :
            base(stMessage, severity, null, true)
        {
        }

        public void Activate()
        {
            StaticAnalysisMessageCategory.SelectCategory();
        }
    }

    /// <summary>
    /// Always reported as Error. Unlike StaticAnalysisMessage it reads Length from the position on
    /// every access, returning 0 when there is no position.
    /// </summary>
    [TypeGuid("{C012F849-1ACA-4567-8E31-45B33500FB2F}")]
    public class NamingConventionMessage : IStaticAnalysisMessage
    {
        private static readonly System.Drawing.Icon MESSAGE_ICON = Common.GetIcon(Common.ICON_STATIC_ANALYSIS);

        private string _stMessage = string.Empty;
        private ISourcePosition _position;
        private INamingConvention _nc;

        public NamingConventionMessage()
        {
        }

        public NamingConventionMessage(string stMessage, ISourcePosition position, INamingConvention nc)
        {
            _stMessage = stMessage;
            _position = position;
            _nc = nc;
        }

        public int ProjectHandle
        {
            get
            {
                if (_position == null)
                    return -1;
                return _position.ProjectHandle;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                if (_position == null)
                    return Guid.Empty;
                return _position.ObjectGuid;
            }
        }

        public long Position
        {
            get
            {
                if (_position == null)
                    return -1;
                return _position.Position;
            }
        }

        public short PositionOffset
        {
            get
            {
                if (_position == null)
                    return -1;
                return _position.PositionOffset;
            }
        }

        public short Length
        {
            get
            {
                if (_position == null)
                    return 0;
                return _position.Length;
            }
        }

        public string Text
        {
            get { return _stMessage; }
            set { _stMessage = value; }
        }

        public Severity Severity
        {
            get { return Severity.Error; }
        }

        public MessageDetailsHandler DetailsHandler
        {
            get { return null; }
        }

        public object DetailsHandlerData
        {
            get { return null; }
        }

        public System.Drawing.Color FontColor
        {
            get { return System.Drawing.Color.Empty; }
        }

        public System.Drawing.Icon Icon
        {
            get 
            {
                return MESSAGE_ICON; 
            }
        }

        public uint? Number
        {
            get
            {
                // A convention Id of 0xFFFF is shown without a number; any other Id is shown as it
                // is.
                if (_nc.Id == 0xFFFF)
                    return null;
                return _nc.Id;
            }
        }

        public string Prefix
        {
            get { return "NC"; }
        }
    }

}
