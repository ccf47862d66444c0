namespace DorsaVo {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// LXDPVSCategory represents &lt;Category&gt; elements inside ParameterValueSets. Do not confuse this with the Category LXR/LT type.
	/// </summary>
	public class LXDPVSCategory : LXDElement {
		/// <summary>
		/// LXD_PVSCATEGORY
		/// </summary>
		public const string LXD_PVSCATEGORY = "Category";
		/// <summary>
		/// LXD_ID
		/// </summary>
		public const string LXD_ID = "Id";

        /// <summary>
        /// Code settings, object settings and category attributes are the only children accepted in
        /// a category.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDCodeSetting)
                || typeOfChild == typeof(LXDObjectSetting) || typeOfChild == typeof(LXDPVSCategoryAttribute))
                        { return true; }
            return false;

        }
        /// <summary>
		/// Creates a parameter value set category.
		/// </summary>
		/// <param name="parentLXDElement">Parent element.</param>
		public LXDPVSCategory(LXDElement parentLXDElement) 
            :base(parentLXDElement) {
			_elementName = LXD_PVSCATEGORY;
		}
        internal override LXDElement CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                // CodeSetting and ObjectSetting are matched as literal names here.
                case "CodeSetting":
                    return new LXDCodeSetting(this);
                case "ObjectSetting":
                    return new LXDObjectSetting(this);
                case LXDPVSCategoryAttribute.LXD_PVSCATEGORYATTRIBUTE:
                    return new LXDPVSCategoryAttribute(this);
                default:
                    return base.CreateChild(childElementName);
            }
        }

		#region LXDPVSCategory' Attributes

		/// <summary>
		/// Returns the value of the attribute &lt;Id&gt;
		/// </summary>
		public string Id {
			get { return _attributes[LXD_ID]; }
			set {
				// The first set adds the Id attribute and later sets overwrite it.
				if (_attributes[LXD_ID] == null) _attributes.Add(LXD_ID, value);
				else _attributes[LXD_ID] = value;
			}
		}
		#endregion

		#region LXDPVSCategory' Child Elements

		/// <summary>
		/// Returns all CodeSetting elements
		/// </summary>
		public ICollection<LXDCodeSetting> CodeSettings {
			get {
				List<LXDCodeSetting> codeSettings = new List<LXDCodeSetting>();
				foreach (LXDElement child in _childList) {
					LXDCodeSetting codeSetting = child as LXDCodeSetting;

					if (codeSetting != null) {
						codeSettings.Add(codeSetting);
					}
				}
				return codeSettings;
			}
		}
		/// <summary>
		/// Returns all ObjectSetting elements
		/// </summary>
		public ICollection<LXDObjectSetting> ObjectSettings {
			get {
				List<LXDObjectSetting> objectSettings = new List<LXDObjectSetting>();
				foreach (LXDElement child in _childList) {
					LXDObjectSetting objectSetting = child as LXDObjectSetting;

					if (objectSetting != null) {
						objectSettings.Add(objectSetting);
					}
				}
				return objectSettings;
			}
		}
        /// <summary>
        /// Returns a new list of the CategoryAttribute children each time it is read.
        /// </summary>
        public ICollection<LXDPVSCategoryAttribute> CategoryAttributes
        {
            get
            {
                List<LXDPVSCategoryAttribute> categoryAttributes = new List<LXDPVSCategoryAttribute>();
                foreach (LXDElement child in _childList)
                {
                    LXDPVSCategoryAttribute categoryAttribute = child as LXDPVSCategoryAttribute;

                    if (categoryAttribute != null)
                    {
                        categoryAttributes.Add(categoryAttribute);
                    }
                }
                return categoryAttributes;
            }
        }
		#endregion
	}

    /// <summary>
    /// LXDPVSCategoryAttribute represents &lt;CategoryAttribute&gt; elements.
    /// </summary>
    public class LXDPVSCategoryAttribute : LXDElement
    {
         /// <summary>
        /// LXD_PVSCATEGORYATTRIBUTE
        /// </summary>
        public const string LXD_PVSCATEGORYATTRIBUTE = "CategoryAttribute";

        /// <summary>
        /// LXD_KEY
        /// </summary>
        public const string LXD_KEY = "Key";

         /// <summary>
        /// LXD_VALUE
        /// </summary>
        public const string LXD_VALUE = "Value";

        /// <summary>
        /// Creates a category attribute.
        /// </summary>
        /// <param name="parentLXDElement">Parent element.</param>
        public LXDPVSCategoryAttribute(LXDElement parentLXDElement) : base(parentLXDElement)
        {
            _elementName = LXD_PVSCATEGORYATTRIBUTE;
        }
        
        #region LXDPVSCategoryAttribute' Attributes

        /// <summary>
        /// Returns/sets the value of the attribute &lt;Key&gt;
        /// </summary>
        public string Key
        {
            get { return _attributes[LXD_KEY]; }
            set
            {
                if (_attributes[LXD_KEY] == null) _attributes.Add(LXD_KEY, value);
                else _attributes[LXD_KEY] = value;
            }
        }
         /// <summary>
        /// Returns/sets the value of the attribute &lt;Value&gt;
        /// </summary>
        public string Value
        {
            get { return _attributes[LXD_VALUE]; }
            set
            {
                if (_attributes[LXD_VALUE] == null) _attributes.Add(LXD_VALUE, value);
                else _attributes[LXD_VALUE] = value;
            }
        }

        #endregion
    }
}
