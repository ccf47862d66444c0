using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.AttachedElementInstance
{
    /// <summary>
    /// Input assistant entry for one attached element instance. It is a leaf: it has no child items
    /// and no type, and both its name and qualified name are the bare instance name.
    /// </summary>
    internal sealed class AttachedElementInstanceInputAssistantItem : IInputAssistantItem, IInputAssistantItemSupportsDocumentation
    {
		#region Data
		/// <summary>
		/// The name of the attached element.
		/// </summary>
		private string _stInstanceName = string.Empty;

		/// <summary>
		/// The <see cref="VisualElementDescription"/> to use.
		/// </summary>
		private VisualElementDescription _visualElementDescription;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stInstanceName">The instance name.</param>
		/// <param name="visualElementDescription">The <see cref="VisualElementDescription"/> to use.</param>
		internal AttachedElementInstanceInputAssistantItem(string stInstanceName, VisualElementDescription visualElementDescription)
		{
			_stInstanceName = stInstanceName;
			_visualElementDescription = visualElementDescription;
		}

		#endregion


		#region Implementation of interface IInputAssistantItem

        /// <summary>
        /// Gets a value indicating whether this IInputAssistantItem instance can be selected.
        /// </summary>
        public bool Selectable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the extended description for the input assistant item in HTML.
        /// </summary>
        public string HtmlDocumentation
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the items of this IInputAssistantItem instance.
        /// </summary>
        public IInputAssistantItem[] GetItems()
        {
            return null;
        }

        /// <summary>
        /// Gets the name of this IInputAssistantItem instance. The return value is similar to a ELREVIA identifier.
        /// It should be qualified by the qualified name of the parent.
        /// </summary>
        public string Name
        {
            get
            {
                return this._stInstanceName;
            }
        }

        /// <summary>
        /// Gets the type of this IInputAssistantItem instance.
        /// </summary>
        public string Type
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the icon for this IInputAssistantItem instance.
        /// </summary>
        public Icon Icon
        {
            get
            {
                // This throws if the item was built with a null description.
                return this._visualElementDescription.Icon;
            }
        }

        /// <summary>
        /// Gets the qualified name of this IInputAssistantItem instance.
        /// </summary>
        public string QualifiedName
        {
            get
            {
                return this._stInstanceName;
            }
        }

		/// <summary>
		/// Returns the documentation for this item.
		/// </summary>
		public string Documentation
		{
			get
			{
				// The HTML comes from a resource format string filled in with the description's
				// display name.
				return string.Format(Strings.AttachedVisuElementHtmlDocu_Text, this._visualElementDescription.DisplayName);
			}
		}

		/// <summary>
		/// Returns a list of inputs and outputs. If there are none, null is returned.
		/// </summary>
		public IEnumerable<IDocumentationItem> InputsOutputs
		{
			get
			{
				return null;
			}
		}

		#endregion
    }
}
