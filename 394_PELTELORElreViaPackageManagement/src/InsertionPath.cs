using System;
using System.Xml;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Represents the new-style insertion path for a command.
    /// </summary>
    internal class InsertionPath : IInsertionPath
    {
        /// <summary>
        /// Constructs an instance of <see cref="InsertionPath"/> using the specified parameters.
        /// </summary>
        /// <param name="element">The element to construct the instance from.</param>
        /// <param name="package">The object representing the loaded package.</param>
        /// <exception cref="ArgumentNullException"><paramref name="element"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.Xml.Schema.XmlSchemaException">The XML contents don't match the specified schema.</exception>
        public InsertionPath(XmlElement element, Package package)
        {
            // Unlike Popup, this constructor does not check package, because it only passes it on
            // to each Popup, which checks it itself.
            if (element == null) throw new ArgumentNullException("element");

            XmlHelper.CheckAllowedElementsNoAttributes(element, new[] { "Popup" });

            // At least one Popup is required; the array order is the menu hierarchy from the top
            // level down.
            XmlElement[] popupElements = XmlHelper.GetRequiredMultipleElements(element, "Popup");
            this.Popups = Array.ConvertAll(popupElements, popupElement => (IPopup)new Popup(popupElement, package));
        }

        /// <summary>
        /// Constructs an instance of <see cref="InsertionPath"/> with sensible default values.
        /// </summary>
        public InsertionPath()
        {
            // The default path has a single popup with no name and no position; code that reads
            // popup.Name must allow for that until it is set.
            var popup = new Popup();
            var popupsList = new List<IPopup> { popup };
            this._popups = popupsList.ToArray();
        }

        #region IInsertionPath implementation

        /// <summary>
        /// Stores the list of <see cref="IPopup"/>s that determine the primary insertion path.
        /// </summary>
        private IPopup[] _popups;

        /// <summary>
        /// Called by the <see cref="IFrameConfiguration"/> implementation in ELREVIA to access the value of the <see cref="InsertionPath2"/> element in
        /// the package XML file.
        /// </summary>
        public IPopup[] Popups
        {
            get
            {
                return this._popups;
            }
            set
            {
                this._popups = value;
            }
        }

        #endregion
    }
}
