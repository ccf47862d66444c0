/*
 * Builds the I/O diagnosis monitor control: GetControl creates a new IOTerminalsControl on each
 * call when IsI700 accepts the context and otherwise returns null, while Title supplies its
 * caption.
 */
using Lanrovel.AddIn.DeviceI700Base;
using Lanrovel.Gui.DiagnosisControl;

namespace Lanrovel.AddIn.DeviceI700
{
    public class DeviceI700IOControlMaker : IControlMaker
    {

        private I700EncodedTypeEquator i700EncodedType = new I700EncodedTypeEquator();

        public IDiagnosisMonitorControl GetControl(object context)
        {
            if (i700EncodedType.IsI700(context))
            {
                return new IOControls.IOTerminalsControl();
            }
            
            return null;
        }

        public string Title => Strings.IODiagnosisTitle;
    }
}
