/*
 * Hands out namespace-lookup cache objects and tracks them through weak references, so that every
 * still-living one can be reset when any of several things happens: the language model is cleared,
 * the compiler version changes, a project is loaded, created or closed, or a library-manager
 * object changes. Each instance captures a model's symbol configuration and namespace derivation
 * on its first lookup, and reuses them until it is reset. The static constructor subscribes these
 * handlers once, before the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	internal static class NsHelperCacheManager
	{
		/// <summary>
		/// Weak references let callers' instances be collected without unregistering; dead entries
		/// are pruned only when Clear runs.
		/// </summary>
		static readonly List<WeakReference> CachedInstances = new List<WeakReference>();

		static NsHelperCacheManager()
		{
			((ILanguageModelManager22)APEnvironment.LanguageModelMgr).AfterClearAll += Clear;
			((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionChanged += Clear;

			APEnvironment.ObjectMgr.ProjectLoaded += Clear;
			APEnvironment.ObjectMgr.ProjectCreated += Clear;
			APEnvironment.ObjectMgr.ProjectClosed += Clear;

			APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
			APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
			APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
		}

		/// <summary>
		/// Generic adapter so one method fits the differently typed EventArgs events subscribed
		/// above.
		/// </summary>
		static void Clear<TArgs>(object foo, TArgs bar) where TArgs : EventArgs { Clear(); }

		static void Clear()
		{
			// clear all references to disposed instances
			CachedInstances.RemoveAll(wr => !wr.IsAlive);

			// clear all remaining instances
			foreach (var inst in CachedInstances.Select(wr => wr.Target).OfType<NsHelperCacheInstance>())
			{
				inst.ClearInstance();
			}
		}

		static void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			if (e.MetaObject.Object is ILibManObject)
			{
				Clear();
			}
		}

		static void ClearIfLibMan(int handle, Guid objectGuid)
		{
			// If the stub lookup throws, the object's type is unknown, so the cache is cleared
			// anyway.
			try
			{
				var mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, objectGuid);
				if (typeof(ILibManObject).IsAssignableFrom(mostub.ObjectType))
				{
					Clear();
				}
			}
			catch
			{
				Clear();
			}
		}

		static void OnObjectAdded(object sender, ObjectEventArgs args)
		{
			ClearIfLibMan(args.ProjectHandle, args.ObjectGuid);
		}

		static void OnObjectModified(object sender, ObjectModifiedEventArgs args)
		{
			ClearIfLibMan(args.ProjectHandle, args.ObjectGuid);
		}

		public static NsHelperCacheInstance GetInstance()
		{
			var instance = new NsHelperCacheInstance();
			CachedInstances.Add(new WeakReference(instance));
			return instance;
		}

		internal sealed class NsHelperCacheInstance
		{
			ISymbolConfigObject _symbols;
			INamespaceDerivation _derivation;
			INamespaceDerivation2 _derivation2;

			/// <summary>
			/// Only the first call after construction or ClearInstance captures the model; later
			/// calls ignore the argument until a reset.
			/// </summary>
			void Init(SymbolConfigEditorBaseModel model)
			{
				if (_symbols == null)
				{
					_symbols = model.Symbols;
					_derivation = (_symbols as ISymbolConfigObject4)?.CreateNamespaceDerivation();
					_derivation2 = _derivation as INamespaceDerivation2;
				}
			}

			internal void ClearInstance()
			{
				_symbols = null;
				_derivation = null;
				_derivation2 = null;
			}

			/// <summary>
			/// Tries INamespaceDerivation2 with false, then INamespaceDerivation, then direct
			/// calculation; both derivations are null when the symbols lack ISymbolConfigObject4.
			/// </summary>
			internal string[] GetNameSpace(SymbolConfigEditorBaseModel model, string libraryId)
			{
				Init(model);
				if (_derivation2 != null)
				{
					return _derivation2.GetNamespace(libraryId, false);
				}

				if (_derivation != null)
				{
					return _derivation.GetNamespace(libraryId);
				}

				return _symbols.CalculateNamespace(libraryId);
			}
		}
	}
}
