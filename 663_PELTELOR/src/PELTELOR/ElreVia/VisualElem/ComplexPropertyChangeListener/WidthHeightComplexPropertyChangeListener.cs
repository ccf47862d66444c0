/*
 * Derives an element's orientation from its static width and height. PropertyChanged finds the
 * single StaticElementPosition node and its single width and height nodes, reads both sizes with
 * the pending value standing in for whichever one is being edited, and passes them to
 * AdjustOrientationMember. That method writes "VERTICAL" when the height exceeds the width and
 * "HORIZONTAL" otherwise into every basic node marked "ElementOrientation", both as the node value
 * and as the member value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem.ComplexPropertyChangeListener
{
	/// <summary>
	/// Listens to property changes of StaticElementWidth and StaticElementHeight members
	/// </summary>
	[TypeGuid("{AEF0ADFC-5918-4a69-9DED-D5857F5CF29C}")]
	internal sealed class WidthHeightComplexPropertyChangeListener : IComplexPropertyChangeListener
	{
		#region IComplexPropertyChangeListener Members

		public bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, ref object currentValue)
		{
			bool bOrientationChanged = false;

			string stWidthPath = null;
			string stHeightPath = null;

			ITypeNode[] arStaticElementPositionNodes = Utilities.FindTypeNodesByAttribute(typeNodeTree, "StaticElementPosition");
			// When there are no position, width or height nodes, or more than one of any of them,
			// a path stays null and the method returns false without touching the orientation.
			if (arStaticElementPositionNodes != null && arStaticElementPositionNodes.Length == 1)
			{
				ITypeNode[] arWidthTypeNodes = Utilities.FindTypeNodesByAttribute(arStaticElementPositionNodes[0], "StaticElementWidth");
				if (arWidthTypeNodes != null && arWidthTypeNodes.Length == 1)
				{
					stWidthPath = arWidthTypeNodes[0].CompletePath;
				}
				// The width array variable is reused for the height lookup.
				arWidthTypeNodes = Utilities.FindTypeNodesByAttribute(arStaticElementPositionNodes[0], "StaticElementHeight");
				if (arWidthTypeNodes != null && arWidthTypeNodes.Length == 1)
				{
					stHeightPath = arWidthTypeNodes[0].CompletePath;
				}
			}

			if (!string.IsNullOrEmpty(stWidthPath) && !string.IsNullOrEmpty(stHeightPath))
			{
				int iWidth = GetVisualElemMemberValue(visualElemMemberProvider, stWidthPath, typeNode, currentValue);
				int iHeight = GetVisualElemMemberValue(visualElemMemberProvider, stHeightPath, typeNode, currentValue);
				// Providers that are not a GenericVisualElem get no orientation update.
				if (visualElemMemberProvider is GenericVisualElem)
				{
					bOrientationChanged = AdjustOrientationMember((GenericVisualElem)visualElemMemberProvider, iWidth, iHeight);
				}
			}

			return bOrientationChanged;
		}

		public void Replace(int nPositionOffset, int nLength, string stReplacement, IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree)
		{
		}

		/// <summary>
		/// Only short and int values are read; anything else gives 0. A missing member is created
		/// with the value its property row shows.
		/// </summary>
		private int GetVisualElemMemberValue(IVisualElemMemberProvider visualElemMemberProvider, string stPath, ITypeNode typeNode, object currentValue)
		{
			int iValue = 0;
			object value = null;
			// The edited node's value comes from currentValue rather than from its member.
			if (stPath.Equals(typeNode.CompletePath))
			{
				value = currentValue;
			}
			else
			{
				IVisualElemMember visualElemMember = visualElemMemberProvider.GetVisualElemMember(stPath, true, null);
				if (visualElemMember != null && visualElemMember.Value != null)
				{
					value = visualElemMember.Value;
				}
			}
			if (value != null)
			{
				if (value is short)
				{
					iValue = (short) value;
				}
				else if (value is int)
				{
					iValue = (int) value;
				}
			}
			return iValue;
		}

		#endregion

		#region Methods

		internal static bool AdjustOrientationMember(GenericVisualElem genericVisualElem, int iWidth, int iHeight)
		{
			bool bOrientationChanged = false;

			if (genericVisualElem != null)
			{
				string stOrientation = "HORIZONTAL";
				// Example: width 40 and height 120 give "VERTICAL"; equal sizes such as 50 by 50
				// stay "HORIZONTAL".
				if (iHeight > iWidth)
				{
					stOrientation = "VERTICAL";
				}

				ITypeNode[] arTypeNodes = null;
				if (genericVisualElem.DescriptionTree != null)
				{
					arTypeNodes = genericVisualElem.DescriptionTree.TypeNodes;
				}
				ITypeNode[] arTypeNodesWithAttribute = null;
				IVisualElemMember oOrientationMember = null;

				if (arTypeNodes != null && arTypeNodes.Length != 0)
				{
					for (int iIndex = 0; iIndex < arTypeNodes.Length; iIndex++)
					{
						// Every top-level type node of the description tree is searched for
						// orientation nodes beneath it.
						arTypeNodesWithAttribute = Utilities.FindTypeNodesByAttribute(arTypeNodes[iIndex], "ElementOrientation");
						if (arTypeNodesWithAttribute != null && arTypeNodesWithAttribute.Length != 0)
						{
							for (int iAttribute = 0; iAttribute < arTypeNodesWithAttribute.Length; iAttribute++)
							{
								if (arTypeNodesWithAttribute[iAttribute] is IBasicTypeNode)
								{
									((IBasicTypeNode)arTypeNodesWithAttribute[iAttribute]).Value = stOrientation;
									oOrientationMember = genericVisualElem.GetVisualElemMember(arTypeNodesWithAttribute[iAttribute].CompletePath, true, stOrientation);
									if (oOrientationMember != null)
									{
										oOrientationMember.Value = stOrientation;
									}
									// Set as soon as one basic orientation node is written, even
									// if it already held the same value.
									bOrientationChanged = true;
								}
							}
						}
					}
				}
			}
			return bOrientationChanged;
		}
		#endregion
	}
}
