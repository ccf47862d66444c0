/*
 * Decides whether a type node's properties are shown by evaluating the condition strings taken
 * from its VisibleIfCondition attributes. The constructor takes one condition string,
 * AddAdditionalVisibleIfAttributes appends the numbered extra attributes, and IsVisible requires
 * every string to hold. Each string is split on the separator: the first part names the test and
 * the later parts are its arguments. Tests look up a value node by attribute, the active
 * visualization style, or application state in the project. AGGREGATE builds nested evaluators
 * that split on '|' and combines their results with OR or AND.
 */
#region using
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualStyles;
#endregion

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Helper class for evaluating a visibility condition and
	/// some other attributes regarding the visibility.
	/// </summary>
	/// <remarks>
	/// <para>A VE attribute set which is created in CAA VE provides a specific structure,
	/// a so called type node tree.
	/// A certain property node of such a structure can provide additional visibility information
	/// - for example which sub nodes of an actual node are visible or whether a complete node and
	/// all of its sub nodes are hidden.
	/// Such an information is provided by an attribute which is assigned to the property nodes of
	/// the type node tree.</para>
	/// <para>The decision, if a certain property node has to be hidden or not, is calculated by this
	/// class.</para>
	/// </remarks>
	internal sealed class VisibilityConditionEvaluator
	{				
		#region private Members
		/// <summary>
		/// This node is the one whose visibility is decided, and it is also the starting point when
		/// other nodes are searched for by attribute.
		/// </summary>
		private readonly ITypeNode _nodeToCheck;
		private readonly ITypeNodeTree _descriptionTree;
		/// <summary>
		/// Read only by the TARGETVISULIGHT extension of VALUEOFNODEWITHATTR; when it is false,
		/// that extension forces the node visible.
		/// </summary>
		private readonly bool _bTargetVisuLight;
	    /// <summary>
	    /// The project handle and owning object are used to derive the style and application for
	    /// NOTWITHSTYLE, INTEGRATEDVISU and WV.
	    /// </summary>
	    private readonly int _nProjectHandle;
	    private Guid _owningObjectGuid;
		/// <summary>
		/// Defaults to a comma; the nested evaluators built by AGGREGATE use '|' instead, so their
		/// conditions fit inside a single comma-separated part.
		/// </summary>
		private readonly char _separator = ',';
		#endregion
		#region private constant fields
		/// <summary>
		/// Also serves as the prefix of the numbered extra attributes VisibleIfCondition1,
		/// VisibleIfCondition2 and so on.
		/// </summary>
		private const string VISIBLE_IF_CONDITION = "VisibleIfCondition";
		#endregion
		#region Constructors
		/// <summary>
		/// Construct new instance of a VisibilityConditionEvaluator.
		/// </summary>
		internal VisibilityConditionEvaluator(string stAttrValue, ITypeNode nodeToCheck, ITypeNodeTree descriptionTree,
			bool bTargetVisuLight, int nProjectHandle, Guid owningObjectGuid, char separator = ',')
		{
			// The first value is kept even when it is null or empty, and EvaluateVisibleCondition
			// then reports it as not visible.
			AttributeValues = new List<string> { stAttrValue };
			_nodeToCheck = nodeToCheck;
			_descriptionTree = descriptionTree;
			_bTargetVisuLight = bTargetVisuLight;
		    _nProjectHandle = nProjectHandle;
		    _owningObjectGuid = owningObjectGuid;
			_separator = separator;
		}
		#endregion
		#region Non public methods

		public List<string> AttributeValues { get; set; }
		internal void AddAdditionalVisibleIfAttributes()
		{
			// The scan stops at the first missing number, so if VisibleIfCondition2 is absent,
			// VisibleIfCondition3 is never read; whitespace-only values are skipped without ending
			// the scan.
			for(int nAttIndex = 1;; nAttIndex++)
			{
				if (!_nodeToCheck.Attributes.HasAttribute(VISIBLE_IF_CONDITION + nAttIndex))
				{
					break;
				}
				string stAttrValue = _nodeToCheck.Attributes.GetAttributeValue(VISIBLE_IF_CONDITION + nAttIndex);
				if (!String.IsNullOrWhiteSpace(stAttrValue))
				{
					AttributeValues.Add(stAttrValue);
				}
			}
		}

		/// <summary>
		/// Evaluates attribute VisibleIfCondition identified.
		/// </summary>
		/// <param name="bHideCompleteSubTree"> hide complete sub property tree </param>
		/// <returns> false, if that node shall be skipped, true otherwise.
		/// Note: additional output parameter bHideCompleteSubTree</returns>
		internal bool IsVisible(out bool bHideCompleteSubTree)
		{
			// Conditions are AND-ed in list order and the first false one ends the loop. The
			// subtree flag then holds that condition's value or, if all conditions pass, the last
			// condition's value.
			bHideCompleteSubTree = false;
			foreach (string attributeValue in AttributeValues)
			{
				if (!EvaluateVisibleCondition(attributeValue, out bHideCompleteSubTree))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Evaluates the defined visibility condition for a given node.
		/// </summary>
		/// <param name="stAttributeValue"> visibility condition att value
		/// </param>
		/// <param name="bHideCompleteSubTree"> true means: hide all children of ITypeNode tileToCheck
		/// false means: do NOT hide
		/// </param>
		/// <returns>true, if that properties are visible, false otherwise.</returns>
		private bool EvaluateVisibleCondition(string stAttributeValue, out bool bHideCompleteSubTree)
		{
			bHideCompleteSubTree = false;
			bool bResult = true;
			if (String.IsNullOrEmpty(stAttributeValue))
			{
				return false;
			}
			string[] stsCondition = stAttributeValue.Split(_separator);
			if (stsCondition.Length < 1)
			{
				return false;
			}
			// The keyword is matched after trimming and upper-casing; an unknown keyword leaves
			// bResult true, so the node stays visible.
			string stCondition = stsCondition[0].Trim().ToUpperInvariant();

			switch (stCondition)
			{
				case "VALUEOFNODEWITHATTR":
					EvaluateValueOfNodeWithAttr(ref bHideCompleteSubTree, ref bResult, stsCondition);
					break;
				case "ATTACHEDELEMENTINSTANCENOTSET":
					// The node is visible only when the attached-instance value is null or has
					// empty text; if no such node is found, the result stays true.
					ITypeNode attachedInstanceNode = (FindNodeFromRootWithAttribute("AttachedInstanceVariable")) as IBasicTypeNode;
					if (attachedInstanceNode is IBasicTypeNode)
					{
						bResult = ((attachedInstanceNode as IBasicTypeNode).Value == null ||
						           string.IsNullOrEmpty((attachedInstanceNode as IBasicTypeNode).Value.ToString()));
					}
					break;
				case "NOTWITHSTYLE":
					bResult = EvaluateNotWithStyle(stsCondition);
					break;

				case "VALUEOFNODEWITHATTREXISTS":
					// This test expects at least three parts, e.g.
					// "ValueOfNodeWithAttrExists,Attr,String". A missing node or null value hides
					// the node and its whole subtree. For type String an empty string also hides
					// it; any other type passes on any non-null value.
					string stAttributeName = stsCondition[1];
					string stPropType = stsCondition[2];

					IBasicTypeNode node = FindNodeFromRootWithAttribute(stAttributeName) as IBasicTypeNode;
					if (node == null || node.Value == null)
					{
						bResult = false;
						bHideCompleteSubTree = true;
					}
					else
					{
						if (stPropType.Equals("String", StringComparison.InvariantCultureIgnoreCase))
							bResult = !string.IsNullOrEmpty(node.Value as string);
					}
					break;
				case "OVERLAY":
					// "Overlay,True" is visible only while the overlay visu is active, and
					// "Overlay,False" only while it is not; the subtree flag is set in both cases.
					bResult = ((stsCondition[1].ToUpperInvariant()) == "TRUE") == Utilities.IsOverlayVisuActive;
					bHideCompleteSubTree = true;
					break;
				case "INTEGRATEDVISU":
					bool bIntegratedVisu = Utilities.IsIntegratedVisuActive(_nProjectHandle, Utilities.GetApplicationGuid(_nProjectHandle, _owningObjectGuid));
					bResult = ((stsCondition[1].ToUpperInvariant()) == "TRUE") == bIntegratedVisu;
					break;
				case "WV":
					// If the owning object does not exist or has no application, the result stays
					// true with no subtree hiding; otherwise the node is visible only if the
					// TRUE/FALSE argument matches whether a WV client exists.
					Guid guidAppl = Guid.Empty;
					if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _owningObjectGuid))
						guidAppl = Utilities.GetApplicationGuid(_nProjectHandle, _owningObjectGuid);

					if (guidAppl != Guid.Empty)
					{
						bool bWVClientExists = Utilities.WVClientExists(_nProjectHandle, guidAppl);
						bResult = ((stsCondition[1].ToUpperInvariant()) == "TRUE") == bWVClientExists;
						bHideCompleteSubTree = true;
					}

					break;
				case "AGGREGATE":
					EvaluateAggregate(ref bHideCompleteSubTree, ref bResult, stsCondition);
					break;
			}

			return bResult;
		}
		/// <summary>
		/// For "Aggregate,OR,Overlay|True,WV|False", bResult starts false for OR and true for AND,
		/// and each remaining part goes to a nested '|'-separated evaluator. The loop stops once OR
		/// reaches true or AND reaches false. With any other operator, bResult is left unchanged.
		/// The subtree flag comes from the last nested evaluation.
		/// </summary>
		private void EvaluateAggregate(ref bool bHideCompleteSubTree, ref bool bResult, string[] stsCondition)
		{
			string strOperator = stsCondition[1].Trim().ToUpperInvariant();
			if (strOperator == "OR")
			{
				bResult = false;
			}
			else if (strOperator == "AND")
			{
				bResult = true;
			}
			for (int i = 2; i < stsCondition.Length; i++)
			{
				VisibilityConditionEvaluator vce = new VisibilityConditionEvaluator(stsCondition[i],
					_nodeToCheck, _descriptionTree, _bTargetVisuLight, _nProjectHandle, _owningObjectGuid, '|');
				if (strOperator == "OR")
				{
					if (bResult)
					{
						break;
					}
					else
					{
						bResult |= vce.IsVisible(out bHideCompleteSubTree);
					}
				}
				else if (strOperator == "AND")
				{
					if (!bResult)
					{
						break; // No need to check the next Condition if False
					}
					else
					{
						bResult &= vce.IsVisible(out bHideCompleteSubTree);
					}
				}
			}
		}

		private bool EvaluateNotWithStyle(string[] stsCondition)
		{
			// check if PrivateVisibilityByStyle is set to a specific value --> hide
			bool bResult = true;
			int nConditionsCount = stsCondition.Length;
			if (nConditionsCount < 2)
				return bResult;
			Version currentStyleVersion;
			string stActiveStyle;
			GetCurrentStyle(out currentStyleVersion, out stActiveStyle);
			for (int i = 1; i < nConditionsCount; i++)
			{
				int iPosOperator, iLengthOperator;
				GetLengthOperator(stsCondition, i, out iPosOperator, out iLengthOperator);
				string stStyleId = stsCondition[i];
				Version StyleVersionComparator = new Version(0,0,0,0);
				Core.LanguageModel.Operator op = Core.LanguageModel.Operator.Achor_LargerOrEqual;
				if (0 <= iPosOperator)
				{
					stStyleId = stsCondition[i].Substring(0, iPosOperator);
					string stOperator = stsCondition[i].Substring(iPosOperator, iLengthOperator);
					string stVersionNumber = stsCondition[i].Substring(iPosOperator + iLengthOperator);
					switch (stOperator)
					{
						case ">=":
							op = Operator.Achor_LargerOrEqual;
							break;
						case ">":
							op = Operator.Achor_Larger;
							break;
						case "<=":
							op = Operator.Achor_SmallerOrEqual;
							break;
						case "<":
							op = Operator.Achor_Smaller;
							break;
					}
					if (!Version.TryParse(stVersionNumber, out StyleVersionComparator))
					{
						APEnvironment.MessageService.Error(string.Format(Strings.VisisbleIfInvalidVersionConstraint_Error,
							stVersionNumber), "VisisbleIfInvalidVersionConstraint_Error");
						StyleVersionComparator = new Version(0, 0, 0, 0);
						op = Core.LanguageModel.Operator.Achor_LargerOrEqual;
					}
				}

				// The comparison is ordinal and case-sensitive with no trimming, so a space before
				// the operator becomes part of the style id.
				if (stStyleId.Equals(stActiveStyle))
				{
					bool bStyleMatch = false;
					switch (op)
					{
						case Core.LanguageModel.Operator.Achor_LargerOrEqual:
							bStyleMatch = currentStyleVersion >= StyleVersionComparator;
							break;
						case Core.LanguageModel.Operator.Achor_Larger:
							bStyleMatch = currentStyleVersion > StyleVersionComparator;
							break;
						case Core.LanguageModel.Operator.Achor_SmallerOrEqual:
							bStyleMatch = currentStyleVersion <= StyleVersionComparator;
							break;
						case Core.LanguageModel.Operator.Achor_Smaller:
							bStyleMatch = currentStyleVersion < StyleVersionComparator;
							break;
					}
					bResult = !bStyleMatch;
					break;
				}
			}
			return bResult;
		}

		/// <summary>
		/// Two-character operators are searched before one-character ones, so "A&gt;=1.0" gives
		/// position 1 and length 2 rather than a match on "&gt;". If no operator is found, the
		/// position is -1 and the length is 0.
		/// </summary>
		private void GetLengthOperator(string[] stsCondition, int i, out int iPosOperator, out int iLengthOperator)
		{
			iPosOperator = stsCondition[i].IndexOf(">=");
			iLengthOperator = 0;
			if (0 <= iPosOperator)
				iLengthOperator = 2;
			else
			{
				iPosOperator = stsCondition[i].IndexOf("<=");
				if (0 <= iPosOperator)
					iLengthOperator = 2;
				else
				{
					iPosOperator = stsCondition[i].IndexOf(">");
					if (0 <= iPosOperator)
					{
						iLengthOperator = 1;
					}
					else
					{
						iPosOperator = stsCondition[i].IndexOf("<");
						if (0 <= iPosOperator)
							iLengthOperator = 1;
					}
				}
			}
		}

		/// <summary>
		/// The format is
		/// "ValueOfNodeWithAttr,Attr,Type,Value[,Special[,HideAggregates[,TargetFlag]]]", and fewer
		/// than four parts leaves the result true. A Value of '' stands for the empty string. If no
		/// node carries the attribute, the result is unchanged.
		/// </summary>
		private void EvaluateValueOfNodeWithAttr(ref bool bHideCompleteSubTree, ref bool bResult, string[] stsCondition)
		{
			if (stsCondition.Length < 4)
			{
				return;
			}
			string stAttributeName = stsCondition[1];
			string stPropType = stsCondition[2];
			string stValue = stsCondition[3];
			string stSpecial = string.Empty;
			if (stsCondition.Length >= 5)
				stSpecial = stsCondition[4];
			if (stValue.Equals(@"''"))
				stValue = string.Empty;

			// extension for kommunikationsbaustein
			string stHideAggregates = string.Empty;
			string stHideAggregates1 = string.Empty;
			if (stsCondition.Length >= 6)
			{
				stHideAggregates = stsCondition[5].ToUpper();
			}

			// extension for AP_PLAYER
			if (stsCondition.Length >= 7)
			{
				stHideAggregates1 = stsCondition[6];
			}

			IBasicTypeNode node = FindNodeFromRootWithAttribute(stAttributeName) as IBasicTypeNode;

			if (node != null)
			{
				bResult = EvaluateValueOfNode(bResult, stPropType, stValue, stSpecial, node);

				// extension for AP_PLAYER
				// Do not hide for targetvisulight
				if (stHideAggregates1 != String.Empty)
				{
					if (stHideAggregates1.Equals("TARGETVISULIGHT"))
					{
						// When the seventh part is exactly TARGETVISULIGHT and the target is not
						// visu light, the node is forced visible regardless of the value check.
						if (!_bTargetVisuLight)
							bResult = true;
					}
				}
			}

			// extension for kommunikationsbaustein - don't display aggregates of sub element if attribute is set
			if (stHideAggregates.Equals("TRUE"))
			{
				// This also applies when the node was not found; in that case the result is true,
				// so the flag is false.
				bHideCompleteSubTree = !bResult;
			}
		}

		/// <summary>
		/// For type Bool, both sides go through Convert.ToBoolean, which throws on text other than
		/// true or false; an unset value keeps the incoming result.
		/// </summary>
		private bool EvaluateValueOfNode(bool bResult, string stValueType, string stValue, string stSpecial,
			IBasicTypeNode valueNode)
		{

			bool bValueNodeIsSet = (valueNode.Value != null);

			if (stValueType.Equals("Bool", StringComparison.InvariantCultureIgnoreCase))
			{
				if (bValueNodeIsSet)
				{
					bool bValueToCompare = Convert.ToBoolean(stValue);
					bool bActualValue = Convert.ToBoolean(valueNode.Value);
					bResult = (bValueToCompare == bActualValue) ? true : false;
				}
				return bResult;
			}

			// With NOT, the node is hidden when the value's text equals stValue, or when the value
			// is unset and stValue is empty. Otherwise, a set value must match exactly: value 3
			// against "2" hides the node.
			if (stSpecial.Equals("NOT"))
			{
				if (bValueNodeIsSet)
				{
					if (valueNode.Value.ToString() == stValue)
					{
						bResult = false;
					}
				}
				if (!bValueNodeIsSet)
				{
					if (stValue == string.Empty)
					{
						return false;
					}
				}
			}
			else
			{
				if (bValueNodeIsSet)
				{
					if (valueNode.Value.ToString() != stValue)
					{
						return false;
					}
				}
			}

			return bResult;
		}

		/// <summary>
		/// Without a project style, the version becomes Int32.MaxValue.0.0.0, so "&gt;="
		/// constraints match and "&lt;" constraints fail; the active style stays empty.
		/// </summary>
		private IVisualizationStyle GetCurrentStyle(out Version currentStyleVersion, out String stActiveStyle)
		{
			// get active style for current project
			stActiveStyle = string.Empty;
			IVisualizationStyle currentStyle = null;
			if (APEnvironment.Engine.Projects.GetProjectByHandle(_nProjectHandle) != null)
			{
				string stDerivedStyle;
				currentStyle = APEnvironment.StyleUtilities.DeriveStyle(_nProjectHandle, _owningObjectGuid, out stDerivedStyle);
			}

			if (currentStyle == null)
				currentStyleVersion = new Version(Int32.MaxValue, 0, 0, 0);
			else
			{
				IVisualizationStyleEntry entryStyle;
				// If the style has no "Style" entry, the active style stays empty while the
				// version still comes from the style identification.
				currentStyle.TryGetEntry("Style", out entryStyle);
				currentStyleVersion = currentStyle.Identification.Version;
				if (entryStyle != null)
					stActiveStyle = (string)entryStyle.Value;
			}

			return currentStyle;
		}

		/// <summary>
		/// When the checked node has no parent, only the description tree is searched. Otherwise
		/// the search climbs to the root of the node's own tree, searches there first and falls
		/// back to the description tree. The first match is returned, or null if there is none.
		/// </summary>
		private ITypeNode FindNodeFromRootWithAttribute(string stAttr)
		{
			ITypeNode tnResult = null;

			ITypeNode tnWork = _nodeToCheck;

			// searching also in sub-aggregates
			if ((tnWork != null && tnWork.Parent == null) && _descriptionTree != null)
			{
				ITypeNode[] tnAttrResult = Utilities.FindTypeNodesByAttribute(_descriptionTree, stAttr);
				if ((tnAttrResult != null) && (tnAttrResult.Length > 0))
				{
					tnResult = tnAttrResult[0];
				}
				return tnResult;
			}
			while ((tnWork != null) && (tnWork.Parent != null))
			{
				tnWork = tnWork.Parent;
			}
			ITypeNode[] tnRootResult = Utilities.FindTypeNodesByAttribute(tnWork, stAttr);
			if ((tnRootResult != null) && (tnRootResult.Length > 0))
			{
				tnResult = tnRootResult[0];
			}
			else
			{
				tnRootResult = Utilities.FindTypeNodesByAttribute(_descriptionTree, stAttr);
				if ((tnRootResult != null) && (tnRootResult.Length > 0))
				{
					tnResult = tnRootResult[0];
				}
			}
			return tnResult;
		}
		#endregion
	}
}
