/*
 * Supplies a default size and otherwise empty lifecycle hooks for a visual element. AfterCreate
 * writes a height of 300 and a width of 500 through SetDefaultValue. It raises the width to 620
 * only when the provider is a GenericVisualElem whose TypeName is "VisuFbElemTrend" and whose
 * ElementName is "Trend". Every other hook does nothing, returns null or false, or hands back the
 * subelements table it was given.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
	using PELTELOR.ElreVia.Core.Components;

	[TypeGuid("{CDDEB3E8-A32F-4999-8EED-29B0187EA19D}")]
	public sealed class TraceElemDelegate : IVisualElemDelegate3
	{
		#region IVisualElemDelegate Member

		public void AfterCreate(IVisualElemMemberProvider visualElemMemberProvider)
		{
			SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iHeight", 300);

			int defaultWidth=500;
			GenericVisualElem genericVisualElem=visualElemMemberProvider as GenericVisualElem;

			// Both checks must pass for the width to become 620. A provider that is not a
			// GenericVisualElem casts to null and keeps 500, as does a "VisuFbElemTrend" element
			// named anything other than "Trend".
			if (genericVisualElem != null && ("VisuFbElemTrend").Equals(genericVisualElem.TypeName))
				if ("Trend".Equals(genericVisualElem.ElementName))
					defaultWidth=620;

			SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iWidth", defaultWidth);
		}
		public void AfterDeserialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider)
		{
		}
		public Hashtable AfterCreatePropertyTree(Hashtable subelements, Guid guidOwningObject, Hashtable htObject2PropertyViewNode, IVisualElem caller)
		{
			// The same Hashtable instance comes back, so the caller gets its own table with
			// nothing added or removed.
			return subelements; // do nothing, return reference
		}
		public void BeforeGetSubElements(Hashtable subelements, IVisualElem callingElem)
		{
		}
		public bool NeedsAfterSerialize()
		{
			return false;
		}
		public void AfterSerialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider)
		{
		}
		public object GetAdditionalData(object whichData, IVisualElemMemberProvider visualElemMemberProvider)
		{
            return null;
		}
		public IInputEvent[] GetInternalInputEvents(Hashtable subelements, IVisualElem callingElem)
		{
			return null;
		}
		public bool IsSubelementActive(IVisualElem element, IVisualElem subElement)
		{
			return false;
		}
		public void DynamicArrayChildInserted(IVisualElemMemberProvider visualElemMemberProvider, IDynamicArrayNode dynamicArrayNode, ITypeNode child)
		{
		}
		public void DynamicArrayChildDeleted(IVisualElemMemberProvider visualElemMemberProvider, IDynamicArrayNode dynamicArrayNode, int iDeleteIndex)
		{
		}

		public void AfterDeserialize2(IVisualElem visualElem, IVisualElemMemberProvider visualElemMemberProvider)
		{
        }

		public void AfterSerialize2(IVisualElem visualElem, IVisualElemMemberProvider visualElemMemberProvider)
		{
		}

		#endregion

		private void SetDefaultValue(IVisualElemMemberProvider visualElemMemberProvider, string stPath, object initValue)
		{
			IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(stPath, true, initValue);
			// If the provider yields no member for the path, the default is skipped without error.
			if (member != null)
				member.Value = initValue;
		}
    }
}
