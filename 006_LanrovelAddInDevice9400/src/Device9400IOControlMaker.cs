/*
 * Chooses the I/O diagnosis tab for a context: the stateline variant, the standard 9400 one, or
 * null.
 */
using Lanrovel.Gui.DiagnosisControl;

namespace Lanrovel.AddIn.Device9400
{
    public class Device9400IOControlMaker : IControlMaker
    {
        EncodedTypeEquator encodedType = new EncodedTypeEquator();

        public IDiagnosisMonitorControl GetControl(object context)
        {
            // Is9400SL is tested first, so a context that matches both checks gets the stateline
            // control.
            if (this.encodedType.Is9400SL(context))
            {
                return new Device9400StatelineIOTabControl();
            }
            else if (this.encodedType.Is9400(context))
            {
                return new Device9400IOTabControl();
            }
            return null;
        }

        public string Title => Strings.IODiagnosisTitle;
    }
}
