using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia.CoreApplication.LibraryManagerEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.InputAssistant
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[CLSCompliant(false)]
	internal class ParameterInputAssistantItem : InputAssistantItemBase, IParameterInputAssistantItem, IInputAssistantItemSupportsDocumentation
	{
		#region Fields

		/// <summary>
		/// Data element of the parameter
		/// </summary>
		IDataElement4 _elem;

		/// <summary>
		/// Icon of parameter
		/// </summary>
		private Icon _icon;

		/// <summary>
		/// Is the item selectable?
		/// </summary>
		private bool _bSelectable;

		/// <summary>
		/// Id of IO parameter
		/// </summary>
		private long _lId;

		/// <summary>
		/// Module type of IO channel
		/// </summary>
		private uint _uiModuleType;

		/// <summary>
		/// Instance of IO channel
		/// </summary>
		private uint _uiInstance;

		/// <summary>
		/// Connector that provides access to this data element
		/// </summary>
		private IIoProvider _ioProvider;

		/// <summary>
		/// Have _uiModuleType and _uiInstance been determined yet?
		/// </summary>
		private bool _bModuleTypeAndInstanceDetermined;

		#endregion Fields

		#region Constructors

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public ParameterInputAssistantItem(int nProj, Guid gdDevice, IDataElement4[] elemPath, int? iConnectorId, long lId, IIoProvider ioProvider)
			: base(null, elemPath[elemPath.Length - 1].VisibleName, GetParamName(nProj, gdDevice, iConnectorId, lId, elemPath), false)
		{
			System.Diagnostics.Debug.Assert(elemPath.Length > 0);
			_elem = elemPath[elemPath.Length - 1];
			// Only elements with a base type can be selected.
			_bSelectable = _elem.HasBaseType;
			_lId = lId;
			_ioProvider = ioProvider;
			_bModuleTypeAndInstanceDetermined = false;
			_icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.VarSmall.ico");
		}

		/// <summary>
		/// Builds a unique key of the form "param::Dev.Name:connector:id.path:visible.path". The
		/// connector is shown in hex, or "/" when there is none, e.g. connector 26 and id 255 give
		/// ":1a:ff".
		/// </summary>
		private static string GetParamName(int nProj, Guid gdDevice, int? iConnectorId, long lId, IDataElement4[] elemPath)
		{
			System.Diagnostics.Debug.Assert(elemPath.Length > 0);

			string stDevName = APEnvironment.ObjectMgr.GetDottedFullName(nProj, gdDevice);
			string stConnectorPart = (iConnectorId != null) ? ((int)iConnectorId).ToString("x") : "/";
			string stElemPath = "";
			string stElemVisiblePath = elemPath[0].VisibleName;
			// The identifier path leaves out the first element, but the visible path starts with
			// it. For two elements A,B this gives ".B" and "A.B".
			for (int i = 1; i < elemPath.Length; i++)
			{
				stElemPath += "." + elemPath[i].Identifier;
				stElemVisiblePath += "." + elemPath[i].VisibleName;
			}

			return string.Format(CultureInfo.InvariantCulture,
					"param::{0}:{1}:{2:x}{3}:{4}",
					stDevName,
					stConnectorPart,
					lId,
					stElemPath,
					stElemVisiblePath);
		}

		/// <summary>
		/// Determines _uiModuleType and _uiInstance if this wasn't already done.
		/// </summary>
		private void DetermineModuleTypeAndInstanceIfNeeded()
		{
			if (!_bModuleTypeAndInstanceDetermined)
			{
				// Asked once only; the provider reference is then cleared, so it is not held after
				// the lookup. _ioProvider must not be null on the first access to ModuleType or
				// Instance.
				_ioProvider.GetModuleAddress(out _uiModuleType, out _uiInstance);
				_ioProvider = null;
				_bModuleTypeAndInstanceDetermined = true;
			}
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gettin the comment for an item
		/// </summary>
		public override string Comment
		{
			get
			{
				return DataElement.Description;
			}
		}

		/// <summary>
		/// Gets and sets the documentation of the item as an HTML formatted string
		/// </summary>
		public override string HtmlDocumentation
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gettin the icon of item
		/// </summary>
		public override Icon Icon
		{
			get
			{
				return _icon;
			}
		}

		/// <summary>
		/// Gets and sets the item selectable or not
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
		public override bool Selectable
		{
			get
			{
				return _bSelectable;
			}
			set
			{
				_bSelectable = value;
			}
		}

		/// <summary>
		/// Gets the type of the item
		/// </summary>
		public override string Type
		{
			get
			{
				return DataElement.GetTypeString();
			}
		}

		/// <summary>
		/// Gets the data element to which this item refers.
		/// </summary>
		public IDataElement DataElement
		{
			get
			{
				return _elem;
			}
		}

		/// <summary>
		/// Gets the bit offset or -1 if unknown
		/// </summary>
		public int BitOffset
		{
			get
			{
				// The offset is narrowed to int by a plain cast.
				return (int)_elem.GetBitOffset();
			}
		}

		/// <summary>
		/// Gets the id of the parameter
		/// </summary>
		public long Id
		{
			get
			{
				return _lId;
			}
		}

		/// <summary>
		/// Gets the module type of the parameter IO channel
		/// </summary>
		public uint ModuleType
		{
			get
			{
				DetermineModuleTypeAndInstanceIfNeeded();
				return _uiModuleType;
			}
		}

		/// <summary>
		/// Gets the module instance of the parameter IO channel
		/// </summary>
		public uint Instance
		{
			get
			{
				DetermineModuleTypeAndInstanceIfNeeded();
				return _uiInstance;
			}
		}
		#endregion Properties

		#region Public methods

		/// <summary>
		/// Adds the items corresponding to stAccessPath recursively to the dictionary; parameters have no children
		/// </summary>
		/// <param name="stAccessPath">accesspath for identifier</param>
		/// <param name="items">Collection of intellisense items</param>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null)
			{
				return;
			}

			if (stAccessPath == string.Empty || stAccessPath=="." )
			{
				if (!items.ContainsKey(this.Name))
				{
					items[this.Name] = this;
				}
			}
			else
			{
				string[] stSubStrings = stAccessPath.Split('.');
				// A case-insensitive compare, so the ToUpper call does not change the result.
				if (string.Equals(stSubStrings[0], this.Name.ToUpper(), StringComparison.InvariantCultureIgnoreCase))
				{
					// first path element corresponds to this item
					// we have to search recursively further
					string stPath;
					if (stSubStrings.Length > 1)
					{
						stPath = stAccessPath.Remove(0, stSubStrings[0].Length + 1);
					}
					else
					{
						stPath = stAccessPath.Remove(0, stSubStrings[0].Length);
					}

					IEnumerable<IInputAssistantItem> children = GetItems();
					// Each child is cast to IInputAssistantItem2 by foreach itself, so a child
					// that does not implement it throws InvalidCastException rather than being
					// skipped.
					foreach (IInputAssistantItem2 child in children)
					{
						if (child != null)
						{
							child.AddIntelliSenseItems(stPath, items);
						}
					}
				}

			}
		}
		#endregion Public methods

		#region Protected methods

		/// <summary>
		/// Fills and describes all childern of the current item as
		/// implementing className doesn't support this, no childern creation for parameters
		/// </summary>
		public override void FillChildren()
		{
		}

		/// <summary>
		/// Gets a flag of the item
		/// </summary>
		/// <param name="itemFlag">flag</param>
		/// <returns>value of flag</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification="ItemFlags is a byte")]
		public override bool GetFlag(ItemFlags itemFlag)
		{
			return false;
		}

		public override string GVLPrefix
		{
			get
			{
				return null;
			}
		}

		#endregion Protected methods

		#region Documentation

		public string Documentation
		{
			get
			{
				return DataElement.Description;
			}
		}

		public System.Collections.Generic.IEnumerable<IDocumentationItem> InputsOutputs
		{
			get
			{
				return null;
			}
		}

		#endregion Documentation
	}
}
