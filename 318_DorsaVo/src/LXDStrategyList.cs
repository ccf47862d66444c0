/*
 * Holds a list of named strategies and finds them by name. GetStrategy returns the first child
 * strategy whose Name equals the requested one, and GetStrategyImplementationNames builds on it to
 * return that strategy's implementation names. A Reference attribute is kept as a plain string
 * alongside the children.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDStrategyList.
	/// </summary>
	public class LXDStrategyList : LXDElement
	{
		public const string LXD_STRATEGYLIST = "StrategyList";
		public const string LXD_REFERENCE = "Reference";

		#region XMLDocumentElement members

		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if(typeOfChild == typeof(LXDStrategy)
				) return true;
			return false;
		}

		#endregion

		#region constructor

		public LXDStrategyList(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_STRATEGYLIST;
		}

		#endregion

		#region LXDElement methods

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement childElement;
			switch(childElementName)
			{
				case LXDStrategy.LXD_STRATEGY:
					childElement = new LXDStrategy(this);
					break;
				default:
					childElement = base.CreateChild(childElementName);
					break;
			}
			return childElement;
		}

		#endregion

		#region public methods
		/// <summary>
		/// string.Equals compares ordinally and case-sensitively. Unnamed strategies are skipped, a
		/// null name never matches, and with duplicate names the earlier strategy wins.
		/// </summary>
		public LXDStrategy GetStrategy(string name)
		{
			foreach(LXDElement element in _childList)
			{
				LXDStrategy strategy = element as LXDStrategy;
				if((strategy != null) && (strategy.Name != null))
					{
					if(strategy.Name.Equals(name))
					{
						return strategy;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null when no strategy has the name, but an empty list when the strategy exists
		/// and has no named implementations, so callers can tell the two cases apart.
		/// </summary>
		public IList<string> GetStrategyImplementationNames(string name)
		{
			LXDStrategy strategy = GetStrategy(name);
			if(strategy == null)
			{
				return null;
			}
			return strategy.ImplementationNames;
		}
		#endregion

		#region public properties

		public string Reference
		{ get
			{
				return _attributes[LXD_REFERENCE];
			}
			set
			{
				if(_attributes[LXD_REFERENCE] == null)
				{
					_attributes.Add(LXD_REFERENCE, value);
				}
				else
				{
					_attributes[LXD_REFERENCE] = value;
				}
			}
		}

		public ICollection<LXDStrategy> Strategies
		{ get
			{
				List<LXDStrategy> strategyList = new List<LXDStrategy>(_childList.Count);
				foreach(LXDElement element in _childList)
				{
					if((element as LXDStrategy) != null)
					{
						strategyList.Add((LXDStrategy)element);
					}
				}
				return strategyList;
			}
		}
		#endregion
	}
}
