/*
 * Supplies Y-axis information for a trace diagram from its appearance settings: the common Y
 * axis's description when it is set to be drawn, and any additional Y axes when the diagram
 * settings offer them.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    internal sealed class TraceAdditionalYAxesProvider : IAdditionalYAxesProvider
    {
        private IAppearanceSettings _appearanceSettings;
        private IDiagramSettings4 _diagramSettings4;

        internal TraceAdditionalYAxesProvider(IAppearanceSettings appearanceSettings)
        {
            _appearanceSettings = appearanceSettings;
            // The `as` cast yields null when the diagram settings do not implement
            // IDiagramSettings4; GetAdditionalYAxes checks for that case.
            _diagramSettings4 = appearanceSettings.Diagram as IDiagramSettings4;
        }

        #region IAdditionalYAxesProvider member

        public String GetDefaultYAxisDescription()
        {
            String value;

            value = String.Empty;
            IAxisSettings settings;

            settings = _appearanceSettings.YAxisCommon;
            // The result stays the empty string when drawing is switched off or the description is
            // null or empty.
            if (settings.DrawDescription && !String.IsNullOrEmpty(settings.Description))
            {
                value = settings.Description;
            }
            return value;
        }

        public IAxisSettings[] GetAdditionalYAxes()
        {
            if (_diagramSettings4 == null)
            {
                // A new empty array is returned instead of null, so callers can iterate the result
                // directly.
                return new IAxisSettings[0];
            }
            else
            {
                return _diagramSettings4.AdditionalYAxes;
            }
        }

        public void BeforeClose()
        {
        }

        #endregion
    }
}
