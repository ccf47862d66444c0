/*
 * Storable appearance of a diagram. It holds a diagram settings object and a default Y axis, each
 * created from its CreateDefault factory when the appearance is constructed. Both setters reject
 * null and store the given reference as it is, so the caller's object becomes part of this
 * appearance.
 */
#region Using directives

using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.TraceObject.Resources;

#endregion

namespace PELTELOR.ElreVia.TraceObject
{
    [TypeGuid("{0EBF0881-00E4-43F4-9E5D-C297518B153E}")]
    [StorageVersion("3.5.11.0")]
    public class TraceDiagramAppearance : GenericObject2, ITraceDiagramAppearance
    {
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("DiagramSettings")]
        [StorageVersion("3.5.11.0")]
        private IDiagramSettings _diagramSettings = PELTELOR.ElreVia.TraceObject.DiagramSettings.CreateDefault();

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("YAxis")]
        [StorageVersion("3.5.11.0")]
        private IAxisSettings2 _yAxis = AxisSettings.CreateDefault(false);

        public IDiagramSettings DiagramSettings
        {
            get
            {
                return _diagramSettings;
            }
            set
            {
                if (value == null)
                {
                    // The exception names WholeDiagramSettings, the same parameter name the legacy
                    // adapter reports.
                    throw new ArgumentNullException(@"WholeDiagramSettings");
                }
                _diagramSettings = value;
            }
        }

        public IAxisSettings2 YAxisDefault
        {
            get
            {
                return _yAxis;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(@"YAxis");
                }
                _yAxis = value;
            }
        }
    }
}
