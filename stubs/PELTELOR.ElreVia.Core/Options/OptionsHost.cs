// Stand-in for the IDE platform host (not rebuilt): the option storage that 178 reads.
// Compiles once IOptionStorage and IOptionKey in ../Host.cs are marked partial; rename to OptionsHost.cs then.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Options
{
   public enum OptionRoot
   {
      HKCU,
      HKLM,
      // The options of the application (the program), which the visual element model (663) reads.
      Application = 7000,
      // The user's options, as the recipe manager object (634) names them.
      Local = HKCU,
      // The options kept with the project document, as the safety NWL editor (640) names them.
      Document = 7500,
      // The frame's (the IDE window's) options, as the LES adapter's online help (623) names them.
      Frame = 5400,
      // The dictionary of the PROFINET IO configuration's (279) options.
      Dictionary = 11050,
      // The languages page of the options, where the visual editor's (661) option editor stands.
      Languages = 13700,
      User,
      Global,
      Project,
      CurrentMachine,
      CurrentUserThisMachine,
      UserKeyCurrentVersion,
      UserKeyLastVersion,
      EnvironmentGlobal,
      Extensions,
      All,
      AskAlways,
      // The current user's options, as the alarm editors (018) name them.
      CURRENT_USER = HKCU,
      // The per-user options of a project, which the GVL object (413) keeps.
      ProjectUserSpecific,
      // The user options that the NWL object (595) keeps.
      Users = User,
      // The user interface options, which the licence manager (575) keeps.
      UI = 5500,
      // The options of this workstation, which the breakpoints (022) keep.
      Workstation = 2400,
      // The names the online manager (481) reads.
      ProjectUser = ProjectUserSpecific,
      GlobalUserOptions = User,
      File,
      // The tool options, which the PLCopenXML plug-in (370) keeps.
      Tools = 20,
      // The roots of the IEC text editor's (506) options and of its online display options.
      COMMON,
      SUPPORT_FEATURES,
      // The options of the running instance (not its project), which the browser integration (302) keeps.
      AbstractInstance = 3200,
      // Named by the OPC UA data model (479).
      Machine = HKLM,
      // The current user's options that the symbol configuration editor (234) keeps.
      CuKu = HKCU,
      // The user's options, as the smart coding options (471) name them.
      CurrentUser = User,
      // The options kept with the project, as the project compare (632) names them.
      Workspace = Project,
      // The user's and the application's options, as the static analysis (649) names them.
      UserKey = User,
      APPLICATION = Project,
      // The name the POU editor (201) gives the workspace, where it keeps its splitter states.
      EngineeringWorkspace = Workspace,
      // The framework's options that a new project's workspace takes, and the options kept per machine, as the file commands (270) name them.
      Framework = SUPPORT_FEATURES + 1,
      InstallationSettingsPerMachine = CurrentMachine,
      // The task-configuration editor's (652) column widths, kept with the project.
      LIBRARY_CONTEXT_SENSITIVE = Project,
      // Read by the cross-reference view (404).
      CurrUsrSettings = User,
      // Read by the parameter editor's input assistant (628): the user's settings of external features.
      HKCU_EXTERNAL = HKCU,
      // The root of the property view's (633) options (its custom colors): the user's.
      ENGINE = User,
      // Read by the input assistant (512): names of other versions pointed at the existing members, the rest its own.
      CurrentUserInCurrentSystem = 4000,
      // Read by the library manager editor (573): its own options and the per-user options of the project.
      Current = 4200,
      UserProject = 4201,
      // The root of the options dialog, where the motion-and-logic plug-in (624) places its version page.
      Root = 5300,
      // The machine's options, as the visual object's trace option helper (666) names them.
      HKLocalMachine = HKLM,
      // The user's own data, where the alarm storage export (018) keeps its settings.
      UserData = User,
      // Named by the visual element repository (665).
      CU = HKCU,
      None = 10950,
      DOCUMENTS_AND_SETTINGS = 10951,
      // The project settings, where the visual element repository's (665) profile properties page stands.
      Project_Settings = Project,
   }

   // Needs "partial" on IOptionStorage and IOptionKey in ../Host.cs.
   public partial interface IOptionStorage
   {
      IOptionKey GetRootKey(OptionRoot root);
   }

   public partial interface IOptionKey
   {
      IOptionKey CreateSubKey(string stName);
      bool HasValue(string stValueName, Type type);
      object this[string stValueName] { get; set; }

      /// <summary>The key this key is a sub key of; null for a root key.</summary>
      IOptionKey ParentKey { get; }
   }

   /// <summary>
   /// The platform's option storage (system instance), kept in memory for the session.
   /// </summary>
   [TypeGuid("{7C1D2E3F-4A5B-4C6D-8E9F-0A1B2C3D4E5F}")]
   [SystemInterface("PELTELOR.ElreVia.Core.Options.IOptionStorage")]
   public partial class OptionStorage : IOptionStorage2
   {
      private readonly Dictionary<OptionRoot, OptionKey> _roots = new Dictionary<OptionRoot, OptionKey>();

      public IOptionKey GetRootKey(OptionRoot root)
      {
         OptionKey key;
         if (!_roots.TryGetValue(root, out key))
         {
            key = new OptionKey { Storage = this };
            _roots.Add(root, key);
         }
         return key;
      }
   }

   public partial class OptionKey : IOptionKey
   {
      private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
      private readonly Dictionary<string, OptionKey> _subKeys = new Dictionary<string, OptionKey>(StringComparer.OrdinalIgnoreCase);

      public IOptionKey CreateSubKey(string stName)
      {
         OptionKey key;
         if (!_subKeys.TryGetValue(stName, out key))
         {
            key = new OptionKey { Storage = Storage, Name = stName, ParentKey = this };
            _subKeys.Add(stName, key);
         }
         return key;
      }

      public IOptionKey ParentKey { get; private set; }

      public bool HasValue(string stValueName, Type type)
      {
         object value;
         return _values.TryGetValue(stValueName, out value) && value != null && type.IsInstanceOfType(value);
      }

      public object this[string stValueName]
      {
         get { return _values[stValueName]; }
         set
         {
            bool bCreated = !_values.ContainsKey(stValueName);
            _values[stValueName] = value;
            if (bCreated)
               Storage?.RaiseOptionCreated(this, stValueName);
            Storage?.RaiseOptionChanged(this, stValueName);
         }
      }
   }
}
