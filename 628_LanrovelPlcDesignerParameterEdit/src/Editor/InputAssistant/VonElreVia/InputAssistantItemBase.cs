using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;


namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
	/// <summary>
	/// The base-class for every item in the inputassistant.
	/// </summary>
    public abstract class InputAssistantItemBase : IInputAssistantItem5, IInputAssistantItem4, IInputAssistantItem3, IInputAssistantItem2, IInputAssistantItem
	{
		#region members
		protected string _stName;
		protected string _stQualifiedName;
		protected string _stOrigin;

		/// <summary>Contains the items childs</summary>
		LSortedList<string,IInputAssistantItem> _items;
		protected bool _bDynamic;
		protected IAPreCompileContext _iapcc;
        #endregion

		#region properties
		#region abstract
		/// <summary>
		/// The description in html for the documentation
		/// </summary>
		public abstract string HtmlDocumentation { get; }
		/// <summary>The comment for this item</summary>
		public abstract string Comment { get; }
		/// <summary>The icon for this item, or null if noicon is needed</summary>
		public abstract System.Drawing.Icon Icon { get; }
		/// <summary>
		/// Gives you information if this item could be inserted
		/// into the text 
		/// </summary>
		public abstract bool Selectable { get; set; }
		/// <summary>
		/// Give the type of the item
		/// </summary>
		public abstract string Type { get; }
		/// <summary>
		/// If this item constructs or represents a _GVL structure then return the "_GVL" with this property.
		/// If not return string.Empty.
		/// </summary>
		public abstract string GVLPrefix { get; }
		#endregion

		#region abstract-public functions
		/// <summary>
		/// Derived classes implement this method to fill every item in this group.
		/// </summary>
		public abstract void FillChildren();

		/// <summary>
		/// This method is used to complete the intellisense items
		/// and adds inputItems to all items recursive withs all QualifiedNames
		/// </summary>
		/// <param name="stAccessPath"> give the position where is the cursor </param>
		/// <param name="items">Dictonary with all QualifiedNames and inputItems</param>
		public abstract void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items);
		/// <summary>
		/// Derived classes use this to read out a certain flag of the input assistant item.
		/// </summary>
		/// <param name="itemFlag">One of the flags defined in the enumeration ItemFlags</param>
		/// <returns>The flags value</returns>
		public abstract bool GetFlag( ItemFlags itemFlag );
		#endregion

		#region Public members

		/// <summary>The number of children.</summary>
		/// <returns> the number of children</returns>
		public int ItemCount
		{
			// Children are created lazily, so a dynamic item reports 0 here until GetItems has run
			// FillChildren.
			get{ return _items == null ? 0 : _items.Count;}
		}

		/// <summary>
		/// Name of the Input Assistant Item
		/// </summary>
		/// <remarks>
		/// <example>myVar</example>
		/// </remarks>
		public string Name
		{
			get{ return _stName;}
		}
		/// <summary>
		/// The qualified name of this item.
		/// </summary>
		/// <remarks>
		/// The qualified name depends on the position of the text-cursor.
		/// They must be equal to the names which are extended by the 
		/// semantic-/intellisense-information. If the position of the text-cursor
		/// is in a POU(_FB) instance then the extended names on the left side should be
		/// the instance name and the POU(_FB) name. If the cursor is a structure then the
		/// names of the structure, the POU(_FB) instance and the POU(_FB) name should be used.
		/// </remarks>
		public string QualifiedName
		{
			 get
			 {    string ns = this.Namespace;
				// The namespace prefix is added only when the context is an IPreCompileContext7
				// that demands qualified access and the namespace is not empty. For example,
				// namespace "Lib" and qualified name "GVL.x" give "Lib.GVL.x"; in every other case
				// the name is returned as stored.
				IPreCompileContext7 pcc = null;
				if( _iapcc != null )
					pcc = _iapcc.PCC as IPreCompileContext7;
				bool bNeedsNamespace = pcc != null && pcc.QualifiedAccessOnly && !String.IsNullOrEmpty(ns);
				return bNeedsNamespace ? ns + "." + _stQualifiedName : _stQualifiedName;
			 }
		}
		public virtual string Namespace
		{
			 // Returns an empty string rather than null, so QualifiedName can test it with
			 // IsNullOrEmpty.
			 get { return (_iapcc != null && _iapcc.Namespace != null) ? _iapcc.Namespace : string.Empty; }
            }
			/// <summary>
			/// Gets or sets the value of the origin. Virtual in order to allow overriding in derived class, which fetches
			/// the value dynamically from the original object.
			/// </summary>
		public virtual string Origin
		{
			get { return _stOrigin; }
			set { _stOrigin = value; }
		}
		public IPreCompileContext PreCompileContext
		{
			// Returns null when the item was built without a context adapter.
			get { return _iapcc == null ? null : _iapcc.PCC; }
		}

		/// <summary>
		/// The PreCompileContext adapter used to compile the under-laying code unit.
		/// </summary>
		public IAPreCompileContext IAPreCompileContext
		{
			get { return _iapcc; }
		}
		/// <summary>Specifies the address of the input assistant item.</summary>
		/// <returns>The address of the item.</returns>
		/// <returns>null if this item has no address.</returns>
		public virtual IDirectVariable Address
		{
			get { return null; }
		}

		#endregion
		#endregion

		#region constructors
		/// <summary>
		/// constructor for a new InputAssistantItem
		/// </summary>
		/// <param name="iapcc">a reference to the pre compile context adapter</param>
		/// <param name="stName">name of the element</param>
		/// <param name="stQualifiedName">the qualified name of the element</param>
		/// <param name="bDynamic">if set on true the application tries to fill the items again</param>
		public InputAssistantItemBase(IAPreCompileContext iapcc, string stName, string stQualifiedName, bool bDynamic)
		{
			// Both names must be non-null. Name is the key in the parent's child list and the text
			// shown by ToString.
			if(stName == null)
				throw new System.ArgumentNullException("stName");
			if(stQualifiedName == null)
				throw new System.ArgumentNullException("stQualifiedName");

			_iapcc = iapcc;
			_stName = stName;
			_stQualifiedName = stQualifiedName;
			_bDynamic = bDynamic;
		}

		#endregion
		#region Public methods
		/// <summary>Adds the item to this node.</summary>
		/// <param name="item">the item to add</param>
		public void AddItem(IInputAssistantItem item)
		{
			if(item == null)
				throw new System.ArgumentNullException("item");

			if(_items == null)
				_items = new LSortedList<string,IInputAssistantItem>();

			// Children are keyed by Name, so a second item with the same name is silently dropped
			// and the first one is kept.
			if(!_items.ContainsKey(item.Name))
			{
			    _items.Add(item.Name, item);
			} // if
		}

		/// <summary>Get a copy-array of the children of this node</summary>
		/// <returns>an array which contains the children or an empty array</returns>
		public IInputAssistantItem[] GetItems()
		{
			// FillChildren runs only for dynamic items, and only while no child has been added
			// yet. Once any child exists, later calls do not refill.
			if(_items == null&& _bDynamic)
				FillChildren();

			if(_items != null)
			{
				// Hands out a copy, so callers cannot change the child list. The order follows the
				// sorted keys.
				IInputAssistantItem[] list = new IInputAssistantItem[_items.Count];
				_items.Values.CopyTo(list, 0);
				return list;
			} // if
			
			// An item without children yields an empty array, never null.
			return new IInputAssistantItem[0];
		}

		/// <summary>
		/// Returns the name of the item.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Name;
		}
		#endregion
	}
}
