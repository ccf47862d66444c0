/*
 * Builds a comparison tree of trace variable settings for a diff viewer, records the differences
 * the user accepts, and writes them back to the object. GetTree creates one root node, then one
 * node per variable, with a titled child for each setting. Optional settings appear only when the
 * variable also implements the matching richer interface. The accept methods send each selection
 * to a modifications table that is kept across calls, and Finish applies that table only when
 * committing and something was accepted. Line type and point type are both built from GraphType
 * and carry the graph-type attribute, so single accept refuses them and block accept takes every
 * such node of one variable together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.ContentProvider
{
	using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;
	[TypeGuid("{6460ACC1-7A18-43FB-A5EC-F6444B61C664}")]
	internal sealed class TraceMgrVariableDiffContentProvider : IDiffGenericSnippetProvider, IDiffGenericContentProviderBase, IDiffGenericContentProviderBlockAccept
	{
		#region private
		/// <summary>
		/// Set from outside through Parent. The accept methods cast it to
		/// IDiffGenericContentProvider to reach the viewer; if it is null or another type,
		/// insertions, deletions and block accepts do nothing.
		/// </summary>
		private IDiffGenericContentProviderBase _parent; 
		/// <summary>
		/// Gathers every accepted change from AcceptSingle and AcceptBlock until Finish; IsDirty
		/// reads its state and Finish applies it to the object.
		/// </summary>
		private readonly IDiffGenericModificationsTable _modifications;
		#endregion
		
		public TraceMgrVariableDiffContentProvider()
		{
			_modifications = APEnvironment.CreateDiffModificationsTable();
		}

		public IDiffGenericContentProviderBase Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}

		#region Node creation
		/// <summary>
		/// The first context cast is a hard cast and throws for any other context type. The second
		/// is optional: without it elemID stays 0, and every node built below gets that id.
		/// </summary>
		public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
		{
			ITraceMgrVariableDiffGenericSnippetContext context = (ITraceMgrVariableDiffGenericSnippetContext)ctx;
			ITraceMgrVariableDiffGenericSnippetContext2 context2 = ctx as ITraceMgrVariableDiffGenericSnippetContext2;
			int elemID = 0;
			if (context2 != null)
				elemID = context2.ElemID;

			ITraceMgrVariable[] variables = context.GetVariables();
			// Root of the returned tree; with a null or empty variable array it is returned with
			// no children.
			TitledDiffNode pTraceMgrVariable = new TraceMgrVariablesDiffNode(elemID, this);
			if (variables != null && variables.Length > 0)
			{
				for (int i = 0; i < variables.Length; i++)
				{
					// Each cast yields null when the variable lacks that interface, and the
					// settings that come only from it are then left out of this variable's
					// subtree.
					ITraceMgrVariable2 var2 = variables[i] as ITraceMgrVariable2;
					ITraceMgrVariable3 var3 = variables[i] as ITraceMgrVariable3;
					ITraceMgrVariable5 var5 = variables[i] as ITraceMgrVariable5;
					ITraceMgrVariable7 var7 = variables[i] as ITraceMgrVariable7;
					ITraceMgrVariable8 var8 = variables[i] as ITraceMgrVariable8;
					// One assignment description per variable, keyed by its index, is shared by
					// every editable node of that variable.
					ITraceMgrVariableAssignmentDescription assignment = AssignmentDescriptionFactory.Instance.CreateTraceMgrVariableAssignmentDescription(i);
					TraceMgrVariableDiffNode pVarName = new TraceMgrVariableDiffNode(elemID, this, variables[i],assignment, i);
					pTraceMgrVariable.AddChild(pVarName);
					TitledDiffNode pTitle;
					// Record condition comes first, so its row sits above all others when present.
					if (var8 != null)
					{
						pTitle = new TitledDiffNode(this, Strings.CompareTraceRecordCondition_Text);
						pVarName.AddChild(pTitle);
						pTitle.AddChild(new EditableDiffNode(elemID, this, var8.RecordCondition, ConfigurationEntry.RecordCondition,assignment));
					}
					if (var7 != null)
					{
						pTitle = new TitledDiffNode(this, Strings.CompareTraceCurveType_Text);
						pVarName.AddChild(pTitle);
						pTitle.AddChild(new EditableDiffNode(elemID, this, var7.CurveType, ConfigurationEntry.CurveType, assignment));
					}
					pTitle = new TitledDiffNode(this, Strings.CompareColor_Text);
					pVarName.AddChild(pTitle);
					// GraphColor is read as a packed ARGB integer.
					Color c = Color.FromArgb(variables[i].GraphColor);
					// The named style color starts null and is replaced only when var2 is
					// available; the color node receives both the plain color and this value with
					// their two configuration entries.
					INamedStyleColor namedcolor = null;
					if (var2 != null)
					{
						namedcolor = var2.GraphStyleColor;
					}
					pTitle.AddChild(new ColorEditableDiffNode(elemID, this, c, ConfigurationEntry.GraphColor, namedcolor, ConfigurationEntry.GraphStyleColor, assignment));
					pTitle = new TitledDiffNode(this, Strings.CompareTraceLineType_Text);
					pVarName.AddChild(pTitle);
					// Line type and point type both read GraphType. The graph-type attribute lets
					// CanAcceptSingle refuse them and CanAcceptBlock collect them as one unit.
					LineTypeEditableDiffNode pLineType = new LineTypeEditableDiffNode(elemID, this, variables[i].GraphType, assignment);
					pLineType.AddAttribute(EditableDiffNode.ATTRIBUTE_GRAPH_TYPE);
					pTitle.AddChild(pLineType);
					if (var5 != null)
					{
						pTitle = new TitledDiffNode(this, Strings.CompareTraceLineStyle_Text);
						pVarName.AddChild(pTitle);
						pTitle.AddChild(new EditableDiffNode(elemID, this, var5.LineStyle, ConfigurationEntry.LineStyle,assignment, Utils.GetIcon(var5.LineStyle)));
						pTitle = new TitledDiffNode(this, Strings.CompareTraceLineWidth_Text);
						pVarName.AddChild(pTitle);
						pTitle.AddChild(new EditableDiffNode(elemID, this, var5.LineWidth, ConfigurationEntry.LineWidth,assignment, Utils.GetIcon(var5.LineWidth)));
					}
					pTitle = new TitledDiffNode(this, Strings.CompareTracePointType_Text);
					pVarName.AddChild(pTitle);
					PointTypeEditableDiffNode pPointType = new PointTypeEditableDiffNode(elemID, this, variables[i].GraphType, assignment);
					pPointType.AddAttribute(EditableDiffNode.ATTRIBUTE_GRAPH_TYPE);
					pTitle.AddChild(pPointType);
					// The filling group is built only for variables that also offer curve area
					// settings.
					if (var7!=null)
					{
						pTitle = new TitledDiffNode(this, Strings.CompareTraceFillingType_Text);
						pVarName.AddChild(pTitle);
						pTitle.AddChild(new EditableDiffNode(elemID, this, var7.CurveAreaFillingType, ConfigurationEntry.FillingType,assignment));
						// The plain filling subtree holds the use-fill-color flag, the fill color
						// and its alpha, grouped under one title.
						TitledDiffNode pFillingTypePlain = new TitledDiffNode(this, Strings.CompareTraceFillingTypePlain_Text);
						TitledDiffNode pFillingTypePlainColor = new TitledDiffNode(this, Strings.CompareTraceUseFillingColor_Text);
						pFillingTypePlainColor.AddChild(new BoolEditableDiffNode(elemID, this, var7.CurveAreaUseFillColor, ConfigurationEntry.UseFillColor,assignment));
						pFillingTypePlain.AddChild(pFillingTypePlainColor);
						// With no fill style color set, the default fill color stands in, so the
						// color node always has a named color to show.
						if (var7.CurveAreaFillStyleColor == null)
						{
							namedcolor = TraceDefaultValues.FillColor;
						}
						else
						{
							namedcolor = var7.CurveAreaFillStyleColor;
						}
						TitledDiffNode pFillingColor = new TitledDiffNode(this, Strings.CompareTraceFillingColor_Text);
						pFillingColor.AddChild(new ColorEditableDiffNode(elemID, this, namedcolor.OriginalColor, ConfigurationEntry.FillingColor, namedcolor, ConfigurationEntry.FillingStyleColor,assignment));
						pFillingTypePlain.AddChild(pFillingColor);
						TitledDiffNode pFillingAlphaColor = new TitledDiffNode(this, Strings.CompareTraceAlphaFillingColor_Text);
						pFillingAlphaColor.AddChild(new EditableDiffNode(elemID, this, var7.CurveAreaFillAlphaColor, ConfigurationEntry.FillingAlphaColor,assignment));
						pFillingTypePlain.AddChild(pFillingAlphaColor);
						pVarName.AddChild(pFillingTypePlain);
						IXYGradientViewEx gradient = var7.CurveAreaFillGradient;
						// The gradient subtree is added only when the variable has a gradient
						// object; otherwise no gradient rows appear.
						if (gradient != null)
						{
							TitledDiffNode pFillingTypeGradient = new TitledDiffNode(this, Strings.CompareTraceFillingTypeGradient_Text);
							TitledDiffNode pFillingTypeGradientColor1 = new TitledDiffNode(this, Strings.CompareTraceGradientType_Text);
							pFillingTypeGradientColor1.AddChild(new EditableDiffNode(elemID, this, gradient.GradientType, ConfigurationEntry.GradientType,assignment));
							pFillingTypeGradient.AddChild(pFillingTypeGradientColor1);
							TitledDiffNode pFillingTypeGradientColor2 = new TitledDiffNode(this, Strings.CompareTraceGradientColor1_Text);
							// The label is element 1 of the named color when one is set, otherwise
							// the text form of the ARGB color; both the color and the label feed a
							// new NamedStyleColor.
							String stColor1 = gradient.NamedColor1 != null ? gradient.NamedColor1[1].ToString() : Color.FromArgb(gradient.Color1).ToString();
							INamedStyleColor color = new NamedStyleColor(Color.FromArgb(gradient.Color1), stColor1);
							pFillingTypeGradientColor2.AddChild(new ColorEditableDiffNode(elemID, this, color.OriginalColor, ConfigurationEntry.GradientColor1,color,ConfigurationEntry.GradientStyleColor1,assignment));
							pFillingTypeGradient.AddChild(pFillingTypeGradientColor2);
							TitledDiffNode pFillingTypeGradientColor3 = new TitledDiffNode(this, Strings.CompareTraceGradientColor2_Text1);
							String stColor2 = gradient.NamedColor2 != null ? gradient.NamedColor2[1].ToString() : Color.FromArgb(gradient.Color2).ToString();
							color = new NamedStyleColor(Color.FromArgb(gradient.Color2), stColor2);
							pFillingTypeGradientColor3.AddChild(new ColorEditableDiffNode(elemID, this, color.OriginalColor, ConfigurationEntry.GradientColor2,color,ConfigurationEntry.GradientStyleColor2,assignment));
							pFillingTypeGradient.AddChild(pFillingTypeGradientColor3);
							TitledDiffNode pFillingTypeGradientAngle = new TitledDiffNode(this, Strings.CompareTraceGradientAngle_Text1);
							pFillingTypeGradientAngle.AddChild(new EditableDiffNode(elemID, this, gradient.Angle, ConfigurationEntry.GradientAngle,assignment));
							pFillingTypeGradient.AddChild(pFillingTypeGradientAngle);
							TitledDiffNode pFillingTypeGradientCenterX = new TitledDiffNode(this, Strings.CompareTraceGradientCenterX_Text);
							pFillingTypeGradientCenterX.AddChild(new EditableDiffNode(elemID, this, gradient.CenterX, ConfigurationEntry.GradientCenterX,assignment));
							pFillingTypeGradient.AddChild(pFillingTypeGradientCenterX);
							TitledDiffNode pFillingTypeGradientCenterY = new TitledDiffNode(this, Strings.CompareTraceGradientCenterY_Text);
							pFillingTypeGradientCenterY.AddChild(new EditableDiffNode(elemID, this, gradient.CenterY , ConfigurationEntry.GradientCenterY,assignment));
							pFillingTypeGradient.AddChild(pFillingTypeGradientCenterY);
							bool uselection2 = (gradient.UseTwoColors != 0) ? false : true; //usetwocolors==0 is same as engineering, so (usetwocolors==0)==true -> use2colors==false
							TitledDiffNode pFillingTypeGradientUse2Col = new TitledDiffNode(this, Strings.CompareTraceGradientUse2Col_Text);
							pFillingTypeGradientUse2Col.AddChild(new EditableDiffNode(elemID, this, uselection2, ConfigurationEntry.GradientUseTwoColors,assignment));
							pFillingTypeGradient.AddChild(pFillingTypeGradientUse2Col);
							TitledDiffNode pFillingTypeGradientBrig = new TitledDiffNode(this, Strings.CompareTraceGradientBrig_Text);
							pFillingTypeGradientBrig.AddChild(new EditableDiffNode(elemID, this, gradient.Brightness, ConfigurationEntry.GradientBrightness,assignment));
							pFillingTypeGradient.AddChild(pFillingTypeGradientBrig);
							TitledDiffNode pFillingTypeGradientBrigColor = new TitledDiffNode(this, Strings.CompareTraceGradientBrigColor_Text);
							// The brightness color follows the same rule as the two gradient
							// colors.
							String stColor3 = gradient.NamedColorBrightness != null ? gradient.NamedColorBrightness[1].ToString() : Color.FromArgb(gradient.ColorBrightness).ToString();
							color = new NamedStyleColor(Color.FromArgb(gradient.ColorBrightness),stColor3);
							pFillingTypeGradientBrigColor.AddChild(new ColorEditableDiffNode(elemID, this, color.OriginalColor, ConfigurationEntry.GradientColorBrightness, color, ConfigurationEntry.GradientStyleColorBrightness, assignment));
							pFillingTypeGradient.AddChild(pFillingTypeGradientBrigColor);
							pVarName.AddChild(pFillingTypeGradient);
						}
					}
					// Warning rows for minimum and maximum are always added, each with activation
					// flag, threshold and color.
					pTitle = new TitledDiffNode(this, Strings.CompareTraceActivateMinimumWarning_Text);
					pVarName.AddChild(pTitle);
					pTitle.AddChild(new BoolEditableDiffNode(elemID, this, variables[i].ActivateMinWarning, ConfigurationEntry.ActivateMinWarning,assignment));
					pTitle = new TitledDiffNode(this,Strings.CompareTraceMinimumWarningThreshold_Text);
					pVarName.AddChild(pTitle);
					pTitle.AddChild(new EditableDiffNode(elemID, this, variables[i].MinWarningArea, ConfigurationEntry.MinWarningArea,assignment));
					pTitle = new TitledDiffNode(this, Strings.CompareTraceMinColor_Text);
					pVarName.AddChild(pTitle);
					c = Color.FromArgb(variables[i].MinColor);
					if (var2 != null)
					{
						namedcolor = var2.MinStyleColor;
					}
					pTitle.AddChild(new ColorEditableDiffNode(elemID, this, c, ConfigurationEntry.MinColor, namedcolor, ConfigurationEntry.MinStyleColor, assignment));
					pTitle = new TitledDiffNode(this, Strings.CompareTraceActivateMaximumWarning_Text);
					pVarName.AddChild(pTitle);
					pTitle.AddChild(new BoolEditableDiffNode(elemID, this, variables[i].ActivateMaxWarning, ConfigurationEntry.ActivateMaxWarning,assignment));
					pTitle = new TitledDiffNode(this, Strings.CompareTraceMaximumWarningThreshold_Text);
					pVarName.AddChild(pTitle);
					pTitle.AddChild(new EditableDiffNode(elemID, this, variables[i].MaxWarningArea, ConfigurationEntry.MaxWarningArea,assignment));
					pTitle = new TitledDiffNode(this, Strings.CompareTraceMaxColor_Text);
					pVarName.AddChild(pTitle);
					c = Color.FromArgb(variables[i].MaxColor);
					if (var2 != null)
					{
						namedcolor = var2.MaxStyleColor;
					}
					pTitle.AddChild(new ColorEditableDiffNode(elemID, this, c, ConfigurationEntry.MaxColor, namedcolor, ConfigurationEntry.MaxStyleColor,assignment));

					// The visibility variable row is added only when the variable also implements
					// ITraceMgrVariable3.
					if (var3 != null)
					{
						pTitle = new TitledDiffNode(this, Strings.CompareTraceVisibilityVariable_Text);
						pVarName.AddChild(pTitle);
						pTitle.AddChild(new EditableDiffNode(elemID, this, var3.VisibilityVariableName, ConfigurationEntry.VisibilityVariableName,assignment));
					}
				}
			}
			return pTraceMgrVariable;
		}
		/// <summary>
		/// Without commit, or with nothing accepted, the object is left untouched.
		/// </summary>
		public void Finish(IObject obj, bool commit)
		{
			if (!commit || !IsDirty())
				return;
			_modifications.AssignModifications(obj);
		}

		#region IDiffGenericSnippetProvider Members
		/// <summary>
		/// With nothing on either side nothing can be accepted. With only one side present, only a
		/// whole-variable root node can be accepted, meaning an insertion or deletion. With both
		/// sides present, every node except graph-type ones can be accepted alone.
		/// </summary>
		public bool CanAcceptSingle(IDiffGenericNodePair selection)
		{
            // Both sides missing: nothing to accept.
            if (selection.Left == null && selection.Right == null)
            {
				 return false;
            }
			else if (selection.Left == null && selection.Right != null)
			{
				IDiffGenericNodeWithAttribute attrib = selection.Right as IDiffGenericNodeWithAttribute;
				if (attrib != null && attrib.HasAttribute(EditableDiffNode.ATTRIBUTE_VARIABLE_ROOT_NODE))
				{
					return true;
				}
				return false;
			}
			else if (selection.Left != null && selection.Right == null)
			{
				IDiffGenericNodeWithAttribute attrib = selection.Left as IDiffGenericNodeWithAttribute;
				if (attrib != null && attrib.HasAttribute(EditableDiffNode.ATTRIBUTE_VARIABLE_ROOT_NODE))
				{
					return true;
				}
				return false;
			}
			else
			{
				// A node that does not carry attributes counts as acceptable, because the check
				// below only applies to nodes that have them.
				IDiffGenericNodeWithAttribute attrib = selection.Left as IDiffGenericNodeWithAttribute;
	         if (attrib != null && attrib.HasAttribute(EditableDiffNode.ATTRIBUTE_GRAPH_TYPE))
		     {
			     return false;
                 }
			}
		    return true;
		}
		/// <summary>
		/// Returns true only when an insertion or deletion was recorded. A value change on a
		/// two-sided pair is recorded too, but the method still returns false.
		/// </summary>
		public bool AcceptSingle(IDiffGenericNodePair selection)
		{
			if (selection.Left == null && selection.Right == null)
			{
				return false;
			}
			else if (selection.Left == null && selection.Right != null)
			{
				IDiffGenericContentProvider provider = _parent as IDiffGenericContentProvider;
				if (provider != null)
				{
					// The new member's list is found through its parent in the viewer, on the
					// right side. Both the list and the member must have the list interfaces, or
					// nothing is recorded.
					IDiffGenericListNode listNode = provider.ParentViewer.GetParentNode(selection.Right).Right as IDiffGenericListNode;
					IDiffGenericListMemberNode memberNode = selection.Right as IDiffGenericListMemberNode;
					if (listNode != null && memberNode != null)
					{
						this._modifications.AcceptInsertionToList(listNode, memberNode);
						return true;
					}
				}
			}
			//delete
			else if (selection.Left != null && selection.Right == null)
			{
				IDiffGenericContentProvider provider = _parent as IDiffGenericContentProvider;
				if (provider != null)
				{
					// For a deletion the list is taken from the left side of the parent pair.
					IDiffGenericListNode listNode = provider.ParentViewer.GetParentNode(selection.Left).Left as IDiffGenericListNode;
					IDiffGenericListMemberNode memberNode = selection.Left as IDiffGenericListMemberNode;
					if (listNode != null && memberNode != null)
					{
						this._modifications.AcceptDeletionFromList(listNode, memberNode);
						return true;
					}
				}
			}
			else
			{
				// Both sides present: the pair is recorded as a value change.
				_modifications.AcceptValueModification(selection);
			}
			return false;
		}

		public bool IsDirty()
		{
			return _modifications.IsDirty();
		}
		#endregion

		#region IDiffGenericBlockAcceptContentProvider Member
		/// <summary>
		/// Only two-sided pairs whose left node carries the graph-type attribute qualify, which is
		/// exactly what CanAcceptSingle refuses.
		/// </summary>
		public bool CanAcceptBlock(IDiffGenericNodePair selection)
		{
			if ((selection.Left == null) || (selection.Right == null))
				return false;
			IDiffGenericNodeWithAttribute attrib = selection.Left as IDiffGenericNodeWithAttribute;
			if (attrib != null && attrib.HasAttribute(EditableDiffNode.ATTRIBUTE_GRAPH_TYPE))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Every entry in the result maps a pair to false. Nothing is collected when the parent is
		/// not a content provider or the left node lacks the graph-type attribute.
		/// </summary>
		public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
		{
			Dictionary<IDiffGenericNodePair, bool> htResultNodes = new Dictionary<IDiffGenericNodePair, bool>();
			IDiffGenericContentProvider provider = this._parent as IDiffGenericContentProvider;
			IDiffGenericNodeWithAttribute attrib = selection.Left as IDiffGenericNodeWithAttribute;
			if (provider != null && attrib != null && attrib.HasAttribute(EditableDiffNode.ATTRIBUTE_GRAPH_TYPE))
			{
				// The first step goes from the editable node to its title node, the second from
				// the title node to the variable node. The whole variable subtree is then
				// searched.
				IDiffGenericNodePair parentPair = provider.ParentViewer.GetParentNode(selection.Left);
				parentPair = provider.ParentViewer.GetParentNode(parentPair.Left);
				AddNodes(htResultNodes, parentPair, EditableDiffNode.ATTRIBUTE_GRAPH_TYPE, provider.ParentViewer);
			}
			return htResultNodes;
		}

		/// <summary>
		/// Walks the pair and its children depth-first through the viewer. Every pair whose left
		/// node has the graph-type attribute is recorded as a value change and added to the result.
		/// Dictionary.Add throws if the same pair were reached twice.
		/// </summary>
		private void AddNodes(Dictionary<IDiffGenericNodePair, bool> htResultNodes, IDiffGenericNodePair nodePair, String stAttribute, IDiffGenericViewer genericDiffViewer)
		{
			IDiffGenericNodeWithAttribute attribute = nodePair.Left as IDiffGenericNodeWithAttribute;
			if (attribute != null && attribute.HasAttribute(EditableDiffNode.ATTRIBUTE_GRAPH_TYPE))
			{
				htResultNodes.Add(nodePair, false);
				_modifications.AcceptValueModification(nodePair);
			}
			// The search goes on below matching nodes too, so graph-type nodes at any depth are
			// found.
			foreach (IDiffGenericNodePair childPair in genericDiffViewer.GetChildren(nodePair))
			{
				AddNodes(htResultNodes, childPair, stAttribute, genericDiffViewer);
			}
		}
		#endregion
		#endregion
	}
}
