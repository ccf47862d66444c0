/*
 * Models a variable element as a node in the ElementT tree, exposing its attributes and child
 * elements as typed properties. Attribute properties read and write text through GetAttributeValue
 * and AddAttribute, converting to the Access enum or to Boolean on the way. Child properties
 * search the children that CreateChild built. CreateChild maps each child element name to the
 * class that will hold it, and IsAllowedChildType lists the child classes this element accepts.
 */
namespace Iodd
{
    using System;
    using System.Collections.Generic;

    public class AbstractVariableT : ElementT
    {
        /// <summary>
        /// Undefined is what the AccessRights getter returns for a missing or unrecognised
        /// attribute; WriteRead has no attribute code of its own.
        /// </summary>
        public enum Access { Undefined, ReadOnly, ReadWrite, WriteOnly, WriteRead };
        public const string ConstId = "id";
        public const string ConstName = "Name";
        public const string ConstDescription = "Description";
        public const string ConstAccessRights = "accessRights";
        public const string ConstReadOnly = "ro";
        public const string ConstReadWrite = "rw";
        public const string ConstWriteOnly = "wo";

        public const string ConstDynamic = "dynamic";
        public const string ConstModifiesOtherVariables = "modifiesOtherVariables";
        public const string ConstExcludedFromDataStorage = "excludedFromDataStorage";
        public const string ConstSubIndexAccessSupported = "subindexAccessSupported";

        /// <summary>
        /// Accepts DatatypeT, DatatypeRefT, TextRefT and RecordItemInfoT children; any other class
        /// yields false.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            return ((typeOfChild == typeof(DatatypeT)) ||
                (typeOfChild == typeof(DatatypeRefT)) ||
                (typeOfChild == typeof(TextRefT)) ||
                (typeOfChild == typeof(RecordItemInfoT)));
        }

        public AbstractVariableT(ElementT parentElement) : base(parentElement) { }
        public AbstractVariableT(ElementT parentElement, string elementName) : base(parentElement, elementName) { }

        /// <summary>
        /// Builds the child object for an element name met in the document. Name and Description
        /// both become TextRefT and are given that name, so the Name and Description getters can
        /// find them again under the same string. Names not listed fall through to the base class.
        /// </summary>
        internal override ElementT CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case "Datatype":
                    return new DatatypeT(this);
                case "DatatypeRef":
                    return new DatatypeRefT(this);
                case "RecordItemInfo":
                    return new RecordItemInfoT(this);
                case AbstractVariableT.ConstName:
                    return new TextRefT(this, AbstractVariableT.ConstName);
                case AbstractVariableT.ConstDescription:
                    return new TextRefT(this, AbstractVariableT.ConstDescription);
                default:
                    return base.CreateChild(childElementName);
            }
        }

        #region Properties
        public string Id
        {
            get { return this.GetAttributeValue(ConstId); }
            set { this.AddAttribute(ConstId, value); }
        }

        /// <summary>
        /// Maps the stored code to Access. Only "ro", "rw" and "wo" are recognised, and the match
        /// is case-sensitive, so "RO" or a missing attribute reads as Undefined.
        /// </summary>
        public Access AccessRights
        {
            get
            {
                var value = GetAttributeValue(ConstAccessRights);
                if (value == AbstractVariableT.ConstReadOnly)
                {
                    return AbstractVariableT.Access.ReadOnly;
                }
                if (value == AbstractVariableT.ConstReadWrite)
                {
                    return AbstractVariableT.Access.ReadWrite;
                }
                if (value == AbstractVariableT.ConstWriteOnly)
                {
                    return AbstractVariableT.Access.WriteOnly;
                }
                return AbstractVariableT.Access.Undefined;
            }
            // Writes the short code for the three known rights. For any other member the enum name
            // is stored: WriteRead stores "WriteRead", which the getter then reads back as
            // Undefined.
            set { AddAttribute(ConstAccessRights, value == Access.ReadOnly ? ConstReadOnly : value == Access.ReadWrite ? ConstReadWrite : value == Access.WriteOnly ? ConstWriteOnly : value.ToString()); }
        }

        /// <summary>
        /// A missing attribute reads as false. Boolean.Parse accepts "true" or "false" in any case,
        /// but throws FormatException on "1", "0" or other text. The setter writes "true" or
        /// "false", which reads back correctly.
        /// </summary>
        public Boolean Dynamic
        {
            get
            {
                string value = GetAttributeValue(ConstDynamic);
                return ((value != null) && Boolean.Parse(value));
            }
            set { AddAttribute(ConstDynamic, value ? "true" : "false"); }
        }

        /// <summary>
        /// Read the same way as Dynamic, so a missing attribute gives false.
        /// </summary>
        public Boolean ModifiesOtherVariables
        {
            get
            {
                string value = GetAttributeValue(ConstModifiesOtherVariables);
                return ((value != null) && Boolean.Parse(value));
            }
            set { AddAttribute(ConstModifiesOtherVariables, value ? "true" : "false"); }
        }

        /// <summary>
        /// Also read like Dynamic, with false for a missing attribute.
        /// </summary>
        public Boolean ExcludedFromDataStorage
        {
            get
            {
                string value = GetAttributeValue(ConstExcludedFromDataStorage);
                return ((value != null) && Boolean.Parse(value));
            }
            set { AddAttribute(ConstExcludedFromDataStorage, value ? "true" : "false"); }
        }

        /// <summary>
        /// Unlike the other flags, a missing attribute reads as true here. The test is value ==
        /// null or the parsed text, so only an explicit "false" gives false.
        /// </summary>
        public Boolean SubIndexAccessSupported
        {
            get
            {
                string value = GetAttributeValue(ConstSubIndexAccessSupported);
                return ((value == null) || Boolean.Parse(value));
            }
            set { AddAttribute(ConstSubIndexAccessSupported, value ? "true" : "false"); }
        }

        /// <summary>
        /// The as cast gives null when the lookup returns nothing of class DatatypeT.
        /// </summary>
        public DatatypeT Datatype
        {
            get { return this.GetFirstChildWith("Datatype") as DatatypeT; }
        }

        public DatatypeRefT DatatypeRef
        {
            get { return this.GetFirstChildWith("DatatypeRef") as DatatypeRefT; }
        }

        /// <summary>
        /// Enumerates the RecordItemInfoT children, the kind CreateChild makes for RecordItemInfo
        /// elements.
        /// </summary>
        public IEnumerable<RecordItemInfoT> RecordItemInfoItems
        {
            get { return this.GetChildren<RecordItemInfoT>(); }
        }

        public TextRefT Name
        {
            get { return this.GetFirstChildWith(ConstName) as TextRefT; }
        }

        public TextRefT Description
        {
            get { return this.GetFirstChildWith(ConstDescription) as TextRefT; }
        }
        #endregion
    }
}
