using System;
using System.Runtime.Serialization.Formatters.Binary;

using PELTELOR.ElreVia.VisuInterfaceExtensions.XYChart;
using PELTELOR.ElreVia.ConvertedIECCode;

using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisuInterfaceExtensions;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.XYChart
{
    /// <summary>XYChartDataProviderAxes provides the data needed for the axes of the XYChart.</summary>
    public class XYChartDataProviderAxes : IXYChartDataProviderAxis
    {
        private XYChartGenericVariable _minVar;

        private XYChartGenericVariable _maxVar;

        /// <summary>Construktor</summary>
        public XYChartDataProviderAxes()
        {
            // Both limit variables are created here, so the fields are never null after
            // construction.
            _minVar = new XYChartGenericVariable();
            _maxVar = new XYChartGenericVariable();
        }

        /// <summary>Return the appropriate variable of the new level model of XYChart</summary>
        /// <returns>Always a null reference.</returns>
        public IXYChartGenericVariable2 GetVariableItf(Int16 eWhich, IGlobalContext globalContext)
        {
            // Callers must handle a null result for every eWhich; the two limit variables above
            // are not handed out here.
            return null;
        }
    }
}
