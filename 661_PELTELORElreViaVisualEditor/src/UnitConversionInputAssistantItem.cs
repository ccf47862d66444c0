namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;

	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.Core;

	/// <summary>
	/// The UnitConversionInputAssistantItem is used for conversion described in the unit conversion library
	/// </summary>
	public class UnitConversionInputAssistantItem : IInputAssistantItem2
	{
	    /// <summary>
	    /// Name and qualified name are the same string; both are set from stName in the
	    /// constructor.
	    /// </summary>
	    private string _ConvType;
		private Icon _Icon;
		private string _stQualifiedName = string.Empty;
		private string _stName = string.Empty;
        
		/// <summary>
		/// Initializes a new instance of the <see cref="PELTELOR.ElreVia.VisualEditor.UnitConversionInputAssistantItem" /> class.
		/// </summary>
		/// <param name="stName">Name of the new <see cref="PELTELOR.ElreVia.VisualEditor.UnitConversionInputAssistantItem"/>.</param>
		/// <param name="ConversionType">Type of conversion</param>
		/// <param name="iIcon">Icon of the new <see cref="PELTELOR.ElreVia.VisualEditor.UnitConversionInputAssistantItem"  /></param>
		public UnitConversionInputAssistantItem(string stName, string ConversionType, Icon iIcon)
		{
			_stName = stName;
			_stQualifiedName = stName;
		    _ConvType = ConversionType;
			_Icon = iIcon;
		}

		/// <summary>
        /// Gets a value indicating whether this UnitConversionInputAssistantItem is selectable.
		/// </summary>
        public bool Selectable
		{
			get { return true; }
		}

        /// <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantItemSupportsDocumentation.HtmlDocumentation"/>
		public string HtmlDocumentation
		{
			get { return null; }
		}

        /// <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantItem.GetItems"/>
		public IInputAssistantItem[] GetItems()
		{
			return null;
		}

		#region IInputAssistantItem Members

		/// <summary>
        /// Gets the name of this UnitConversionInputAssistantItem.
		/// </summary>
		public string Name
		{
			get { return _stName; }
		}

		/// <summary>
        /// Gets the type of this UnitConversionInputAssistantItem.
		/// </summary>
		public string Type
		{
            get { return _ConvType;}
		}

		/// <summary>
        /// Gets the icon of this UnitConversionInputAssistantItem.
		/// </summary>
		public Icon Icon
		{
			get 
			{
				// Falls back to the shared unit conversion icon when no icon was passed to the
				// constructor.
				if (_Icon != null)
				{
					return _Icon;
				}
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.UnitConversion_Editor.ico");
			}
		}

		/// <summary>
        /// Gets the qualified name of this UnitConversionInputAssistantItem.
		/// </summary>
		public string QualifiedName
		{
			get { return _stQualifiedName; }
		}

	    #endregion

		#region IInputAssistantItem2 Members

		/// <summary>
		/// The setter ignores the value, so Selectable stays true.
		/// </summary>
		bool IInputAssistantItem2.Selectable
		{
			set {}
		}

		/// <summary>
        /// Gets the comment of this UnitConversionInputAssistantItem.
		/// </summary>
		public string Comment 
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Adds the intelli sense items.
		/// </summary>
		/// <param name="stAccessPath">The access path.</param>
		/// <param name="items">The dictionary containing the items by name.</param>
		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			// The first item added under a name is kept. Later items with the same name do not
			// replace it.
			if (!items.ContainsKey(this.Name))
			{
				items[this.Name] = this;
			}
		}
	#endregion
	}
}
