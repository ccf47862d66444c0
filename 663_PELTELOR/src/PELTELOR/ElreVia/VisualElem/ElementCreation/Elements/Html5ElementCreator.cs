/*
 * Builds an element of type HTML5Element whose only configurable data is its rectangle. Position
 * and Center pass straight through to one RectangularElementCreatorHelper, which also writes those
 * values into the generic element and is the sole entry returned by GetUnderlyingCreators.
 */
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
    internal class Html5ElementCreator : AbstractVisualElemCreator, IHtml5ElementCreator
    {
        public Rectangle Position
        {
            get { return _rectangularElementCreatorHelper.Position; }
            set { _rectangularElementCreatorHelper.Position = value; }
        }

        public Point Center
        {
            get { return _rectangularElementCreatorHelper.Center; }
            set { _rectangularElementCreatorHelper.Center = value; }
        }

        protected override string TypeName
        {
            get { return "HTML5Element"; }
        }

        protected override IEnumerable<object> GetUnderlyingCreators()
        {
            return new object[] { _rectangularElementCreatorHelper };
        }

        protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
        {
            _rectangularElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
        }

        /// <summary>
        /// Created with the instance and never replaced, so the properties and the member-writing
        /// step always share the same helper state.
        /// </summary>
        private readonly RectangularElementCreatorHelper _rectangularElementCreatorHelper = new RectangularElementCreatorHelper();
    }
}
