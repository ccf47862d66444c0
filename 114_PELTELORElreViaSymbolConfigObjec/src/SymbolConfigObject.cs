/*
 * Supplies the symbol configuration with its service dependencies and builds the direct I/O access
 * declarations and exports. APEnvironment resolves every service through one lazily created
 * DependencyBag, which fills its own properties through the component model when it is
 * constructed. DirectIoHelper reads area sizes and addressing modes from the target settings, or
 * from the application when that overrides them. It writes declaration text for informational
 * constants and overlay arrays into an XmlWriter, then finds the signature holding those names and
 * adds the matching variables to the model's exported signatures. SymbolConfigGvlEntryDict records
 * the name, type and array length of GVL entries so that a later pass can tell whether an entry
 * changed.
 */
using System;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Each property reads the provider's Value on every access instead of caching the service
        /// here. The first access to any member creates the bag.
        /// </summary>
        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
        public static Core.Online.IOnlineManager9 OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
        public static DeviceObject.IDeviceManager DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }
        public static Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
        public static Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
        public static Core.Objects.IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        /// <summary>
        /// This calls Create on the non-shared provider on each invocation, unlike the properties
        /// that read Value.
        /// </summary>
        public static LibManObject.IManagedLibraryManager CreateManagedLibraryMgr() { return s_bag.Value.ManagedLibraryMgrProvider.Create(); }
        public static LibManObject.ILibraryLoader12 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }
        public static Core.Messages.IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
        public static Core.LanguageModel.ICrossReferenceService2 CrossReferenceService { get { return s_bag.Value.CrossReferenceServiceProvider.Value; } }
        public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static Core.LanguageModel.ILanguageModelManager30 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
        public static Core.LanguageModel.ILMServiceProvider LMServiceProvider { get { return s_bag.Value.LMServiceProviderProvider.Value; } }
        public static Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
        public static Core.Messages.IMessageCategory CompilerMessageCategory { get { return s_bag.Value.CompilerMessageCategoryProvider.Value; } }
        public static LanguageModelUtilities.ILanguageModelUtilities LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }

        public static Core.Components.IProfileInformation ProfileInformation
        {
            get
            {
                return s_bag.Value.ProfileInformation;
            }
        }

        public static LibManObject.IRequiredPlaceholderLibrary CreateRequiredPlaceholderLibrary()
        {
            return s_bag.Value.RequiredPlaceholderLibraryProvider.Create();
        }

        #region Lazy bag
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode creates the bag only once, even under concurrent first
        /// access. It also defers dependency injection until a service is first needed.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        #endregion
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection fills the attributed setters below during construction, so every provider
            // is set before the Lazy hands the bag out.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// IDependencyInjectable requires this method, and nothing runs after injection.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #region Public properties (for dependency injection)
        /// <summary>
        /// The Shared = true providers are read through Value. The two ISingleInstanceProvider
        /// properties without Shared are used through Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.Online.IOnlineManager9> OnlineMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<DeviceObject.IDeviceManager> DeviceMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.TargetSettings.ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.TargetSettings.ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<LibManObject.IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<LibManObject.ILibraryLoader12> LibraryLoaderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.LanguageModel.ICrossReferenceService2> CrossReferenceServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.LanguageModel.ILanguageModelManager30> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.LanguageModel.ILMServiceProvider> LMServiceProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.Messages.IMessageCategory> CompilerMessageCategoryProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<LanguageModelUtilities.ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        /// <summary>
        /// This receives the active profile directly, not through a provider.
        /// </summary>
        [InjectActiveProfile]
        public Core.Components.IProfileInformation ProfileInformation { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<LibManObject.IRequiredPlaceholderLibrary> RequiredPlaceholderLibraryProvider { get; private set; }

        #endregion
    }

    internal class DirectIoHelper
    {
        /// <summary>
        /// This is the namespace prefix for the bit field types; the constructor appends
        /// DirectIOBits8 or DirectIOBits16 to it.
        /// </summary>
        internal const string PREFIX = "IecVarAccessLibrary.SymbolicVarsBase.";
        internal const string ByteDatatype = "BYTE";
        internal const string WordDatatype = "WORD";
        internal const string DWordDatatype = "DWORD";
        internal const string LWordDatatype = "LWORD";
        internal readonly SymbolConfigObject SymbolConfigObject;
        internal readonly bool ByteAddressing;
        internal readonly bool BitWordAddressing;
        internal readonly bool InputsAreWriteable;
        internal readonly int AreaSizeInput;
        internal readonly int AreaSizeOutput;
        internal readonly int AreaSizeMemory;
        internal readonly char FirstUsedArea;
        internal readonly string BitsDataType;
        /// <summary>
        /// Doubled braces produce literal braces. The placeholders are {0} name, {1} type, {2}
        /// value, {3} comment and {4} the value after 'p'.
        /// </summary>
        const string CONST_DECL_TEMPLATE = "{{p {4}}}    {{attribute 'namespace':='__MIO'}}{{attribute 'const_non_replaced'}} \r\n{0} : {1} := {2}; // {3}\r\n";
        /// <summary>
        /// The placeholders are {0} area letter, {1} access-size letter, {2} upper array bound, {3}
        /// element type and {4} the value after 'p'. Every array sits at byte 0 of its area, e.g.
        /// MIO_IB AT %IB0.
        /// </summary>
        const string ARRAY_DECL_TEMPLATE = "{{p {4}}}    {{attribute 'namespace':='__MIO'}} \r\nMIO_{0}{1} AT %{0}B0: Array[0..{2}] of {3}; // Direct I/O access for %{0}{1} style addresses\r\n";

        internal DirectIoHelper(SymbolConfigObject obj)
        {
            this.SymbolConfigObject = obj;
            this.InputsAreWriteable = obj.SimulationModeInputsAreWriteable;

            // Construction throws if the target settings or the meta object are missing, so
            // callers never get a helper without both.
            var tgtSettings = obj.FindTargetSettings(true);
            if (null == tgtSettings)
            {
                throw new InvalidOperationException("Target settings not found!");
            }

            this.ByteAddressing = LocalTargetSettings.ByteAddressing.GetBoolValue(tgtSettings);
            this.BitWordAddressing = LocalTargetSettings.BitWordAddressing.GetBoolValue(tgtSettings);

            var metaOb = obj.MetaObject;
            if (null == metaOb)
            {
                throw new InvalidOperationException("Application not set!");
            }

            // When the parent application overrides the target memory sizes, its three sizes
            // replace those from the target settings.
            var app = APEnvironment.ObjectMgr.GetObjectToRead(metaOb.ProjectHandle, metaOb.ParentObjectGuid).Object as ApplicationObject.IApplicationObject6;
            if (app != null && app.OverrideTargetMemorySizes)
            {
                this.AreaSizeInput = app.TargetInputSize;
                this.AreaSizeOutput = app.TargetOutputSize;
                this.AreaSizeMemory = app.TargetMemorySize;
            }
            else
            {
                this.AreaSizeInput = LocalTargetSettings.InputSize.GetIntValue(tgtSettings);
                this.AreaSizeOutput = LocalTargetSettings.OutputSize.GetIntValue(tgtSettings);
                this.AreaSizeMemory = LocalTargetSettings.MemorySize.GetIntValue(tgtSettings);
            }

            // This picks the first non-empty area in the order I, Q, M. (char)0 means no area has
            // a size, which AnyAnreaUsed reports.
            if (AreaSizeInput > 0)
            {
                this.FirstUsedArea = 'I';
            }
            else
                if (AreaSizeOutput > 0)
            {
                this.FirstUsedArea = 'Q';
            }
            else
                    if (AreaSizeMemory > 0)
            {
                this.FirstUsedArea = 'M';
            }
            else
                this.FirstUsedArea = (char)0;
            // With 16-bit bit fields the X array uses DirectIOBits16 elements; otherwise it uses
            // DirectIOBits8.
            if (BitWordAddressing)
            {
                BitsDataType = PREFIX + "DirectIOBits16";
            }
            else
            {
                BitsDataType = PREFIX + "DirectIOBits8";
            }
        }

        internal bool AnyAnreaUsed
        {
            get { return FirstUsedArea != (char)0; }
        }

        /// <summary>
        /// The six constants get positions 0 to 5, and each position is added to one base, so each
        /// constant gets its own value after 'p'.
        /// </summary>
        internal void DeclareInformationalConstants(XmlWriter xmlwriter)
        {
            this.DeclareInformationalConstant(xmlwriter, "InfoAreaSizeInput", DWordDatatype, this.AreaSizeInput, "Size of input area in bytes", 0);
            this.DeclareInformationalConstant(xmlwriter, "InfoAreaSizeOutput", DWordDatatype, this.AreaSizeOutput, "Size of output area in bytes", 1);
            this.DeclareInformationalConstant(xmlwriter, "InfoAreaSizeMemory", DWordDatatype, this.AreaSizeMemory, "Size of memory area in bytes", 2);
            this.DeclareInformationalConstant(xmlwriter, "InfoByteAddressing", "BOOL", this.ByteAddressing, "True: I/O areas is addressed byte-wise. False: adresses count word-size wise.", 3);
            this.DeclareInformationalConstant(xmlwriter, "InfoBitWordAddressing", "BOOL", this.BitWordAddressing, "True: Bitfields 16 bit wide, False: 8 bit", 4);
            this.DeclareInformationalConstant(xmlwriter, "InfoWriteableInputs", "BOOL", this.InputsAreWriteable, "True: Inputs are writeable, False: Inputs are read-only", 5);
        }

        internal void DeclareInformationalConstant<TValue>(XmlWriter xmlwriter, string name, string type, TValue value, string comment, long position)
        {
            // InvariantCulture keeps number formatting independent of the machine, and a BOOL
            // value is written as True or False.
            var s = string.Format(System.Globalization.CultureInfo.InvariantCulture, CONST_DECL_TEMPLATE, name, type, value, comment, 0xFFFFFFFFFFA0L + position);
            xmlwriter.WriteString(s);
        }

        internal void DeclareOverlayArrays(XmlWriter xmlwriter)
        {
            // If no area is used, each per-area call below returns at its size 0 check and writes
            // nothing.
            System.Diagnostics.Trace.Assert(this.AnyAnreaUsed, "no area used!");
            this.DeclareOverlayArrays('I', this.AreaSizeInput, 0, xmlwriter);
            this.DeclareOverlayArrays('Q', this.AreaSizeOutput, 1, xmlwriter);
            this.DeclareOverlayArrays('M', this.AreaSizeMemory, 2, xmlwriter);
        }

        private void DeclareOverlayArrays(char area, int areaSize, long pos, XmlWriter xmlwriter)
        {
            if (0 == areaSize)
            {
                return;
            }
            if (areaSize < 8)
            {
                xmlwriter.WriteString("{warning 'Area size %" + area + " must be at least 8 bytes to enable direct I/O Access via SymbolConfig'}\r\n");
                return;
            }
            // Example for areaSize 100 with 8-bit bit fields: B gets [0..99] of BYTE, X [0..99], W
            // [0..49], D [0..24] and L [0..11], since 100 / 8 = 12. With 16-bit bit fields, X gets
            // [0..49] instead. Each array kind adds pos to its own base for the 'p' value.
            var s = string.Format(ARRAY_DECL_TEMPLATE, area, 'B', areaSize - 1, ByteDatatype, 0xFFFFFFFFFFF0L + pos);
            xmlwriter.WriteString(s);
            s = string.Format(ARRAY_DECL_TEMPLATE, area, 'X', (this.BitWordAddressing ? areaSize / 2 : areaSize) - 1, BitsDataType, 0xFFFFFFFFFFE0L + pos);
            xmlwriter.WriteString(s);
            s = string.Format(ARRAY_DECL_TEMPLATE, area, 'W', areaSize / 2 - 1, WordDatatype, 0xFFFFFFFFFFD0L + pos);
            xmlwriter.WriteString(s);
            s = string.Format(ARRAY_DECL_TEMPLATE, area, 'D', areaSize / 4 - 1, DWordDatatype, 0xFFFFFFFFFFC0L + pos);
            xmlwriter.WriteString(s);
            s = string.Format(ARRAY_DECL_TEMPLATE, area, 'L', areaSize / 8 - 1, LWordDatatype, 0xFFFFFFFFFFB0L + pos);
            xmlwriter.WriteString(s);
        }

        internal bool AddExportSignatures(SymbolConfigDataModel model)
        {
            // No used area means no declarations were generated, so there is nothing to export.
            if (!this.AnyAnreaUsed)
            {
                return false;
            }
            // Only a project signature (no library path) whose MessageGuid equals this object's
            // guid is used. The first match wins, and any later candidates are ignored.
            var lMSignatureArray = model.FindSignature("__SymbolConfigChangeDetection");
            if (lMSignatureArray != null)
            {
                foreach (var lMSignature in lMSignatureArray)
                {
                    if (string.IsNullOrEmpty(lMSignature.LibraryPath) && lMSignature.MessageGuid == model.Instance.MetaObject.ObjectGuid)
                    {
                        this.AddExportSignatures(model, (ISignature6)lMSignature);
                        return true;
                    }
                }
            }
            // This is reached when the name is unknown or no candidate belongs to this object, and
            // it reports a warning rather than an error.
            model.AddMessage("Direct IO Access: Signature not found", Severity.Warning);
            return false;
        }

        /// <summary>
        /// The info constants are always exported read-only; area arrays are exported only for
        /// areas of at least 8 bytes.
        /// </summary>
        private void AddExportSignatures(SymbolConfigDataModel model, ISignature6 signature)
        {
            var modelSig = new TopLevelSignature(model, signature);
            model.ExportedTopLevelSignatures.Add(modelSig);
            // The names looked up here must match those written by DeclareInformationalConstants,
            // and the names used below must match the MIO_ names formed from ARRAY_DECL_TEMPLATE.
            modelSig.AddVariable((IVariable4)signature["InfoAreaSizeInput"], SymbolAccess.Read, false, false);
            modelSig.AddVariable((IVariable4)signature["InfoAreaSizeOutput"], SymbolAccess.Read, false, false);
            modelSig.AddVariable((IVariable4)signature["InfoAreaSizeMemory"], SymbolAccess.Read, false, false);
            modelSig.AddVariable((IVariable4)signature["InfoByteAddressing"], SymbolAccess.Read, false, false);
            modelSig.AddVariable((IVariable4)signature["InfoBitWordAddressing"], SymbolAccess.Read, false, false);
            modelSig.AddVariable((IVariable4)signature["InfoWriteableInputs"], SymbolAccess.Read, false, false);
            // The 8-byte threshold matches the one in DeclareOverlayArrays, so only areas whose
            // arrays were declared are looked up.
            if (this.AreaSizeInput >= 8)
            {
                // The input arrays follow the model's simulation setting, while the output and
                // memory arrays are always read-write.
                var inputAccess = model.SimulationModeInputsAreWriteable ? SymbolAccess.ReadWrite : SymbolAccess.Read;
                this.AddExportSignatures('I', modelSig, signature, inputAccess);
            }
            if (this.AreaSizeOutput >= 8)
            {
                this.AddExportSignatures('Q', modelSig, signature, SymbolAccess.ReadWrite);
            }
            if (this.AreaSizeMemory >= 8)
            {
                this.AddExportSignatures('M', modelSig, signature, SymbolAccess.ReadWrite);
            }
        }

        private void AddExportSignatures(char area, TopLevelSignature modelSig, ISignature6 signature, SymbolAccess access)
        {
            // Names are 'MIO_' plus the area letter plus the size letter, e.g. MIO_QW for word
            // access to outputs. The B and X arrays pass false as the third argument, and the W, D
            // and L arrays pass ByteAddressing. All of them pass true as the last argument, unlike
            // the info constants.
            IVariable4 var = (IVariable4)signature["MIO_" + area + "B"];
            modelSig.AddVariable(var, access, false, true);
            var = (IVariable4)signature["MIO_" + area + "X"];
            modelSig.AddVariable(var, access, false, true);
            var = (IVariable4)signature["MIO_" + area + "W"];
            modelSig.AddVariable(var, access, this.ByteAddressing, true);
            var = (IVariable4)signature["MIO_" + area + "D"];
            modelSig.AddVariable(var, access, this.ByteAddressing, true);
            var = (IVariable4)signature["MIO_" + area + "L"];
            modelSig.AddVariable(var, access, this.ByteAddressing, true);
        }
    }

    /// <summary>
    /// Holds relevant information (type and arraylength) about a GVL
    /// </summary>
    internal struct GVLEntry
    {
        /// <summary>
        /// The ST type (not FullName)
        /// </summary>
        internal readonly string Type;

        /// <summary>
        /// -1 if no array, >= 0 if an array
        /// </summary>
        internal readonly int ArrayLength;

        internal GVLEntry(string stType, int arrayLength = -1)
        {
            this.Type = stType;
            this.ArrayLength = arrayLength;
        }
    }

    internal sealed class SymbolConfigGvlEntryDict : LDictionary<String, GVLEntry>
    {
        /// <summary>
        /// Keys are compared ordinally and case-insensitively, so 'GVL_A' and 'gvl_a' address the
        /// same entry.
        /// </summary>
        internal SymbolConfigGvlEntryDict()
            : base(StringComparer.OrdinalIgnoreCase)
        {

        }

        static string NormalizeTypeName(string stType)
        {
            // This keeps only the part after the last dot, so 'Lib.NS.MyType' becomes 'MyType'. A
            // name without a dot is returned unchanged.
            int pos = stType.LastIndexOf('.');
            if (pos == -1)
                return stType;
            return stType.Substring(pos + 1);
        }

        internal void Add(string stName, string stType, int arrayLength = -1)
        {
            string normType = NormalizeTypeName(stType);
            GVLEntry newEntry = new GVLEntry(normType, arrayLength);
            // Assigning through the indexer replaces an existing entry with the same name instead
            // of throwing.
            this[stName] = newEntry;
        }

        internal bool NeedsToBeDeleted(string stName, string stType, int arrayLength = -1)
        {
            var normType = NormalizeTypeName(stType);
            GVLEntry oldEntry;
            // This returns false only when the name exists with the same normalized type (compared
            // ignoring case) and the same array length. For example, if ('MyType', -1) is stored,
            // the query ('lib.mytype', -1) gives false. The same query with length 5, or any
            // unknown name, gives true.
            if (this.TryGetValue(stName, out oldEntry) &&
                normType.Equals(oldEntry.Type, StringComparison.OrdinalIgnoreCase) &&
                arrayLength.Equals(oldEntry.ArrayLength))
            {
                return false;
            }
            return true;
        }
    }
}
