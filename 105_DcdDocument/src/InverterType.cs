using System.Collections.Generic;

namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// a DriveSolution&gt;Inverter&gt;Type element
    /// in a drive commissioning data file.
    /// </summary>
    public class InverterType : Element
    {
        /// <summary>
        /// The name of the
        /// DriveSolution&gt;Inverter&gt;Type element.
        /// </summary>
        public const string ConstType = "Type";

        /// <summary>
        /// The name of the EncodedTypePattern attribute in the
        /// DriveSolution&gt;Inverter&gt;Type element.
        /// </summary>
        public const string ConstEncodedTypePattern = "EncodedTypePattern";

        #region == protected methods =======================================

        /// <summary>
        /// Determines whether the specified type of element is allowed
        /// as a direct child of the current element.
        /// </summary>
        /// <param name="typeOfChild">Type of the child element.</param>
        /// <returns></returns>
        protected override bool IsAllowedChildType(System.Type typeOfChild)
        {
            // AdditionalSelector is the only type CreateChild<T> accepts here.
            return (typeOfChild == typeof (AdditionalSelector));
        }
        #endregion
        #region == internal methods ========================================
        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal InverterType(Element parentElement)
            : base(parentElement)
        {
            /* this instance has been initialized */
        }

        /// <summary>
        /// Returns the value of the specified additional selector
        /// or null if no additional selector with this name could be found.
        /// </summary>
        /// <param name="name">The name of the additional selector to look for.</param>
        public string GetAdditionalSelectorValue(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // With no children AdditionalSelectors would be null, so this check avoids enumerating
            // null.
            if (ChildCount == 0)
            {
                return null;
            }
            // Only typed children are searched; other children are skipped.
            foreach (var selector in AdditionalSelectors)
            {
                // Throws when a selector has no Name attribute; the first selector with a matching
                // name wins and comparison is case-sensitive.
                if (selector.Name.Equals(name))
                {
                    return selector.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// child factory method
        /// </summary>
        /// <param name="childElementName">the name(type) of the child instance</param>
        /// <returns>an instance of the desired child element</returns>
        internal override Element CreateChild(string childElementName)
        {
            Element toReturn;
            if (childElementName == AdditionalSelector.ConstAdditionalSelector)
            {
                toReturn = new AdditionalSelector(this);
            }
            else
            {
                toReturn = base.CreateChild(childElementName);
            }

            return toReturn;
        }

        #endregion
        #region == public properties =======================================

        /// <summary>
        /// Retrieves/Sets the xml element name of this element.
        /// <para>
        /// If the element name is null the return value will be
        /// the <see cref="Element.ConstElement">
        /// standard element name</see>
        /// of a
        /// <see cref="Element"/>.
        /// </para>
        /// </summary>
        public override string ElementName
        {
            get
            {
                return _elementName ?? ConstType;
            }
        }

        /// <summary>
        /// returns the additional selectors (s. AdditionalSelector)
        /// or null if none present
        /// </summary>
        public IList<AdditionalSelector> AdditionalSelectors
        {
            get
            {
                // Gives an empty list, not null, when children exist but none are selectors.
                return GetChildren<AdditionalSelector>(null);
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the EncodedTypePattern attribute of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string EncodedTypePattern
        {
            get
            {
                return GetAttributeValue(ConstEncodedTypePattern);
            }
            set
            {
                // Stored as given; this class does not interpret the pattern.
                AddAttribute(ConstEncodedTypePattern, value);
            }
        }
        #endregion
    }
}
