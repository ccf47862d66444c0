/*
 * Represents a named strategy whose children are implementation elements. CreateChild builds an
 * LXDImplementation for each Implementation child read. Implementations copies those children into
 * a new list, and ImplementationNames collects their names in child order.
 * LXDStrategyList.GetStrategy matches on the Name attribute.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDStrategy.
	/// </summary>
	public class LXDStrategy : LXDElement
	{
		public const string LXD_STRATEGY = "Strategy";
		public const string LXD_NAME = "Name";

		#region XMLDocumentElement members

		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if(typeOfChild == typeof(LXDImplementation)
				) return true;
			return false;
		}

		#endregion

		#region constructor

		public LXDStrategy(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_STRATEGY;
		}

		#endregion

		#region LXDElement methods

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement childElement;
			switch(childElementName)
			{
				case "Implementation":
					childElement = new LXDImplementation(this);
					break;
				default:
					childElement = base.CreateChild(childElementName);
					break;
			}
			return childElement;
		}

		#endregion

		#region public properties

		public string Name
		{ get
			{
				return _attributes[LXD_NAME];
			}
			set
			{
				// A null lookup means the attribute is missing, so it is added; otherwise the
				// stored value is replaced.
				if(_attributes[LXD_NAME] == null)
				{
					_attributes.Add(LXD_NAME, value);
				}
				else
				{
					_attributes[LXD_NAME] = value;
				}
			}
		}

		public ICollection<LXDImplementation> Implementations
		{ get
			{
				List<LXDImplementation> implementationList = new List<LXDImplementation>(_childList.Count);
				foreach(LXDElement element in _childList)
				{
					if((element as LXDImplementation) != null)
					{
						implementationList.Add((LXDImplementation)element);
					}
				}
				return implementationList;
			}
		}


		/// <summary>
		/// Implementations without a name are skipped and duplicate names are kept: children named
		/// A, unnamed and A give the list A, A.
		/// </summary>
		public IList<string> ImplementationNames
		{ get
			{
				List<string> nameList = new List<string>(_childList.Count);
				foreach(LXDElement element in _childList)
				{
					LXDImplementation implementation = (element as LXDImplementation);
					if((implementation != null) && (implementation.Name != null))
					{
						nameList.Add(implementation.Name);
					}
				}
				return nameList;
			}
		}

		#endregion
	}
}
