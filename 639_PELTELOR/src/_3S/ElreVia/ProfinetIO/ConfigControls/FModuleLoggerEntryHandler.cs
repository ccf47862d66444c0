/*
 * Rewrites the text of logger entries whose CmpID is 7938 or 7937, and leaves all others
 * untouched. For a matching entry it removes one "ModuleId=<ErrorID>" marker from Info and puts a
 * short "[ErrorID]_Shm " or "[ErrorID]_PnFD " tag in front.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using _3S.ElreVia.SafetyEditor;

namespace _3S.ElreVia.ProfinetIO.ConfigControls
{
    [TypeGuid("{B4D8B608-947F-4555-83F3-7E7584EB76A7}")]
    public class FModuleLoggerEntryHandler : ILoggerEntriesHandler
    {
        /// <summary>
        /// Handle an ILogerEntry element.
        /// </summary>
        /// <param name="loggerEntry">The logger entry to handle.</param>
        /// <returns>true if the handle entryhas made some "real change", otherwise false.</returns>
        public bool HandleLoggerEntry(ILoggerEntries2 loggerEntry)
        {
            if (loggerEntry.CmpID == 7938u || loggerEntry.CmpID == 7937u)
            {
                // Builds the prefix from ErrorID and CmpID, for example ErrorID 5 with CmpID 7938
                // gives "[5]_Shm ".
                string newInfo = $"[{loggerEntry.ErrorID}]_{(loggerEntry.CmpID == 7938u ? "Shm" : (loggerEntry.CmpID == 7937u) ? "PnFD" : "???")} ";
                // The three checks run in order and only the first match is removed, so a
                // surrounding space is dropped with the marker. For example "Fault (ModuleId=5)
                // here" becomes "Fault here".
                if (loggerEntry.Info.Contains($"(ModuleId={loggerEntry.ErrorID}) "))
                {
                    loggerEntry.Info = loggerEntry.Info.Replace($"(ModuleId={loggerEntry.ErrorID}) ", string.Empty);
                }
                else if (loggerEntry.Info.Contains($" (ModuleId={loggerEntry.ErrorID})"))
                {
                    loggerEntry.Info = loggerEntry.Info.Replace($" (ModuleId={loggerEntry.ErrorID})", string.Empty);
                }
                else if (loggerEntry.Info.Contains($"ModuleId={loggerEntry.ErrorID}"))
                {
                    loggerEntry.Info = loggerEntry.Info.Replace($"ModuleId={loggerEntry.ErrorID}", string.Empty);
                }

                // The prefix is added even when no marker was found, and the method reports a
                // change for every matching entry.
                loggerEntry.Info = newInfo + loggerEntry.Info;
                return true;
            }
            return false;
        }
    }
}
