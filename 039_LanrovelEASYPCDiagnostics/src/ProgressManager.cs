/*
 * Holds the current progress value and message and raises ProgressChanged with both on every
 * change. Reset clears the value to 0 with an optional message; SetProgress sets both. It is
 * exported to MEF so the form can obtain it from its container and hand it to ProgressControl.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.EASYPCDiagnostics.Properties;

namespace Lanrovel.EASYPCDiagnostics
{
    [Export]
    public class ProgressManager
    {
        private int progressValue;
        private string progressInfo;
        
        public event EventHandler<ProgressEventArgs> ProgressChanged;

        [ExcludeFromCodeCoverage]
        public void Reset()
        {
            Reset(string.Empty);
        }

        [ExcludeFromCodeCoverage]
        public void Reset(string progressInfo)
        {
            progressValue = 0;
            this.progressInfo = progressInfo;
            OnProgressChanged();
        }

        [ExcludeFromCodeCoverage]
        public void SetProgress(string info, int value)
        {
            progressInfo = info;
            // Values above 100 are capped, so SetProgress("x", 130) reports 100.
            progressValue =  value <= 100 ? value : 100;
            OnProgressChanged();
        }

        [ExcludeFromCodeCoverage]
        protected virtual void OnProgressChanged()
        {
            // Every event carries a snapshot of both values in new args.
            ProgressChanged?.Invoke(this, new ProgressEventArgs(progressValue, progressInfo));
        }
    }

    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int progressValue, string progressInfo)
        {
            ProgressValue = progressValue;
            ProgressInfo = progressInfo;
        }
        public int ProgressValue { get; private set; }
        public string ProgressInfo { get; private set; }
    }
}
