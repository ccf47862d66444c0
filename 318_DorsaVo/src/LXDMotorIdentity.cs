namespace DorsaVo {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// LXDMotorIdentity represents &lt;MotorIdentity&gt; elements.
	/// </summary>
	public class LXDMotorIdentity : LXDElement {
		/// <summary>
		/// LXD_MOTORIDENTITY
		/// </summary>
		public const string LXD_MOTORIDENTITY = "MotorIdentity";
		/// <summary>
		/// LXD_DEVICEFAMILY
		/// </summary>
		public const string LXD_DEVICEFAMILY = "DeviceFamily";
		/// <summary>
		/// LXD_ORDERNUMBER
		/// </summary>
		public const string LXD_ORDERNUMBER = "OrderNumber";
		/// <summary>
		/// LXD_PRODUCTFAMILY
		/// </summary>
		public const string LXD_PRODUCTFAMILY = "ProductFamily";
		/// <summary>
		/// LXD_PRODUCTINFOTEXT
		/// </summary>
		public const string LXD_PRODUCTINFOTEXT = "ProductInfoText";
		/// <summary>
		/// LXD_PRODUCTNAME
		/// </summary>
		public const string LXD_PRODUCTNAME = "ProductName";
		/// <summary>
		/// LXD_PRODUCTNUMBER
		/// </summary>
		public const string LXD_PRODUCTNUMBER = "ProductNumber";
		/// <summary>
		/// LXD_PRODUCTREVISION
		/// </summary>
		public const string LXD_PRODUCTREVISION = "ProductRevision";
		/// <summary>
		/// LXD_VENDORNAME
		/// </summary>
		public const string LXD_VENDORNAME = "VendorName";
		/// <summary>
		/// LXD_LENZEMOTORIDC86
		/// </summary>
		public const string LXD_LENZEMOTORIDC86 = "LanrovelMotorIdC86";
		/// <summary>
		/// LXD_SELECTIONITEM
		/// </summary>
		public const string LXD_SELECTIONITEM = "SelectionItem";
		/// <summary>
		/// LXD_USERMOTOR
		/// </summary>
		public const string LXD_USERMOTOR = "UserMotor";

        /// <summary>
        /// LXDElement is allowed as a child so that elements with no class of their own, such as
        /// OrderNumber or VendorName, can be held.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDElement) 
                || typeOfChild == typeof(LXDLocalizedElement)
                || typeOfChild == typeof(LXDMotorDataItem)
                || typeOfChild == typeof(LXDLanrovelSoftwareIdentification))
                        { return true; }
            return false;

        }
        /// <summary>
		/// Creates a motor identification.
		/// </summary>
		/// <param name="parentLXDElement">Parent element.</param>
		public LXDMotorIdentity(LXDElement parentLXDElement) 
            :base(parentLXDElement) {
			_elementName = LXD_MOTORIDENTITY;
		}

		/// <summary>
		/// The four text elements become LXDLocalizedElement. SelectionItem reuses the motor data
		/// item class under its own element name.
		/// </summary>
		internal override LXDElement CreateChild(string childElementName) {
			switch (childElementName) {
				case LXD_DEVICEFAMILY:
					return new LXDLocalizedElement(this);
				case LXD_PRODUCTFAMILY:
					return new LXDLocalizedElement(this);
				case LXD_PRODUCTINFOTEXT:
					return new LXDLocalizedElement(this);
				case LXD_PRODUCTNAME:
					return new LXDLocalizedElement(this);
				case "LanrovelSoftwareIdentification":
					return new LXDLanrovelSoftwareIdentification(this);
				case LXD_SELECTIONITEM:
					LXDMotorDataItem item = new LXDMotorDataItem(this);
					// Without this rename the item would be written as Item, and the
					// SelectionItems filter would no longer find it.
					item.ElementName = LXD_SELECTIONITEM;
					return item;
				default:
					return base.CreateChild(childElementName);
			}
		}

		/// <summary>
		/// Returns the LXDMotorDataItem with the desired selection name.
		/// </summary>
		public LXDMotorDataItem GetSelectionItem(string itemName) {
			// Searches every motor data item child regardless of its element name, and returns the
			// first one whose Name matches.
			foreach (LXDElement child in _childList) {
				LXDMotorDataItem selectionItem = child as LXDMotorDataItem;
				if (selectionItem != null && selectionItem.Name.Equals(itemName)) {
					return selectionItem;
				}
			}
			return null;
		}
		#region LXDMotorIdentity' Attributes

		/// <summary>
		/// Returns the value of the attribute &lt;UserMotor&gt;.
		/// </summary>
		public bool UserMotor {
			get {
				// A missing attribute counts as false; the value is stored in lower case.
				if (_attributes[LXD_USERMOTOR] == null) { return false; }
				else return Boolean.Parse(_attributes[LXD_USERMOTOR]);
			}
			set {
				if (_attributes[LXD_USERMOTOR] == null) _attributes.Add(LXD_USERMOTOR, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
				else _attributes[LXD_USERMOTOR] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
			}
		}
        #endregion

		#region LXDMotorIdentity' Child Elements

		/// <summary>
		/// Returns the name of the device family which this motor belongs to.
		/// </summary>
		public string DeviceFamily {
			get {
				LXDLocalizedElement deviceFamily = DeviceFamilyElement;
				if (deviceFamily == null) return null;
				return deviceFamily.CDATA;
			}
		}
		/// <summary>
		/// <code>DeviceFamilyElement</code> LXDDEVICEFAMILY
		/// </summary>
		public LXDLocalizedElement DeviceFamilyElement {
			get {
				return GetFirstChildWith(LXD_DEVICEFAMILY) as LXDLocalizedElement;
			}
		}
		/// <summary>
		/// <code>LanrovelSoftwareIdentification</code> LXDLENZESOFTWAREIDENTIFICATION
		/// </summary>
		public LXDLanrovelSoftwareIdentification LanrovelSoftwareIdentification {
			get {
				return GetFirstChildWith("LanrovelSoftwareIdentification") as LXDLanrovelSoftwareIdentification;
			}
		}
		/// <summary>
		/// <code>OrderNumber</code> LXDORDERNUMBER
		/// </summary>
		public string OrderNumber {
			get {
				// Throws a NullReferenceException when there is no OrderNumber child, unlike the
				// localized getters, which return null.
				return GetFirstChildWith(LXD_ORDERNUMBER).CDATA;
			}
		}
		/// <summary>
		/// Returns the name of the product family which this motor belongs to.
		/// </summary>
		public string ProductFamily {
			get {
				LXDLocalizedElement productFamily = ProductFamilyElement;
				if (productFamily == null) return null;
				return productFamily.CDATA;
			}
		}
		/// <summary>
		/// <code>ProductFamilyElement</code> LXDPRODUCTFAMILY
		/// </summary>
		public LXDLocalizedElement ProductFamilyElement {
			get {
				return GetFirstChildWith(LXD_PRODUCTFAMILY) as LXDLocalizedElement;
			}
		}
		/// <summary>
		/// Returns a product info text that describes the product represented by this file.
		/// </summary>
		public string ProductInfoText {
			get {
				LXDLocalizedElement productInfoText = ProductInfoTextElement;
				if (productInfoText == null) return null;
				return productInfoText.CDATA;
			}
		}
		/// <summary>
		/// <code>ProductInfoText</code> LXDPRODUCTINFOTEXT
		/// </summary>
		public LXDLocalizedElement ProductInfoTextElement {
			get {
				return GetFirstChildWith(LXD_PRODUCTINFOTEXT) as LXDLocalizedElement;
			}
		}
		/// <summary>
		/// Returns the name of the product which this motor belongs to.
		/// </summary>
		public string ProductName {
			get {
				LXDLocalizedElement productName = ProductNameElement;
				if (productName == null) return null;
				return productName.CDATA;
			}
		}
		/// <summary>
		/// <code>ProductNameElement</code> LXDPRODUCTNAME
		/// </summary>
		public LXDLocalizedElement ProductNameElement {
			get {
				return GetFirstChildWith(LXD_PRODUCTNAME) as LXDLocalizedElement;
			}
		}
		/// <summary>
		/// <code>ProductNumber</code> LXDPRODUCTNUMBER
		/// </summary>
		public string ProductNumber {
			get {
				// Throws a NullReferenceException when there is no ProductNumber child.
				return GetFirstChildWith(LXD_PRODUCTNUMBER).CDATA;
			}
		}
		/// <summary>
		/// <code>ProductRevision</code> LXDPRODUCTREVISION
		/// </summary>
		public string ProductRevision {
			get {
				// Throws a NullReferenceException when there is no ProductRevision child.
				return GetFirstChildWith(LXD_PRODUCTREVISION).CDATA;
			}
		}
       
		/// <summary>
		/// <code>VendorName</code> LXDVENDORNAME
		/// </summary>
		public string VendorName {
			get {
				// Throws a NullReferenceException when there is no VendorName child.
				return GetFirstChildWith(LXD_VENDORNAME).CDATA;
			}
		}
		/// <summary>
		/// Returns the value of the attribute &lt;LanrovelMotorIdC86&gt;.
		/// </summary>
		public Int32 LanrovelMotorIdC86 {
			get {
				// A missing attribute reads as 0; the value is stored in invariant decimal text,
				// e.g. 42 becomes "42".
				if (_attributes[LXD_LENZEMOTORIDC86] == null) { return 0; }
				else return Int32.Parse(_attributes[LXD_LENZEMOTORIDC86], LXD.NUMERICFORMATPROVIDER);
			}
			set {
				if (_attributes[LXD_LENZEMOTORIDC86] == null) _attributes.Add(LXD_LENZEMOTORIDC86, value.ToString(LXD.NUMERICFORMATPROVIDER));
				else _attributes[LXD_LENZEMOTORIDC86] = value.ToString(LXD.NUMERICFORMATPROVIDER);
			}
		}
		/// <summary>
		/// <code>SelectionItemElement</code> LXDSELECTIONITEM
		/// </summary>
		public List<LXDMotorDataItem> SelectionItems {
			get {
				List<LXDMotorDataItem> selectionItems = new List<LXDMotorDataItem>();
				foreach (LXDElement child in _childList) {
					LXDMotorDataItem selectionItem = child as LXDMotorDataItem;
					// Matches on the element name, so only items renamed to SelectionItem are
					// returned, and a new list is built on each call.
					if (selectionItem != null && LXD_SELECTIONITEM == selectionItem.ElementName) selectionItems.Add(selectionItem);
				}
				return selectionItems;
			}
		}
	
		#endregion
	}
}
