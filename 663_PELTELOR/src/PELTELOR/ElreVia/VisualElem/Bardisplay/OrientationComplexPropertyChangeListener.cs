/*
 * Hides one of a bar display's two running-direction properties according to the new orientation
 * value. An int value of 0 counts as horizontal and any other int as vertical; the direction nodes
 * are searched under the type node held by the "m_Bar" member, and only the first match for each
 * direction has its "Visible" attribute removed or set to "false". A value that is not an int
 * changes nothing and returns false.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.Bardisplay
{
	[TypeGuid("{7642D8F5-A03B-449b-B584-4B4713EF82B6}")]
	sealed internal class OrientationComplexPropertyChangeListener : IComplexPropertyChangeListener
	{
		#region IComplexPropertyChangeListener Members

		public bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, IPropertyViewNode propertyViewNode, 
			ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, ref object currentValue)
		{
			bool bRunningDirectionReplaced = false;

			if (currentValue is int)
			{
				bool bOrientationIsHorizontal = ((int)currentValue == (int)0);
				
				TypeNodeAttributes typeNodeAttributes = null;

				IVisualElemMember visualElemMemberBar = visualElemMemberProvider.GetVisualElemMember("m_Bar", false, null);
				if (visualElemMemberBar != null && visualElemMemberBar.Value != null && visualElemMemberBar.Value is ITypeNode)
				{
					ITypeNode nodeBar = (ITypeNode)visualElemMemberBar.Value;

					ITypeNode[] arHorizontalDirectionNodes = Utilities.FindTypeNodesByAttribute(nodeBar, "RunningDirectionHorizontal");
					if (arHorizontalDirectionNodes != null && arHorizontalDirectionNodes.Length > 0)
					{
						typeNodeAttributes = arHorizontalDirectionNodes[0].Attributes as TypeNodeAttributes;
						if (bOrientationIsHorizontal)
						{
							typeNodeAttributes.RemoveAttribute("Visible");
						}
						else
						{
							typeNodeAttributes.AddAttribute("Visible", "false");
						}
					}

					ITypeNode[] arVerticalDirectionNodes = Utilities.FindTypeNodesByAttribute(nodeBar, "RunningDirectionVertical");
					if (arVerticalDirectionNodes != null && arVerticalDirectionNodes.Length > 0)
					{
						typeNodeAttributes = arVerticalDirectionNodes[0].Attributes as TypeNodeAttributes;
						if (bOrientationIsHorizontal)
						{
							typeNodeAttributes.AddAttribute("Visible", "false");
						}
						else
						{
							typeNodeAttributes.RemoveAttribute("Visible");
						}
					}
					// True whenever m_Bar holds a type node, even when neither direction node was
					// found.
					bRunningDirectionReplaced = true;
				}
			}

			return bRunningDirectionReplaced;
		}

		/// <summary>
		/// Left empty; no text replacement is done for this property.
		/// </summary>
		public void Replace(int nPositionOffset, int nLength, string stReplacement, IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree)
		{
		}


		#endregion
	}
}
