/*
 * Models an XML element that carries two plain string attributes and holds code value patterns,
 * object value patterns and properties as typed children. Children get their types in two ways:
 * when XML is read, CreateChild maps each child tag name to the matching class, and when building
 * in code, the generic CreateChild<T> of the base accepts only the three types that
 * IsAllowedChildType lists. The typed collections filter the shared child list by runtime type.
 * Other children, such as unknown tags kept as plain elements, stay in the list but never appear
 * in these collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLia.Model
{
    public class LDALanrovelSoftwareIdentification : LDAElement
    {
        public const string LanrovelSoftwareIdentificationElementName = "LanrovelSoftwareIdentification";
        public const string EncodedTypeAttributeName = "EncodedType";
        public const string VersionAttributeName = "Version";

        public LDALanrovelSoftwareIdentification(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // The base constructor leaves the name unset, so it is filled in here. CloneTo creates
            // its copy through this one-argument constructor and then overwrites the name with the
            // source's.
            ElementName = LanrovelSoftwareIdentificationElementName;
        }

        /// <summary>
        /// Keeps the caller's tag name, so the element is written under that name instead of the
        /// default.
        /// </summary>
        public LDALanrovelSoftwareIdentification(LDAElement parentLdaElement, string elementName)
            : base(parentLdaElement, elementName)
        {
        }



        public string EncodedType
        {
            get { return GetAttribute(EncodedTypeAttributeName); }
            set { SetAttribute(EncodedTypeAttributeName, value); }
        }

        public string Version
        {
            get { return GetAttribute(VersionAttributeName); }
            set { SetAttribute(VersionAttributeName, value); }
        }

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // The check compares types for equality, so subclasses of these three are refused.
            if (typeOfChild == typeof(LDACodeValuePattern) ||
                typeOfChild == typeof(LDAObjectValuePattern) ||
                typeOfChild == typeof(LDAProperty))
            {
                return true;
            }
            return false;
        }

        internal override LDAElement CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case LDACodeValuePattern.CodeValuePatternElementName:
                    return new LDACodeValuePattern(this);

                case LDAObjectValuePattern.ObjectValuePatternElementName:
                    return new LDAObjectValuePattern(this);

                case LDAProperty.PropertyElementName:
                    return new LDAProperty(this);

                default:
                    // Tag names without a case become plain elements, so unknown content survives
                    // a read and is written back by the base Write.
                    return base.CreateChild(childElementName);
            }
        }

        public ICollection<LDACodeValuePattern> CodeValuePatterns
        {
            get
            {
                // A new list is built on each call; adding to it or removing from it does not
                // change the children.
                List<LDACodeValuePattern> codeValuePatternList = new List<LDACodeValuePattern>();
                foreach (LDAElement child in ChildList)
                {
                    LDACodeValuePattern currentCodeValuePattern = child as LDACodeValuePattern;
                    if (currentCodeValuePattern != null)
                    {
                        codeValuePatternList.Add(currentCodeValuePattern);
                    }
                }
                return codeValuePatternList;
            }
        }

        public ICollection<LDAObjectValuePattern> ObjectValuePatterns
        {
            get
            {
                List<LDAObjectValuePattern> objectValuePatternList = new List<LDAObjectValuePattern>();
                foreach (LDAElement child in ChildList)
                {
                    LDAObjectValuePattern currentObjectValuePattern = child as LDAObjectValuePattern;
                    if (currentObjectValuePattern != null)
                    {
                        objectValuePatternList.Add(currentObjectValuePattern);
                    }
                }
                return objectValuePatternList;
            }
        }

        public ICollection<LDAProperty> Properties
        {
            get { return ChildList.OfType<LDAProperty>().ToList(); }
        }
    }
}
