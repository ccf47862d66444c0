using System.Linq;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
	/// <summary>
	/// <para><b>!!! INTERNAL INTERFACE, WILL BE REMOVED WITHOUT NOTICE !!!</b></para>
	/// Represents an entry on an IVisualElemMember that is part of an array configuration.
	/// </summary>
	internal sealed class VisualElemMemberArrayConfigurationEntry : AbstractArrayConfigurationEntry
	{
		/// <summary>
		/// Identifies the member by its ID rather than by position, so the entry still finds it
		/// after the member list is reordered.
		/// </summary>
		private long _lId;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="arrayInfo">Complete information about the array.</param>
		/// <param name="lId">Unique ID of the IVisualElemMember.</param>
		internal VisualElemMemberArrayConfigurationEntry(ArrayInformation arrayInfo, long lId)
			: base(arrayInfo)
		{
			_lId = lId;
		}

		/// <summary>
		/// Finds the instance of the IVisualElemMember interface in the collection by it's ID.
		/// </summary>
		/// <param name="iVisualElemMemberList">The collection to search in.</param>
		/// <returns>The searched instance of IVisualElemMember, or null, if no instance with the given ID is contained.</returns>
		private IVisualElemMember FindVisualElemMemberById(IVisualElemMemberList iVisualElemMemberList)
		{
			// Linear scan; if several members share the ID, the first one wins.
			for (int i = 0; i < iVisualElemMemberList.Count; i++)
			{
				if (iVisualElemMemberList[i].Id == _lId)
					return iVisualElemMemberList[i];
			}
			// A missing member is not an error: Get then yields null and Set does nothing.
			return null;
		}

		/// <summary>
		/// Retrieves the code snippet from the given element.
		/// </summary>
		/// <param name="elem">The element.</param>
		/// <returns>The code snippet configured on the given element regarding the configuration of the array.</returns>
		public override string GetConfigurationEntry(IVisualElem5 elem)
		{
			string stRetVal = null;
			IVisualElemMember o = FindVisualElemMemberById(elem.MemberList);
			if (o != null)
				stRetVal = o.Value as string;
			return stRetVal;
		}

		/// <summary>
		/// Writes the code snippet to the given element.
		/// </summary>
		/// <param name="elem">The element.</param>
		/// <param name="stValue">The code snippet to write.</param>
		public override void SetConfigurationEntry(IVisualElem5 elem, string stValue)
		{
			IVisualElemMember o = FindVisualElemMemberById(elem.MemberList);
			if (o != null)
				o.Value = stValue;
		}		

		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <returns>The copy as a new object.</returns>
		public override object Clone()
		{
			// The array information is shared with the copy, not duplicated; only the old and new
			// values become independent.
			return new VisualElemMemberArrayConfigurationEntry(_arrayInfo, _lId)
			{
				NewValue = this.NewValue,
				OldValue = this.OldValue
			};
		}
	}
}
