/*
 * Stores the explicit instantiation settings of a visualization manager: one entry per visual
 * object, each with a numeric id drawn from an id helper, plus the set of clients that do not use
 * default behaviour. Entries are found by a key of library company, library title and object Guid,
 * so a change of library version still finds the same entry. Lookups can fall back to a table of
 * Guids treated as one object, and then to a match by library and object name. The two entry
 * dictionaries are filled together on load and on add, and are pruned together in UpdateEntries.
 * CalculateChecksum folds all of this into one CRC32 value, in an order that does not depend on
 * dictionary order.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using PELTELOR.ElreVia.Compression.Checksums;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualObject.CodeGeneration;

	[TypeGuid("{C09FE9CE-40ED-4120-834D-355161AEE99B}")]
	[StorageVersion("3.4.0.0")]
	public class VisualizationInstantiationStorage : GenericObject2,IVisualizationClientInstantiationStorage
		{
		/// <summary>
		/// Parent manager whose project handle and Guid UpdateEntries resolves against; it must be
		/// set through the three-argument constructor or ParentObject before that call.
		/// </summary>
		IVisualManagerObject _vmoParent;

		public VisualizationInstantiationStorage ()
			{
			}

		public VisualizationInstantiationStorage (long lIdsStart,long lIdsMask,IVisualManagerObject vmoParent)
			{
			// The id helper produces the ids used by CreateAndAddEntry; the parameterless
			// constructor does not set it.
			this._idHelper = new IdCalculationHelper (lIdsStart,lIdsMask);
			this._vmoParent = vmoParent;
			}

		public IVisualManagerObject ParentObject {
			set { Debug.Assert (value != null);this._vmoParent = value; } 
			}

		private class EquivalentGuids
			{
			private Guid _gdObjectOld;
			private Guid _gdObjectNew;

			internal EquivalentGuids (Guid gdObjectOld,Guid gdObjectNew)
				{
				this._gdObjectOld = gdObjectOld;
				this._gdObjectNew = gdObjectNew;
				}

			internal Guid OldGuid {
				get { return _gdObjectOld; }
				}
			internal Guid NewGuid {
				get { return _gdObjectNew; }
				}
			}

		/// <summary>
		/// Pairs of object Guids that TryGetEntry treats as the same object, in either direction.
		/// </summary>
		private static VisualizationInstantiationStorage.EquivalentGuids[] s_EquavalentObjectGuids = new EquivalentGuids[] {
			new VisualizationInstantiationStorage.EquivalentGuids(new Guid("{a5c27816-d98e-442c-8957-e368441dc92f}"),new Guid("{8f91c0d7-9c42-4fd7-811b-3072da066e1c}")),
			};

		class Key
			{
			string _libTitle;
			string _libCompany;
			Guid _gdObject;
			string _stObjectName;

			/// <summary>
			/// Key for the identification's own object Guid.
			/// </summary>
			public Key (IVisualObjectIdentification ident):this(ident,Guid.Empty)
				{
				}

			internal Key (IVisualObjectIdentification ident,Guid effectiveObjectGuid)
				{
				Debug.Assert (ident != null);

				// The version from the display name is dropped, so identifications that differ
				// only in library version produce equal keys.
				TokenizeLibIdent (ident.LibraryDisplayName,out _libCompany,out _libTitle);
				// Guid.Empty means no override; any other value replaces the identification's
				// Guid, which is how the equivalence table is tried.
				if (Guid.Empty.Equals(effectiveObjectGuid))
					_gdObject = ident.ObjectGuid;
				else
					_gdObject = effectiveObjectGuid;

				IVisualObjectIdentification2 id2 = ident as IVisualObjectIdentification2;
				// The object name is kept only for HasValues; Equals and GetHashCode ignore it.
				if (id2 != null)
					_stObjectName = id2.ObjectName;
				}

			/// <summary>
			/// Matches on library title, library company and object name, but not on Guid. A null
			/// field matches only a null target, and strings compare ordinal and case-sensitive.
			/// </summary>
			internal bool HasValues(string stLibraryDisplayName,string stObjectName)
				{
				bool fRes = true;
				string stTargetCompany = null;
				string stTargetTitle = null;
				TokenizeLibIdent (stLibraryDisplayName, out stTargetCompany, out stTargetTitle);

				if (fRes)
					{
					if (_libTitle == null)
						fRes = (stTargetTitle == null);
					else
						fRes = _libTitle.Equals (stTargetTitle);
					}

				if (fRes)
					{
					if (_libCompany == null)
						fRes = (stTargetCompany == null);
					else
						fRes = _libCompany.Equals (stTargetCompany);
					}

				if (fRes)
					{
					if (_stObjectName == null)
						fRes = (stObjectName == null);
					else
						fRes = _stObjectName.Equals(stObjectName);
					}

				return fRes;
				}

			public override int GetHashCode ()
				{
				// Null parts hash as 0; this uses the same three fields as Equals.
				return (_libCompany != null ? _libCompany.GetHashCode() : 0)
					 ^ (_libTitle != null ? _libTitle.GetHashCode() : 0)
					 ^ _gdObject.GetHashCode ();
				}

			public override bool Equals (object obj)
				{
				Key other = obj as Key;
				if (other == null)
					return false;

				return (other._gdObject == this._gdObject)
					&& (other._libCompany == this._libCompany)
					&& (other._libTitle == this._libTitle);
				}

			private static void TokenizeLibIdent (string libIdent,out string company,out string title)
				{
				// A null or empty display name, or one the loader cannot parse, leaves both
				// company and title null.
				if (string.IsNullOrEmpty (libIdent))
					{
					company = null;
					title = null;
					return;
					}

				string vers;
				if (!APEnvironment.LibraryLoader.ParseDisplayName (libIdent, out title, out vers, out company))
					{
					company = null;
					title = null;
					}
				}
			}

		[DefaultSerialization("Ids")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication (DuplicationMethod.Ignore)]
		IdCalculationHelper _idHelper;

		/// <summary>
		/// _entries and _entriesById always hold the same entry objects: one keyed by
		/// identification, one by id.
		/// </summary>
		Dictionary<Key,VisualizationInstantiationExplicitEntry> _entries 
			= new Dictionary<Key, VisualizationInstantiationExplicitEntry> ();
		Dictionary<long, VisualizationInstantiationExplicitEntry> _entriesById 
			= new Dictionary<long, VisualizationInstantiationExplicitEntry> ();

		[DefaultSerialization ("Data")]
		[StorageVersion ("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		VisualizationInstantiationExplicitEntry[] EntriesToSave
			{
			get
				{
				VisualizationInstantiationExplicitEntry[] result = new VisualizationInstantiationExplicitEntry[_entries.Count];
				_entries.Values.CopyTo (result,0);
				return result;
				}

			// On load, an entry whose key is already present is skipped and left out of both
			// dictionaries, so the first one wins.
			set
				{
				if (value == null)
					return;

				foreach(var entry in value)
					{
					Key key = new Key (entry.Visualization);
					Debug.Assert (!_entriesById.ContainsKey (entry.Id));
					if (!_entries.ContainsKey (key))
						{
						_entries.Add (key, entry);
						_entriesById.Add (entry.Id, entry);
						}
					}
				}
			}

		[DefaultSerialization ("DefaultHandling")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication (DuplicationMethod.Ignore)]
		VisualizationClientReferencesSet _nondefaultHandling = new VisualizationClientReferencesSet ();
		
		#region IVisualizationClientInstantiationStorage Members

		public bool TryGetEntry (IVisualObjectIdentification identification, out IVisualizationClientInstantiationExplicitEntry storedEntry)
			{
			if (identification == null)
				throw new ArgumentNullException ("identification");

			VisualizationInstantiationExplicitEntry target;
			// The exact key match is tried first; the fallbacks below run only when the compiler
			// version flag is set.
			bool fRes = _entries.TryGetValue (new Key(identification),out target);
			storedEntry = target;

			if (CompilerVersions.GE_V35_8)
				{
				if (!fRes)
					{
					int iOuter = 0;
					while (!fRes && iOuter < s_EquavalentObjectGuids.Length)
						{
						if (!fRes)
							{
							// If the Guid is the old one of a pair, the new one is tried; the next
							// check tries the reverse direction.
							if (s_EquavalentObjectGuids[iOuter].OldGuid.Equals(identification.ObjectGuid))
								{
								fRes = _entries.TryGetValue (new Key(identification,
									s_EquavalentObjectGuids[iOuter].NewGuid),out target);
								storedEntry = target;
								}
							}
						if (!fRes)
							{
							if (s_EquavalentObjectGuids[iOuter].NewGuid.Equals(identification.ObjectGuid))
								{
								fRes = _entries.TryGetValue (new Key(identification,
									s_EquavalentObjectGuids[iOuter].OldGuid),out target);
								storedEntry = target;
								}
							}

						// The index advances only on a miss, and the loop condition then exits on
						// a hit.
						iOuter = fRes ? iOuter : iOuter + 1;
						}

					if (!fRes)
						{
						IVisualObjectIdentification2 id2 = identification as IVisualObjectIdentification2;
						if (id2 != null)
							{
							// Last fallback: the first stored key whose library and object name
							// match, in dictionary enumeration order, regardless of Guid.
							foreach (KeyValuePair<Key, VisualizationInstantiationExplicitEntry> kvp in _entries)
								{
								if (kvp.Key.HasValues (id2.LibraryDisplayName,id2.ObjectName))
									{
									fRes = true;
									storedEntry = kvp.Value;
									break;
									}
								}
							}
						}
					}
				}

			return fRes;
			}

		public IVisualizationClientInstantiationExplicitEntry CreateAndAddEntry (IVisualObjectIdentification identification)
			{
			if (identification == null)
				throw new ArgumentNullException ("identification");

			Key key = new Key (identification);
			// Duplicates are rejected by key, so a different library version of the same object
			// also counts as already contained.
			if (_entries.ContainsKey (key))
				throw new ArgumentException ("An entry with the given identification is already contained");

			// Each new entry takes the next id from the helper, and the same id goes into both
			// dictionaries.
			long newId = this._idHelper.NextId();
			Debug.Assert (!_entriesById.ContainsKey (newId));
			VisualizationInstantiationExplicitEntry result = new VisualizationInstantiationExplicitEntry
				(newId,identification);
			_entries.Add (key,result);
			_entriesById.Add (newId, result);
			return result;
			}

		public IVisualizationClientInstantiationExplicitEntry GetEntryById (long iId)
			{
			VisualizationInstantiationExplicitEntry result;
			// Returns null when no entry has that id.
			_entriesById.TryGetValue (iId,out result);
			return result;
			}

		public long[] GetEntryIds()
			{
			long[] result = new long[_entriesById.Count];
			_entriesById.Keys.CopyTo (result,0);
			return result;
			}

		public void UpdateEntries()
			{
			// The manager's currently available clients and visualizations are resolved fresh on
			// each call.
			VisualizationInstantiation vi = new VisualizationInstantiation ();
			vi.Initialize (this._vmoParent.MetaObject.ProjectHandle,this._vmoParent.MetaObject.ObjectGuid);
			IVisualizationInstantiationAvailableObjects oResolved = vi.GetCurrentlyAvailableObjects ();

			// Non-default-behavioured references
			foreach (IVisualizationClientsReference client in _nondefaultHandling.Clients)
				{
				// Non-default settings are dropped for clients that are no longer available.
				if (!oResolved.CurrentlyAvailableClients.Contains(client))
					_nondefaultHandling.Remove (client);
				}

			// Explicit entries
			Dictionary<Key,object> directlyAvailableVisus = new Dictionary<Key, object> ();
			// Only the key set matters; the null values are placeholders.
			foreach (IVisualizationClientInstantiationAvailableEntry e in oResolved.AvailableEntries)
				{
				directlyAvailableVisus[new Key(e.Visualization)] = null;
				}

			// The values are copied first so that removing entries does not change the collection
			// being enumerated.
			VisualizationInstantiationExplicitEntry[] entriesCurrent
				= new VisualizationInstantiationExplicitEntry[_entries.Count];
			_entries.Values.CopyTo (entriesCurrent,0);

			foreach (VisualizationInstantiationExplicitEntry entry in entriesCurrent)
				{
				Key key = new Key (entry.Visualization);
				if (!directlyAvailableVisus.ContainsKey (key))
					{
					// An entry whose visualization is no longer available is removed from both
					// dictionaries.
					this._entries.Remove (key);
					this._entriesById.Remove (entry.Id);
					}
				else
					{
					// Sync entries with available clients
					VisualizationInstantiationClientBehaviour vicb
						= entry.GetClientsBehaviour();
					foreach (IVisualizationClientsReference clientRef in vicb.ContainedClients)
						{
						// A kept entry loses its settings for clients that are no longer
						// available.
						if (!oResolved.CurrentlyAvailableClients.Contains(clientRef))
							vicb.RemoveClient (clientRef);
						}
					}
				}
			}

		public bool UseDefaultBehaviourForClient (IVisualizationClientsReference client)
			{
			return !this._nondefaultHandling.Contains(client);
			}
		public void SetUseDefaultBehaviourForClient(IVisualizationClientsReference client, 
			bool bUseDefault)
			{
			// Setting default behaviour removes the client from the set; clearing it adds the
			// client.
			if (bUseDefault)
				this._nondefaultHandling.Remove(client);
			else
				this._nondefaultHandling.Add (client);
			}

		#endregion

		#region Checksumming

		internal long CalculateChecksum ()
			{
			// Sort by key (which is we don't want to depend on the sequence in _entries)
			// Note that these are serialized by the object manager so the could also be sorted anyway 
			// but this is not promised...
			List<KeyValuePair<long,VisualizationInstantiationExplicitEntry>> sorted = 
				new List<KeyValuePair<long,VisualizationInstantiationExplicitEntry>> ();
			foreach (KeyValuePair<long,VisualizationInstantiationExplicitEntry> kvp in _entriesById)
				{
				sorted.Add(kvp);
				}
			sorted.Sort(
				delegate(KeyValuePair<long,VisualizationInstantiationExplicitEntry> kvpLeft,
					KeyValuePair<long,VisualizationInstantiationExplicitEntry> kvpRight)
				{
				// The ids are cast to int and subtracted to order entries by ascending id.
				return (int)kvpLeft.Key - (int)kvpRight.Key;
				});

			Crc32 c32 = new Crc32 ();
			foreach (KeyValuePair<long,VisualizationInstantiationExplicitEntry> kvp in sorted)
				{
				// For each entry, its 8-byte id is folded in, then its client-behaviour checksum,
				// then the instance count if the profile version flag is set, then its scaling
				// factor. Changing this order changes the result.
				byte[] bytes = BitConverter.GetBytes (kvp.Key);
				c32.Update(bytes);

				bytes = BitConverter.GetBytes(kvp.Value.GetClientsBehaviour().CalculateChecksum());
				c32.Update(bytes);

				if (VisualizationProfileVersions.GE_V35_10)
					{
					bytes = BitConverter.GetBytes(kvp.Value.NumberOfInstances);
					c32.Update(bytes);
					}

				bytes = BitConverter.GetBytes(kvp.Value.ScalingFactor);
				c32.Update (bytes);
				}
			
			// Nondefaultbehaviours
			foreach (VisualizationClientsReference client
				in InstantiationUtils.GetSortedClientsList(_nondefaultHandling.Clients))
				{
				// The non-default clients are added last, in checksum order from
				// GetSortedClientsList, which keeps only concrete reference instances.
				byte[] bytes = BitConverter.GetBytes (client.CalculateChecksum());
				c32.Update(bytes);
				}

			return c32.Value;
			}

		#endregion
		}

	}
