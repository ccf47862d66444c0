namespace PELTELOR.ElreVia.InputAssistant
{

	#region Using Directives
	using PELTELOR.ElreVia.Core.Components;
	#endregion

	/// <summary>
	/// Category Item for ElreVia Standard Types.
	/// </summary> 
	[TypeGuid("{6922267C-ED90-4ab7-B273-8DA493EA6541}")]
	public class StandardTypesInputAssistantCategory : IStandardTypesInputAssistantCategory
	{
		#region Private variables
		/// <summary>
		/// The name is looked up once when the category is created; a later culture change does not
		/// refresh it until Name is set.
		/// </summary>
		private string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardTypesInputAssistantCategory");
		/// <summary>
		/// Set through CallbackOperator and passed on when the items are collected, so it must be
		/// set before the first GetItems or IsEmpty call.
		/// </summary>
		private AcceptOperatorEventHandler _callback;
		private IInputAssistantItem[] _items;
		#endregion

		#region IInputAssistantCategory2 Members

		/// <summary>
		/// Return all items belonging to this category.
		/// </summary>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, System.Guid objectGuid)
		{
			// Items are collected once and cached; project handle, object GUID and view mode have
			// no effect, since standard types are the same everywhere.
			if(_items == null)
				_items = Common.CollectStandardTypes(_callback);
			return _items;
		}

		/// <summary>
		/// Name of the category.
		/// </summary>
		public string Name
		{
			get { return m_stName; }
			set { m_stName = value; }
		}


		/// <summary>
		/// Get on/off flag.
		/// </summary>
		public bool GetFlag(CategoryFlags cfFlag)
		{
			return false;
		}
      

		/// <summary>
		/// Set on/off flag.
		/// </summary>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
		{
			// do nothing
		}


		/// <summary>
		/// Returns true if no items in the category are currently available.
		/// </summary>
		public bool IsEmpty(int nProjectHandle, System.Guid objectGuid)
		{
			if(_items == null)
				_items = Common.CollectStandardTypes(_callback);
			// A null result from the collector counts as empty and is collected again on the next
			// call.
			if(_items == null || _items.Length == 0)
				return true;
			return false;
		}


		/// <summary>
		/// Returns true if category items are sorted by ElreVia.
		/// </summary>
		public bool Sorted
		{
			get { return false; }
		}


		/// <summary>
		/// Returns true if selected items allow parameters.
		/// </summary>
		/// <remarks>
		/// With this flag I can avoid the flickering of insertion preview.
		/// </remarks>
		public bool EnableWithArguments
		{
			get { return false; }
		}


		/// <summary>
		/// Returns true if all items offer a structured view.
		/// </summary>
		public bool EnableStructuredView
		{
			get { return false; }
		}


		#endregion

		#region IStandardTypesInputAssistantCategory Members

		/// <summary>
		/// Return callback for operator adding. It will be called by ElreVia automatically,
		/// after an item was inserted into the Input Assistant dialog.
		/// </summary>
		public AcceptOperatorEventHandler CallbackOperator
		{
			set
			{
				_callback = value;
			}
		}

		#endregion
	}
}
