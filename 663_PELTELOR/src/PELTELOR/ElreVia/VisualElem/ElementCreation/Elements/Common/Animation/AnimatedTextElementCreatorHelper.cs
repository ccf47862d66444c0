/*
 * Collects animation expressions for a text element and copies them into a GenericVisualElem.
 * Three setters, for the text variable, the text list and the text index, store their string in a
 * private field. The remaining seven properties throw System.Exception on both get and set.
 * SetVisualElementMembers then writes each stored string that is not null to its own member path
 * through AbstractVisualElemCreator.SetVisualElementMember, so the setters must be called before
 * it for their values to reach the element.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation
{
	/// <summary>
	/// Helper for reusing code in the two parallel class hierarchies
	/// <see cref="AbstractVisualElemCreator"/> and <see cref="VisualElementComposite"/>.
	/// </summary>
	internal sealed class AnimatedTextElementCreatorHelper : IAnimatedTextElementCreator
	{
		#region member variables
		/// <summary>
		/// Each field stays null until its setter runs. Null means the member is left untouched in
		/// the element, while an empty string is still written.
		/// </summary>
		private string _stTextVariableExpression;
		private string _stTextList;
		private string _stTextIndex;
		#endregion

		#region setter methods to be exposed in the API

		/// <summary>
		/// Only the setter stores the value; reading it back throws, so callers must keep their own
		/// copy.
		/// </summary>
		public string TextVariableExpression
		{
			set
			{
				this._stTextVariableExpression = value;
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		public string TooltipVariableExpression
		{
			set
			{
				throw new System.Exception("Not yet implemented.");
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		public string Textlist
		{
			set
			{
				this._stTextList = value;
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		public string TextIndex
		{
			set
			{
				this._stTextIndex = value;
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		public string TooltipIndex
		{
			set
			{
				throw new System.Exception("Not yet implemented.");
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		public string FontNameExpression
		{
			set
			{
				throw new System.Exception("Not yet implemented.");
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		public string FontHeightExpression
		{
			set
			{
				throw new System.Exception("Not yet implemented.");
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		public string FontFlagsExpression
		{
			set
			{
				throw new System.Exception("Not yet implemented.");
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		public string CharSetExpression
		{
			set
			{
				throw new System.Exception("Not yet implemented.");
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		public string FontColorExpression
		{
			set
			{
				throw new System.Exception("Not yet implemented.");
			}
			get
			{
				throw new System.Exception("Not yet implemented.");
			}
		}
		#endregion

		#region setting the members in the element
		/// <summary>
		/// The members specified in this helper will be set in the visual element.
		/// </summary>
		/// <param name="genericVisualElem"> The visual element whose members will be set. </param>
		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			// The three checks are independent: with Textlist set and the other two never
			// assigned, only the text-list path is written. Assigning null after a value makes the
			// write be skipped again.
			if (this._stTextVariableExpression != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem,
					PATH_TEXT_VAR, this._stTextVariableExpression);
			}
			if (this._stTextList != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem,
					"m_pDynamicText..stTextList", this._stTextList);
			}
			if (this._stTextIndex != null)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem,
					"m_pDynamicText..stTextIndex", this._stTextIndex);
			}
		}
#endregion
		#region private constants
		/// <summary>
		/// Member path for the text variable, shared by all instances of the helper.
		/// </summary>
		private static string PATH_TEXT_VAR = "m_pTextChanges..pVarText";
#endregion
	}
}
