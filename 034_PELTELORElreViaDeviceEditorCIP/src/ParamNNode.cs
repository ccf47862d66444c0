/*
 * Adapts one AssemblyParameter to a row of the parameter tree table, reading and writing its name,
 * data type, bit size, help text and unit text by column. The data type is offered as a fixed
 * choice list built from SupportedDataTypes, and choosing a new type also resets the bit size.
 * Each successful SetValue raises a change event on the owning ParamNModel. The node reports no
 * parent and no children.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	/// <summary>
	/// Base Node for the Parameter-Tab in the CIP-Editor
	/// </summary>
	public class ParamNNode : ITreeTableNode, ICIPParameterItemProvider
	{
		/// <summary>
		/// The order of this array fixes the choice indices shown in the data-type cell, so BYTE is
		/// 0 and DINT is 11. Reordering it changes which index each type gets.
		/// </summary>
		public readonly static CipDataType[] SupportedDataTypes = {
			CipDataType.BYTE, CipDataType.BOOL, CipDataType.WORD, CipDataType.DWORD, CipDataType.LWORD,
			CipDataType.USINT, CipDataType.UINT, CipDataType.UDINT, CipDataType.ULINT,
			CipDataType.SINT, CipDataType.INT, CipDataType.DINT, CipDataType.LINT,
			CipDataType.REAL, CipDataType.LREAL
		};

		public ParamNNode(AssemblyParameter item, ParamNModel model){
			ItemData=item;
			_model=model;
			// The list is built in SupportedDataTypes order, so list positions and array positions
			// agree.
			_dataTypeItems=new List<string>(SupportedDataTypes.Length);
			foreach(var dataType in SupportedDataTypes){
				_dataTypeItems.Add(dataType.ToDataTypeString());
			}
		}

		/// <summary>
		///    Gets the value of the specified cell, as it's displayed in the Treetable
		/// </summary>
		public object GetValue(int nColumnIndex){
			var column=(ParamNColumnIndex)nColumnIndex;
			switch (column) {
				case ParamNColumnIndex.NAME:
					return ItemData.ParameterName;
				case ParamNColumnIndex.DATA_TYPE:{
					try{
						var dataTypeString=ItemData.Datatype.ToDataTypeString();
						// A linear search finds the current type's string, so a DINT parameter
						// stops at 11. If nothing matches, the loop ends at Count and the
						// selection falls back to 0, the first entry.
						int nSelection=0;
						foreach(string s in _dataTypeItems){
							if(s.Equals(dataTypeString)) break;
							nSelection++;
						}
						if(nSelection>=_dataTypeItems.Count) nSelection=0;
						return new FixedChoiceCellTreeTableViewCellData(nSelection,_dataTypeItems);
					} catch(Exception){
						// If building the choice data throws, the cell falls back to the plain
						// type string.
						return new Range32CellTreeTableViewCellData(ItemData.Datatype.ToDataTypeString(), false);
					}
				}
				case ParamNColumnIndex.BIT_SIZE:
					return ItemData.AssemblyBitSize.ToString();
				case ParamNColumnIndex.DESCRIPTION:
					return ItemData.HelpString;
				case ParamNColumnIndex.UNIT:
					return ItemData.UnitString;
				default:
					throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
			}
		}

		/// <summary>
		///    Sets the value of the specified cell, in the format to be stored in the treetable.
		/// </summary>
		public void SetValue(int nColumnIndex,object value){
			bool changed=true;
			var column=(ParamNColumnIndex)nColumnIndex;
			switch (column){
				case ParamNColumnIndex.NAME:
					ItemData.ParameterName=value.ToString();
					break;
				case ParamNColumnIndex.DATA_TYPE:
					if(value is FixedChoiceCellTreeTableViewCellData data) {
						var newDataTypeString = (string)data.Items[data.Selection];
						// An unchanged choice leaves the data type and bit size untouched. A new
						// one sets the bit size to 1 for BOOL and to the type's own bit size
						// otherwise.
						if(!ItemData.Datatype.ToDataTypeString().Equals(newDataTypeString)){
							ItemData.Datatype=((string)data.Items[data.Selection]).ParseCIPDataType();
							ItemData.AssemblyBitSize=ItemData.Datatype == CipDataType.BOOL ? 1 : ItemData.Datatype.GetBitSize();
						}
					} else {
						// A plain value is parsed as a type name, and this path leaves the bit
						// size as it was.
						ItemData.Datatype=value.ToString().ParseCIPDataType();
					}
					break;
				case ParamNColumnIndex.BIT_SIZE:
					// Convert.ToInt32 throws on text that is not a number, and the exception
					// leaves before any change event is raised.
					ItemData.AssemblyBitSize=Convert.ToInt32(value);
					break;
				case ParamNColumnIndex.DESCRIPTION:
					ItemData.HelpString=value.ToString();
					break;
				case ParamNColumnIndex.UNIT:
					ItemData.UnitString=value.ToString();
					break;
				default:
					changed=false;
					break;
			}
			// Only known columns raise a change event on the model. An unknown column index
			// reaches the default case and throws instead.
			if(changed){
				_model.RaiseChanged(new TreeTableModelEventArgs(this,nColumnIndex,this));
			}else{
				throw new InvalidOperationException("This cell is read-only.");
			}
		}

		/// <summary>
		///    Gets a flag that indicates if the specified column is editable.
		/// </summary>
		public bool IsEditable(int nColumnIndex){
			var column=(ParamNColumnIndex)nColumnIndex;
			switch (column) {
				case ParamNColumnIndex.NAME: 
				case ParamNColumnIndex.DATA_TYPE:
				case ParamNColumnIndex.BIT_SIZE:
				case ParamNColumnIndex.DESCRIPTION:
				case ParamNColumnIndex.UNIT:
					return true;
				default:
					return false;
			}
		}

		public virtual void RemoveChild(ParamNNode node){}

		/// <summary>
		///    Gets the index of the specified child node
		/// </summary>
		///<param name="node">Node</param>
		public int GetIndex(ITreeTableNode node){
			return -1;
		}

        /// <summary>
		///    Swaps the children of the node 
		/// </summary>
		public void SwapChildren(int nIndex1,int nIndex2){}

		/// <summary>
		///    Retrieves the specified child node
		/// </summary>
		public ITreeTableNode GetChild(int nIndex){
			throw new ArgumentOutOfRangeException(nameof(nIndex));
		}

		/// <summary>
		///    Link to the parent node
		/// </summary>
		public ITreeTableNode Parent => null;

		public AssemblyParameter ItemData{get;}

		public bool ReadOnly{get; set;}

		public bool HasChildren => false;

		public int ChildCount => 0;

		private readonly ParamNModel _model;
		private readonly List<string> _dataTypeItems;

		public CIPParameter Param => ItemData;
	}
}
