/*
 * Holds the gradient-colour settings of a trace as plain values that the IEC side sets and reads
 * back. Each Set method stores its argument in the matching field and each Get method returns it
 * unchanged, with no range check or conversion. The globalContext argument is accepted by every
 * accessor but never used, so results do not depend on the calling context. Until a setter runs,
 * its getter returns the field's default: zero for the numeric fields and false for the two-colour
 * flag.
 */
namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.ComplexElementCall.Trace
{
    using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
    using ConvertedIECCode;

    //------------------------------------------------------------------------------
    /// <summary>
    /// Die Klasse VisuStructTraceGradientColor implementiert das Interface
    /// IVisuStructTraceGradientColor2 und liefert von der IEC-Seite gesetzte
    /// Eigenschaftswerte.
    /// </summary> 
    //------------------------------------------------------------------------------
    public class VisuStructTraceGradientColor : IVisuStructTraceGradientColor2
    {
        #region Members

        private short _angle;
        private short _brightness;
        private short _centerX;
        private short _centerY;
        /// <summary>
        /// Colour values are kept as the int passed to SetColor1 or SetColor2, with no decoding or
        /// validation.
        /// </summary>
        private int _color1;
        private int _color2;
        /// <summary>
        /// The only 64-bit field, so the long from SetColorBrightness is stored without narrowing.
        /// </summary>
        private long _colorBrightness;
        private short _gradientType;
        private short _transpColor1;
        private short _transpColor2;
        /// <summary>
        /// Stays false until SetUseTwoColors is called, so by default only the first colour is
        /// reported as in use.
        /// </summary>
        private bool _useTwoColors;

        #endregion

        #region IVisuStructTraceGradientColor Members

        public short GetAngle(IGlobalContext globalContext)
        {
            return _angle;
        }

        public void SetAngle(short iValue, IGlobalContext globalContext)
        {
            _angle = iValue;
        }

        public short GetBrightness(IGlobalContext globalContext)
        {
            return _brightness;
        }

        public void SetBrightness(short iValue, IGlobalContext globalContext)
        {
            _brightness = iValue;
        }

        public short GetCenterX(IGlobalContext globalContext)
        {
            return _centerX;
        }

        public void SetCenterX(short iValue, IGlobalContext globalContext)
        {
            _centerX = iValue;
        }

        public short GetCenterY(IGlobalContext globalContext)
        {
            return _centerY;
        }

        public void SetCenterY(short iValue, IGlobalContext globalContext)
        {
            _centerY = iValue;
        }

        public int GetColor1(IGlobalContext globalContext)
        {
            return _color1;
        }

        public void SetColor1(int diValue, IGlobalContext globalContext)
        {
            _color1 = diValue;
        }

        public int GetColor2(IGlobalContext globalContext)
        {
            return _color2;
        }

        public void SetColor2(int diValue, IGlobalContext globalContext)
        {
            _color2 = diValue;
        }

        public long GetColorBrightness(IGlobalContext globalContext)
        {
            return _colorBrightness;
        }

        public void SetColorBrightness(long dwValue, IGlobalContext globalContext)
        {
            _colorBrightness = dwValue;
        }

        public short GetGradientType(IGlobalContext globalContext)
        {
            return _gradientType;
        }

        /// <summary>
        /// The short enumeration value is stored as given; nothing checks that it names a known
        /// gradient kind.
        /// </summary>
        public void SetGradientType(short eValue, IGlobalContext globalContext)
        {
            _gradientType = eValue;
        }

        public short GetTranspColor1(IGlobalContext globalContext)
        {
            return _transpColor1;
        }

        /// <summary>
        /// The two transparency values are stored independently of their colours, so setting a
        /// colour leaves its transparency unchanged.
        /// </summary>
        public void SetTranspColor1(short iValue, IGlobalContext globalContext)
        {
            _transpColor1 = iValue;
        }

        public short GetTranspColor2(IGlobalContext globalContext)
        {
            return _transpColor2;
        }

        public void SetTranspColor2(short iValue, IGlobalContext globalContext)
        {
            _transpColor2 = iValue;
        }

        public bool GetUseTwoColors(IGlobalContext globalContext)
        {
            return _useTwoColors;
        }

        public void SetUseTwoColors(bool xValue, IGlobalContext globalContext)
        {
            _useTwoColors = xValue;
        }

        #endregion
    }
}
