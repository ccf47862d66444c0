/*
 * Describes one device repository location as a persistable object: a display name, a location
 * URL, an internal flag and an enabled flag. The attributes map each stored field to a serialized
 * name, the storage version it appeared in and a default value. Enabled was added in a later
 * storage version and defaults to true. Internal sources refuse changes to name and location.
 * Changing the location of any other source saves the environment's repository source list.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceRepository
{
	[TypeGuid("{9CBDD3ED-23B8-40CB-8B8B-51B95C3CA41C}")]
	[StorageVersion("3.5.0.0")]
	public class RepositorySource : GenericObject2, IRepositorySource2
	{
		[DefaultSerialization ("Internal")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageDefaultValue (false)]
		private bool _bInternal;
		/// <summary>
		/// Carries no serialization attributes, unlike the fields around it.
		/// </summary>
		private DateTime _lastCacheWrite;
		[DefaultSerialization ("Name")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageDefaultValue ("")]
		private string _stName = string.Empty;
		[DefaultSerialization ("LocationUrl")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageDefaultValue ("")]
		private string _stLocationUrl = string.Empty;
		[DefaultSerialization ("Enabled")]
		[StorageVersion("3.5.18.0")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageDefaultValue (true)]
		private bool _bEnabled = true;
		
		public RepositorySource()
		{
		}
		
		public RepositorySource (string stName, string stLocationUrl, bool bInternal)
		{
			// string.Intern throws ArgumentNullException for a null name or URL.
			_stName = string.Intern (stName);
			_stLocationUrl = string.Intern(stLocationUrl);
			_bInternal = bInternal;
		}
		
		#region Object overrides
		
		public override string ToString()
		{
			return RepositoryName;
		}
		
		public override int GetHashCode()
		{
			// Hashes only the URL, which stays consistent with Equals because equal sources always
			// share the same URL.
			return _stLocationUrl.GetHashCode();
		}
		
		public override bool Equals(object obj)
		{
			// An exact type match is required, so an instance of a derived type never equals a
			// plain RepositorySource.
			if (obj == null || this.GetType() != obj.GetType())
			{
				return false;
			}
			RepositorySource src = (RepositorySource)obj;
			return _stName == src._stName && _stLocationUrl == src._stLocationUrl && _bInternal == src._bInternal;
		}
		
		#endregion
		
		#region IRepositorySource Members

		public string RepositoryName
		{
			get {return _stName;}
			set
			{
				if (_bInternal)
					throw new InvalidOperationException ("Cannot change the name of an internal repository source");
				_stName = string.Intern (value);
			}
		}
		
		public string LocationUrl
		{
			get {return _stLocationUrl;}
			set
			{
				if (_bInternal)
					throw new InvalidOperationException ("Cannot change the location of an internal repository source");
				_stLocationUrl = string.Intern(value);	
				// The new location is persisted at once, whereas a rename is not saved here.
				APEnvironment.DeviceRepository.SourceList.SaveOptions();
			}
		}

		public bool Internal
		{
			get {return _bInternal;}
		}

		internal DateTime LastCacheWrite
		{
			get	{ return _lastCacheWrite; }
			set	{ _lastCacheWrite = value; }
		}

		public bool Enabled
		{
			get { return _bEnabled; }
			set { _bEnabled = value; }
		}

		#endregion
	}

}
