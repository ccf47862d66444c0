/*
 * Gathers Code child elements under a WriteFirst element. CreateChild turns each Code child read
 * into an LXDCodeRef, and CodeRefs returns those references as a new list in child order.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDWriteFirst.
	/// </summary>
	public class LXDWriteFirst : LXDElement
	{
		public const string LXD_WRITEFIRST = "WriteFirst";
		public const string LXD_CODE = "Code";
		public const string LXD_NUMBER = "Number";
		public const string LXD_SUBCODE = "SubCode";

		#region XMLDocumentElement members

		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if(typeOfChild == typeof(LXDCodeRef)) return true;
			return false;
		}

		#endregion

		#region constructor

		public LXDWriteFirst(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_WRITEFIRST;
		}

		#endregion

		#region LXDElement methods

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement childElement;
			switch(childElementName)
			{
				case LXD_CODE:
					childElement = new LXDCodeRef(this);
					break;
				default:
					childElement = base.CreateChild(childElementName);
					break;
			}
			return childElement;
		}

		#endregion

		#region public properties
		/// <summary>
		/// Children that are not LXDCodeRef are skipped. The list is a copy, so changing it leaves
		/// the element's children unchanged.
		/// </summary>
		public ICollection<LXDCodeRef> CodeRefs
		{ get
			{
				List<LXDCodeRef> codeList = new List<LXDCodeRef>(_childList.Count);
				foreach(LXDElement element in _childList)
				{
					LXDCodeRef code = element as LXDCodeRef;
					if(code != null)
					{
						codeList.Add(code);
					}
				}
				return codeList;
			}
		}
		#endregion
	}
}
