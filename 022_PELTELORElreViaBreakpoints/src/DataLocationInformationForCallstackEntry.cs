/*
 * Wraps existing data location information with the index of a call stack entry. Each
 * IDataLocationInformation3 member forwards to the wrapped object on every read; only
 * CallStackEntryIndex is added.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Breakpoints;

namespace PELTELOR.ElreVia.Breakpoints
{
    public class DataLocationInformationForCallStackEntry : ICallStackEntryInformation, IDataLocationInformation3
    {
        /// <summary>
        /// baseInformation is stored without a check, so a null base makes every forwarded property
        /// throw when it is read.
        /// </summary>
        public DataLocationInformationForCallStackEntry(IDataLocationInformation3 baseInformation, int callStackEntryIndex)
        {
            BaseInformation = baseInformation;
            CallStackEntryIndex = callStackEntryIndex;
        }

        #region IDataLocationInformation3 and IDataLocationInformation2/IDataLocationInformation forwarding
        public IDataLocationInformation3 BaseInformation { get; }

        public ICompiledPOU CompiledPOU => BaseInformation.CompiledPOU;

        public IBreakpoint Breakpoint => BaseInformation.Breakpoint;

        public ISourcePosition SourcePosition => BaseInformation.SourcePosition;

        public string InstancePath => BaseInformation.InstancePath;

        public string EditorInstancePath => BaseInformation.EditorInstancePath;

        public IVarRef VarRef => BaseInformation.VarRef;

        public int CallStackEntryIndex { get; }

        /// <summary>
        /// Through ICallStackEntryInformation the index is nullable, but this type always supplies
        /// a value.
        /// </summary>
        int? ICallStackEntryInformation.CallStackEntryIndex => CallStackEntryIndex;

        public Guid ApplicationGuid => BaseInformation.ApplicationGuid;

        public bool InstancePathAvailableImmediate => BaseInformation.InstancePathAvailableImmediate;
        #endregion
    }
}
