namespace DorsaVo {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// LXDMDSPartition represents &lt;Partition&gt; elements.
	/// </summary>
	public class LXDMDSPartition : LXDElement {
		/// <summary>
		/// LXD_MDSPARTITION
		/// </summary>
		public const string LXD_MDSPARTITION = "Partition";
		/// <summary>
		/// LXD_ID
		/// </summary>
		public const string LXD_ID = "Id";

        /// <summary>
        /// Only Item children are accepted here.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDMotorDataItem)) { return true; }
            return false;
        }
        
        /// <summary>
		/// Creates a motor data set partition.
		/// </summary>
		/// <param name="parentLXDElement">Parent element.</param>
		public LXDMDSPartition(LXDElement parentLXDElement) 
                    : base(parentLXDElement) {
			_elementName = LXD_MDSPARTITION;
		}

		/// <summary>
		/// Maps the Item element name to LXDMotorDataItem; any other name goes to the base class.
		/// </summary>
		internal override LXDElement CreateChild(string childElementName) {
			switch (childElementName) {
				case LXDMotorDataItem.LXD_MDSItem:
					return new LXDMotorDataItem(this);
				default:
					return base.CreateChild(childElementName);
			}
		}

		/// <summary>
		/// Returns an item with the desired name.
		/// </summary>
		public LXDMotorDataItem GetItem(string name) {
			// Returns the first match in child order. An item without a Name attribute makes
			// Equals throw a NullReferenceException.
			foreach (LXDElement child in _childList) {
				LXDMotorDataItem item = child as LXDMotorDataItem;
				if (item != null && item.Name.Equals(name)) {
					return item;
				}
			}
			return null;
		}
		/// <summary>
		/// Removes the child item.
		/// </summary>
		public void RemoveItem(string name) {
			LXDMotorDataItem lxdMotorDataItem = null;
			foreach (LXDElement child in _childList) {
				LXDMotorDataItem item = child as LXDMotorDataItem;
				if (item != null && item.Name.Equals(name)){
					lxdMotorDataItem = item;
					break;
				}
			}
			if (lxdMotorDataItem != null) {
				RemoveChild(lxdMotorDataItem);
			}
		}

        /// <summary>
        /// Creates a motor data item.
        /// </summary>
        /// <param name="itemName">Name of the item. Must not be null.</param>
        /// <param name="itemValue">Value of the item. Must not be null.</param>
        /// <param name="itemUnit">Unit of the item. The &lt;Unit&gt; element is optional, so null is allowed.</param>
        /// <returns>Item instance</returns>
        /// <exception cref="ArgumentNullException">The item name and item value must not be null.</exception>
        public LXDMotorDataItem CreateMotorDataItem(string itemName, string itemValue, string itemUnit)
        {
            if (itemName == null) throw new ArgumentNullException(@"itemName");
            if (itemValue == null) throw new ArgumentNullException(@"itemValue");

            // The item is created through the base helper, which is expected to attach it as a
            // child of this partition.
            LXDMotorDataItem motorDataItem = CreateChild<LXDMotorDataItem>();
            motorDataItem.Name = itemName;
            motorDataItem.Value = itemValue;
            // With a null unit no Unit attribute is added, so the element is written without one.
            if (itemUnit != null) { motorDataItem.Unit = itemUnit; }

            return motorDataItem;
        }

        /// <summary>
        /// Returns all items.
        /// </summary>
        public ICollection<LXDMotorDataItem> Items {
			// Each call builds a new list, so adding to or removing from it does not change the
			// children.
			get {
				List<LXDMotorDataItem> items = new List<LXDMotorDataItem>();
				foreach (LXDElement child in _childList) {
					LXDMotorDataItem item = child as LXDMotorDataItem;

					if (item != null) {
						items.Add(item);
					}
				}
				return items;
			}
		}

		#region LXDMDSPartition' Attributes

		/// <summary>
		/// returns the value of the attribute &lt;Id&gt;
		/// </summary>
		public string Id {
			get { return _attributes[LXD_ID]; }
			set {
				// The indexer returns null for a missing key, so the first set adds the attribute
				// and later sets overwrite it.
				if (_attributes[LXD_ID] == null) _attributes.Add(LXD_ID, value);
				else _attributes[LXD_ID] = value;
			}
		}
		#endregion
	}
}
