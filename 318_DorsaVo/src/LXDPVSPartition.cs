namespace DorsaVo {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// LXDPVSPartition represents &lt;Partition&gt; elements in ParameterValueSet
	/// </summary>
	public class LXDPVSPartition : LXDElement {
		/// <summary>
		/// LXD_PVSPARTITION
		/// </summary>
		public const string LXD_PVSPARTITION = "Partition";
		/// <summary>
		/// LXD_ID
		/// </summary>
		public const string LXD_ID = "Id";

        /// <summary>
        /// Only Category children are accepted in a parameter value set partition.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDPVSCategory)) { return true; }
            return false;

        }
        /// <summary>
		/// Creates a parameter value set partition.
		/// </summary>
		/// <param name="parentLXDElement">Parent element.</param>
		public LXDPVSPartition(LXDElement parentLXDElement) 
            :base(parentLXDElement) {
			_elementName = LXD_PVSPARTITION;
		}
        internal override LXDElement CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case LXDPVSCategory.LXD_PVSCATEGORY:
                    return new LXDPVSCategory(this);
                default:
                    return base.CreateChild(childElementName);
            }
        }

		/// <summary>
		/// Returns the category with the specified id.
		/// </summary>
		/// <param name="id">category's id</param>
		public LXDPVSCategory GetCategory(string id) {
			// Returns the first category whose Id equals the given id. With a null id it matches a
			// category that has no Id.
			foreach (LXDElement child in _childList) {
				LXDPVSCategory cat = child as LXDPVSCategory;
				if (cat != null && id == cat.Id) {
					return cat;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns all category elements
		/// </summary>
		public ICollection<LXDPVSCategory> Categories {
			get {
				List<LXDPVSCategory> cats = new List<LXDPVSCategory>();
				foreach (LXDElement child in _childList) {
					LXDPVSCategory cat = child as LXDPVSCategory;

					if (cat != null) {
						cats.Add(cat);
					}
				}
				return cats;
			}
		}

		#region LXDPVSPartition' Attributes

		/// <summary>
		/// Returns the value of the attribute &lt;Id&gt;
		/// </summary>
		public string Id {
			get { return _attributes[LXD_ID]; }
			set {
				if (_attributes[LXD_ID] == null) _attributes.Add(LXD_ID, value);
				else _attributes[LXD_ID] = value;
			}
		}
		#endregion
	}
}
