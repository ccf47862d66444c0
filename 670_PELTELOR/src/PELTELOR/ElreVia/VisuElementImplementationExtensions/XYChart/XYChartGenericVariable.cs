using PELTELOR.ElreVia.VisuInterfaceExtensions.XYChart;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.XYChart
{
    // Moved unchanged from XYChartComplexElementCall.cs: the data providers (in) use it; the call is out for now.
    /// <summary>
    /// Plain value holder; each getter returns the last value set, or the field default. BOOL and
    /// UDINT have no setters here, so they always read false and 0.
    /// </summary>
    public class XYChartGenericVariable : IXYChartGenericVariable2
    {
        #region IXYChartGenericVariable Members

        float _real;
        bool _bool;
        long _udint;
        long _dint;

        public bool GetValueBOOL(IGlobalContext GlobalContext)
        {
            return _bool;
        }

        public float GetValueREAL(IGlobalContext GlobalContext)
        {
            return _real;
        }

        public long GetValueUDINT(IGlobalContext GlobalContext)
        {
            return _udint;
        }

        public void SetValueREAL(float rValue, IGlobalContext GlobalContext)
        {
            _real = rValue;
        }

        #endregion

        #region IXYChartGenericVariable2 Members
        public long GetValueDINT(IGlobalContext GlobalContext)
        {
            return _dint;

        }

        public void SetValueDINT(long diValue, IGlobalContext GlobalContext)
        {
            _dint = diValue;
        }

        #endregion
    }
}
