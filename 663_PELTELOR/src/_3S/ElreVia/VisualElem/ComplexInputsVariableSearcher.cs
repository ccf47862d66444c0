/*
 * Works out the variable expression that a basic type node refers to. For a toggle input element
 * whose value is one of two placeholders, it takes the first configured address variable from the
 * node's complex inputs, prefers the input named Tap over Toggle, and prefixes NOT for the negated
 * placeholder. For a font height node it turns the font size expression into a pixel expression.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{62DF9C81-797C-415E-8A21-3E5BDF5D8BBB}")]
	public sealed class ComplexInputsVariableSearcher : IComplexInputsVariableSearcher
	{
		#region IComplexInputsVariableSearcher Members

		public string DetermineReferencedVariable(IBasicTypeNode node,
			IComplexInputsProvider complexInputsProvider, uint uiCurrentLanguagemodelVersion)
		{
			// Stays null unless a branch below applies to the node. A node that is handled but has
			// nothing to reference gives string.Empty.
			string stReferencedVariable = null;

			if (NodeHasAttribute(node, CommonAttributes.ComplexToggleInputElement, uiCurrentLanguagemodelVersion,
				 "UseDefaultToggleTapVariable") // attribute "UseDefaultToggleTapVariable" is deprecated
				)
			{
				string stDefVal = node.Value as string; 
				if(!string.IsNullOrEmpty(stDefVal) && 
				   (stDefVal.Equals("<toggle/tap variable>") || stDefVal.Equals("<NOT toggle/tap variable>")))
				{
					Dictionary<string, string> dictRefVariablePerCI = new Dictionary<string, string>();
					IComplexInput[] cis = complexInputsProvider.DetermineComplexInputs(node);
					if (cis != null)
					{
						for (int i = 0; i < cis.Length; i++)
						{
							// Look for configured variable of the complexinput "cis[i]" that hold an attribute "AddressAssign":
							string stReferencedVariableInComplexInput = this.FindConfiguredVariableOfComplexInput(cis[i].DescriptionTree);
							if (!string.IsNullOrEmpty(stReferencedVariableInComplexInput))
							{
								// Only the first complex input with a given name is kept.
								if (!dictRefVariablePerCI.ContainsKey(cis[i].Name))
								{
									if (stDefVal.Equals("<NOT toggle/tap variable>"))
									{
										stReferencedVariableInComplexInput = "NOT " + stReferencedVariableInComplexInput;
									}
									dictRefVariablePerCI.Add(cis[i].Name, stReferencedVariableInComplexInput);
								}
							}
						}
					}
					// Tap wins over Toggle. For example, Tap "x" and Toggle "y" gives "x", or "NOT
					// x" for the negated placeholder.
					if (!dictRefVariablePerCI.TryGetValue("Tap", out stReferencedVariable))
					{
						if (!dictRefVariablePerCI.TryGetValue("Toggle", out stReferencedVariable))
						{
							stReferencedVariable = string.Empty;
						}
					}
				}
			}
			else if (node.Attributes.HasAttribute("FontHeight") && VisualizationProfileVersions.GE_V35_10)
			{
				IFontSizeObject fsoInProps;
				if((fsoInProps = node.Value as IFontSizeObject) != null)
				{
					if(string.IsNullOrEmpty(fsoInProps.Expression))
					{
						stReferencedVariable = string.Empty;
					}
					else if(fsoInProps.Unit == "px")
					{
						stReferencedVariable = fsoInProps.Expression;
					}					
					else if (VisualizationProfileVersions.GE_V35_12)
					{
						// Units other than px are scaled by 4/3. With 4.0, expression "10" gives
						// 40/3, about 13.33, rather than the 13 that integer division could give.
						stReferencedVariable = "(" + fsoInProps.Expression + ")*4.0/3";
					}
					else
					{
						stReferencedVariable = "(" + fsoInProps.Expression + ")*4/3";
					}
				}
			}
			return stReferencedVariable;
		}

		#endregion

		#region implementation

		/// <summary>
		/// When versioned lookup is supported and reports that new attributes are not available,
		/// its enum-based answer is returned. Otherwise the deprecated string name is checked.
		/// </summary>
		private bool NodeHasAttribute(ITypeNode node, CommonAttributes ca, uint uiCurrentLanguagemodelVersion, 
		                              string stAttr)
		{
			if (node.Attributes is ITypeNodeAttributes3)
			{
				bool bNewAttributesAvailable;
				bool bHasNewAttribute = ((ITypeNodeAttributes3)node.Attributes).HasAttribute(ca, 
				                                                                              uiCurrentLanguagemodelVersion,
				                                                                              out bNewAttributesAvailable);
				if(!bNewAttributesAvailable)
				{
					return bHasNewAttribute;		
				}
			}
			return node.Attributes.HasAttribute(stAttr);
		}

		/// <summary>
		/// Depth-first search. A basic node carrying both AddressAssign and RequiredConfiguration
		/// returns its value as a string, even if empty, and otherwise the children are searched in
		/// order until one returns a non-empty result.
		/// </summary>
		private string FindConfiguredVariableOfComplexInput(ITypeNode tn)
		{
			string stFoundVariable = null;
			if(tn.Attributes.HasAttribute("AddressAssign") && tn.Attributes.HasAttribute("RequiredConfiguration"))
			{
				IBasicTypeNode btn = tn as IBasicTypeNode;
				if(btn != null)
				{
					return btn.Value as string;
				}
			}
			int iChildCnt = tn.ChildCount;
			bool bBreakSearch = false;
			for(int i = 0; !bBreakSearch && i < iChildCnt; i++)
			{
				stFoundVariable = this.FindConfiguredVariableOfComplexInput(tn.GetChild(i));
				if(!string.IsNullOrEmpty(stFoundVariable))
				{
					bBreakSearch = true;
				}
			}
			return stFoundVariable;
		}

		/// <summary>
		/// Searches each top-level node in turn and returns the first non-empty variable, or null
		/// if none is found.
		/// </summary>
		private string FindConfiguredVariableOfComplexInput(ITypeNodeTree tnt)
		{
			foreach(ITypeNode tn in tnt.TypeNodes)
			{
				string stFoundVariable = this.FindConfiguredVariableOfComplexInput(tn);
				if(!string.IsNullOrEmpty(stFoundVariable))
				{
					return stFoundVariable;
				}
			}
			return null;
		}

		#endregion
	}
}
