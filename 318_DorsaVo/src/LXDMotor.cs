namespace DorsaVo {
	using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Xml;

    using Common;

	/// <summary>
	/// LXDMotor represents &lt;Motor&gt; elements.
	/// </summary>
	public class LXDMotor : LXDElement {
		/// <summary>
		/// LXD_MOTOR
		/// </summary>
		public const string LXD_MOTOR = "Motor";
		/// <summary>
		/// LXD_INCOMPLETE
		/// </summary>
		public const string LXD_INCOMPLETE = "InComplete";

        /// <summary>
        /// Only these five child types may be added to a motor.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDMotorIdentity) 
                || typeOfChild == typeof(LXDProperty) 
                || typeOfChild == typeof(LXDMotorDataSet) 
                || typeOfChild == typeof(LXDParameterValueSet)
                || typeOfChild == typeof(LXDCompatibility))
                        { return true; }
            return false;
        }
        
        /// <summary>
		/// Creates a motor.
		/// </summary>
		/// <param name="parentLXDElement">Parent element.</param>
		public LXDMotor(LXDElement parentLXDElement)
                    : base(parentLXDElement) {
			_elementName = LXD_MOTOR;
		}

		internal override LXDElement CreateChild(string childElementName) {
			switch (childElementName) {
				case LXDMotorIdentity.LXD_MOTORIDENTITY:
					return new LXDMotorIdentity(this);
				// Property and Compatibility are matched as literal names here; the other cases
				// use the child classes' constants.
				case "Property":
					return new LXDProperty(this);
				case LXDMotorDataSet.LXD_MOTORDATASET:
					return new LXDMotorDataSet(this);
				case LXDParameterValueSet.LXD_PARAMETERVALUESET:
					return new LXDParameterValueSet(this);
				case "Compatibility":
					return new LXDCompatibility(this);
				default:
					return base.CreateChild(childElementName);
			}
		}
		/// <summary>
		/// Returns the LXDProperty with the given name.
		/// </summary>
		public LXDProperty GetProperty(string propertyName) {
			// Compares with ==, so a null name matches a property that has no Name attribute.
			foreach (LXDElement child in _childList) {
				LXDProperty property = child as LXDProperty;
				if (property != null && property.Name == propertyName) {
					return property;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the value of the property with the given name.
		/// </summary>
		public string GetPropertyValue(string propertyName) {
			foreach (LXDElement child in _childList) {
				LXDProperty property = child as LXDProperty;
				if (property != null && property.Name == propertyName) {
					return property.Value;
				}
			}
			return null;
		}
		/// <summary>
		/// Adds a property to the device.
		/// </summary>
		/// <param name="propertyName"> name of the property</param>
		/// <param name="propertyValue"> value of the property</param>
		public void AddProperty(string propertyName, string propertyValue) {
			LXDProperty property = new LXDProperty(this);
			property.Name = propertyName;
			property.Value = propertyValue;            
		}

		/// <summary>
		/// Returns an empty collection rather than null when the motor has no identity.
		/// </summary>
		internal StringCollection GetPreviewRIDs() {
			if (MotorIdentity != null) {
				return LXDServiceProvider.GetAllChildRIDsOf(MotorIdentity);
			}
			return new StringCollection();
		}

		internal override void Read(XmlReader xmlReader) {
			// Reading goes through the preview path, so ReadingPreviewCompleted below can stop
			// reading once the identity is present.
			ReadWithPreview(xmlReader);
		}

		/// <summary>
		/// This is required to speed up reading preview needing only the motor definition.
		/// </summary>
		protected override bool ReadingPreviewCompleted() {
			// Stops the preview read as soon as a MotorIdentity child has been read, and marks the
			// enclosing document as preview-complete.
			if (MotorIdentity != null) {
                EnclosingLXD.PreviewCompleted = true;
				return true;
			}
			return false;
		}

		#region LXDMotor' Attributes

		/// <summary>
		/// Returns the value of the attribute &lt;InComplete&gt;
		/// </summary>
		public bool InComplete {
			get {
				// A missing attribute counts as false. Boolean.Parse accepts "true"/"false" in any
				// case and throws on any other text.
				if (_attributes[LXD_INCOMPLETE] == null) { return false; }
				else return Boolean.Parse(_attributes[LXD_INCOMPLETE]);
			}
			set {
				// Written in lower case, e.g. "true", the same form the getter reads back.
				if (_attributes[LXD_INCOMPLETE] == null) _attributes.Add(LXD_INCOMPLETE, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
				else _attributes[LXD_INCOMPLETE] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
			}
		}

		#endregion

		#region LXDMotor' Child Elements

		/// <summary>
		/// Returns the <code>MotorIdentity</code> of the motor. 
		/// Returns <code>null</code> as a valid result.
		/// </summary>
		public LXDMotorIdentity MotorIdentity {
			get {
				return GetFirstChildWith(LXDMotorIdentity.LXD_MOTORIDENTITY) as LXDMotorIdentity;
			}
		}

		/// <summary>
		/// Returns all properties of the motor
		/// </summary>
		public ICollection<LXDProperty> Properties {
			get {
				List<LXDProperty> properties = new List<LXDProperty>();
				foreach (LXDElement child in _childList) {
					LXDProperty property = child as LXDProperty;

					if (property != null) {
						properties.Add(property);
					}
				}
				return properties;
			}
		}
		/// <summary>
		/// Returns the <code>MotorDataSet</code> of the motor LXDMOTORDATASET. 
		/// </summary>
		public LXDMotorDataSet MotorDataSet {
			get {
				// Only the first MotorDataSet child is returned; later ones are ignored.
				return GetFirstChildWith(LXDMotorDataSet.LXD_MOTORDATASET) as LXDMotorDataSet;
			}
		}
		/// <summary>
		/// Returns the <code>ParameterValueSet</code> of the device that is specified in the current document.
		/// </summary>
		public LXDParameterValueSet ParameterValueSet {
			get {
				return GetFirstChildWith(LXDParameterValueSet.LXD_PARAMETERVALUESET) as LXDParameterValueSet;
			}
		}
		/// <summary>
		/// Returns the <code>Compatibility</code> of the device that is specified in the current document.
		/// </summary>
		public LXDCompatibility Compatibility
		{
			get
			{
				// Matched by a literal element name; returns null if the first such child is not
				// an LXDCompatibility.
				return GetFirstChildWith("Compatibility") as LXDCompatibility;
			}
		}
		#endregion
	}
}
