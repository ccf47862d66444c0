/*
 * Connects the object manager's events to a RequiredLibraryProvider and also serves as the
 * object-manager facade that provider queries. The facade methods pass straight through to
 * APEnvironment's object manager or to lazily created object-manager utilities. The consumer list
 * is built once, on the first event or query. The precompile precondition is marked done after the
 * primary project finishes loading.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.LibManObject
{
    [TypeGuid("{40CB2279-EA84-455C-A1C2-144D0BCDBEE6}"), SystemInterface("PELTELOR.ElreVia.LibManObject.IRequiredLibraryProvider")]
    public class RequiredLibraryProviderSystemInstance : IRequiredLibraryProvider2, IRequiredLibraryProvider, ISystemInstanceRequiresInitialization, IObjectMgrFacade
    {
        /// <summary>
        /// Ensures the consumer list is created only once per instance.
        /// </summary>
        private bool _bInitialized;

		private IEnumerable<IRequiredLibraryConsumer> _requiredLibraryConsumers;

		private IObjectManagerUtilities _objectManagerUtilities;

		private readonly RequiredLibraryProvider _requiredLibraryProvider;

		private RequiredLibraryProviderPrecompilePrecondition _precompilePrecondition;

        public RequiredLibraryProviderSystemInstance()
		{
			// Passes itself as IObjectMgrFacade, so the provider's object queries land on the
			// forwarding methods below.
			_requiredLibraryProvider = new RequiredLibraryProvider(new LibManObjectFacade(), this);

		}
		
		/// <summary>
		/// Placeholder items are matched by placeholder name, and all other items by Name. This
		/// matches the name the stored library represents.
		/// </summary>
		internal void MarkAsPinned(ILibManItem item, Guid gdLibManObject)
		{
			var placeholderItem = item as IPlaceholderLibManItem;
			if (placeholderItem == null)
				_requiredLibraryProvider.MarkAsPinned(item.Name, gdLibManObject);
			else
				_requiredLibraryProvider.MarkAsPinned(placeholderItem.PlaceholderName, gdLibManObject);
		}

		/// <summary>
		/// The precondition is created here, and OnProjectLoadFinished dereferences it, so this
		/// must run before the first project load finishes. It is registered only when the
		/// precompile service implements ILMPreCompileCheckerService2.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.ObjectMgr.ObjectRemoving += OnObjectRemoving;
			APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
			APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
			((IObjectManager6)APEnvironment.ObjectMgr).ProjectLoadFinished += OnProjectLoadFinished;

			_precompilePrecondition = new RequiredLibraryProviderPrecompilePrecondition();
			var lmCheckerService = APEnvironment.LMServiceProvider.PreCompileService as ILMPreCompileCheckerService2;
			if (lmCheckerService != null)
			{
				lmCheckerService.RegisterPrecompilePreCondition(_precompilePrecondition);
			}

		}

		/// <summary>
		/// Created on first use and reused afterwards.
		/// </summary>
		private IObjectManagerUtilities ObjectManagerUtilities
		{
			get
			{	
				if (_objectManagerUtilities == null)
				{
					_objectManagerUtilities = APEnvironment.CreateObjectMgrUtilities();
				}
				return _objectManagerUtilities;
			}
		}
		
		private void DetermineRequiredLibraryConsumersIfNecessary()
		{
			if (_bInitialized == false )
			{
				// Reused for every later event, so consumers added to the environment afterwards
				// are not seen.
				_requiredLibraryConsumers = APEnvironment.CreateRequiredLibraryConsumers();
			    _bInitialized = true;
			}		
		}
		
        /// <summary>
        /// Consumers are created for any project. Only a load of the current primary project
        /// rebuilds the table and releases the precondition.
        /// </summary>
        private void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
		{
			DetermineRequiredLibraryConsumersIfNecessary();
			if (APEnvironment.Engine.Projects?.PrimaryProject != null && e.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
			{
				_requiredLibraryProvider.OnProjectLoadFinished(e.ProjectHandle, _requiredLibraryConsumers);

				_precompilePrecondition.OnDone();
			}
		}

		private void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			DetermineRequiredLibraryConsumersIfNecessary();
			_requiredLibraryProvider.OnObjectAdded(e, _requiredLibraryConsumers);
		}

		private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			DetermineRequiredLibraryConsumersIfNecessary();
			_requiredLibraryProvider.OnObjectRemoving(e, _requiredLibraryConsumers);
		}

		private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			DetermineRequiredLibraryConsumersIfNecessary();
			_requiredLibraryProvider.OnObjectRemoved(e, _requiredLibraryConsumers);
		}

		public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid)
		{
			return APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
		}
		
		public IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid)
		{
			return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
		}
		
		public bool ExistsObject(int nProjectHandle, Guid objectGuid)
		{
			return APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid);
		}
		
		public IMetaObjectStub FindOwningObject(int nProjectHandle, Guid guidObjectChild, Type typeToFind)
		{
			return ObjectManagerUtilities.FindOwningObject(nProjectHandle, guidObjectChild, typeToFind);
		}
		
		public List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind, Guid guidObjectParent)
		{
			return ObjectManagerUtilities.GetAllMetaObjectStubs(nProjectHandle, typeToFind, guidObjectParent);
		}
		
		public List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind)
		{
			return ObjectManagerUtilities.GetAllObjects(nProjectHandle, typeToFind);
		}
		
		public IEnumerable<ITooOldPlaceholderResolution> CollectTooOldPlaceholderResolutions(int iProjectHandle)
		{
			DetermineRequiredLibraryConsumersIfNecessary();
			return _requiredLibraryProvider.CollectTooOldPlaceholderResolutions(iProjectHandle, _requiredLibraryConsumers);
		}
	}
	
	/// <summary>
	/// IsDone turns true on OnDone, which raises WhenDone with null event arguments. A
	/// primary-project switch resets IsDone to false without raising anything.
	/// </summary>
	public class RequiredLibraryProviderPrecompilePrecondition : IPrecompilePrecondition
	{
		public void OnDone()
		{
			IsDone = true;
			WhenDone?.Invoke(this, null);
		}

		public bool IsDone { get; private set; }

		public event EventHandler WhenDone;

		/// <summary>
		/// Subscribes in the constructor, so Engine.Projects must already exist when the instance
		/// is created.
		/// </summary>
		public RequiredLibraryProviderPrecompilePrecondition()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += ProjectsOnPrimaryProjectSwitched;
		}

		private void ProjectsOnPrimaryProjectSwitched(IProject oldproject, IProject newproject)
		{
			IsDone = false;
		}
	    
	}
}
