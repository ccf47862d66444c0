/*
 * Holds DLL and Reference attributes plus Service children that map service names to
 * implementations; AddService builds the children through CreateChild, and
 * GetServiceImplementation searches them.
 */
using System;

namespace DorsaVo
{
	public class LXDAdapterUsing : LXDElement
	{
		public const string LXD_ADAPTERUSING = "AdapterUsing";
		public const string LXD_DLL = "DLL";
		public const string LXD_REFERENCE = "Reference";


		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if (typeOfChild == typeof(LXDService))
				return true;
			return false;
		}

		public LXDAdapterUsing(LXDElement parentLXDElement)
			: base(parentLXDElement)
		{
			this._elementName = LXD_ADAPTERUSING;
		}

		/// <summary>
		/// Only "Service" gets a typed child; any other name goes to the base factory.
		/// </summary>
		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement result;
			if (childElementName == "Service")
				result = new LXDService(this);
			else
				result = base.CreateChild(childElementName);
			return result;
		}

		/// <summary>
		/// If CreateChild yields anything other than an LXDService, the call does nothing.
		/// </summary>
		public void AddService(string name, string implementation)
		{
			LXDService serviceElement = CreateChild("Service") as LXDService;
			if (serviceElement == null)
				return;
			serviceElement.Name = name;
			serviceElement.Implementation = implementation;
		}

		/// <summary>
		/// Returns the Implementation of the first Service whose Name is non-empty and exactly
		/// equal to the argument (case-sensitive); returns null when none matches.
		/// </summary>
		public string GetServiceImplementation(string name)
		{
			foreach (LXDElement sElement in _childList)
			{
				LXDService ce = sElement as LXDService;
				if (ce != null && !string.IsNullOrEmpty(ce.Name) && ce.Name.Equals(name))
					return ce.Implementation;
			}
			return null;
		}

		public string DLL
		{
			get { return _attributes[LXD_DLL]; }
			set
			{
				if (_attributes[LXD_DLL] == null)
					_attributes.Add(LXD_DLL, value);
				else
					_attributes[LXD_DLL] = value;
			}
		}

		public string Reference
		{
			get { return _attributes[LXD_REFERENCE]; }
			set
			{
				if (_attributes[LXD_REFERENCE] == null)
					_attributes.Add(LXD_REFERENCE, value);
				else
					_attributes[LXD_REFERENCE] = value;
			}
		}
	}
}
