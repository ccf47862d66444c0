/*
 * Builds a rotary switch visual element. Four helper creators cover the boolean variable, bitmap
 * scaling, switch behaviour and background image, while colour change and orientation are held
 * here. Each of those two values has a flag that its setter raises, so SetVisualElementMembers
 * writes it only if it was assigned and otherwise leaves the element's member as it was.
 * Forwarding properties read and write the helpers directly, and GetUnderlyingCreators returns the
 * same four helper instances.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
	#region RotarySwitchCreator

		internal sealed class RotarySwitchCreator : AbstractVisualElemCreator, ISimpleRectangularElementCreator, IRotarySwitchCreator
	{
		#region Fields

		private BooleanElementCreatorHelper _booleanElementCreatorHelper = new BooleanElementCreatorHelper("m_pVariable..pVariable");
		private ScalingElementCreatorHelper _scalingElementCreatorHelper = new ScalingElementCreatorHelper("m_BitmapInfo.m_nIsotropicType", ScalingElementCreatorHelper.IMAGE_SCALING_TYPES);
        /// <summary>
        /// Holds the switch behaviour and the expression for deactivating inputs.
        /// </summary>
        private SwitchElementCreatorHelper _switchElementCreatorHelper = new SwitchElementCreatorHelper() ;
		/// <summary>
		/// This works like the lamp's background helper but uses the rotary switch name prefix, and
		/// it also starts on Yellow.
		/// </summary>
		private BackgroundImageElementCreatorHelper _backgroundImageElementCreatorHelper =
			new BackgroundImageElementCreatorHelper("Element-Switch-RotarySwitch-", VisuEnumBackgroundImage.Yellow);

		private bool _colorchange;
		private VisuEnumRotarySwitchOrientation _orientation;

		/// <summary>
		/// These flags tell "never assigned" apart from false or the enum default, which the value
		/// fields alone cannot do.
		/// </summary>
		private bool _bColorchangeSet;
		private bool _bOrientationSet;
		#endregion

		#region AbstractVisualElemCreator members

		protected override string TypeName
		{
			get { return "VisuFbElemRotarySwitch"; }
		}

		/// <summary>
		/// The helpers write first, then the two flagged members. For example, setting only
		/// Orientation writes m_ElemDirection and leaves m_bColorChange untouched.
		/// </summary>
		protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			_booleanElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_scalingElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_switchElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_backgroundImageElementCreatorHelper.SetVisualElementMembers(genericVisualElem);

			if (_bColorchangeSet)
			{
				SetVisualElementMember(genericVisualElem, "m_bColorChange", _colorchange);
			}

			if (_bOrientationSet)
			{
				SetVisualElementMember(genericVisualElem, "m_ElemDirection", _orientation);
			}
		}

		#endregion

		#region IRotarySwitchCreator Members

		public VisuEnumRotarySwitchOrientation Orientation
		{
			get { throw new Exception("Not yet implemented."); }
			// Assigning any value, including the enum default, marks orientation as set, so it
			// will be written.
			set { _bOrientationSet = true; _orientation = value; }
		}

		public bool Colorchange
		{
			get { throw new Exception("Not yet implemented."); }
			// Assigning false still raises the flag, so m_bColorChange is then written as false.
			set { _bColorchangeSet = true; _colorchange = value; }
		}
		#endregion

		#region IRotarySwitchCreator Members

		public VisuEnumBackgroundImage BackgroundImage
		{
			get
			{
				return _backgroundImageElementCreatorHelper.BackgroundImage;
			}
			set
			{
				_backgroundImageElementCreatorHelper.BackgroundImage = value;
			}
		}

		#endregion

        #region ISwitchCreator Members

        /// <summary>
        /// Forwarded to the switch helper, which writes it during SetVisualElementMembers.
        /// </summary>
        public VisuEnumSwitchBehaviour SwitchBehaviour
        {
            get{ return _switchElementCreatorHelper.SwitchBehaviour; }
            set{ _switchElementCreatorHelper.SwitchBehaviour = value; }
        }
		public string DeactivateInputs
		{
			get { return _switchElementCreatorHelper.DeactivateInputs; }
			set { _switchElementCreatorHelper.DeactivateInputs = value; }
		}
        #endregion

		#region IBooleanElementCreator Members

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

		#endregion

		#region IScalingElementCreator Members

		/// <summary>
		/// Position is kept by the boolean helper, because this class has no rectangular helper.
		/// </summary>
		public System.Drawing.Rectangle Position
		{
			get { return _booleanElementCreatorHelper.Position; }
			set { _booleanElementCreatorHelper.Position = value; }
		}

		public VisuEnumIsotropicType ScaleType
		{
			get { return _scalingElementCreatorHelper.ScaleType; }
			set { _scalingElementCreatorHelper.ScaleType = value; }
		}

		#endregion

		#region AbstractVisualElemCreator Members

		/// <summary>
		/// The helpers are returned in the same order in which SetVisualElementMembers calls them.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<object> GetUnderlyingCreators()
		{
			return new object[] {
				_booleanElementCreatorHelper,
				_scalingElementCreatorHelper,
				_switchElementCreatorHelper,
				_backgroundImageElementCreatorHelper
			};
		}


		#endregion
	}

	#endregion
}
