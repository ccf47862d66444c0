/*
 * Builds or copies a checkbox visual element of type "VisuFbCheckbox". Position and center are
 * held by a rectangular helper, and the visibility and input-deactivation expressions by an
 * animated helper. Variable, text and tooltip are kept here, each with a flag recording whether it
 * was assigned. SetVisualElementMembers lets both helpers write first and then passes the three
 * own members with their flags to CheckAndSet. Fill works the other way, reading those members
 * back from an existing element.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
    /// <summary>
    /// Creator of a checkbox visual element.
    /// </summary>
    internal sealed class CheckboxCreator : AbstractVisualElemCreator, ICheckboxCreator2, ICheckboxCreator
    {
        #region Members

        private readonly RectangularElementCreatorHelper _rectangularElementCreatorHelper =
            new RectangularElementCreatorHelper();

        private AnimatedElementCreatorHelper _animatedElementCreatorHelper = 
            new AnimatedElementCreatorHelper();

        private string _stVariable;
        private string _stText;
        private string _stTooltip;

        /// <summary>
        /// Each flag is raised by its setter even when the assigned value is null. Fill overwrites
        /// the flags through the out parameter of GetVisualElemStringMember.
        /// </summary>
        private bool _bVariableSet;
        private bool _bTextSet;
        private bool _bTooltipSet;

        /// <summary>
        /// Writing and Fill both use this path, so they address the same member.
        /// </summary>
        private static string VISUAL_ELEM_MEMBER_VARIABLE = "m_pVariable..pVariable";
        #endregion

        #region AbstractVisualElemCreator

        protected override string TypeName
        {
            get { return "VisuFbCheckbox"; }
        }

        protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
        {
            _rectangularElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _animatedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);

            // Each call passes the assignment flag with the path and value, and CheckAndSet uses
            // the flag to decide whether to write. These calls run after both helpers have
            // written.
            CheckAndSet(genericVisualElem, _bVariableSet, VISUAL_ELEM_MEMBER_VARIABLE, _stVariable);
            CheckAndSet(genericVisualElem, _bTextSet, "m_StaticTexts.pstText", _stText);
            CheckAndSet(genericVisualElem, _bTooltipSet, "m_StaticTexts.pstToolTip", _stTooltip);
        }

        protected override IEnumerable<Object> GetUnderlyingCreators()
        {
            // Returns the same two helpers that SetVisualElementMembers delegates to. Variable,
            // text and tooltip are not part of this list.
            return new Object[] { _rectangularElementCreatorHelper, _animatedElementCreatorHelper };
        }

        #endregion

        #region ICheckboxCreator

        public System.Drawing.Rectangle Position
        {
            get { return _rectangularElementCreatorHelper.Position; }
            set { _rectangularElementCreatorHelper.Position = value; }
        }

        public System.Drawing.Point Center
        {
            get { return _rectangularElementCreatorHelper.Center; }
            set { _rectangularElementCreatorHelper.Center = value; }
        }

        public string Variable
        {
            set 
            { 
                _stVariable = value;
                // Any assignment, including null or empty, marks the variable as set.
                _bVariableSet = true;
            }
            get { return _stVariable; }
        }

        public string Text
        {
            set 
            { 
                _stText = value;
                _bTextSet = true;
            }
            get { return _stText; }
        }

        public string Tooltip
        {
            set 
            { 
                _stTooltip = value;
                _bTooltipSet = true;
            }
            get { return _stTooltip; }
        }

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

        #region Interface ICloneableVisualCreator
        /// <summary>
        /// Fills the Visual Element Creator with
        /// values from a GenericVisualElem
        /// <param name="elem">GenericVisualElem with the values to fill</param>
        /// </summary>
        public override void Fill(GenericVisualElem elem)
        {
            // The base part is filled first. The three reads then replace both the values and
            // their set flags, so values assigned before Fill are lost.
            base.Fill(elem);

            _stVariable = GetVisualElemStringMember(elem, VISUAL_ELEM_MEMBER_VARIABLE, out _bVariableSet);
            _stText = GetVisualElemStringMember(elem, "m_StaticTexts.pstText", out _bTextSet);
            _stTooltip = GetVisualElemStringMember(elem, "m_StaticTexts.pstToolTip", out _bTooltipSet);
        }
        #endregion                
    }
}
