/*
 * Groups device-specific settings under a BaseDeviceSpecific element: CreateChild turns the five
 * known child names into typed elements, and the properties find those elements again among the
 * children.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	public class LXDBaseDeviceSpecific : LXDElement
	{
		public const string LXD_BASEDEVICESPECIFIC = "BaseDeviceSpecific";

		/// <summary>
		/// Accepts exactly Constraints, CodeList, EKZCondition, Menu and Redefine children.
		/// </summary>
		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if (typeOfChild == typeof(LXDConstraints) ||
				typeOfChild == typeof(LXDCodeList) ||
				typeOfChild == typeof(LXDEKZCondition) ||
				typeOfChild == typeof(LXDMenu) ||
				typeOfChild == typeof(LXDRedefine))
				return true;
			return false;
		}


		public LXDBaseDeviceSpecific(LXDElement parentLXDElement)
			: base(parentLXDElement)
		{
			this._elementName = LXD_BASEDEVICESPECIFIC;
		}

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement result;
			switch (childElementName)
			{
				case "Constraints":
					result = new LXDConstraints(this);
					break;
				case "CodeList":
					result = new LXDCodeList(this);
					break;
				case "EKZCondition":
					result = new LXDEKZCondition(this);
					break;
				case "Menu":
					result = new LXDMenu(this);
					break;
				case "Redefine":
					result = new LXDRedefine(this);
					break;
				default:
					result = base.CreateChild(childElementName);
					break;
			}
			return result;
		}

		/// <summary>
		/// Returns each EKZCondition child in document order as a new list sized to the child
		/// count.
		/// </summary>
		public ICollection<LXDEKZCondition> EKZConditions
		{
			get
			{
				List<LXDEKZCondition> ekzs = new List<LXDEKZCondition>(_childList.Count);
				foreach (LXDElement c in _childList)
				{
					LXDEKZCondition saekz = c as LXDEKZCondition;
					if (saekz != null)
						ekzs.Add(saekz);
				}
				return ekzs;
			}
		}

		/// <summary>
		/// These return the first child with the given name, or null when it is missing or of
		/// another type.
		/// </summary>
		public LXDConstraints Constraints
		{
			get { return GetFirstChildWith("Constraints") as LXDConstraints; }
		}

		public virtual LXDCodeList CodeList
		{
			get { return GetFirstChildWith("CodeList") as LXDCodeList; }
		}

		public LXDRedefine Redefine
		{
			get { return GetFirstChildWith("Redefine") as LXDRedefine; }
		}
	}
}
