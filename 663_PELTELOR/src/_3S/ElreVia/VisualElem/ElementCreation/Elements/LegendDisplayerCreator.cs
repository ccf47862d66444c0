/*
 * Builds a VisuFbElemLegendDisplayer element from a position, an attached element instance name
 * and a row and column limit. SetVisualElementMembers lets the rectangular creator and the
 * attached-element creator write their members first. It then always writes both layout limits,
 * which carry defaults instead of set flags.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements{
    internal sealed class LegendDisplayerCreator : AbstractVisualElemCreator, ILegendDisplayerCreator, IAttachedElementSupportingElementCreator{
        private readonly SimpleRectangularElementCreator _simpleRectangularElementCreator = new SimpleRectangularElementCreator();
        /// <summary>
        /// Constructed with the element member path that receives the attached instance name;
        /// AttachedElementInstanceName reads and writes through it.
        /// </summary>
        private readonly AttachedElementSupportingElementCreator _attachedElementSupportingElementCreator = new AttachedElementSupportingElementCreator("m_sLegendDisplayerClientInstanceName");

        /// <summary>
        /// A legend created without limits gets one row and two columns; ushort keeps both within 0
        /// to 65535.
        /// </summary>
        private ushort _usMaxNumberOfRows =1;
        private ushort _usMaxNumberOfColumns = 2;

        protected override string TypeName{
            get{
                return "VisuFbElemLegendDisplayer";
            }
        }

        /// <summary>
        /// The two layout limits are written after both helpers, whether or not a caller ever
        /// assigned them.
        /// </summary>
        protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem){
            _simpleRectangularElementCreator.SetVisualElementMembers(genericVisualElem);
            _attachedElementSupportingElementCreator.SetVisualElementMembers(genericVisualElem);

            SetVisualElementMember(genericVisualElem, "m_Layout.m_uiMaxRowCount", _usMaxNumberOfRows);
            SetVisualElementMember(genericVisualElem, "m_Layout.m_uiMaxColCount", _usMaxNumberOfColumns);
        }

        /// <summary>
        /// Returns the rectangular creator alone.
        /// </summary>
        protected override IEnumerable<object> GetUnderlyingCreators(){
            return new object[] {_simpleRectangularElementCreator};
        }

        public Rectangle Position{
            get{
                return _simpleRectangularElementCreator.Position;
            }
            set{
                _simpleRectangularElementCreator.Position = value;
            }
        }

        public ushort MaxNumberOfRows{
            get{
                return _usMaxNumberOfRows;
            }
            set{
                _usMaxNumberOfRows = value;
            }
        }

        public ushort MaxNumberOfColumns{
            get{
                return _usMaxNumberOfColumns;
            }
            set{
                _usMaxNumberOfColumns = value;
            }
        }

        public string AttachedElementInstanceName{
            get{
                return _attachedElementSupportingElementCreator.AttachedElementInstanceName;
            }
            set{
                _attachedElementSupportingElementCreator.AttachedElementInstanceName = value;
            }
        }
    }
}
