/*
 * Decides whether a trace packet's configuration on the device differs from the copy currently in
 * use. HasChanged reads the current configuration by packet name, then compares it with the
 * running copy in stages: presence of the packet, the variable arrays, the packet-level settings,
 * and finally each variable pair in order. Each stage runs only while no difference has been
 * found, so the first difference stops further checks. The new configuration is passed out only
 * when a change is reported; otherwise the out parameter is null, so the caller can simply replace
 * its copy whenever it receives a non-null packet.
 */
namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
    using PELTELOR.ElreVia.Core.Online;

    //------------------------------------------------------------------------------
    /// <summary>
    /// Paket Änderungsobserver
    /// </summary> 
    //------------------------------------------------------------------------------
    internal sealed class TraceMgrPaketChangeObserver
    {
        internal bool HasChanged(string stPacketName, ITraceMgrPacket traceMgrPacketRun, IDeviceTraceManager5 deviceTraceManager, out ITraceMgrPacket traceMgrPacketNew)
        {
            bool xbChanged = false;
            // The device configuration is read on every call, even when the result turns out
            // unchanged and is discarded.
            traceMgrPacketNew = ((IDeviceTraceManager)deviceTraceManager).ReadPacketConfig(stPacketName);

            // A packet that did not exist before but now does is a change without further
            // comparison.
            if (traceMgrPacketRun == null && traceMgrPacketNew != null)
            {
                xbChanged = true;
            }

            // Prüfung auf Variablen Änderung
            int diVariableCount = 0;
            ITraceMgrVariable[] variablesRun = null;
            ITraceMgrVariable[] variablesActual = null;
            if (!xbChanged)
            {
                variablesActual = traceMgrPacketNew.Variables;
                variablesRun = traceMgrPacketRun.Variables;
                // Both variable arrays being null is counted as a change, the same as when exactly
                // one of them is null.
                if (variablesActual == null && variablesRun == null)
                {
                    xbChanged = true;
                }
                else if ((variablesActual != null && variablesRun == null) || (variablesActual == null && variablesRun != null))
                {
                    xbChanged = true;
                }
                else
                {
                    // With both arrays present, a differing length is a change; otherwise
                    // diVariableCount bounds the pairwise loop below.
                    diVariableCount = variablesActual.Length;
                    xbChanged = diVariableCount != variablesRun.Length;
                }
            }

            // Packet-level settings are compared only when the variable structure matched, since
            // any earlier difference already decides the result.
            if (!xbChanged)
            {
                xbChanged = (traceMgrPacketNew.pfPacketFlags != traceMgrPacketRun.pfPacketFlags ||
                        traceMgrPacketNew.stCondition != traceMgrPacketRun.stCondition ||
                        traceMgrPacketNew.stTaskName != traceMgrPacketRun.stTaskName ||
                        traceMgrPacketNew.uiBufferEntries != traceMgrPacketRun.uiBufferEntries ||
                        traceMgrPacketNew.uiEveryNCycles != traceMgrPacketRun.uiEveryNCycles);
            }

            int diIndex = 0;
            // Variables are compared by position, so the same variables in a different order count
            // as a change; the loop stops at the first unequal pair.
            while (!xbChanged && diIndex < diVariableCount)
            {
                xbChanged = !AreEqual(variablesActual[diIndex], variablesRun[diIndex]);
                if (!xbChanged)
                {
                    ++diIndex;
                }
            }

            // Clearing the out value means callers get a packet only when it should replace the
            // running one.
            if (!xbChanged)
            {
                traceMgrPacketNew = null;
            }

            return xbChanged;
        }

        /// <summary>
        /// Floats are equal when they differ by less than 0.00001, e.g. 10.0 and 10.000001 match,
        /// while 10.0 and 10.0001 do not.
        /// </summary>
        private bool AreEqual(float f1, float f2)
        {
            return System.Math.Abs(f1 - f2) < 0.00001;
        }

        /// <summary>
        /// Every listed setting of a variable must match; warning areas use the float tolerance and
        /// the name uses ordinal string equality.
        /// </summary>
        private bool AreEqual(ITraceMgrVariable var1, ITraceMgrVariable var2)
        {
            return (
                (var1.bActivateMaxWarning == var2.bActivateMaxWarning) &&
                (var1.bActivateMinWarning == var2.bActivateMinWarning) &&
                AreEqual(var1.fMaxWarningArea, var2.fMaxWarningArea) &&
                AreEqual(var1.fMinWarningArea, var2.fMinWarningArea) &&
                (var1.nGraphColor == var2.nGraphColor) &&
                (var1.nGraphType == var2.nGraphType) &&
                (var1.nMaxColor == var2.nMaxColor) &&
                (var1.nMinColor == var2.nMinColor) &&
                (var1.stVariableName == var2.stVariableName)
                );
        }
    }
}
