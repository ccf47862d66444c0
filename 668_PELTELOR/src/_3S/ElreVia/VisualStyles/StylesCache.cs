/*
 * Memoizes DeriveStyle results per project handle and object guid, including null styles and
 * not-installed names. The constructor subscribes to repository, object, option and project
 * events, and these clear the whole cache whenever any object's style could change. Removing an
 * ordinary object drops only its own entry. Dispose detaches the handlers; without it the instance
 * stays subscribed.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualStyles
{
	internal class StylesCache : IDisposable
	{
		#region members

		/// <summary>
		/// Keys compare by value, so a freshly built Key finds an existing entry.
		/// </summary>
		Dictionary<Key, Result> _cache = new Dictionary<Key, Result>();

		#endregion
		#region ctors

		internal StylesCache()
		{
			AttachToEvents();
		}


		#endregion

		#region methods section

		internal IVisualizationStyle GetStyle(int nProjectHandle, Guid gdObject, out string stStyleNotInstalled)
		{
			Result result;
			// On a miss the style is derived uncached and stored, even when it is null, so failed
			// lookups are also reused until invalidation.
			if (!_cache.TryGetValue(new Key(nProjectHandle, gdObject), out result))
			{
				StyleUtilities utils = new StyleUtilities();
				string stError;
				result = new Result(utils.DeriveStyle(nProjectHandle, gdObject, out stError), stError);
				_cache.Add(new Key(nProjectHandle, gdObject), result);
			}
			stStyleNotInstalled = result.Error;
			return result.Style;
		}

		private void AttachToEvents()
		{
			Repository.Singleton.InstallationChanged += OnRepositoryInstallationChanged;
			APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
			APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
			APEnvironment.OptionStorage.OptionChanged += OnOptionsChanged;
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
		}

		private void DetachFromEvents()
		{
			Repository.Singleton.InstallationChanged -= OnRepositoryInstallationChanged;
			APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
			APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
			APEnvironment.OptionStorage.OptionChanged -= OnOptionsChanged;
			APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
		}

		private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			// A removed visual manager can change the style of any object, so everything is
			// cleared. For other objects only their own entry goes.
			if (e.MetaObject.Object is IVisualManagerObject)
				Invalidate();
			else if (_cache.ContainsKey(new Key(e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid)))
				_cache.Remove(new Key(e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid));
		}

		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			Invalidate();
		}

		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			IMetaObjectStub objMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			// Only changes to visual managers can alter derived styles; other modifications leave
			// the cache intact.
			if (typeof(IVisualManagerObject).IsAssignableFrom(objMeta.ObjectType))
			{
				Invalidate();
			}
		}

		private void OnOptionsChanged(object sender, PELTELOR.ElreVia.Core.Options.OptionEventArgs e)
		{
			// Only changes to the pool/library style options affect the fallback rules, so other
			// options are ignored.
			if (OptionsHelper.IsPOULibStyleKey(e.OptionKey))
			{
				Invalidate();
			}
		}

		private void OnRepositoryInstallationChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

		private void Invalidate()
		{
			_cache.Clear();
		}


		#endregion

		#region IDisposable Members

		public void Dispose()
		{
 			DetachFromEvents();
		}

		#endregion

		#region nested types

		/// <summary>
		/// Value key: equal when both project handle and guid match. The hash is the XOR of the two
		/// parts' hashes.
		/// </summary>
		private class Key
		{
			private int _projectHandle;
			private Guid _objectGuid;

			internal Key(int projectHandle, Guid objectGuid)
			{
				_projectHandle = projectHandle;
				_objectGuid = objectGuid;
			}

			public override bool Equals(object obj)
			{
				Key other = obj as Key;
				return other != null && _projectHandle == other._projectHandle && _objectGuid == other._objectGuid;
			}

			public override int GetHashCode()
			{
				return _projectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
			}
		}

		/// <summary>
		/// Holds the derived style, which may be null, together with the not-installed style name
		/// from DeriveStyle.
		/// </summary>
		private class Result
		{
			private IVisualizationStyle _style;
			private string _error;

			internal Result(IVisualizationStyle style, string error)
			{
				_style = style;
				_error = error;
			}

			internal IVisualizationStyle Style
			{
				get { return _style; }
			}

			internal string Error
			{
				get { return _error; }
			}
		}

		#endregion
	}
}
