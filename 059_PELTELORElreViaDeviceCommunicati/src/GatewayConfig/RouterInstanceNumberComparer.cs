/*
 * Orders router instances in ascending order of InstanceNr. A single shared instance is exposed
 * through SINGLETON.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    internal class RouterInstanceNumberComparer : IComparer<CmpRouterInstance>
    {
        internal static readonly IComparer<CmpRouterInstance> SINGLETON = new RouterInstanceNumberComparer();

        #region IComparer<CmpRouterInstance> Members

        /// <summary>
        /// For example, instances numbered 2 and 5 give -1, so 2 sorts first. Equal numbers give 0.
        /// </summary>
        public int Compare(CmpRouterInstance inst1, CmpRouterInstance inst2)
        {
            if (inst1.InstanceNr > inst2.InstanceNr) return 1;
            if (inst1.InstanceNr < inst2.InstanceNr) return -1;
            return 0;
        }

        #endregion
    }
}
