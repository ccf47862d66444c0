/*
 * Builds one connector of a device description from an XmlReader that stands on its start tag, and
 * leaves the reader just past that element. The stored values are the module type, role,
 * interface, connector and host-path ids, the explicit flag, the visible-name string reference,
 * the needsBusCycle flag from DriverInfo and the additional interfaces. Adapters, the host
 * parameter set, custom items, allowed pages and driver info are not stored. They are looked up on
 * the owner's lazily created device object by matching ConnectorId, so they depend on that object
 * being creatable. ConnectorList keeps the connectors of one description in the order they were
 * added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Security;
using PELTELOR.ElreVia.Core.Projects;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Parsed, read-only view of one connector element; only NeedsBusCycle, BusCycleTaskGuid and
	/// the cached host parameter set change after construction.
	/// </summary>
	public class Connector : IConnector8
	{
		#region members

		private readonly ushort _usModuleType;
		private readonly string _stInterface;
		private readonly StringRef _visibleInterfaceName;
		private readonly ConnectorRole _role;
		private readonly DeviceDescriptionBase _owner;
		private IParameterSet _hostParameterSet;
		private readonly LocalizedStringTable _strings;
		private readonly int _nConnectorId;
		private readonly int _nHostPath;
		private readonly bool _bExplicit;
        private bool _bNeedsBusCycle;
        private Guid _guidBusCycleTask = Guid.Empty;
        private readonly LList<String> _alAdditionalInterfaces = new LList<string>();
		#endregion

		#region construction
		internal Connector(LocalizedStringTable stringTable, XmlReader reader, DeviceDescriptionBase owner)
		{
			_strings = stringTable;
			_owner = owner;

			// moduleType is required: UInt16.Parse throws on a missing attribute, non-numeric text
			// or a value above 65535, and that aborts construction.
			_usModuleType = UInt16.Parse( reader.GetAttribute("moduleType") );
			// The comparison is exact and case-sensitive, so "Child", a missing role or any other
			// value all give Parent.
			string strRole = reader.GetAttribute("role");
			if ("child".Equals(strRole))
			{
				_role = ConnectorRole.Child;
			}
			else
			{
				_role = ConnectorRole.Parent;
			}
			// Use the same string object for the same string
			_stInterface = String.Intern(reader.GetAttribute("interface"));

			// connectorId and hostpath fall back to -1 when missing, empty or unparsable. The
			// device-object lookups below match on this id, so a -1 here matches a device-object
			// connector that also reports -1.
			_nConnectorId = ParseInt(reader.GetAttribute("connectorId"), -1);

			_nHostPath = ParseInt(reader.GetAttribute("hostpath"), -1);

			// "true", "1", "false" and "0" are accepted in any case; anything else, or no
			// attribute, gives false.
			_bExplicit = ParseBool(reader.GetAttribute("explicit"), false);

            _alAdditionalInterfaces.Clear();

			// An empty element has no children, so the visible name stays null and the additional
			// interfaces stay empty; Skip moves past the element.
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}

			if (!reader.IsEmptyElement)
			{
				// Steps into the first child. The loop then walks the siblings until the
				// connector's end tag, and it only progresses because each branch moves the reader
				// past the node it handled.
				reader.Read();

				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
							case "InterfaceName":
								_visibleInterfaceName = new StringRef(reader);
								break;
							case "DriverInfo":
								ReadDriverInfo(reader);
								break;
                            case "AdditionalInterface":
                                    // The strRole local is reused to hold the interface text; an
                                    // AdditionalInterface without an interface attribute adds a
                                    // null entry.
                                    strRole = reader.GetAttribute("interface");
                                    _alAdditionalInterfaces.Add(strRole);
                                    reader.Skip();
                                break;
							default:
								reader.Skip();
								break;
						}
					}
					else
					{
						// Whitespace, comments and other non-element nodes between children are
						// passed over.
						reader.Skip();
					}
				}
			}

			// Consumes the connector's end tag so the caller's loop sees the next sibling.
			reader.Read();
		}

		#endregion

		#region IConnector Members

		/// <summary>
		/// Type of this connector
		/// </summary>
		public int ModuleType
		{
			// The 16-bit value read from moduleType is widened to int, so it is always 0..65535.
			get { return _usModuleType; }
		}

		/// <summary>
		/// interface of this connector
		/// </summary>
		public string Interface
		{
			get
			{
				return _stInterface;
			}
		}

		/// <summary>
		/// (Language dependent) interface name of the connector (if a corresponding string table entry exists)
		/// </summary>
		public string VisibleInterfaceName
		{
			get
			{
				// Without an InterfaceName child there is nothing to look up, and an empty string
				// is returned instead of null.
				if (_visibleInterfaceName != null)
					return _strings.GetString(_visibleInterfaceName);
				return String.Empty;
			}
		}
		internal StringRef InterfaceName
		{
			get
			{
				return _visibleInterfaceName;
			}
		}
		/// <summary>
		/// the role of this connector (child or host)
		/// </summary>
		public ConnectorRole ConnectorRole
		{
			get { return _role; }
		}

		/// <summary>
		/// Adapters of this conector
		/// </summary>
		public IAdapterList Adapters
		{
			get
			{
				// The lookup runs again on every access and returns the adapters of the first
				// device-object connector with the same id. The result is null when the device
				// object cannot be created or no connector matches.
				IDeviceObject deviceObj = _owner.DeviceObject;
				if (deviceObj != null)
				{
					foreach (IConnector conn in deviceObj.Connectors)
					{
						if (conn.ConnectorId == _nConnectorId)
						{
							return conn.Adapters;
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Parameterset to configure the connector
		/// </summary>
		public IParameterSet HostParameterSet
		{
			get
			{
				// The first successful lookup is cached and never repeated. The EmptyParameterSet
				// fallback is cached too, so a device object that becomes available later is not
				// consulted again.
				if (_hostParameterSet != null)
					return _hostParameterSet;

				IDeviceObject deviceObj = _owner.DeviceObject;
				if (deviceObj != null)
				{
					foreach (IConnector conn in deviceObj.Connectors)
					{
						if (conn.ConnectorId == _nConnectorId)
						{
							_hostParameterSet = conn.HostParameterSet;
							break;
						}
					}
				}

				// Callers never receive null: a missing device object or matching connector yields
				// an empty set.
				if (_hostParameterSet == null)
					_hostParameterSet = new EmptyParameterSet();

				return _hostParameterSet;
			}
		}



		/// <summary>
		/// indicating if the plc must be explicit connected to the target device
		/// </summary>
		public bool IsExplicit
		{
			get
			{
				return _bExplicit;
			}
		}

		/// <summary>
		/// The path from the host to the device that is related to this connector
		/// </summary>
		public int HostPath
		{
			get { return _nHostPath; }
		}

		/// <summary>
		/// Identifier for the IConnector object
		/// </summary>
		public int ConnectorId
		{
			get { return _nConnectorId; }
		}

		/// <summary>
		/// Returns the IDeviceObject this connector belongs to.
		/// </summary>
		/// <returns>The IDeviceObject or null</returns>
		public IDeviceObject GetDeviceObject()
		{
			return _owner.DeviceObject;
		}

		/// <summary>
		/// Is true if a bus cycle task is needed for this connector
		/// </summary>
		public bool NeedsBusCycle
		{
			get
			{
				return _bNeedsBusCycle;
			}
			set
			{
				// Initially set from the DriverInfo needsBusCycle attribute during parsing; this
				// setter can override it afterwards.
				_bNeedsBusCycle = value;
			}
		}

		/// <summary>
		/// The global ID of the bus cycle task, if this connector needs a bus cycle.
		/// </summary>
		public Guid BusCycleTaskGuid
		{
			get
			{
				return _guidBusCycleTask;
			}
			set
			{
				_guidBusCycleTask = value;
			}
		}

		/// <summary>
		/// Returns the custom items of the matching connector of the device object.
		/// </summary>
		public ICustomItemList CustomItems
		{
			get
			{
				IDeviceObject deviceObj = _owner.DeviceObject;
				if (deviceObj != null)
				{
					foreach (IConnector conn in deviceObj.Connectors)
					{
						if (conn.ConnectorId == _nConnectorId)
						{
							return conn.CustomItems;
						}
					}
				}
				// Unlike Adapters, a missing device object or matching connector yields an empty
				// list rather than null.
				return new EmptyCustomItemsList();
			}
		}
		#endregion

		#region auxiliary
		/// <summary>
		/// The connector of the owner's device object with this connector's id; null where there is none.
		/// </summary>
		private IConnector DeviceObjectConnector()
		{
			// Same id-matching search as in Adapters, HostParameterSet and CustomItems, returning
			// the first match.
			IDeviceObject deviceObj = _owner.DeviceObject;
			if (deviceObj != null)
			{
				foreach (IConnector conn in deviceObj.Connectors)
				{
					if (conn.ConnectorId == _nConnectorId)
						return conn;
				}
			}
			return null;
		}

		private void ReadDriverInfo(XmlReader reader)
		{
			// Only the attribute is read; Skip discards any children of DriverInfo and leaves the
			// reader on its next sibling.
			_bNeedsBusCycle = ParseBool(reader.GetAttribute("needsBusCycle"), false);
			reader.Skip();
		}

		/// <summary>
		/// Used for connector and device-description attributes alike. For example "TRUE" gives
		/// true and "0" gives false, while "yes" or null give bDefault.
		/// </summary>
		internal static bool ParseBool(string st, bool bDefault)
		{
			if (st == null)
			{
				return bDefault;
			}
			switch (st.ToLowerInvariant())
			{
				case "true":
					return true;
				case "1":
					return true;
				case "false":
					return false;
				case "0":
					return false;
				default:
					return bDefault;
			}
		}

		private int ParseInt(string st, int nDefault)
		{
			try
			{
				// An empty or null string gives the default without parsing. Parse failures such
				// as "abc", or overflow such as "3000000000", are caught and also give the
				// default.
				if (st == null || st == "")
					return nDefault;
				return Int32.Parse(st);
			}
			catch
			{
				return nDefault;
			}
		}

		#endregion

        public ArrayList AdditionalInterfaces
        {
            get
            {
                // Returns a fresh copy on each call, so changes by the caller do not reach the
                // parsed list.
                ArrayList alRet = new ArrayList();
                alRet.AddRange(_alAdditionalInterfaces);
                return alRet;
            }
        }

        #region IConnector2 Members

        public bool HideInStatusPage
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        /// <summary>
        /// The pages of the matching connector of the device object, as for the adapters; null without one.
        /// </summary>
        public string[] AllowedPages
        {
            // Uses the matching device-object connector; null when there is none or when it does
            // not implement IConnector6.
            get { return (DeviceObjectConnector() as IConnector6)?.AllowedPages; }
        }

        #endregion

        #region IConnector3 Members

        public bool AlwaysMapping
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
            set
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        public string Client
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public uint MaxInputSize
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public uint MaxOutputSize
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public uint MaxInOutputSize
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        #endregion

        #region IConnector4 Members

        public Guid ClientTypeGuid
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        #endregion

        #region IConnector5 Members

        public string ClientConnectorInterface
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public int ClientConnectorId
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public PELTELOR.ElreVia.DeviceObject.IIoModuleIterator CreateModuleIterator()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion

        #region IConnector6 Members

        public string IoUpdateTask
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
            set
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }

        public IDeviceObject GetHost()
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion

        #region IConnector7 Members

        /// <summary>
        /// The driver info of the matching connector of the device object, as for the adapters; null without one.
        /// </summary>
        public IDriverInfo DriverInfo
        {
            // Null when there is no matching device-object connector or when it does not implement
            // IConnector2.
            get { return (DeviceObjectConnector() as IConnector2)?.DriverInfo; }
        }

        #endregion

        #region IConnector8 Members
        
        public IDeviceIdentification[] AllowOnlyDevices
        {
            get
            {
                throw new NotImplementedException("The method or operation is not implemented.");
            }
        }
        #endregion
    }

	#region ConnectorList implementation

	/// <summary>
	/// Ordered collection of connectors, filled by the device description loader. Add accepts
	/// duplicates and performs no checks.
	/// </summary>
	public class ConnectorList : IConnectorCollection
	{
		#region members

		private readonly LList<IConnector> _alConnectors = new LList<IConnector>();

		#endregion

		public void Add(IConnector connector)
		{
			_alConnectors.Add(connector);
		}

		#region IConnectorCollection Members

		public IConnector this[int nIndex]
		{
			get { return _alConnectors[nIndex]; }
		}

		#endregion

		#region ICollection implementation

		#region ICollection Members

		public bool IsSynchronized
		{
			// No locking is done; callers that need it synchronise on SyncRoot, which is the inner
			// list's root.
			get { return false; }
		}

		public int Count
		{
			get { return _alConnectors.Count; }
		}

		/// <summary>
		/// Copies through the inner list's non-generic ICollection implementation, starting at
		/// index in the target array.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			((ICollection)_alConnectors).CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return ((ICollection)_alConnectors).SyncRoot; }
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			// Enumerates in insertion order; this is the order AllowTopLevel and the connector
			// lookups use.
			return _alConnectors.GetEnumerator();
		}

		#endregion

		#endregion
	}

	#endregion ConnectorList implementation
}
