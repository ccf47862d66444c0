using System;
using System.Xml;
using System.Xml.Schema;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Represents the information contained in the "InsertionPosition" element of a "Popup" element in the "InsertionPath2" element of a package definition.
    /// This information is used when adding a command to the menu bar of the ELREVIA IDE. Its purpose is similar to the <see cref="CommandInsertionPosition"/>.
    /// </summary>
    internal class PopupInsertionPosition : IPopupInsertionPosition
    {
        /// <summary>
        /// Constructs an instance of <see cref="PopupInsertionPosition"/> using the specified parameters.
        /// </summary>
        /// <param name="element">The element to construct the instance from.</param>
        /// <param name="package">The object representing the loaded package.</param>
        /// <exception cref="ArgumentNullException"><paramref name="element"/> is <see langword="null"/>.</exception>
        /// <exception cref="XmlSchemaException">The XML contents don't match the specified schema.</exception>
        internal PopupInsertionPosition(XmlElement element, Package package)
        {
            if (element == null) throw new ArgumentNullException("element");
            if (package == null) throw new ArgumentNullException("package");

            // Where must be a single text-only element; its value picks which sibling elements are
            // allowed next.
            XmlElement elementWhere = XmlHelper.GetRequiredSingleElement(element, "Where");
            // An empty allowed list rejects any child elements inside Where.
            XmlHelper.CheckAllowedElementsNoAttributes(elementWhere, new string[0]);
            string stWhere = elementWhere.InnerText;
            switch (stWhere)
            {
                case "First":
                    this._where = Where.First;
                    // First and Last take no reference item, so any Command or PopupName child is
                    // rejected as a schema error.
                    XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] { "Where" });
                    break;
                case "Last":
                    this._where = Where.Last;
                    XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] { "Where" });
                    break;
                case "Before":
                    this._where = Where.Before;
                    // Command takes precedence: when a non-empty GUID is given, PopupName is not
                    // read, even if it is present.
                    this._commandGuid = XmlHelper.GetOptionalGuidElement(element, "Command", Guid.Empty);
                    if (this._commandGuid == Guid.Empty)
                    {
                        // Without a command GUID, PopupName becomes mandatory; Before or After
                        // with neither child throws here.
                        this._lstPopupName = XmlHelper.GetRequiredLocalizedStringElement(element, "PopupName", package.StringTable);
                    }
                    XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] { "Where", "Command", "PopupName" });
                    break;
                case "After":
                    this._where = Where.After;
                    this._commandGuid = XmlHelper.GetOptionalGuidElement(element, "Command", Guid.Empty);
                    if (this._commandGuid == Guid.Empty)
                    {
                        this._lstPopupName = XmlHelper.GetRequiredLocalizedStringElement(element, "PopupName", package.StringTable);
                    }
                    XmlHelper.CheckAllowedElementsNoAttributes(element, new string[] { "Where", "Command", "PopupName" });
                    break;
                default:
                    // Values are compared case-sensitively, so "first" or "before" is reported as
                    // an unknown value.
                    throw new XmlSchemaException(string.Format(Properties.Resources.UnknownValue, stWhere, element.Name));
            }
        }

        /// <summary>
        /// Stores the 'Where' member, which determines where the menu item should be inseryed relative to <see cref="_commandGuid"/>.
        /// </summary>
        private Where _where;

        /// <summary>
        /// Stores the 'Command' member, which determines where in the list of menu items the added menu item should be inserted.
        /// It is only used if <see cref="_where"/> is equal to either <see cref="Where.Before"/> or <see cref="Where.After"/>.
        /// If the value of <see cref="_commandGuid"/> is <see cref="Guid.Empty"/>,
        /// the menu item should be inserted based on the value of <see cref="_lstPopupName"/>..
        /// </summary>
        private Guid _commandGuid;

        /// <summary>
        /// Stores the 'PopupName' member, which determines where in the list of menu items the added menu item should be inserted.
        /// It is only used if <see cref="_where"/> is equal to either <see cref="Where.Before"/> or <see cref="Where.After"/>.
        /// This member is only used if <see cref="_commandGuid"/> would not be used.
        /// </summary>
        private ILocalizedString _lstPopupName;

        /// <summary>
        /// Called by the <see cref="IFrameConfiguration"/> implementation in ELREVIA to access the value of the <see cref="Where"/> element in
        /// the package XML file.
        /// </summary>
        public Where Where
        {
            get
            {
                return this._where;
            }
        }

        /// <summary>
        /// Called by the <see cref="IFrameConfiguration"/> implementation in ELREVIA to access the value of the <see cref="Command"/> element in
        /// the package XML file.
        /// </summary>
        public Guid CommandGuid
        {
            get
            {
                return this._commandGuid;
            }
        }

        /// <summary>
        /// Called by the <see cref="IFrameConfiguration"/> implementation in ELREVIA to access the value of the <see cref="PopupName"/> element in
        /// the package XML file.
        /// </summary>
        public ILocalizedString PopupName
        {
            get
            {
                return this._lstPopupName;
            }
        }
    }
}
