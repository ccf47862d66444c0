using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml;
using System;
using PELTELOR.ElreVia.ProfinetIO.ImportDevice;

namespace _3S.ElreVia.ProfinetIO.ImportDevice
{
    /// <summary>
    /// This schema describes a ElreVia Device Description File.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable = false, ElementName = "DeviceDescription")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class DeviceDescription {
        
        private DeviceDescriptionTypes typesField;

        private DeviceDescriptionParameterFilterFlags parameterFilterFlagsField;

        private System.Collections.Generic.List<DeviceDescriptionStrings> stringsField;

        private DeviceDescriptionFiles filesField;

        private DeviceDescriptionDevice deviceField;

        private System.Collections.Generic.List<DeviceDescriptionModule> modulesField;

        public DeviceDescription() {
        


        }

        public DeviceDescription( DeviceDescriptionTypes types,
                        DeviceDescriptionParameterFilterFlags parameterFilterFlags,
                        System.Collections.Generic.List<DeviceDescriptionStrings> strings,
                        DeviceDescriptionFiles files,
                        DeviceDescriptionDevice device,
                        System.Collections.Generic.List<DeviceDescriptionModule> modules)
        {
            this.typesField = types;
            this.parameterFilterFlagsField = parameterFilterFlags;
            this.stringsField = strings;
            this.filesField = files;
            this.deviceField = device;
            this.modulesField = modules;
        }

        [System.Xml.Serialization.XmlElement(Order = 0, ElementName = "Types")]
        public DeviceDescriptionTypes Types {
            get {
                return this.typesField;
            }
            set {
                if ((value == null))
                {
                    throw new System.ArgumentNullException("Types");
                }
                if ((object.ReferenceEquals(this.typesField, value) != true))
                {
                    this.typesField = value;
                }
            }
        }

        [System.Xml.Serialization.XmlElement(Order = 1, ElementName = "ParameterFilterFlags")]
        public DeviceDescriptionParameterFilterFlags ParameterFilterFlags {
            get {
                return this.parameterFilterFlagsField;
            }
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException("ParameterFilterFlags");
                }
                if ((object.ReferenceEquals(this.parameterFilterFlagsField, value) != true))
                {
                    this.parameterFilterFlagsField = value;
                }
            }
        }

        [System.Xml.Serialization.XmlElement("Strings", Order = 2)]
        public System.Collections.Generic.List<DeviceDescriptionStrings> Strings {
            get {
                return this.stringsField;
            }
            set {
                if ((object.ReferenceEquals(this.stringsField, value) != true))
                {
                    this.stringsField = value;
                }
            }
        }

        [System.Xml.Serialization.XmlElement(Order = 3, ElementName = "Files")]
        public DeviceDescriptionFiles Files {
            get {
                return this.filesField;
            }
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException("Files");
                }
                if ((object.ReferenceEquals(this.filesField, value) != true))
                {
                    this.filesField = value;
                }
            }
        }

        [System.Xml.Serialization.XmlElement(Order = 4, ElementName = "Device")]
        public DeviceDescriptionDevice Device {
            get {
                return this.deviceField;
            }
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException("Device");
                }
                if ((object.ReferenceEquals(this.deviceField, value) != true))
                {
                    this.deviceField = value;
                }
            }
        }

        [System.Xml.Serialization.XmlArray(Order = 5, ElementName = "Modules")]
        [System.Xml.Serialization.XmlArrayItem("Module", IsNullable = false)]
        public System.Collections.Generic.List<DeviceDescriptionModule> Modules {
            get {
                return this.modulesField;
            }
            set {
                if ((object.ReferenceEquals(this.modulesField, value) != true))
                {
                    this.modulesField = value;
                }
            }
        }
    }

    /// <summary>
    /// This schema describes the type definitions in a ElreVia Device Description File.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class DeviceDescriptionTypes {
        
        private object[] itemsField;
        
        private ItemsChoiceType[] itemsElementNameField;
        
        private string namespaceField;
        
        public DeviceDescriptionTypes() {
        }

        public DeviceDescriptionTypes(object[] items,
                        ItemsChoiceType[] itemsElementName,
                        string @namespace)
        {
            this.itemsField = items;
            this.itemsElementNameField = itemsElementName;
            this.namespaceField = @namespace;

        }
        
        [System.Xml.Serialization.XmlElementAttribute("ArrayType", typeof(ArraydefType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("BitfieldType", typeof(BitfielddefType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("EnumType", typeof(EnumdefType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("RangeType", typeof(RangedefType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("StructType", typeof(StructdefType), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("UnionType", typeof(StructdefType), Order=0)]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                if ((object.ReferenceEquals(this.itemsField, value) != true))
                {
                    this.itemsField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName", Order=1)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                if ((object.ReferenceEquals(this.itemsElementNameField, value) != true))
                {
                    this.itemsElementNameField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="NCName", AttributeName = "namespace")]
        public string Namespace {
            get {
                return this.namespaceField;
            }
            set {
                if ((object.ReferenceEquals(this.namespaceField, value) != true))
                {
                    this.namespaceField = value;
                }
            }
        }
    }
    
    /// <summary>
    /// This object defines a ElreVia data frame type of type ARRAY.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="ArraydefType")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ArraydefType {
        
        private ArraydefTypeFirstDimension firstDimensionField;
        
        private DimensionType secondDimensionField;
        
        private DimensionType thirdDimensionField;
        
        private System.Collections.Generic.List<System.Xml.XmlElement> anyField;
        
        private string basetypeField;
        
        private string nameField;
        
        public ArraydefType() {
        }

        public ArraydefType(ArraydefTypeFirstDimension firstDimension,
                        DimensionType secondDimension,
                        DimensionType thirdDimension,
                        System.Collections.Generic.List<System.Xml.XmlElement> any,
                        string basetype,
                        string name)
        {
            this.firstDimensionField = firstDimension;
            this.secondDimensionField = secondDimension;
            this.thirdDimensionField = thirdDimension;
            this.anyField = any;
            this.basetypeField = basetype;
            this.nameField = name;
        }

        [System.Xml.Serialization.XmlElement(Order=0, ElementName = "FirstDimension")]
        public ArraydefTypeFirstDimension FirstDimension {
            get {
                return this.firstDimensionField;
            }
            set {
                if ((value == null))
                {
                    throw new System.ArgumentNullException("FirstDimension");
                }
                if ((object.ReferenceEquals(this.firstDimensionField, value) != true))
                {
                    this.firstDimensionField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElement(Order=1, ElementName = "SecondDimension")]
        public DimensionType SecondDimension {
            get {
                return this.secondDimensionField;
            }
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException("SecondDimension");
                }
                if ((object.ReferenceEquals(this.secondDimensionField, value) != true))
                {
                    this.secondDimensionField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElement(Order=2, ElementName = "ThirdDimension")]
        public DimensionType ThirdDimension {
            get {
                return this.thirdDimensionField;
            }
            set {
                if ((value == null)) {
                    throw new System.ArgumentNullException("ThirdDimension");
                }
                if ((object.ReferenceEquals(this.thirdDimensionField, value) != true))
                {
                    this.thirdDimensionField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAnyElementAttribute(Order=3)]
        public System.Collections.Generic.List<System.Xml.XmlElement> Any {
            get {
                return this.anyField;
            }
            set {
                if ((object.ReferenceEquals(this.anyField, value) != true)) {
                    this.anyField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="NMTOKEN", AttributeName = "basetype")]
        public string Basetype {
            get {
                return this.basetypeField;
            }
            set {
                if ((object.ReferenceEquals(this.basetypeField, value) != true)) {
                    this.basetypeField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="NCName", AttributeName = "name")]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                if ((object.ReferenceEquals(this.nameField, value) != true)) {
                    this.nameField = value;
                }
            }
        }
    }
    
    /// <summary>
    /// This object defines the first dimension of an ArraydefType.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    public class ArraydefTypeFirstDimension : DimensionType {
    }
    
    /// <summary>
    /// This object defines the border of a dimension.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="DimensionType")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class DimensionType {
        
        private int lowerBorderField;

        private int upperBorderField;

        public DimensionType() {
        }

        public DimensionType( int lowerBorder,
                        int upperBorder)
        {
            this.lowerBorderField = lowerBorder;
            this.upperBorderField = upperBorder;
        }

        [System.Xml.Serialization.XmlElement(Order=0, ElementName = "LowerBorder")]
        public int LowerBorder {
            get {
                return this.lowerBorderField;
            }
            set {
                if ((this.lowerBorderField != value)) {
                    this.lowerBorderField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElement(Order=1, ElementName = "UpperBorder")]
        public int UpperBorder {
            get {
                return this.upperBorderField;
            }
            set {
                if ((this.upperBorderField != value)) {
                    this.upperBorderField = value;
                }
            }
        }
    }

    /// <summary>
    /// This object defines the subobject of an ObjectType.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3082")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd", IsNullable=true, ElementName="ChildObjectType")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ChildObjectType {
        
        private string objectGuidField;
        
        private string objectNameField;
        
        private System.Collections.Generic.List<ChildObjectType> childObjectField;
        
        private bool requiredField;
        
        public ChildObjectType() {
            this.requiredField = false;
        }

        [System.Xml.Serialization.XmlElement(Order=0, ElementName = "ObjectGuid")]
        public string ObjectGuid {
            get {
                return this.objectGuidField;
            }
            set {
                if ((object.ReferenceEquals(this.objectGuidField, value) != true))
                {
                    this.objectGuidField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElement(Order=1, ElementName = "ObjectName")]
        public string ObjectName {
            get {
                return this.objectNameField;
        }
        set {
                if ((object.ReferenceEquals(this.objectNameField, value) != true))
                {
                    this.objectNameField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElement("ChildObject", Order=2)]
        public System.Collections.Generic.List<ChildObjectType> ChildObject {
            get {
                return this.childObjectField;
            }
            set {
                if ((object.ReferenceEquals(this.childObjectField, value) != true))
                {
                    this.childObjectField = value;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "required")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Required {
            get {
                return this.requiredField;
            }
            set {
                if ((this.requiredField != value)) {
                    this.requiredField = value;
                }
            }
        }
    }
}
