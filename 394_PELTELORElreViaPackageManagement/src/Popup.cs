using System;
using System.Xml;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// One level of an InsertionPath2 path: the submenu's localized name and where it goes among
    /// its siblings when it has to be created.
    /// </summary>
    internal class Popup : IPopup
    {
        /// <summary>
        /// Constructs an instance of <see cref="Popup"/> using the specified parameters.
        /// </summary>
        /// <param name="element">The element to construct the instance from.</param>
        /// <param name="package">The object representing the loaded package.</param>
        /// <exception cref="ArgumentNullException"><paramref name="element"/> or <paramref name="package"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.Xml.Schema.XmlSchemaException">The XML contents don't match the specified schema.</exception>
        public Popup(XmlElement element, Package package)
        {
            if (element == null) throw new ArgumentNullException("element");
            if (package == null) throw new ArgumentNullException("package");

            XmlHelper.CheckAllowedElementsNoAttributes(element, new[] { "Name", "InsertionPosition" });

            // The name is matched against existing menus in its neutral and every localized form,
            // and supplies all captions when the submenu is created.
            this._lstName = XmlHelper.GetRequiredLocalizedStringElement(element, "Name", package.StringTable);

            XmlElement elementInsertionPosition = XmlHelper.GetRequiredSingleElement(element, "InsertionPosition");
            this._insertionPosition = new PopupInsertionPosition(elementInsertionPosition, package);
        }

        /// <summary>
        /// Constructs an instance of <see cref="Popup"/> with sensible default values.
        /// </summary>
        public Popup()
        {
        }

        #region IPopup implementation

        /// <summary>
        /// Stores the name of this popup
        /// </summary>
        private ILocalizedString _lstName;

        /// <summary>
        /// Stores the insertion position of this popup within the parent popup.
        /// </summary>
        private IPopupInsertionPosition _insertionPosition;

        /// <summary>
        /// Called by the <see cref="IFrameConfiguration"/> implementation in ELREVIA to access the value of the <see cref="Popup.Name"/> element in the package XML file.
        /// </summary>
        public ILocalizedString Name
        {
            get
            {
                return this._lstName;
            }
            set
            {
                this._lstName = value;
            }
        }

        /// <summary>
        /// Called by the <see cref="IFrameConfiguration"/> implementation in ELREVIA to access the value of the <see cref="Popup.InsertionPosition"/> element in the package XML file.
        /// </summary>
        public IPopupInsertionPosition InsertionPosition
        {
            get
            {
                return this._insertionPosition;
            }
            set
            {
                this._insertionPosition = value;
            }
        }

        #endregion

        /// <summary>
        /// Returns the name of this <see cref="IPopup"/>.
        /// </summary>
        /// <returns>The name of this <see cref="IPopup"/>.</returns>
        /// <remarks>Very useful when it comes to debugging this code.</remarks>
        public override string ToString()
        {
            // Both checks keep the debugger display from failing on a default-constructed popup
            // whose name is unset.
            if (this.Name == null) return string.Empty;
            if (this.Name.LocalizedString == null) return string.Empty;
            return this.Name.LocalizedString;
        }
    }
}
