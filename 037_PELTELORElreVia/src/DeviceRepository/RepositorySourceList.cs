/*
 * Keeps repository sources in an ordered list. Every public change writes the whole list back to
 * OptionsHelper.Repositories. Removal and SaveOptions also reinitialize the device cache, while
 * adding and moving do not. The internal Add writes nothing.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	public class RepositorySourceList : IRepositorySourceCollection2
	{
		private readonly LList<IRepositorySource> _alSources = new LList<IRepositorySource> ();
		
		internal void Add (RepositorySource source)
		{
			_alSources.Add (source);
		}
		
		#region IDeviceRepositorySourceCollection Members
		
		public IRepositorySource AddRepositorySource(string stName)
		{
			// New sources are never internal and start with an empty location.
			RepositorySource source = new RepositorySource (stName, "", false);
			Add (source);
			OptionsHelper.Repositories = _alSources;
			return source;
		}
		
		public void RemoveRepositorySource(IRepositorySource src)
		{
			_alSources.Remove(src);
			OptionsHelper.Repositories = _alSources;
			APEnvironment.DeviceRepository.InitializeDeviceCache();
		}
		
		public IRepositorySource this [int nIndex]
		{
			get { return _alSources[nIndex]; }
		}

		#endregion

		#region ICollection Members

		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return _alSources.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			(_alSources as ICollection).CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return (_alSources as ICollection).SyncRoot; }
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return _alSources.GetEnumerator();
		}

		#endregion

		public void MoveRepositorySource(IRepositorySource src, int nIndex)
		{
			int nOldIndex = _alSources.IndexOf(src);
			if (nOldIndex < 0)
				throw new System.InvalidOperationException ("The specified repository is not part of the manager.");
			_alSources.RemoveAt(nOldIndex);
			// nIndex applies to the list after removal: moving A to 2 in [A, B, C] gives [B, C,
			// A].
			_alSources.Insert(nIndex, src);
			OptionsHelper.Repositories = _alSources;
		}

		public void SaveOptions()
		{
			OptionsHelper.Repositories = _alSources;
			APEnvironment.DeviceRepository.InitializeDeviceCache();
		}
		
		public void RemoveRepositorySource(IRepositorySource src, bool bDestroy)
		{
			// Does nothing for a source not in the list. With bDestroy, the location directory is
			// deleted recursively after the source is removed. Any failure is reported through the
			// message service rather than thrown.
			if (_alSources.Contains(src))
			{
				this.RemoveRepositorySource(src);
				if(bDestroy)
				{
					try
					{
						LongPathDirectory.Delete(src.LocationUrl, true, true, true, true);
					}
					catch (Exception e)
					{
						APEnvironment.MessageService.Error(e.Message, "Exception");
					}
				}
			}
		}
	}
}
