// Written for the build: the base of the controls that show the terminal configuration
// assistant's steps (no part holds it). It follows its step's PropertyChanged and monitors the
// device's parameters while it is shown.
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals
{
    public class StepControl2 : UserControl
    {
        /// <summary>The message when a control is given a step of another type; {0} is the control's type.</summary>
        protected const string InvalidStepType = "{0} cannot show a step of this type.";

        protected readonly ParameterMonitorComponent parameterMonitorComponent = new ParameterMonitorComponent();

        public Step2 Step { get; private set; }

        public Sequence2 Sequence => this.Step?.Sequence;

        public IDevice Device => this.Sequence?.Device;

        public virtual void Initialize(Step2 step)
        {
            if (this.Step != null)
                this.Step.PropertyChanged -= this.HandleStepPropertyChanged;
            this.Step = step;
            if (step != null)
                step.PropertyChanged += this.HandleStepPropertyChanged;
        }

        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }

        protected virtual void HandleStepPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.Step != null)
                    this.Step.PropertyChanged -= this.HandleStepPropertyChanged;
                this.parameterMonitorComponent.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
