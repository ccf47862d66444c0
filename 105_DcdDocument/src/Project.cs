using System;

namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// a Project element
    /// in a drive commissioning data file.
    /// </summary>
    public class Project : Element
    {
        /// <summary>
        /// The name of the
        /// project element.
        /// </summary>
        public const string ConstProject = "Project";

        /// <summary>
        /// The name of the Id attribute in the
        /// project element.
        /// </summary>
        public const string ConstId = "Id";

        /// <summary>
        /// The name of the Url attribute in the
        /// project element.
        /// </summary>
        public const string ConstUrl = "Url";

        #region == protected methods =======================================

        /// <summary>
        /// Determines whether the specified type of element is allowed
        /// as a direct child of the current element.
        /// </summary>
        /// <param name="typeOfChild">Type of the child element.</param>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // No child types may be created through CreateChild<T>; read children still come in as
            // generic elements.
            return false;
        }

        #endregion
        #region == internal methods ========================================
        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal Project(Element parentElement)
            : base(parentElement)
        {
            /* this instance has been initialized */
        }

        /// <summary>
        /// child factory method
        /// </summary>
        /// <param name="childElementName">the name(type) of the child instance</param>
        /// <returns>an instance of the desired child element</returns>
        internal override Element CreateChild(string childElementName)
        {
            // Every child of a Project is read as a generic element.
            return base.CreateChild(childElementName);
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
                return _elementName ?? ConstProject;
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the Id attribute of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string Id
        {
            get
            {
                return GetAttributeValue(ConstId);
            }
            set
            {
                AddAttribute(ConstId, value);
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the Url attribute of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string Url
        {
            get
            {
                return GetAttributeValue(ConstUrl);
            }
            set
            {
                AddAttribute(ConstUrl, value);
            }
        }
        #endregion
    }
}
