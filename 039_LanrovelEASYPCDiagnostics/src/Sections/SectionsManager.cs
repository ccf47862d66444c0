/*
 * Runs every imported section in Index order on a background worker, turning each section's own
 * progress into one overall percentage. Each section gets an equal share of 100, and its callback
 * scales the section's 0 to 100 value into that share before reporting it through the shared
 * progress manager. When cancellation is pending, the callback stops the section by throwing.
 * Cancellation is also checked before each section starts, and the run ends by reporting 100.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace Lanrovel.EASYPCDiagnostics.Sections
{
    using JetBrains.Annotations;
    using Lanrovel.EASYPCDiagnostics.HelperClasses;
    using Lanrovel.EASYPCDiagnostics.Properties;

    [UsedImplicitly]
    [Export]
    public class SectionsManager
    {
        [ImportMany] public IEnumerable<SectionBase> Sections { get; set; }

        [Import] internal ProgressManager ProgressManager { get; set; }

        public void RetrieveData(BackgroundWorker backgroundWorkerRetrieveData, DoWorkEventArgs e)
        {
            this.ProgressManager.Reset();
            var progress = 0;

            // Equal share per section, e.g. 4 sections give 25.0 each; with no sections the loop
            // body never runs.
            var progressPerSection = 100.0f / this.Sections.Count();
            var sectionIndex = 0;
            foreach (var section in this.Sections.OrderBy(section => section.Index))
            {
                EasyPCDiagnosticsLogger.Log(
                    String.Format(CultureInfo.InvariantCulture, "Retrieving data from section {0}", section.DisplayName),
                    EasyPCDiagnosticsLogType.Information);

                if (backgroundWorkerRetrieveData.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }

                string currentSection = section.DisplayName;
                // A copy of the index for the closure, since sectionIndex moves on after this
                // section finishes.
                int countLocal = sectionIndex;
                section.RetrieveSectionData(
                    (sectionProgress, filename) =>
                    {
                        if (backgroundWorkerRetrieveData.CancellationPending)
                        {
                            e.Cancel = true;
                            // The exception leaves through the section's RetrieveSectionData
                            // unless that section catches it; e.Cancel is already set either way.
                            throw new OperationCanceledException(Resources.OperationCancelledByUser);
                        }

                        lock (this.ProgressManager)
                        {
                            // Example: with 4 sections, the third section (countLocal 2) at 40
                            // gives 2*25 + 40*25/100 = 60 overall.
                            float sectionPercentage = sectionProgress * progressPerSection / 100.0f;
                            progress = Convert.ToInt32(countLocal * progressPerSection + sectionPercentage);

                            this.ProgressManager.SetProgress(
                                string.Format(CultureInfo.CurrentUICulture, "{0}: {1} : {2} ", Resources.Processesing, filename, currentSection),
                                progress);
                        }
                    });

                EasyPCDiagnosticsLogger.Log(String.Format(CultureInfo.InvariantCulture, "Retrieved data from section {0}", section.DisplayName), EasyPCDiagnosticsLogType.Information);
                sectionIndex++;
            }

            // Also reached after the cancel break.
            this.ProgressManager.SetProgress("Finished", 100);
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors", Justification = "It is part of the design")]
    [Serializable]
    public class OperationCanceledException : Exception
    {
        public OperationCanceledException()
        {
        }

        public OperationCanceledException(string message)
            : base(message)
        {
        }

        public OperationCanceledException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This is needed to serialize the exception")]
        protected OperationCanceledException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
