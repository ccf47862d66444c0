/*
 * Creates a new visual object in a project, either under a parent object or at top level, and
 * returns it wrapped as a script object. A name is generated when none is given, the object is
 * added through ObjectMgr, the single registered visual object factory is told of it, and the new
 * guid is turned into the returned script object.
 */
namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
    using PELTELOR.ElreVia.VisualObject;

    /// <summary>
    /// <para>
    /// Provides ability to create new <see cref="IScriptVisualObject"/> in a certain application.
    /// </para>
    /// </summary>
    internal class ScriptVisualObjectContainer : IScriptVisualObjectContainer
    {
        /// <summary>
        /// Guid.Empty when built from a project alone; it is the parent passed to both the
        /// unique-name lookup and AddObject.
        /// </summary>
        private readonly Guid _parentGuid;
        private readonly IScriptProject _project;

        internal ScriptVisualObjectContainer(IScriptObject parentObject)
            : this(parentObject.project.BaseObject, parentObject.guid)
        {
        }

        internal ScriptVisualObjectContainer(IScriptProject scriptProject)
            : this(scriptProject, Guid.Empty)
        {
        }

        private ScriptVisualObjectContainer(IScriptProject project, Guid parentGuid)
        {
            Debug.Assert(project != null, "project != null");
            _project = project;
            _parentGuid = parentGuid;
        }

        public IExtendedObject<IScriptObject> create_visualobject([Optional] string name)
        {
            var guid = CreateVisualObject(name);
            return APEnvironment.ScriptDriverProjects.CreateScriptObject(_project.Extender, guid);
        }

        #region Methods

        /// <summary>
        /// Creates the IVisualObject inside the project and returns its unique id.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private Guid CreateVisualObject(string name)
        {
            IObjectFactory factory = GetFactory();
            // With no name, a unique one is derived from the factory's ObjectBaseName, else its
            // Name, else "VisualObject"; the guid the lookup hands back is not used.
            if (name == null)
            {
                Guid guidUnused;
                name = APEnvironment.ObjectMgr.GetUniqueName(_project.handle, _parentGuid, factory.Namespace, factory.ObjectBaseName ?? (factory.Name ?? "VisualObject"), out guidUnused);
            }
            var guid = APEnvironment.ObjectMgr.AddObject(_project.handle, _parentGuid, Guid.NewGuid(), factory.Create(), name, -1);
            // Runs only after AddObject, with the guid it returned, so the factory is told about
            // an object already in the project.
            factory.ObjectCreated(_project.handle, guid);
            return guid;
        }

        /// <summary>
        /// Gets the object factory for visual objects
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">NoVisualObjectFactories</exception>
        private IObjectFactory GetFactory()
        {
            var factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(typeof(IVisualObject));
            // Exactly one factory is required; null, none or several raise
            // InvalidOperationException.
            if (factories == null || factories.Length != 1)
            {
                throw new System.InvalidOperationException(Strings.NoVisualObjectFactories);
            }

            return factories[0];
        }

        #endregion
    }
}
