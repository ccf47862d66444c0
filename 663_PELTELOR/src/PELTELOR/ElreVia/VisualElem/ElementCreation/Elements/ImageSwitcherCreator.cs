/*
 * Builds a VisuFbImageSwitcher element that switches between three bitmaps. Variable, Invisible,
 * Tooltip and Position go to a boolean helper, ScaleType to a scaling helper and the switch
 * settings to a switch helper, while the three bitmap IDs are kept here with a flag each. When
 * members are written, the three helpers run first, and then each bitmap ID is passed with its
 * flag to CheckAndSet. Fill works the other way, loading the bitmap IDs and their flags from an
 * existing element after the base fill has run.
 */
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
    internal sealed class ImageSwitcherCreator : AbstractVisualElemCreator, IImageSwitcherCreator
    {
        #region private variables

        /// <summary>
        /// Dotted member paths inside the generic element; each path is used for writing in
        /// SetVisualElementMembers and for reading in Fill, so changing one changes both
        /// directions.
        /// </summary>
        private static string VISUAL_ELEM_MEMBER_BITMAP_ID_ON = "m_BitmapInfo.m_stStaticIDON";
        private static string VISUAL_ELEM_MEMBER_BITMAP_ID_OFF = "m_BitmapInfo.m_stStaticIDOFF";
        private static string VISUAL_ELEM_MEMBER_BITMAP_ID_PRESSED = "m_BitmapInfo.m_stStaticIDPush";

        // VisuFbImageSwitcher
        private string _stBitmapIDOn;
        private string _stBitmapIDOff;
        private string _stBitmapIDPushed;
        /// <summary>
        /// Each flag pairs with the ID field of the same name and is what CheckAndSet receives with
        /// that ID, so an ID never supplied can be told apart from one set to null.
        /// </summary>
        private bool _bBitmapIDOnSet;
        private bool _bBitmapIDOffSet;
        private bool _bBitmapIDPushedSet;

        /// <summary>
        /// The boolean helper gets the member path of the switched variable; the scaling helper
        /// gets the member path of the isotropic type and the image scaling type table.
        /// </summary>
        private readonly BooleanElementCreatorHelper _booleanElementCreatorHelper = new BooleanElementCreatorHelper("m_pVariable..pVariable");
        private readonly ScalingElementCreatorHelper _scalingElementCreatorHelper = new ScalingElementCreatorHelper("m_BitmapInfo.m_nIsotropicType", ScalingElementCreatorHelper.IMAGE_SCALING_TYPES);
        private readonly SwitchElementCreatorHelper _switchElementCreatorHelper = new SwitchElementCreatorHelper();

        #endregion

        protected override string TypeName
        {
            get { return "VisuFbImageSwitcher"; }
        }

        protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
        {
            _booleanElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _scalingElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _switchElementCreatorHelper.SetVisualElementMembers(genericVisualElem);

            // The bitmap flags are assigned in Fill and by the bitmap ID setters.
            CheckAndSet(genericVisualElem, _bBitmapIDOnSet, VISUAL_ELEM_MEMBER_BITMAP_ID_ON, _stBitmapIDOn);
            CheckAndSet(genericVisualElem, _bBitmapIDOffSet, VISUAL_ELEM_MEMBER_BITMAP_ID_OFF, _stBitmapIDOff);
            CheckAndSet(genericVisualElem, _bBitmapIDPushedSet, VISUAL_ELEM_MEMBER_BITMAP_ID_PRESSED, _stBitmapIDPushed);
        }

        #region public members

        public string BitmapIDOn
        {
            get { return _stBitmapIDOn; }
            // Assigning any value, including null or an empty string, marks the ID as set.
            set { _stBitmapIDOn = value; _bBitmapIDOnSet = true; }
        }

        public string BitmapIDOff
        {
            get { return _stBitmapIDOff; }
            set { _stBitmapIDOff = value; _bBitmapIDOffSet = true; }
        }

        public string BitmapIDPushed
        {
            get { return _stBitmapIDPushed; }
            set { _stBitmapIDPushed = value; _bBitmapIDPushedSet = true; }
        }

        public VisuEnumSwitchBehaviour SwitchBehaviour
        {
            get { return _switchElementCreatorHelper.SwitchBehaviour; }
            set { _switchElementCreatorHelper.SwitchBehaviour = value; }
        }

        public string DeactivateInputs
        {
            get { return _switchElementCreatorHelper.DeactivateInputs; }
            set { _switchElementCreatorHelper.DeactivateInputs = value; }
        }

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

        public VisuEnumIsotropicType ScaleType
        {
            get { return _scalingElementCreatorHelper.ScaleType; }
            set { _scalingElementCreatorHelper.ScaleType = value; }
        }

        /// <summary>
        /// Lists the same three helpers that SetVisualElementMembers calls, in the same order.
        /// </summary>
        protected override IEnumerable<object> GetUnderlyingCreators()
        {
            return new object[] { _booleanElementCreatorHelper, _scalingElementCreatorHelper, _switchElementCreatorHelper };
        }

        public override void Fill(GenericVisualElem elem)
        {
            base.Fill(elem);

            // Each out argument overwrites its flag, so flags turned on earlier by the setters are
            // replaced by what the lookup reports for elem.
            _stBitmapIDOn = GetVisualElemStringMember2(elem, VISUAL_ELEM_MEMBER_BITMAP_ID_ON, out _bBitmapIDOnSet);
            _stBitmapIDOff = GetVisualElemStringMember2(elem, VISUAL_ELEM_MEMBER_BITMAP_ID_OFF, out _bBitmapIDOffSet);
            _stBitmapIDPushed = GetVisualElemStringMember2(elem, VISUAL_ELEM_MEMBER_BITMAP_ID_PRESSED, out _bBitmapIDPushedSet);
        }

        #endregion
    }
}
