namespace PELTELOR.ElreVia.Breakpoints
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// The members of the breakpoint manager that its callers name and no file holds, written from those callers.
    /// </summary>
    public partial class BPManager
    {
        /// <summary>
        /// A code breakpoint at the position for the instance path, with no hit count condition.
        /// </summary>
        public IBP CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath)
        {
            return CreateBreakpoint(applicationGuid, nProjectHandle, objectGuid, nPosition, stInstancePath, null, HitCountCondition.Always, 0);
        }

        internal void AddInstancePaths(BP bp, string stInstancePath) => AddInstancePaths(bp, new[] { stInstancePath });

        internal void RemoveInstancePaths(BP bp, string stInstancePath) => RemoveInstancePaths(bp, new[] { stInstancePath });

        internal void SetInstancePaths(BP bp, string stInstancePath) => SetInstancePaths(bp, new[] { stInstancePath });

        /// <summary>
        /// A recompiled POU makes the breakpoint positions cached for its object stale.
        /// </summary>
        private void OnCompiledPOUChanged(object sender, CompiledPOUChangedEventArgs e)
        {
            foreach (ObjectId oid in _cachedBreakpointPositions.Keys.Where(oid => oid.ObjectGuid == e.ObjectGuid).ToList())
                _cachedBreakpointPositions.Remove(oid);
        }

        /// <summary>
        /// The methods of the POUs that implement the interface, named as the interface's method.
        /// </summary>
        private static void FindImplementingPOUsMethod(ICompileContext comcon, ISignature signInterface, ISignature signMethod, List<ISignature> signFound)
        {
            if (signInterface == null || signMethod == null)
                return;
            var implementing = new List<ISignature>();
            FindImplementingPOUsInterfaces(comcon, signInterface, implementing);
            foreach (ISignature sign in implementing)
            {
                ISignature signSub = sign.SubSignatures.FirstOrDefault(s => s.Name == signMethod.Name);
                if (signSub != null)
                    signFound.Add(signSub);
            }
        }
    }

    public partial class BreakpointView
    {
        /// <summary>
        /// The breakpoints the dialog sets: its breakpoint, which carries the instance paths selected in it.
        /// </summary>
        private IEnumerable<BP> ResolveBreakpointsToSet(BP bp, LList<string> allInstancePaths)
        {
            if (bp != null)
                yield return bp;
        }
    }
}
