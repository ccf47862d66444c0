/*
 * Builds a VisuFbComboboxInteger visual element by collecting settings through write-only
 * properties and copying them onto a GenericVisualElem when SetVisualElementMembers is called.
 * Each combobox setting has a backing field and a flag, and only flagged settings are written, so
 * a member the caller never touched keeps whatever the element already holds. Variable, Invisible,
 * Tooltip and Position are kept in a BooleanElementCreatorHelper. That helper writes its members
 * before the combobox settings and is the one creator GetUnderlyingCreators returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
    internal sealed class ComboboxIntegerCreator : AbstractVisualElemCreator, IComboboxIntegerCreator
    {
        /// <summary>
        /// Holds the variable, visibility, tooltip and position settings used by the four
        /// forwarding properties at the end of the class, and is given a member path string when it
        /// is constructed.
        /// </summary>
        readonly BooleanElementCreatorHelper _booleanElementCreatorHelper = new BooleanElementCreatorHelper("m_pVariable..pVarNumber");

        private string _textlist;
        private string _imagepool;
        private int _maximumValue;
        private bool _useSubrange;
        private int _subrangeStartIndex;
        private int _subrangeEndIndex;
        private string _deactivateInputs;

        /// <summary>
        /// Each flag is raised by its property's setter and never cleared. A value assigned once,
        /// even 0 or false, is therefore written on every later SetVisualElementMembers call, and
        /// an explicit 0 can be told apart from a field that was never assigned.
        /// </summary>
        private bool _bTextlistSet;
        private bool _bImagepoolSet;
        private bool _bMaximumValueSet;
        private bool _bUseSubrangeSet;
        private bool _bSubrangeStartIndexSet;
        private bool _bSubrangeEndIndexSet;
        private bool _bDeactivateInputsSet;

        protected override string TypeName
        {
            get { return "VisuFbComboboxInteger"; }
        }

        /// <summary>
        /// The helper writes its members first. Then each flagged setting goes to its own element
        /// member path, and the seven paths are all distinct, so no write overrides another.
        /// </summary>
        protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
        {
            _booleanElementCreatorHelper.SetVisualElementMembers(genericVisualElem);

            if (_bDeactivateInputsSet)
                SetVisualElementMember(genericVisualElem, "m_pStateVariables..State.bInputDeactivated", _deactivateInputs);

            if (_bImagepoolSet)
                SetVisualElementMember(genericVisualElem, "m_pDynamicImagePool..m_stImagePool", _imagepool);

            if (_bMaximumValueSet)
                SetVisualElementMember(genericVisualElem, "m_iMaxValue", _maximumValue);

            if (_bSubrangeEndIndexSet)
                SetVisualElementMember(genericVisualElem, "m_SubRange.iEndIndex", _subrangeEndIndex);

            if (_bSubrangeStartIndexSet)
                SetVisualElementMember(genericVisualElem, "m_SubRange.iStartIndex", _subrangeStartIndex);

            if (_bTextlistSet)
                SetVisualElementMember(genericVisualElem, "m_pDynamicText..stTextList", _textlist);

            if (_bUseSubrangeSet)
                SetVisualElementMember(genericVisualElem, "m_SubRange.bSubRange", _useSubrange);

        }





        public string Textlist
        {
            set
            {
                // Quotes are added on both ends only when neither end already has one. "Colors"
                // becomes "'Colors'", while "'Colors", "Colors'" and "'Colors'" are stored as
                // given. The first character is read with Substring(0, 1), so the value needs at
                // least one character.
                if (value.Substring(0, 1) != "'" && value.Substring(value.Length - 1, 1) != "'")
                {
                    _textlist = "'" + value + "'";
                }
                else
                {
                    _textlist = value;
                }
                _bTextlistSet = true;
            }
            get
            {
                throw new Exception("Not yet implemented.");
            }
        }

        public string Imagepool
        {
            set
            {
                _imagepool = value;
                _bImagepoolSet = true;
            }
            get
            {
                throw new Exception("Not yet implemented.");
            }
        }

        public int MaximumValue
        {
            set
            {
                _maximumValue = value;
                _bMaximumValueSet = true;
            }
            get
            {
                throw new Exception("Not yet implemented.");
            }
        }

        public bool UseSubrange
        {
            set
            {
                _useSubrange = value;
                _bUseSubrangeSet = true;
            }
            get
            {
                throw new Exception("Not yet implemented.");
            }
        }

        public int SubrangeStartIndex
        {
            set
            {
                _subrangeStartIndex = value;
                _bSubrangeStartIndexSet = true;
            }
            get
            {
                throw new Exception("Not yet implemented.");
            }
        }

        public int SubrangeEndIndex
        {
            set
            {
                _subrangeEndIndex = value;
                _bSubrangeEndIndexSet = true;
            }
            get
            {
                throw new Exception("Not yet implemented.");
            }
        }

        public string DeactivateInputs
        {
            set
            {
                _deactivateInputs = value;
                _bDeactivateInputsSet = true;
            }
            get
            {
                throw new Exception("Not yet implemented.");
            }
        }


        /// <summary>
        /// These four properties keep no state in this class; reads and writes go straight to the
        /// boolean helper.
        /// </summary>
        public string Variable
        {
            get { return _booleanElementCreatorHelper.Variable; }
            set { _booleanElementCreatorHelper.Variable = value; }
        }

        public string Invisible
        {
            get { return _booleanElementCreatorHelper.Invisible; }
            set { _booleanElementCreatorHelper.Invisible = value; }
        }

        public string Tooltip
        {
            get { return _booleanElementCreatorHelper.Tooltip; }
            set { _booleanElementCreatorHelper.Tooltip = value; }
        }

        public Rectangle Position
        {
            get { return _booleanElementCreatorHelper.Position; }
            set { _booleanElementCreatorHelper.Position = value; }
        }

        /// <summary>
        /// Returns only the boolean helper; the combobox settings are held in this class's own
        /// fields instead.
        /// </summary>
        protected override IEnumerable<object> GetUnderlyingCreators() { return new object[] { _booleanElementCreatorHelper }; }
    }
}
