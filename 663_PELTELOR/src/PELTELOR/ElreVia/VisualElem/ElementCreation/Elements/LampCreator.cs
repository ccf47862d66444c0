/*
 * Builds a lamp visual element entirely from four helper creators. A boolean helper is bound to
 * the variable member path, a scaling helper to the bitmap's isotropic type, a rectangular helper
 * keeps position and centre, and a background image helper starts on the yellow image. Every
 * public property forwards straight to one helper, so the class keeps no values of its own.
 * SetVisualElementMembers lets each helper write its members in turn, and GetUnderlyingCreators
 * returns those same four instances.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
	#region LampCreator

		internal sealed class LampCreator : AbstractVisualElemCreator, ILampCreator2
		{
		#region Fields

		/// <summary>
		/// The argument is the member path that receives the lamp's boolean variable.
		/// </summary>
		private BooleanElementCreatorHelper _booleanElementCreatorHelper = new BooleanElementCreatorHelper("m_pVariable..pVariable");
		/// <summary>
		/// The scaling type goes to the bitmap info member. The helper is given its image scaling
		/// type set.
		/// </summary>
		private readonly ScalingElementCreatorHelper _scalingElementCreatorHelper = new ScalingElementCreatorHelper("m_BitmapInfo.m_nIsotropicType", ScalingElementCreatorHelper.IMAGE_SCALING_TYPES);
		private readonly RectangularElementCreatorHelper _rectangularElementCreatorHelper = new RectangularElementCreatorHelper();
		/// <summary>
		/// The prefix is the name stem passed to the helper for this lamp's images, and Yellow is
		/// the image it starts with before BackgroundImage is assigned.
		/// </summary>
		private BackgroundImageElementCreatorHelper _backgroundImageElementCreatorHelper =
			new BackgroundImageElementCreatorHelper("Element-Lamp-Lamp1-", VisuEnumBackgroundImage.Yellow);

		#endregion

		#region AbstractVisualElemCreator members

		protected override string TypeName
		{
			get { return "VisuFbElemLamp"; }
		}

		/// <summary>
		/// Helpers write in this order: boolean, rectangular, scaling, background image. If two of
		/// them wrote the same member, the later one would win.
		/// </summary>
		protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			_booleanElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_rectangularElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_scalingElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_backgroundImageElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
		}

		#endregion

		#region ILampCreator Members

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

		#region IRectangularElementCreator Members

		public Rectangle Position
		{
			get { return _rectangularElementCreatorHelper.Position; }
			set { _rectangularElementCreatorHelper.Position = value; }
		}

		/// <summary>
		/// Center and Position both go to the same rectangular helper, so how one affects the other
		/// is decided there.
		/// </summary>
		public Point Center
		{
			get { return _rectangularElementCreatorHelper.Center; }
			set { _rectangularElementCreatorHelper.Center = value; }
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

		public VisuEnumIsotropicType ScaleType
		{
			get { return _scalingElementCreatorHelper.ScaleType; }
			set { _scalingElementCreatorHelper.ScaleType = value; }
		}

		#endregion

		#region AbstractVisualElemCreator Members

		/// <summary>
		/// The order here differs from the call order in SetVisualElementMembers. The list holds
		/// the same four instances the properties forward to.
		/// </summary>
		protected override IEnumerable<object> GetUnderlyingCreators()
		{
			return new object[] {
				_booleanElementCreatorHelper,
				_scalingElementCreatorHelper,
				_backgroundImageElementCreatorHelper,
				_rectangularElementCreatorHelper
			};
		}

		#endregion
	}

	#endregion
}
