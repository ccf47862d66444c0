// Written for the build: the base of the terminal configuration assistant's steps (no part holds
// it). A step belongs to its sequence, monitors the device's parameters, tells the form which
// buttons it offers and raises PropertyChanged when its state changes.
using System;
using System.ComponentModel;
using System.Text;
using Lanrovel.Gui.ParameterToolbox;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals
{
    public abstract class Step2 : INotifyPropertyChanged, IDisposable
    {
        protected readonly ParameterMonitorComponent parameterMonitorComponent = new ParameterMonitorComponent();

        protected Step2(Sequence2 sequence)
        {
            this.Sequence = sequence;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Sequence2 Sequence { get; }

        /// <summary>The step's debug log; null while logging is off.</summary>
        public StringBuilder LogStringBuilder { get; protected set; }

        /// <summary>True while the sequence shows this step.</summary>
        public bool IsActive { get; internal set; }

        public virtual bool NavigateBackwardAvailable => true;

        public virtual bool NavigateBackwardEnabled => true;

        public virtual bool NavigateForwardAvailable => true;

        public virtual bool NavigateForwardEnabled => true;

        public virtual bool OkAvailable => false;

        public virtual bool OkEnabled => false;

        public virtual bool CancelOrClosedEnabled => true;

        public virtual bool ReplaceCancelByClose => false;

        public virtual bool CopyToClipboardAvailable => false;

        public virtual bool CopyToClipboardEnabled => false;

        public virtual void Activate()
        {
        }

        public virtual void Ok()
        {
        }

        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Dispose()
        {
            this.parameterMonitorComponent.Dispose();
        }
    }
}
