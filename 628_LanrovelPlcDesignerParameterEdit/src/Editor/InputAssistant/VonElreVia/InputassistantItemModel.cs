using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.InputAssistant;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Tree-table model for the input assistant. _alDisplayedColumns must mirror the model's
    /// columns in the same order, because a position in that list is used as the model and view
    /// column index.
    /// </summary>
    internal class InputAssistantItemModel : VirtualTreeTableModel
	{
		#region Columns enum
		/// <summary>
		/// specifies the columns
		/// </summary>
		[TypeGuid("{E0F60F8E-23B3-4fef-BE99-680865AE11CC}")]
		public enum Columns
		{
			/// <summary>Specifies the name column</summary>
			NAME, 
			/// <summary>Specifies the address column</summary>
			ADDRESS, 
			/// <summary>Specifies the type column</summary>
			TYPE,
			/// <summary>Specifies the origin column</summary>
			ORIGIN 
		};
		#endregion

		#region constructor
		/// <summary>
		/// This constructor initializes a new instance of the <see cref="InputAssistantItemModel" /> class.
		/// </summary>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="objectGuid">Guid of the project</param>
		/// <param name="bDisplayAddressParam">Information to display the address</param>
		/// <param name="bDisplayOriginParam">Information to display the origin</param>
		/// <param name="bDisplayTypeParam">Information to display the type</param>
		/// <param name="view">Represents the Windows tree view control</param>
		public InputAssistantItemModel(int nProjectHandle, Guid objectGuid, bool bDisplayAddressParam, bool bDisplayOriginParam, bool bDisplayTypeParam, TreeTableView view)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_view = view;

			var resourceManager = APEnvironment.Engine.ResourceManager;

			string name = resourceManager.GetString(typeof(Strings), "Name");
			// The name column is always the first column and is never removed. GetColumn also
			// falls back to NAME.
			AddColumn(name, HorizontalAlignment.Left, new InputAssistantItemRenderer(null), TextBoxTreeTableViewEditor.TextBox, false);
			_alDisplayedColumns.Add(Columns.NAME);


			// The order of these assignments matters, because each setter inserts its column at a
			// fixed index that is clamped to the current count. With all three enabled the result
			// is Name, Type, Address, Origin. With type off it is Name, Address, Origin.
			bDisplayType = bDisplayTypeParam;
			bDisplayAddress = bDisplayAddressParam;
			bDisplayOrigin = bDisplayOriginParam;
			
			// Load the small image list with ascending and descending icons for sorting view
			ImageList imageList1 = new ImageList();				
			// Image index 0 must be the ascending icon and 1 the descending icon, because
			// SetHeaderIcons relies on that order.
			imageList1.Images.Add(resourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.Ascending.ico"));
			imageList1.Images.Add(resourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.Descending.ico"));
			view.SmallImageList = imageList1;
		}
		#endregion

		#region members

		/// <summary>
		/// The project handle
		/// </summary>
		int _nProjectHandle;
		/// <summary>
		/// The guid of the object
		/// </summary>
		Guid _objectGuid;
		/// <summary>
		/// The view which displays the model
		/// </summary>
		TreeTableView _view;
		/// <summary>
		/// The column which is currently sorted
		/// </summary>
		Columns _columnSorted;
		/// <summary>
		/// Set or gets the information if the origin should be displayed or not
		/// </summary>
		bool _bDisplayOrigin = true;
		/// <summary>
		/// Set or gets the information if the type should be displayed or not
		/// </summary>
		bool _bDisplayType = true;
		/// <summary>
		/// Set or gets the information if the address should be displayed or not
		/// </summary>
		bool _bDisplayAddress = true;
		/// <summary>
		/// A list with all current displayed columns
		/// </summary>
		LList<Columns> _alDisplayedColumns = new LList<Columns>();
		/// <summary>
		/// Is true if the content is sorted in an ascending way
		/// </summary>
		bool _bAcsending = true;
		#endregion

		#region properties
		/// <summary>
		/// Set or gets the information if the origin should be displayed or not
		/// </summary>
		public bool bDisplayOrigin
		{
			get{ return _bDisplayOrigin; }
			set
			{
				_bDisplayOrigin = value;

				if( _bDisplayOrigin )
				{
					if( !IsColumnDisplayed(Columns.ORIGIN) )
					{
						string stOrigin = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Origin");
						// Index 4 is clamped to the number of displayed columns, so Origin always
						// ends up as the last column.
						InsertColumn(4, Columns.ORIGIN, stOrigin, HorizontalAlignment.Left, new ItalicTextItemRenderer(_view), TextBoxTreeTableViewEditor.TextBox, false);			
					
					} // if
				} // if
				else
				{
					RemoveColumn(Columns.ORIGIN);
				}

				// Inserting or removing a column shifts the indexes, so the sort icons are
				// reapplied to the new positions.
				SetHeaderIcons(_columnSorted, _bAcsending);
			}
		}
		/// <summary>
		/// Set or gets the information if the address should be displayed or not
		/// </summary>
		public bool bDisplayAddress
		{
			get{ return _bDisplayAddress; }
			set
			{
				_bDisplayAddress = value;

				if( _bDisplayAddress )
				{
					if( !IsColumnDisplayed(Columns.ADDRESS) ) 
					{		
						string stAddress = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Address");
						InsertColumn(2, Columns.ADDRESS, stAddress, HorizontalAlignment.Left, new ItalicTextItemRenderer(_view), TextBoxTreeTableViewEditor.TextBox, false);			
					
					} // if
				} // if
				else
				{
					RemoveColumn(Columns.ADDRESS);
				}

				SetHeaderIcons(_columnSorted, _bAcsending);
			}
		}
		/// <summary>
		/// Set or gets the information if the type should be displayed or not
		/// </summary>
		public bool bDisplayType
		{
			get{ return _bDisplayType; }
			set
			{
				_bDisplayType = value;

				if( _bDisplayType )
				{
					if( !IsColumnDisplayed(Columns.TYPE) )
					{	
						string stType = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Type");
						InsertColumn(1, Columns.TYPE, stType, HorizontalAlignment.Left, new ItalicTextItemRenderer(_view), TextBoxTreeTableViewEditor.TextBox, false);			

					} // if
				} // if
				else
				{
					RemoveColumn(Columns.TYPE);
				}

				SetHeaderIcons(_columnSorted, _bAcsending);
			}
		}
		#endregion

		#region public functions

		/// <summary>
		/// Insert a column
		/// </summary>
		/// <param name="iIndex">the position of the column</param>
		/// <param name="column">column</param>
		/// <param name="stName">column name</param>
		/// <param name="alignment">horizontal alignment within a column</param>
		/// <param name="renderer">Abstraction of the renderer used for the tree table nodes</param>
		/// <param name="editor">Abstraction of the editor used to provide
		/// input for tree table nodes</param>
		/// <param name="bEditable">Specifies whether the column may be edited</param>
		private void InsertColumn(int iIndex, Columns column, string stName, HorizontalAlignment alignment, 
										ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bEditable)
		{
			// The model column and the list entry are inserted at the same clamped index, which
			// keeps the two aligned.
			if(!_alDisplayedColumns.Contains(column))
			{
				if( iIndex > _alDisplayedColumns.Count )
					iIndex = _alDisplayedColumns.Count;

				InsertColumn(iIndex, stName, alignment, renderer, editor, bEditable);
				_alDisplayedColumns.Insert(iIndex, column);
			}
		}

		/// <summary>
		/// remove a column
		/// </summary>
		/// <param name="column"></param>
		private void RemoveColumn(Columns column)
		{
			int iIndex = _alDisplayedColumns.IndexOf(column);

			// The list entry and the model column are removed only together, and only when the
			// index also exists in the model.
			if( iIndex >= 0 && iIndex < base.ColumnCount ) 
			{
				_alDisplayedColumns.Remove(column);
				RemoveColumn(iIndex);
			}
		}

		/// <summary>
		/// Get the index of a column
		/// </summary>
		/// <param name="column">the column we are looking for</param>
		/// <returns>then index of the column</returns>
		public int GetColumnIndex(Columns column)
		{
			return _alDisplayedColumns.IndexOf(column);
		}

		/// <summary>
		/// check if a column is displayed
		/// </summary>
		/// <param name="columns">The column we might be looking for</param>
		/// <returns>true if the column is displayed</returns>
		private bool IsColumnDisplayed(Columns columns)
		{
 			return _alDisplayedColumns.Contains(columns);
		}

		/// <summary>
		/// Get the column by the column index
		/// </summary>
		/// <param name="iColumnIndex">the index of the column we search for</param>
		/// <returns>the column</returns>
		private Columns GetColumn(int iColumnIndex)
		{
			if( iColumnIndex >= 0 && iColumnIndex < _alDisplayedColumns.Count )
				return _alDisplayedColumns[iColumnIndex];

			// Any index out of range maps to the name column.
			return Columns.NAME;
		}

		/// <summary>
		/// Will save the width of each column
		/// </summary>
		public void SaveColumnWidths()
		{
			// Widths are saved only while the model and the view agree on the column count, so no
			// width is stored under the wrong column.
			if( base.ColumnCount == _view.Columns.Count )
			{
				for( int i = 0; i < base.ColumnCount; i++ )
				{
					OptionsHelper.SaveColumnWidth(GetColumn(i), _view.Columns[i].Width);
				} // for
			} // if
		}

		/// <summary>
		/// Will restore the width of each column
		/// </summary>
		public void RestoreColumnWidths()
		{
			for( int i = 0; i < base.ColumnCount; i++ )
			{
				int iWidth = OptionsHelper.ReadColumnWidth(GetColumn(i));
				if( iWidth > 0 )
				{
					_view.Columns[i].Width = iWidth;
				} // if
				else
				{
					// When no width was stored, the view width less 25 is shared equally. For
					// example, a view 425 wide with 4 columns gives 100 each.
					_view.Columns[i].Width = ( _view.Width - 25 ) / _view.Columns.Count;
				} // else
			} // for
		}


		/// <summary>
		/// Will sort the content 
		/// </summary>
		/// <param name="column">gives the column which should be sorted</param>
		/// <param name="bAscending">gives the information if the content should be sorted in an ascending way</param>
		public void Sort(Columns column, bool bAscending)
		{
			base.Sort(null, false, new ItemComparer(this, column, bAscending));

			// The sort state is stored in the options after sorting, so SetCategory can reapply it
			// the next time.
			_bAcsending = bAscending;
			_columnSorted = column;

			OptionsHelper.SortedColumn = _columnSorted;
			OptionsHelper.SortAscending = _bAcsending;

			SetHeaderIcons(_columnSorted, _bAcsending);
		}
        
		
		/// <summary>
		/// Will sort the content 
		/// </summary>
		/// <param name="iColumnIndex">gives the index of the column which should be sorted</param>
		public void Sort(int iColumnIndex)
		{
			Columns columnSelected = GetColumn(iColumnIndex);	
			
			// Clicking the column that is already sorted toggles the direction. A different column
			// always starts ascending.
			bool bTemp = !(columnSelected == _columnSorted);
			bool bAscending = true;
			if(!bTemp)
				bAscending = !_bAcsending;

			base.Sort(null, false, new ItemComparer(this, columnSelected, bAscending));
			
			_bAcsending = bAscending;
			_columnSorted = columnSelected;
			OptionsHelper.SortedColumn = _columnSorted;
			OptionsHelper.SortAscending = _bAcsending;

			SetHeaderIcons(_columnSorted, _bAcsending);
		}
		

		/// <summary>
		/// Insert icons into the columns headers, the icon is determined by the current sorting.
		/// </summary>
		/// <param name="columnParam">The column which is or is not sorted</param>
		/// <param name="bAscending">Gives the information if the content should be sorted in an ascending way</param>
		public void SetHeaderIcons(Columns columnParam, bool bAscending)
		{
			for( int i = 0; i < _view.Columns.Count; i++ )
			{
				if( GetColumn(i) == columnParam ) // sorted Column
				{
					if( bAscending == true )
						_view.Columns[i].ImageIndex = 0;
					else
						_view.Columns[i].ImageIndex = 1;
				} // if
				else
				{
					// Only unsorted columns lose their icon and are centred. The alignment of the
					// sorted column is left as it is.
					_view.Columns[i].ImageIndex = -1; // delete imageIndex
					_view.Columns[i].TextAlign = HorizontalAlignment.Center; // aligns the text in the center for unground Columns
				} // else
			} // for
		}


		/// <summary>
		/// <para>Sets the tree view items based on the specified category.</para>
		/// </summary>
		/// <param name="category">Item category</param>
		/// <param name="bStructuredView">Indicates whether the display should be structured.</param>
		/// <param name="assistantScope">Indicates the current scope for filtering input assistant items</param>
		public void SetCategory(IInputAssistantCategory category, bool bStructuredView, InputAssistantScope assistantScope)
		{
			InputAssistantItemNode[] nodes = null;

			if(category != null)
			{
				// Set the input assistant scope for built in categories
				if(category is IBuidInInputAssistantCategory)
					(category as IBuidInInputAssistantCategory).AssistantScope = assistantScope;

				IInputAssistantItem[] items = category.GetItems(bStructuredView, _nProjectHandle, _objectGuid);
				if (items != null)
				{
					nodes = Array.ConvertAll(items, delegate(IInputAssistantItem item) { return new InputAssistantItemNode(null, item, this); } );
				} // if
			} // if

			ITreeTableNode[] tableNodes = nodes;
			// Root nodes are null when there is no category or the category returns no items.
			SetRootNodes(tableNodes);
			// Sort the tree table model.
			if (category is IInputAssistantCategory2)
			{
				IInputAssistantCategory2 cat2 = category as IInputAssistantCategory2;
				if (!cat2.Sorted)
				{
					// The default sort runs only for categories that do not report themselves as
					// already sorted.
					Sort(null, false, null);
				}
			} // if
			else
			{
				Sort(null, false, null);
			}//else
			
			Columns colToSort = OptionsHelper.SortedColumn;
			bool bAscending = OptionsHelper.SortAscending;
			// The saved sort is applied afterwards, except when it is name ascending; in that case
			// the order from the previous step is kept.
			if (colToSort == Columns.NAME && bAscending)
				return;

			Sort(colToSort, bAscending);			
		}
		
		/// <summary>
		/// find a path and return the items on the path
		/// </summary>
		/// <param name="stItemPathToSelect">the items on the path as string with dots</param>
		/// <returns>the node path correspond to the items on the path in stItemPathToSelect or null if an error occures</returns>
		internal InputAssistantItemNode[] FindItemNodePath(IEnumerable<string> stItemPathToSelect)
		{
			// Each element of the path must be matched on the next level down, starting at the
			// root nodes.
			string[] stMembers = stItemPathToSelect.ToArray();
			List<InputAssistantItemNode> nodePath = new List<InputAssistantItemNode>();
			if (!FindItemNodePath(nodePath, null, stMembers, 0))
				return null;
			return nodePath.ToArray();
		}

		/// <summary>
		/// find a path in the input assistant hole hierachy
		/// </summary>
		/// <param name="stQualifiedName">an qualified name matching the path</param>
		/// <returns>the path or null if an error occures</returns>
		public InputAssistantItemNode[] FindItemNodePath(string stQualifiedName)
		{
			try
			{
				// Any exception, including the depth limit, is turned into a null result.
				return FindItemNodePath(null, stQualifiedName, 0);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// find a path and return the items on the path
		/// </summary>
		/// <param name="node">the node which should be processed in the next step</param>
		/// <param name="stQualifiedName">the qualified name which should be fould now</param>
		/// <param name="nDepth">the depth how depph could the recursion run</param>
		/// <returns>the node path correspond to the items on the path in stItemPathToSelect or null if an error occures</returns>
		private InputAssistantItemNode[] FindItemNodePath(InputAssistantItemNode node, string stQualifiedName, int nDepth)
		{
			// Recursion stops below depth 6, and the public overload turns this into null.
			if (nDepth > 6)
				throw new System.ArgumentNullException("nDepth");

			ITreeTableNode nodeParent;
			if ( node == null )
				nodeParent = (ITreeTableNode)base.Sentinel;
			else
				nodeParent = (ITreeTableNode)node;
			
			System.Diagnostics.Debug.Assert(nodeParent != null);
			int nLength = nodeParent.ChildCount;

			//search in the children
			for ( int nIndex = 0; nIndex < nLength; ++nIndex )
			{
				// All direct children are checked first, so a match on a shallower level wins over
				// one found deeper in the tree.
				InputAssistantItemNode nodeChild = nodeParent.GetChild(nIndex) as InputAssistantItemNode;

				if (nodeChild.Item.QualifiedName == stQualifiedName)
					return GetPath(nodeChild);
			}

			//recursively search the child items
			for ( int nIndex = 0; nIndex < nLength; ++nIndex )
			{
				InputAssistantItemNode nodeChild = nodeParent.GetChild(nIndex) as InputAssistantItemNode;
				InputAssistantItemNode[] path = FindItemNodePath(nodeChild, stQualifiedName, nDepth + 1);
				if (path != null)
					return path;
			}
			return null;
		}

		/// <summary>
		/// find a path and return the items on the path
		/// </summary>
		/// <param name="lstNodesOnPath">List for the nodes on the path</param>
		/// <param name="node">the node which should be processed in the next step</param>
		/// <param name="stQualifiedNames">the qualified name which should be fould now</param>
		/// <param name="nDepth">the depth how depph could the recursion run</param>
		/// <returns>true if stQualifiedNames[nDepth] was found</returns>
		private bool FindItemNodePath(List<InputAssistantItemNode> lstNodesOnPath, InputAssistantItemNode node, string[] stQualifiedNames, int nDepth)
		{
			bool bFound = false;

			//we have found all members
			if (stQualifiedNames.Length == nDepth)
				return true;
			
			//we have found not all members, but there are no more left in the list
			if (stQualifiedNames.Length < nDepth)
				return false;
			
			ITreeTableNode nodeParent;
			if ( node != null )
				nodeParent = (ITreeTableNode)node;
			else
				nodeParent = (ITreeTableNode)base.Sentinel;
			
			System.Diagnostics.Debug.Assert(nodeParent != null);
			int nLength = nodeParent.ChildCount;

			//search in the children
			for ( int nIndex = 0; nIndex < nLength; ++nIndex )
			{
				InputAssistantItemNode nodeChild = nodeParent.GetChild(nIndex) as InputAssistantItemNode;
				
				// A match on the qualified name commits the search. If the rest of the path fails
				// below that child, the whole search fails without trying its siblings.
				if ( nodeChild.Item.QualifiedName == stQualifiedNames[nDepth] )
				{
					lstNodesOnPath.Add(nodeChild);
					bFound = true;
					if (FindItemNodePath(lstNodesOnPath, nodeChild, stQualifiedNames, nDepth + 1))
						break;

					return false;
				}
			}

			//recursively search the child items
			for ( int nIndex = 0; !bFound && nIndex < nLength; ++nIndex )
			{
				InputAssistantItemNode nodeChild = nodeParent.GetChild(nIndex) as InputAssistantItemNode;
				
				bFound = (nodeChild.Item.Name == stQualifiedNames[nDepth]);
				if (bFound)
				{
					lstNodesOnPath.Add(nodeChild);
					if (!FindItemNodePath(lstNodesOnPath, nodeChild, stQualifiedNames, nDepth + 1))
						return false;
				}
			}

			return bFound;
		}

		/// <summary>
		/// Returns the path from the root to the specified node.
		/// </summary>
		/// <param name="node">The lowest node on the path, its parent will be the last of the returned nodes</param>
		/// <returns>the nodes on the path</returns>
		private static InputAssistantItemNode[] GetPath(InputAssistantItemNode node)
		{
			System.Diagnostics.Debug.Assert(node != null);
			LList<InputAssistantItemNode> list = new LList<InputAssistantItemNode>();

			// Walks up through the parents and inserts each one at the front, so the root comes
			// first and the given node comes last.
			list.Insert(0, node);
			for( ; node.Parent != null; node = node.Parent as InputAssistantItemNode)
				list.Insert(0, node.Parent as InputAssistantItemNode);

			InputAssistantItemNode[] nodes = new InputAssistantItemNode[list.Count];
			list.CopyTo(nodes);
			return nodes;
		}

		#endregion
	}
}
