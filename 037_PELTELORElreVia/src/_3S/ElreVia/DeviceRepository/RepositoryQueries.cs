using System;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.DeviceRepository {
	internal class ChildConnectorFilter: IDeviceCatalogueFilter {

		/// <summary>
		/// Create instance with filter info.
		/// </summary>
		/// <param name="filter">filter to use.</param>
		public ChildConnectorFilter(string[] filter) {
			// copy params
			this._filter = filter;
		}

		/// <summary>
		/// Returns a hashcode based on the hash code of each filter string.
		/// </summary>
		/// <returns>Hashcode of this object.</returns>
		public override int GetHashCode() {
			// XOR over element hashes ignores order and cancels duplicates: {"a","a"} hashes like
			// an empty array. Equals still tells them apart via ArrayHelper.Equals.
			int nHashCode = 0x12345678;
			if (_filter != null)
				foreach (string filter in _filter)
					nHashCode ^= filter.GetHashCode();
			return (nHashCode);
		}

		public override bool Equals(object obj) {
			// The direct cast throws for any other type, and a null argument throws on the field
			// access.
			ChildConnectorFilter crFilter = (ChildConnectorFilter) obj;
			return ArrayHelper.Equals(_filter, crFilter._filter);
		}

		/// <summary>
		/// Match a device instance.
		/// </summary>
		/// <param name="device"><b>IDeviceDescription</b> instance which represents the Device.</param>
		/// <returns><b>true</b> if the property match this instance, otherwise <b>false</b>.</returns>
		public bool Match(IDeviceDescription device) {
			// With no filter, only devices allowed at top level match.
			if (device == null) {
				throw new ArgumentNullException(Strings.ExceptionParameterDeviceDescription);
			}
			if (_filter == null) {
	            return device.AllowTopLevel;
			}
            // Only child connectors are considered. Per connector, GUID-shaped filter strings are
            // tried first as plug-in filters, then every string is compared literally.
            foreach (IConnector crCon in device.Connectors) {
                if (crCon.ConnectorRole == ConnectorRole.Child) {
					foreach(string filter in _filter) {
						// Is filter a GUID
						if (filter.StartsWith("{") && filter.EndsWith("}")) {
							try {
								// A filter that reports UseDefault defers to the string comparison
								// below. A plain filter's result is final. Bad GUIDs and filter
								// exceptions are swallowed.
								IDeviceCatalogueFilter oFilter = APEnvironment.TryCreateDeviceCatalogueFilter(new Guid(filter));
								if (oFilter is IDeviceCatalogueFilter2) {
									bool ret = (oFilter as IDeviceCatalogueFilter2).Match(device, out bool UseDefault);
									if (UseDefault == false) {
										return ret;
									}
								} else if (oFilter != null) {
									return oFilter.Match(device);
								}
							} catch { }
						}
					}
					// Matches the connector's main interface or any additional interface by exact,
					// case-sensitive comparison.
					foreach (string filter in _filter) {
						// Just a custom string
                    if (crCon.Interface.Equals(filter))
                        return true;
                        if (crCon is Connector crCon1) {
                            foreach (object crInterface in crCon1.AdditionalInterfaces) {
                                // AdditionalInterfaces entries are cast to string; a non-string
                                // entry throws here.
                                string str = (string) crInterface;
								if (filter.StartsWith("{") && filter.EndsWith("}")) {
									try {
										IDeviceCatalogueFilter oFilter = APEnvironment.TryCreateDeviceCatalogueFilter(new Guid(filter));
										if (oFilter is IDeviceCatalogueFilter2) {
											bool ret = (oFilter as IDeviceCatalogueFilter2).Match(device, out bool UseDefault);
											if (UseDefault == false) {
												return ret;
											}
										} else if (oFilter != null) {
											return oFilter.Match(device);
										}
									} catch { }
								}

							}
							foreach (object crInterface in crCon1.AdditionalInterfaces) {
								if (((string) crInterface).Equals(filter))
									return true;
							}
                        }
                    }
				}
			}
			return false;
		}

		private readonly string[] _filter;
	}

	internal class VendorObject {
		public VendorObject(string stVendor) {
			_stVendor = stVendor;
		}

		/// <summary>
		/// Gets the vendor.
		/// </summary>
		/// <value>The vendor.</value>
		public string Vendor {
			get {return _stVendor;}
		}

		/// <summary>
		/// Converts to string.
		/// </summary>
		/// <returns>string.</returns>
		public override string ToString() {
			return _stVendor;
		}

		/// <summary>
		/// Equals.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns>True, if they are equal.</returns>
		public override bool Equals(object obj) {
			if (obj == null || obj.GetType() != this.GetType())
				return false;
			return ((VendorObject)obj)._stVendor == _stVendor;
		}

		/// <summary>
		/// GetHashCode.
		/// </summary>
		/// <returns>Hash code.</returns>
		public override int GetHashCode() {
			// Throws if the vendor string is null; Equals accepts null vendors.
			return _stVendor.GetHashCode();
		}

		#region members
		private readonly string _stVendor;
		#endregion
	}
}
