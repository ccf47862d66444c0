/*
 * Wraps one visualization object as a selectable leaf of the input assistant, carrying a display
 * name, a qualified name and the object's stub. The constructor rejects a null stub and any object
 * whose type is not a visual object, so VisualizationStub always refers to a visualization.
 */
using System;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Summary description for VisualizationInputAssistantItem.
	/// </summary>
	public class VisualizationInputAssistantItem : IInputAssistantItem
	{
		private IMetaObjectStub	_mosVisu;
		private string _stQualifiedName = string.Empty;
        private string _stName = string.Empty;

		public VisualizationInputAssistantItem(string stName, string stQualifiedName, IMetaObjectStub mosVisu)
		{
			if (mosVisu == null)
				throw new ArgumentNullException("mosVisu");
			if (! typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType))
				throw new ArgumentException("no visual object", "mosVisu");
			
            this._stName          = stName;
			this._stQualifiedName = stQualifiedName;
			this._mosVisu			  = mosVisu;
		}

		/// <summary>
		/// Leaves the qualified name empty, and since GetItemsUsed keys its dictionary by qualified
		/// name, all items built this way share the empty key.
		/// </summary>
		public VisualizationInputAssistantItem(string stName, IMetaObjectStub mosVisu) : this(stName, string.Empty, mosVisu)
		{
		}

#region IInputAssistantItem implementation

		public bool Selectable
		{
			get
			{
				return true;
			}
		}

		public string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		public IInputAssistantItem[] GetItems()
		{
			// Returns null rather than an empty array, since the item has no children.
			return null;
		}

		public string Name
		{
			get
			{
				return this._stName;
			}
		}

		public string Type
		{
			get
			{
				return null;
			}
		}

		public System.Drawing.Icon Icon
		{
			get
			{
				return Icons.VisuIconSmall;
			}
		}
#endregion

		public string QualifiedName
		{
			get
			{
				return this._stQualifiedName;
			}
		}

		public IMetaObjectStub VisualizationStub
		{
			get
			{
				return this._mosVisu;
			}
		}
	}
}
