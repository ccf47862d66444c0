/*
 * Builds a "VisuFbGroupBox" visual element on top of TextElementCreator. Every property declared
 * here is a pass-through to one of four helpers: a rectangular helper for position and center, an
 * animated helper for invisibility and input deactivation, an animated rectangular helper for the
 * absolute and relative movement expressions, and an animated text helper for the text, tooltip,
 * text-list and font expressions. SetVisualElementMembers lets the base class write first and then
 * has the rectangular, animated text and animated helpers write their members.
 * GetUnderlyingCreators returns all four helpers.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
    /// <summary>
    /// Creator of a group box visual element.
    /// </summary>
    internal sealed class GroupBoxElemCreator : TextElementCreator, IGroupBoxCreator
    {
        #region Members

        /// <summary>
        /// Each helper stores its own settings; besides these helpers this class declares no
        /// fields.
        /// </summary>
        private readonly RectangularElementCreatorHelper _rectangularElementCreatorHelper =
            new RectangularElementCreatorHelper();

        /// <summary>
        /// Receives every value set through the Absolute... and Relative... movement properties.
        /// </summary>
        private readonly AnimatedRectangularElementCreatorHelper _animatedRectangularElementCreatorHelper =
            new AnimatedRectangularElementCreatorHelper();

        private readonly AnimatedTextElementCreatorHelper _animatedTextElementCreatorHelper =
            new AnimatedTextElementCreatorHelper();

        private readonly AnimatedElementCreatorHelper _animatedElementCreatorHelper =
            new AnimatedElementCreatorHelper();

        #endregion

        #region AbstractVisualElemCreator

        protected override string TypeName
        {
            // Matches the key VisualElemCreatorFactory maps to this class.
            get { return "VisuFbGroupBox"; }
        }

        #endregion

        #region IRectangularElementCreator

        public Rectangle Position
        {
            get { return _rectangularElementCreatorHelper.Position; }
            // Position and Center are both stored by the rectangular helper, so how one affects
            // the other is decided there.
            set { _rectangularElementCreatorHelper.Position = value; }
        }

        public Point Center
        {
            set { _rectangularElementCreatorHelper.Center = value; }
            get { return _rectangularElementCreatorHelper.Center; }
        }

        #endregion

        #region IAnimatedElementCreator

        /// <summary>
        /// The invisibility and input-deactivation expressions are kept as strings by the animated
        /// helper until SetVisualElementMembers runs.
        /// </summary>
        public string InvisibleExpression
        {
            set { _animatedElementCreatorHelper.InvisibleExpression = value; }
            get { return _animatedElementCreatorHelper.InvisibleExpression; }
        }

        public string DeactivateInputsExpression
        {
            set { _animatedElementCreatorHelper.DeactivateInputsExpression = value; }
            get { return _animatedElementCreatorHelper.DeactivateInputsExpression; }
        }

        #endregion

        #region IAnimatedRectangularElementCreator

        /// <summary>
        /// The eight movement properties below forward their values to the animated rectangular
        /// helper unchanged; no validation happens in this class.
        /// </summary>
        public string AbsoluteMovementX
        {
            set { _animatedRectangularElementCreatorHelper.AbsoluteMovementX = value; }
            get { return _animatedRectangularElementCreatorHelper.AbsoluteMovementX; }
        }

        public string AbsoluteMovementY
        {
            set { _animatedRectangularElementCreatorHelper.AbsoluteMovementY = value; }
            get { return _animatedRectangularElementCreatorHelper.AbsoluteMovementY; }
        }

        public string AbsoluteMovementRotation
        {
            set { _animatedRectangularElementCreatorHelper.AbsoluteMovementRotation = value; }
            get { return _animatedRectangularElementCreatorHelper.AbsoluteMovementRotation; }
        }

        public string AbsoluteMovementScaling
        {
            set { _animatedRectangularElementCreatorHelper.AbsoluteMovementScaling = value; }
            get { return _animatedRectangularElementCreatorHelper.AbsoluteMovementScaling; }
        }

        public string RelativeMovementTopLeftX
        {
            set { _animatedRectangularElementCreatorHelper.RelativeMovementTopLeftX = value; }
            get { return _animatedRectangularElementCreatorHelper.RelativeMovementTopLeftX; }
        }

        public string RelativeMovementTopLeftY
        {
            set { _animatedRectangularElementCreatorHelper.RelativeMovementTopLeftY = value; }
            get { return _animatedRectangularElementCreatorHelper.RelativeMovementTopLeftY; }
        }

        public string RelativeMovementBottomRightX
        {
            set { _animatedRectangularElementCreatorHelper.RelativeMovementBottomRightX = value; }
            get { return _animatedRectangularElementCreatorHelper.RelativeMovementBottomRightX; }
        }

        public string RelativeMovementBottomRightY
        {
            set { _animatedRectangularElementCreatorHelper.RelativeMovementBottomRightY = value; }
            get { return _animatedRectangularElementCreatorHelper.RelativeMovementBottomRightY; }
        }

        #endregion

        #region IAnimatedTextElementCreator

        /// <summary>
        /// The text, tooltip, text-list and font properties below forward their values to the
        /// animated text helper unchanged, with no checks in this class.
        /// </summary>
        public string TextVariableExpression
        {
            set { _animatedTextElementCreatorHelper.TextVariableExpression = value; }
            get { return _animatedTextElementCreatorHelper.TextVariableExpression; }
        }

        public string TooltipVariableExpression
        {
            set { _animatedTextElementCreatorHelper.TooltipVariableExpression = value; }
            get { return _animatedTextElementCreatorHelper.TooltipVariableExpression; }
        }

        public string Textlist
        {
            set { _animatedTextElementCreatorHelper.Textlist = value; }
            get { return _animatedTextElementCreatorHelper.Textlist; }
        }

        public string TextIndex
        {
            set { _animatedTextElementCreatorHelper.TextIndex = value; }
            get { return _animatedTextElementCreatorHelper.TextIndex; }
        }

        public string TooltipIndex
        {
            set { _animatedTextElementCreatorHelper.TooltipIndex = value; }
            get { return _animatedTextElementCreatorHelper.TooltipIndex; }
        }

        public string FontNameExpression
        {
            set { _animatedTextElementCreatorHelper.FontNameExpression = value; }
            get { return _animatedTextElementCreatorHelper.FontNameExpression; }
        }

        public string FontHeightExpression
        {
            set { _animatedTextElementCreatorHelper.FontHeightExpression = value; }
            get { return _animatedTextElementCreatorHelper.FontHeightExpression; }
        }

        public string FontFlagsExpression
        {
            set { _animatedTextElementCreatorHelper.FontFlagsExpression = value; }
            get { return _animatedTextElementCreatorHelper.FontFlagsExpression; }
        }

        public string CharSetExpression
        {
            set { _animatedTextElementCreatorHelper.CharSetExpression = value; }
            get { return _animatedTextElementCreatorHelper.CharSetExpression; }
        }

        public string FontColorExpression
        {
            set { _animatedTextElementCreatorHelper.FontColorExpression = value; }
            get { return _animatedTextElementCreatorHelper.FontColorExpression; }
        }

        #endregion

        #region AbstractVisualElemCreator
        
        protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
        {
            // The base call comes first, so members the helpers write afterwards are applied on
            // top of what the base wrote.
            base.SetVisualElementMembers(genericVisualElem);

            _rectangularElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _animatedTextElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _animatedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
        }

        protected override IEnumerable<object> GetUnderlyingCreators()
        {
            // Returns all four helpers, in the order they are declared.
            return new object[] { _rectangularElementCreatorHelper,
                _animatedRectangularElementCreatorHelper,
                _animatedTextElementCreatorHelper,
                _animatedElementCreatorHelper };
        }

        #endregion
    }
}
