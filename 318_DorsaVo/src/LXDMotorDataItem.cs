namespace DorsaVo {
	/// <summary>
	/// LXDMotorDataItem represents &lt;Item&gt; elements.
	/// </summary>
	public class LXDMotorDataItem : LXDElement {
		/// <summary>
		/// LXD_MDSItem
		/// </summary>
		public const string LXD_MDSItem = "Item";

		/// <summary>
		/// LXD_NAME
		/// </summary>
		public const string LXD_NAME = "Name";
		/// <summary>
		/// LXD_UNIT
		/// </summary>
		public const string LXD_UNIT = "Unit";
		/// <summary>
		/// LXD_VALUE
		/// </summary>
		public const string LXD_VALUE = "Value";

		/// <summary>
		/// Creates a motor data item.
		/// </summary>
		/// <param name="parentLXDElement">Parent element.</param>
		public LXDMotorDataItem(LXDElement parentLXDElement) 
            :base(parentLXDElement) {
			// The element name is set here; LXDMotorIdentity changes it to SelectionItem after
			// construction, so the same class is also written as that element.
			_elementName = LXD_MDSItem;
		}
		
		#region LXDMotorDataItem' Attributes

		/// <summary>
		/// Returns the value of the attribute &lt;Name&gt;.
		/// </summary>
		public string Name {
			get { return _attributes[LXD_NAME]; }
			set {
				// The first set adds the attribute and later sets overwrite it; a missing
				// attribute reads as null.
				if (_attributes[LXD_NAME] == null) _attributes.Add(LXD_NAME, value);
				else _attributes[LXD_NAME] = value;
			}
		}
		/// <summary>
		/// Returns the value of the attribute &lt;Value&gt;.
		/// </summary>
		public string Value {
			get { return _attributes[LXD_VALUE]; }
			set {
				if (_attributes[LXD_VALUE] == null) _attributes.Add(LXD_VALUE, value);
				else _attributes[LXD_VALUE] = value;
			}
		}
		/// <summary>
		/// Returns the value of the attribute &lt;Unit&gt;.
		/// </summary>
		public string Unit {
			get { return _attributes[LXD_UNIT]; }
			set {
				if (_attributes[LXD_UNIT] == null) _attributes.Add(LXD_UNIT, value);
				else _attributes[LXD_UNIT] = value;
			}
		}
		#endregion
	}
}
