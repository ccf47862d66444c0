/*
 * Keeps vendor descriptions per repository source, keyed by VendorId within each source. Adding a
 * vendor replaces one with the same id in that source, and removing drops one by id. GetVendors
 * copies one source's vendors into a new list, and GetVendor searches all sources for an id.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Caches the structure of the device repository 
	/// </summary>
	public class VendorCache
	{
		private readonly LDictionary<IRepositorySource, LDictionary<int, IVendorDescription>> _htVendorsBySource = new LDictionary<IRepositorySource, LDictionary<int, IVendorDescription>>();

		public void AddVendor(IVendorDescription vendor, IRepositorySource source)
		{
			LDictionary<int, IVendorDescription> vendorsBySource = null;
			// A missing source leaves vendorsBySource null, so the per-source map is created on
			// first use.
			_htVendorsBySource.TryGetValue(source,out vendorsBySource);
			if (vendorsBySource == null)
			{
				vendorsBySource = new LDictionary<int, IVendorDescription>();
				_htVendorsBySource[source] = vendorsBySource;
			}

			vendorsBySource[vendor.VendorId] = vendor;
		}

		public void RemoveVendor(IVendorDescription vendor, IRepositorySource source)
		{
			LDictionary<int, IVendorDescription> vendorsBySource = null;
			_htVendorsBySource.TryGetValue(source, out vendorsBySource);

			if (vendorsBySource != null) 
			{
				// Removal goes by VendorId, so whatever vendor is stored under that id in this
				// source is removed, not only this instance. Unknown sources are ignored.
				vendorsBySource.Remove(vendor.VendorId);
			}
		}


		public LList<IVendorDescription> GetVendors(IRepositorySource source)
		{
			LList<IVendorDescription> arrVendors = new LList<IVendorDescription>();
			LDictionary<int, IVendorDescription> vendorsBySource = null;
			_htVendorsBySource.TryGetValue(source, out vendorsBySource);//get all vendors
			if (vendorsBySource != null)
			{
				foreach (IVendorDescription vendor in vendorsBySource.Values)
				{
					if (!arrVendors.Contains(vendor))
					{
						arrVendors.Add(vendor);
					}
				}
			}
				return arrVendors;
		}


		public IVendorDescription GetVendor(int iVendorID,out IRepositorySource source)
		{
			IVendorDescription vendor = null;
			foreach (KeyValuePair<IRepositorySource, LDictionary<int, IVendorDescription>> vendorsBySource in _htVendorsBySource)
			{
				// Sources are searched in enumeration order, and the first one holding the id
				// wins. source is null when none does.
				vendorsBySource.Value.TryGetValue(iVendorID, out vendor);
				if (vendor != null)
				{
					source = vendorsBySource.Key;
					return vendor;
				}
			}
			source = null;
			return null;
		}
	}

}
