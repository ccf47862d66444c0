namespace PELTELOR.ElreVia.InputAssistant
{
  #region Using Directives
  using System;
  using System.Drawing;
  using PELTELOR.ElreVia;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Utilities;
	using System.Collections.Generic;
  #endregion

  /// <summary>
  /// Base class for all input assistant items. To simplify the implementation of IInputAssistantItem
  /// </summary>
  public abstract class InputAssistantItemBase : IInputAssistantItem5
  {
    #region Instance variables
    /// <summary>
    /// Name of item.
    /// </summary>
	protected string _stName;
    /// <summary>
    /// Qualified name of item. This is the name used for a call. For local objects
    /// this can be the same as _name. It may differ in case of a library, etc.
    /// </summary>
    protected string _stQualifiedName;
    protected string _stOrigin;
		/// <summary>
		/// Children are keyed by name and created only on the first AddItem, so a null list means
		/// there are no children yet.
		/// </summary>
		private LSortedList<string, IInputAssistantItem> _items;
    /// <summary>
    /// Flag if this is a dynamic object.
    /// </summary>
	protected bool _bDynamic;
    /// <summary>
    /// Parent collector.
    /// This may be null. In this case local objects without prefix will be used. The collector
    /// may be valid, but point to a directory.
	/// </summary>
	//avoid ApplicationPCC.ObjectCollector, cause compare of ApplicationPCCs not possible
		protected IAPreCompileContext _iapcc;
    #endregion

    #region Constructor

		public InputAssistantItemBase(IAPreCompileContext iapcc, string stName, string stQualifiedName, bool bDynamic)
		{
			// Both names are required; the qualified name is what gets inserted into code.
			if(stName == null)
				throw new ArgumentNullException("stName");
			if(stQualifiedName == null)
				throw new ArgumentNullException("stQualifiedName");

			_iapcc = iapcc;
			_stName = stName;
			_stQualifiedName = stQualifiedName;
			_bDynamic = bDynamic;
		}
		
		#endregion

    #region IInputAssistantItem Implementation

    /// <summary>
    /// Add an item.
    /// </summary>
    /// <param name="item">item</param>
    public void AddItem(IInputAssistantItem item)
    {
      if(item == null)
        throw new ArgumentNullException("item");
      if(_items == null)
        _items = new LSortedList<string, IInputAssistantItem>();
      // An item whose name is already present is dropped silently, so the first item added under a
      // name wins.
      if(!_items.ContainsKey(item.Name))
        _items.Add(item.Name, item);
    }

    /// <summary>
    /// Getter method to return a count of items if available.
    /// </summary>
    /// <returns>Count of items.</returns>
    public int ItemCount 
    { 
      get 
      {
        if(_items == null)
          return 0;
        return _items.Count;
      }
    }

    /// <summary>
    /// Getter method to return all children.
    /// </summary>
    /// <returns>Array of input assistant items.</returns>
    public IInputAssistantItem[] GetItems() 
    {
      // Dynamic items fill their children lazily on first access; once filled they are never
      // collected again.
      if(_items == null && _bDynamic)
        FillChildren();

      if(_items != null)
      {
        // A copy is returned, so callers can change the array without touching the internal list.
        IInputAssistantItem[] items = new IInputAssistantItem[_items.Count];
        _items.Values.CopyTo(items, 0);
        return items;
      }

      // An empty array rather than null is returned when there are no children.
      return new IInputAssistantItem[0];
		}

		public abstract void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items);
    
    /// <summary>
    /// Getter for the name of the item.
    /// </summary>
    /// <remarks>
    /// This is the name which is shown in the input assistent.
    /// </remarks>
    /// <returns>Name of item.</returns>
    public string Name
    {
      get { return _stName; }
    }

    /// <summary>
    /// Getter for the qualified name of the item.
    /// </summary>
    /// <remarks>
    /// This name is the name used to reference the item in code.
    /// </remarks>
    public string QualifiedName
    {
      get {          
				string ns = Namespace;
				IPreCompileContext7 pcc7 = null;
				if(_iapcc != null)
					pcc7 = _iapcc.PCC as IPreCompileContext7;
				// The namespace is prefixed only when the context allows qualified access only and
				// a namespace exists, so for a namespace "Lib" and a name "Fb" the result is
				// "Lib.Fb"; otherwise "Fb".
				if(pcc7 != null && pcc7.QualifiedAccessOnly && !String.IsNullOrEmpty(ns))
				{
					return ns + "." + _stQualifiedName;
				}
				return _stQualifiedName;
      }
    }

    /// <summary>
    /// Getter for the namespace of the item. Empty if there is none.
    /// </summary>
    public virtual string Namespace
    {
      get 
			{
				// Without a context or namespace this returns an empty string instead of null, so
				// callers can test it with IsNullOrEmpty.
				if(_iapcc != null && _iapcc.Namespace != null)
					return _iapcc.Namespace;
				return string.Empty;
			}
    }

    /// <summary>
    /// Getter for the origin of the item.
    /// </summary>
    /// <returns>Origin of item.</returns>
    public virtual string Origin
    {
      get { return _stOrigin; }
      set { _stOrigin = value; }
    }

    /// <summary>
    /// Getter for the parent collector of the item.
    /// </summary>
    public IPreCompileContext PreCompileContext
    {
			// Null when the item has no precompile context, which the base class allows.
			get { return _iapcc != null ? _iapcc.PCC : null; }
    }

    /// <summary>
    /// Getter for the precompile context wrapper of the item.
    /// </summary>
    public IAPreCompileContext IAPreCompileContext
    {
			get { return _iapcc; }
    }
	
		public virtual IDirectVariable Address
		{
			get {return null;}
		}

		/// <summary>
		/// Getter for the icon.
		/// </summary>
		public abstract System.Drawing.Icon Icon { get; }
		
    /// <summary>
    /// Get a flag.
    /// </summary>
    /// <param name="itemFlag">Requested flag.</param>
    /// <returns>Value of the flag.</returns>
    public abstract bool GetFlag(ItemFlags itemFlag);

    /// <summary>
    /// Getter for the documentation.
    /// </summary>
    /// <returns>HTML formatted string</returns>
    public abstract string HtmlDocumentation { get; }

    /// <summary>
    /// Getter for the comment.
    /// </summary>
    public abstract string Comment { get; }
#endregion

		/// <summary>
		/// Getter for the type of the item.
		/// </summary>
		/// <remarks>
		/// The types themselve have to be defined. For example:
		/// Boolean|Integer|String.
		/// </remarks>
		/// <returns>Type of item as string.</returns>
		public abstract string Type { get; }

		public override string ToString()
		{
			// Returns the display name, so list controls that show items through ToString show the
			// same text as Name.
			return Name;
		}
    #region Template Methods
    /// <summary>
    /// Fill children.
    /// </summary>
    /// <remarks>This has to be implemented in every descendant. Because this method will be
    /// called in GetItems and GetItemCount if necessary.</remarks>
    public abstract void FillChildren();
    public abstract bool Selectable { get; set; }
		#endregion

		public abstract string GVLPrefix {get; }
  }
}
