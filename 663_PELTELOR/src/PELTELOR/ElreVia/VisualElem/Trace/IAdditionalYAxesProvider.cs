/*
 * Supplies the default y-axis description, the additional y-axis settings, and a hook to call
 * before closing.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    internal interface IAdditionalYAxesProvider
    {
        String GetDefaultYAxisDescription();
        IAxisSettings[] GetAdditionalYAxes();

        void BeforeClose();
    }
}
