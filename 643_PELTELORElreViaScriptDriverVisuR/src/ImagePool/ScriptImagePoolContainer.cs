/*
 * Lets scripts create image pools and find or create the single global image pool under one
 * parent: the project root (an empty parent GUID) or a given object. Each public entry point finds
 * or adds the pool through the object manager and returns it wrapped as a script object of the
 * same project. Factories are picked by whether their object type is a global image pool type, so
 * ordinary and global pools come from different factories. Under an object parent a global pool is
 * refused unless an OEM Visualization setting allows it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ImagePool;
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.ImagePool
{
    internal class ScriptImagePoolContainer : IScriptImagePoolObjectContainer
    {
        /// <summary>
        /// Project that owns every object this container creates or searches; the object
        /// constructor takes the parent's project base object.
        /// </summary>
        private readonly IScriptProject _project;
        /// <summary>
        /// Parent under which pools are searched for and added; Guid.Empty means the project root.
        /// </summary>
        private readonly Guid _parentGuid;

        internal ScriptImagePoolContainer(IScriptProject project)
            : this(project, Guid.Empty) { }

        internal ScriptImagePoolContainer(IScriptObject parentObject)
            : this(parentObject.project.BaseObject, parentObject.guid) { }

        private ScriptImagePoolContainer(IScriptProject project, Guid parentGuid)
        {
            _project = project;
            _parentGuid = parentGuid;
        }

        /// <summary>
        /// Leaving the optional name out passes null, which lets CreateImagePool pick a unique
        /// default name; the new object's GUID is then wrapped for scripting.
        /// </summary>
        public IExtendedObject<IScriptObject> create_imagepool([Optional] string name)
        {
            var imagePpoolGuid = CreateImagePool(name);
            return APEnvironment.ScriptDriverProjects.CreateScriptObject(_project.Extender, imagePpoolGuid);
        }

        public IExtendedObject<IScriptObject> get_global_imagepool()
        {
            // Under an object parent a global pool is only allowed when CustomizedNoPoolObjects is
            // true; at the project root this check is skipped.
            if (_parentGuid != Guid.Empty && !this.CustomizedNoPoolObjects)
            {
                throw new InvalidOperationException(Strings.NoGlobalImagePoolOnApplicationAllowed);
            }
            // An existing global pool with the same parent is reused, so repeated calls return the
            // same object rather than adding another one.
            var globalImagePool = this.FindGlobalImagePool();
            if (globalImagePool != null)
            {
                return APEnvironment.ScriptDriverProjects.CreateScriptObject(_project.Extender, globalImagePool.ObjectGuid);
            }
            var factory = this.GetFactory(true);
            // A new global pool gets a fresh GUID and the fixed name GlobalImagePool.
            var imagePoolGuid = APEnvironment.ObjectMgr.AddObject(_project.handle, _parentGuid, Guid.NewGuid(), factory.Create(), "GlobalImagePool", -1);
            return APEnvironment.ScriptDriverProjects.CreateScriptObject(_project.Extender, imagePoolGuid);
        }

        public bool has_global_imagepool
        {
            get
            {
                // Same guard as get_global_imagepool, so asking this on an object parent throws
                // rather than returning false.
                if (_parentGuid != Guid.Empty && !this.CustomizedNoPoolObjects)
                {
                    throw new InvalidOperationException(Strings.NoGlobalImagePoolOnApplicationAllowed);
                }
                return this.FindGlobalImagePool() != null;
            }
        }

        private IMetaObjectStub FindGlobalImagePool()
        {
            // Linear scan over all objects of the project; the first stub whose type is a global
            // image pool type and whose parent matches is returned, and null means there is none.
            var allObjects = APEnvironment.ObjectMgr.GetAllObjects(_project.handle);
            foreach (var id in allObjects)
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_project.handle, id);
                if (typeof(IGlobalImagePoolObject).IsAssignableFrom(stub.ObjectType) && stub.ParentObjectGuid == _parentGuid)
                {
                    return stub;
                }
            }
            return null;
        }

        private bool CustomizedNoPoolObjects
        {
            get
            {
                // A project-specific key such as NoPoolObjects_3 for handle 3 takes precedence;
                // the general NoPoolObjects key counts only when it is absent, and a missing
                // general key gives false.
                if (APEnvironment.Engine.OEMCustomization.HasValue("Visualization", string.Format("NoPoolObjects_{0}", _project.handle)))
                {
                    return APEnvironment.Engine.OEMCustomization.GetBoolValue("Visualization", string.Format("NoPoolObjects_{0}", _project.handle));
                }
                return APEnvironment.Engine.OEMCustomization.HasValue("Visualization", "NoPoolObjects") && APEnvironment.Engine.OEMCustomization.GetBoolValue("Visualization", "NoPoolObjects");
            }
        }

        private Guid CreateImagePool(string name)
        {
            var factory = this.GetFactory(false);
            // Only null triggers a generated name, and any given name goes to AddObject as is. The
            // base name falls back from ObjectBaseName to Name to the literal ImagePool.
            if (name == null)
            {
                Guid unused;
                name = APEnvironment.ObjectMgr.GetUniqueName(_project.handle, _parentGuid, factory.Namespace, factory.ObjectBaseName ?? factory.Name ?? "ImagePool", out unused);
            }
            var imagePpoolGuid = APEnvironment.ObjectMgr.AddObject(_project.handle, _parentGuid, Guid.NewGuid(), factory.Create(), name, -1);
            return imagePpoolGuid;
        }

        private IObjectFactory GetFactory(bool globalImagePool)
        {
            // Factories registered for IImagePoolObject; an empty or null result is an error
            // before any filtering.
            var factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(typeof(IImagePoolObject));
            if (factories == null || factories.Length == 0)
            {
                throw new InvalidOperationException(Strings.NoImagePoolObjectFactories);
            }
            // Returns the first factory in array order whose kind matches the request: a global
            // pool type when globalImagePool is true, any other type when false. If none matches,
            // the same exception as for an empty list is thrown.
            foreach (var factory in factories)
            {
                if (globalImagePool)
                {
                    if (this.IsGlobalImagePoolFactory(factory))
                    {
                        return factory;
                    }
                }
                else if (!this.IsGlobalImagePoolFactory(factory))
                {
                    return factory;
                }
            }

            throw new InvalidOperationException(Strings.NoImagePoolObjectFactories);
        }

        private bool IsGlobalImagePoolFactory(IObjectFactory factory)
        {
            // A factory counts as global when its object type implements or derives from
            // IGlobalImagePoolObject.
            return typeof(IGlobalImagePoolObject).IsAssignableFrom(factory.ObjectType);
        }
    }
}
