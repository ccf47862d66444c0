using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	/// <summary>
	/// Class to provide provider with context from <see cref="DataSourceObject"/>
	/// </summary>
	internal class ObjectProviderSettingsControlHost : IProviderSettingsControlHost
	{
		/// <summary>
		/// Data source object
		/// </summary>
		private DataSourceObject _dso;
		/// <summary>
		/// Current project handle
		/// </summary>
		private int _iProjectHandle;
		/// <summary>
		/// Object GUID
		/// </summary>
		private Guid _objectGuid;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="dso">Data source object</param>
		/// <param name="iProjectHandle">Current project handle</param>
		/// <param name="objectGuid">Object GUID</param>
		internal ObjectProviderSettingsControlHost(DataSourceObject dso, int iProjectHandle, Guid objectGuid)
		{
			// The host keeps the object reference, so settings read later reflect any changes made
			// to it after construction.
			_dso = dso;
			_iProjectHandle = iProjectHandle;
			_objectGuid = objectGuid;
		}

		#region IProviderSettingsControlHost Members

		/// <summary>
		/// Gets the currently opened project handle.
		/// </summary>
		/// <value>The project handle.</value>
		public int ProjectHandle
		{
			get
			{
				return _iProjectHandle;
			}
		}

		/// <summary>
		/// Gets the object GUID (always GUID generated for resource modeling).
		/// </summary>
		/// <value>The object GUID.</value>
		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		/// <summary>
		/// Instantly redo the change represented by the specified action.
		/// </summary>
		/// <param name="action">The undo action to perform.</param>
		public void PerformUndoAction(IUndoableAction action)
		{
			// The action is redone straight away rather than recorded, so it never reaches an undo
			// stack here.
			action.Redo();
		}

		/// <summary>
		/// Gets the current provider settings for reading only.
		/// </summary>
		/// <returns>See <see cref="IProviderSettings"/>.</returns>
		public IProviderSettings GetSettingsToRead()
		{
			// The same instance is returned for reading and for modification; callers that only
			// read must not change it.
			return _dso.ProviderSettings;
		}

		/// <summary>
		/// Gets the current provider settings for modification.
		/// </summary>
		/// <returns>See <see cref="IProviderSettings"/>.</returns>
		public IProviderSettings GetSettingsToModify()
		{
			// Changes made through this object act directly on the data source object's live
			// settings.
			return _dso.ProviderSettings;
		}

		/// <summary>
		/// Begins a compound action.
		/// </summary>
		/// <param name="description">The description of the compound action.</param>
		public void BeginCompoundAction(string description)
		{
		}

		/// <summary>
		/// Ends the current compound action.
		/// </summary>
		public void EndCompoundAction()
		{
		}
		#endregion
	}
}
