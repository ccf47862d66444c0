/*
 * Builds a frame visualization element of type "VisuFbFrame". Settings are collected through this
 * class's properties and methods, then written onto a GenericVisualElem when the base creator
 * calls SetVisualElementMembers. Most properties forward to helper objects, each of which holds
 * one group of settings and applies it later. This class itself keeps only the
 * contained-visualization list, the per-visualization parameters and the switch frame variable.
 * SetContainedVisualizations must be called before either SetVisualizationParameter overload,
 * because both look their target up in that list and throw otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
	/// <summary>
	/// Responsible for the creation of a VisuFbFrame object.
	/// </summary>
	sealed class FrameCreator
		: TextElementCreator
		, IFrameCreator4

	{
		#region Local members

		/// <summary>
		/// Names of the visualizations shown in the frame. It is null until
		/// SetContainedVisualizations is called, and its positions are the indices that every
		/// stored visualization parameter refers to.
		/// </summary>
		private string[] _stsNewVisus = null;
		/// <summary>
		/// The project handle and application guid are only kept here so they can be passed along
		/// with _stsNewVisus to the frame info.
		/// </summary>
		private int _nProjectHandle;
		private Guid _gdUsingApplication;
		private string _stSwitchFrameVariable = null;
		/// <summary>
		/// Pending member writes for visualization parameters, keyed by full member path such as
		/// "m_References.pReferences.[1].m_sParameters.m_uiLine". Only the first value stored for a
		/// key is kept.
		/// </summary>
		private Dictionary<string, string> _htFrameParameters = new Dictionary<string, string>();
		/// <summary>
		/// Each helper is built with member names for a frame element. For example, the bordered
		/// helper below targets the m_Colors color members.
		/// </summary>
		private ClippingElementCreatorHelper _clippingElementCreatorHelper = new ClippingElementCreatorHelper("m_bClipFrame", "m_bShowFrame");
		private ScalingElementCreatorHelper _scalingElementCreatorHelper = new ScalingElementCreatorHelper("m_nIsotropicType");
		private RectangularElementCreatorHelper _rectangularElementCreatorHelper = new RectangularElementCreatorHelper();
		private BorderedElementCreatorHelper _borderedElementCreatorHelper = new BorderedElementCreatorHelper("m_Colors.dwNormalColor", "m_Colors.dwAlarmColor");
		private AnimatedTextElementCreatorHelper _animatedTextElementCreatorHelper = new AnimatedTextElementCreatorHelper();
		private AnimatedColoredElementCreatorHelper _animatedColoredElementCreatorHelper = new AnimatedColoredElementCreatorHelper();
		private AnimatedBorderedElementCreatorHelper _animatedBorderedElementCreatorHelper = new AnimatedBorderedElementCreatorHelper();
		private AnimatedElementCreatorHelper _animatedElementCreatorHelper = new AnimatedElementCreatorHelper();

		#endregion

		#region TypeCreator Overriden Members

		/// <summary>
		/// Gets the ProgID of the object to create.
		/// </summary>
		protected override string TypeName
		{
			get { return "VisuFbFrame"; }
		}

		/// <summary>
		/// Sets the newly created VisualElement's members from the properties and infos.
		/// This method must be overwritten/extended by the derived classes.
		/// </summary>
		/// <param name="genericVisualElem">The VisualElement to set.</param>
		protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			// Base members are written before the frame-specific members below.
			base.SetVisualElementMembers(genericVisualElem);

			{
				// Contained visualizations are applied only when the frame info implements
				// IVisualFrameInfo3 and a list has been set. In any other case this block does
				// nothing and raises no error.
				IVisualFrameInfo visualFrameInfo = genericVisualElem.FrameInformation;
				if (visualFrameInfo is IVisualFrameInfo3)
				{
					IVisualFrameInfo3 visualFrameInfo3 = (IVisualFrameInfo3)visualFrameInfo;
					if (_stsNewVisus != null)
						visualFrameInfo3.SetContainedVisualizations(_stsNewVisus, _nProjectHandle, _gdUsingApplication);
				}
			}

			// Stored visualization parameters are written after the contained list has been handed
			// to the frame info. Each key is already the full member path built by
			// StoreVisualizationParameter.
			foreach (KeyValuePair<string, string> e in _htFrameParameters)
				SetVisualElementMember( genericVisualElem, e.Key, e.Value);
			// The switch frame variable is written only when a non-null name was assigned.
			if (_stSwitchFrameVariable != null)
				SetVisualElementMember(genericVisualElem, "m_pSwitchFrameVariable..IntValue", _stSwitchFrameVariable);

			// The helpers apply their collected settings in this fixed order, after the frame's
			// own members.
			_clippingElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_scalingElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_rectangularElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_borderedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_animatedTextElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_animatedColoredElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_animatedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
		}

		#endregion

		#region IVisualElemCreator2 Members

		/// <summary>
		/// Position and Center are both backed by the rectangular helper, which writes them during
		/// SetVisualElementMembers.
		/// </summary>
		public System.Drawing.Rectangle Position
		{
			get
			{
				return _rectangularElementCreatorHelper.Position;
			}
			set
			{
				_rectangularElementCreatorHelper.Position = value;
			}
		}

		public System.Drawing.Point Center
		{
			get
			{
				return _rectangularElementCreatorHelper.Center;
			}
			set
			{
				_rectangularElementCreatorHelper.Center = value;
			}
		}
		#endregion

		#region IScalingElementCreator Members

		/// <summary>
		/// ScaleTypeExtended further down goes to this same scaling helper.
		/// </summary>
		public VisuEnumIsotropicType ScaleType
		{
			get
			{
				return _scalingElementCreatorHelper.ScaleType;
			}
			set
			{
				_scalingElementCreatorHelper.ScaleType = value;
			}
		}

		#endregion

		#region IClippingElementCreator Members

		/// <summary>
		/// Clipping and ShowFrame are kept by the clipping helper, which was built with the
		/// m_bClipFrame and m_bShowFrame member names.
		/// </summary>
		public bool Clipping
		{
			get
			{
				return _clippingElementCreatorHelper.Clipping;
			}
			set
			{
				_clippingElementCreatorHelper.Clipping = value;
			}
		}

		public bool ShowFrame
		{
			get
			{
				return _clippingElementCreatorHelper.ShowFrame;
			}
			set
			{
				_clippingElementCreatorHelper.ShowFrame = value;
			}
		}

		#endregion

		#region IBorderedElementCreator Members

		/// <summary>
		/// Static border settings are forwarded to the bordered helper. The style-color properties
		/// further down use the same helper.
		/// </summary>
		public System.Int32 LineWidth
		{
			get
			{
				return _borderedElementCreatorHelper.LineWidth;
			}
			set
			{
				_borderedElementCreatorHelper.LineWidth = value;
			}
		}

		public System.Drawing.Color FrameColor
		{
			get
			{
				return _borderedElementCreatorHelper.FrameColor;
			}
			set
			{
				_borderedElementCreatorHelper.FrameColor = value;
			}
		}

		public System.Drawing.Color FrameColorAlarm
		{
			get
			{
				return _borderedElementCreatorHelper.FrameColorAlarm;
			}
			set
			{
				_borderedElementCreatorHelper.FrameColorAlarm = value;
			}
		}

		public VisuEnumPenStyle FrameAttributes
		{
			get
			{
				return _borderedElementCreatorHelper.FrameAttributes;
			}
			set
			{
				_borderedElementCreatorHelper.FrameAttributes = value;
			}
		}

		#endregion

		#region IFrameCreator Members

		/// <summary>
		/// Gets the visualizations to be contained by this frame.
		/// </summary>
		/// <value>The currently contained visualizations.</value>
		public string[] ContainedVisualizations
		{
			// Returns the stored array itself, or null before SetContainedVisualizations has been
			// called.
			get { return _stsNewVisus; }
		}

		/// <summary>
		/// Sets the visualizations to be contained by this frame.
		/// </summary>
		/// <param name="stsNewVisus">The names of the new visualizations.</param>
		/// <param name="nProjectHandle">The project handle of the current IProject.</param>
		/// <param name="gdUsingApplication">The guid of the IApplication using the new visualizations.</param>
		public void SetContainedVisualizations(string[] stsNewVisus, int nProjectHandle, Guid gdUsingApplication)
		{
			// The caller's array reference is stored, not copied. _htFrameParameters is not
			// cleared, so parameters already stored by index keep that index and then apply to
			// whichever visualization now sits at that position.
			_stsNewVisus = stsNewVisus;
			_nProjectHandle = nProjectHandle;
			_gdUsingApplication = gdUsingApplication;
		}

		/// <summary>
		/// Sets a visualization parameter of a contained visualization.
		/// </summary>
		/// <param name="stVisuName">The name of the contained visualization.</param>
		/// <param name="stParameterName">The name of the parameter.
		/// <br>The passed name <b>should</b> be a member of the parameter structure of
		/// the contained visualization.</br>
		/// <br>Note, that there is no prefix.</br>
		/// <br>E.g. pass <c>"m_sParameters.m_uiLine"</c> instead of <c>"m_pApplication.m_sParameters.m_uiLine"</c>.</br></param>
		/// <param name="stValue">The actual value of the parameter.
		/// <br>Note, that the value has to be formatted as visu element member values.</br></param>
		/// <exception cref="System.ArgumentException">The given visualization has not been specified yet.</exception>
		/// <see cref="SetContainedVisualizations"/>
		public void SetVisualizationParameter(string stVisuName, string stParameterName, string stValue)
		{
			// Case-insensitive linear search for the first entry equal to stVisuName. With
			// {"Main","Detail"} and "detail", the loop stops at index 1. stVisuName must not be
			// null, because Equals is called on it.
			int iIndex = 0;
			bool found = false;
			if (_stsNewVisus != null)
			{
				while (!found && iIndex < _stsNewVisus.Length)
				{
					if (stVisuName.Equals(_stsNewVisus[iIndex], StringComparison.OrdinalIgnoreCase))
						found = true;
					else
						iIndex++;
				}
			}
			// Also reached when no list has been set, since found then stays false.
			if (!found)
				throw new ArgumentException(string.Format(Strings.VisuNotFound_Error, stVisuName));
			// Entries are keyed by index, so two names that differ only in case resolve to the
			// same stored parameter.
			StoreVisualizationParameter(iIndex, stParameterName, stValue);
		}

		/// <summary>
		/// Gets or sets the name of the switch frame variable.
		/// <br>For informations, see ElreVia help.</br>
		/// </summary>
		/// <deprecated>The member m_pSwitchFrameVariable is deprecated in V2.3. </deprecated>
		public string SwitchFrameVariable
		{
			get
			{
				throw new Exception("Not yet implemented.");
			}

			set
			{
				// The value is only stored here. It is written during SetVisualElementMembers when
				// it is non-null.
				_stSwitchFrameVariable = value;
			}
		}

		#endregion

		#region IBorderedElementCreator2 Members

		/// <summary>
		/// Named style colors for the border live in the bordered helper, alongside FrameColor and
		/// FrameColorAlarm.
		/// </summary>
		public INamedStyleColor StyleFrameColor
		{
			get
			{
				return _borderedElementCreatorHelper.StyleFrameColor;
			}
			set
			{
				_borderedElementCreatorHelper.StyleFrameColor = value;
			}
		}

		public INamedStyleColor StyleFrameColorAlarm
		{
			get
			{
				return _borderedElementCreatorHelper.StyleFrameColorAlarm;
			}
			set
			{
				_borderedElementCreatorHelper.StyleFrameColorAlarm = value;
			}
		}

		#endregion

		#region IFrameCreator2 Members

		/// <summary>
		/// The extended scale type goes to the same scaling helper as ScaleType.
		/// </summary>
		public VisuEnumIsotropicTypeExtended ScaleTypeExtended
		{
			get
			{
				return _scalingElementCreatorHelper.ScaleTypeExtended;
			}
			set
			{
				_scalingElementCreatorHelper.ScaleTypeExtended = value;
			}
		}

		#endregion

		#region IFrameCreator3 Members

		/// <summary>
		/// Index-based overload. Valid indices run from 0 to the list length minus 1. With two
		/// visualizations, index 2 or -1 throws ArgumentException, and so does any index before a
		/// list is set.
		/// </summary>
		public void SetVisualizationParameter(int iIndex, string stParameterName, string stValue)
		{
			if (_stsNewVisus != null && 0 <= iIndex && iIndex < _stsNewVisus.Length)
				StoreVisualizationParameter(iIndex, stParameterName, stValue);
			else
				throw new ArgumentException(string.Format(Strings.VisuNotFound_Error1, iIndex));
		}

		#endregion

		#region Private methods

		private void StoreVisualizationParameter(int iIndex, string stParameterName, string stValue)
		{
			// Builds the member path under the frame's reference array. For example, index 1 and
			// "m_sParameters.m_uiLine" give "m_References.pReferences.[1].m_sParameters.m_uiLine".
			string st = string.Format("m_References.pReferences.[{0}].{1}", iIndex, stParameterName);
			// A repeated key is ignored, so the first value set for a given visualization index
			// and parameter is the one that is written.
			if (!_htFrameParameters.ContainsKey(st))
				_htFrameParameters.Add(st, stValue);
		}

		#endregion

		#region IAnimatedElementCreator Members

		/// <summary>
		/// Visibility and input-deactivation expressions are held by the generic animated helper.
		/// </summary>
		public string InvisibleExpression
		{
			get
			{
				return _animatedElementCreatorHelper.InvisibleExpression;
			}

			set
			{
				_animatedElementCreatorHelper.InvisibleExpression = value;
			}
		}

		public string DeactivateInputsExpression
		{
			get
			{
				return _animatedElementCreatorHelper.DeactivateInputsExpression;
			}

			set
			{
				_animatedElementCreatorHelper.DeactivateInputsExpression = value;
			}
		}

		#endregion

		#region IAnimatedTextElementCreator Members

		/// <summary>
		/// All text-related expressions are forwarded to the animated text helper, which applies
		/// them in SetVisualElementMembers.
		/// </summary>
		public string TextVariableExpression
		{
			get
			{
				return _animatedTextElementCreatorHelper.TextVariableExpression;
			}

			set
			{
				_animatedTextElementCreatorHelper.TextVariableExpression = value;
			}
		}

		public string TooltipVariableExpression
		{
			get
			{
				return _animatedTextElementCreatorHelper.TooltipVariableExpression;
			}

			set
			{
				_animatedTextElementCreatorHelper.TooltipVariableExpression = value;
			}
		}

		public string Textlist
		{
			get
			{
				return _animatedTextElementCreatorHelper.Textlist;
			}

			set
			{
				_animatedTextElementCreatorHelper.Textlist = value;
			}
		}

		public string TextIndex
		{
			get
			{
				return _animatedTextElementCreatorHelper.TextIndex;
			}

			set
			{
				_animatedTextElementCreatorHelper.TextIndex = value;
			}
		}

		public string TooltipIndex
		{
			get
			{
				return _animatedTextElementCreatorHelper.TooltipIndex;
			}

			set
			{
				_animatedTextElementCreatorHelper.TooltipIndex = value;
			}
		}

		public string FontNameExpression
		{
			get
			{
				return _animatedTextElementCreatorHelper.FontNameExpression;
			}

			set
			{
				_animatedTextElementCreatorHelper.FontNameExpression = value;
			}
		}

		public string FontHeightExpression
		{
			get
			{
				return _animatedTextElementCreatorHelper.FontHeightExpression;
			}

			set
			{
				_animatedTextElementCreatorHelper.FontHeightExpression = value;
			}
		}

		public string FontFlagsExpression
		{
			get
			{
				return _animatedTextElementCreatorHelper.FontFlagsExpression;
			}

			set
			{
				_animatedTextElementCreatorHelper.FontFlagsExpression = value;
			}
		}

		public string CharSetExpression
		{
			get
			{
				return _animatedTextElementCreatorHelper.CharSetExpression;
			}

			set
			{
				_animatedTextElementCreatorHelper.CharSetExpression = value;
			}
		}

		public string FontColorExpression
		{
			get
			{
				return _animatedTextElementCreatorHelper.FontColorExpression;
			}

			set
			{
				_animatedTextElementCreatorHelper.FontColorExpression = value;
			}
		}

		#endregion

		#region IAnimatedBorderedElementCreator Members

		/// <summary>
		/// Border animation expressions are kept in the animated bordered helper.
		/// </summary>
		public string LineWidthExpression
		{
			get
			{
				return _animatedBorderedElementCreatorHelper.LineWidthExpression;
			}

			set
			{
				_animatedBorderedElementCreatorHelper.LineWidthExpression = value;
			}
		}

		public string FrameColorExpression
		{
			get
			{
				return _animatedBorderedElementCreatorHelper.FrameColorExpression;
			}

			set
			{
				_animatedBorderedElementCreatorHelper.FrameColorExpression = value;
			}
		}

		public string FrameColorAlarmExpression
		{
			get
			{
				return _animatedBorderedElementCreatorHelper.FrameColorAlarmExpression;
			}

			set
			{
				_animatedBorderedElementCreatorHelper.FrameColorAlarmExpression = value;
			}
		}

		public string FrameAttributesExpression
		{
			get
			{
				return _animatedBorderedElementCreatorHelper.FrameAttributesExpression;
			}

			set
			{
				_animatedBorderedElementCreatorHelper.FrameAttributesExpression = value;
			}
		}

		#endregion

		#region IAnimatedColoredElementCreator Members

		/// <summary>
		/// Color animation expressions go to the animated colored helper.
		/// </summary>
		public string ToggleColorExpression
		{
			get
			{
				return _animatedColoredElementCreatorHelper.ToggleColorExpression;
			}

			set
			{
				_animatedColoredElementCreatorHelper.ToggleColorExpression = value;
			}
		}

		public string ColorExpression
		{
			get
			{
				return _animatedColoredElementCreatorHelper.ColorExpression;
			}

			set
			{
				_animatedColoredElementCreatorHelper.ColorExpression = value;
			}
		}

		public string ColorAlarmExpression
		{
			get
			{
				return _animatedColoredElementCreatorHelper.ColorAlarmExpression;
			}

			set
			{
				_animatedColoredElementCreatorHelper.ColorAlarmExpression = value;
			}
		}

		#endregion

		#region IPropertyHolder Members

		/// <summary>
		/// Returns each helper so the base class can reach the settings they hold. The list also
		/// includes the animated bordered helper.
		/// </summary>
		protected override IEnumerable<object> GetUnderlyingCreators()
		{
			return new object[] {
				_clippingElementCreatorHelper,
				_scalingElementCreatorHelper,
				_rectangularElementCreatorHelper,
				_borderedElementCreatorHelper,
				_animatedTextElementCreatorHelper,
				_animatedColoredElementCreatorHelper,
				_animatedBorderedElementCreatorHelper,
				_animatedElementCreatorHelper,
			};
		}

		#endregion
	}
}
