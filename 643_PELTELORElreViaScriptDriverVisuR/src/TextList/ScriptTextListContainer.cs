using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.TextList;
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList
{
    /// <summary>
    /// Creates and finds text lists either at project level, where the parent guid is Guid.Empty,
    /// or below one script object (an application). Written from IScriptTextListObjectContainer, as
    /// the image pool container does it.
    /// </summary>
    internal class ScriptTextListContainer : IScriptTextListObjectContainer
    {
        private readonly IScriptProject _project;
        private readonly Guid _parentGuid;

        internal ScriptTextListContainer(IScriptProject project)
            : this(project, Guid.Empty) { }

        internal ScriptTextListContainer(IScriptObject parentObject)
            : this(parentObject.project.BaseObject, parentObject.guid) { }

        private ScriptTextListContainer(IScriptProject project, Guid parentGuid)
        {
            _project = project;
            _parentGuid = parentGuid;
        }

        /// <summary>
        /// A null name is replaced by a unique name built from the factory's base name.
        /// </summary>
        public IExtendedObject<IScriptObject> create_textlist([Optional] string name)
        {
            var factory = this.GetFactory(false);
            if (name == null)
            {
                Guid unused;
                name = APEnvironment.ObjectMgr.GetUniqueName(_project.handle, _parentGuid, factory.Namespace, factory.ObjectBaseName ?? factory.Name ?? "TextList", out unused);
            }
            var textListGuid = APEnvironment.ObjectMgr.AddObject(_project.handle, _parentGuid, Guid.NewGuid(), factory.Create(), name, -1);
            return APEnvironment.ScriptDriverProjects.CreateScriptObject(_project.Extender, textListGuid);
        }

        /// <summary>
        /// The existing global text list below this parent, or a new one named "GlobalTextList".
        /// </summary>
        public IExtendedObject<IScriptObject> get_global_textlist()
        {
            var globalTextList = this.FindGlobalTextList();
            if (globalTextList != null)
            {
                return APEnvironment.ScriptDriverProjects.CreateScriptObject(_project.Extender, globalTextList.ObjectGuid);
            }
            var factory = this.GetFactory(true);
            var textListGuid = APEnvironment.ObjectMgr.AddObject(_project.handle, _parentGuid, Guid.NewGuid(), factory.Create(), "GlobalTextList", -1);
            return APEnvironment.ScriptDriverProjects.CreateScriptObject(_project.Extender, textListGuid);
        }

        public bool has_global_textlist
        {
            get { return this.FindGlobalTextList() != null; }
        }

        private IMetaObjectStub FindGlobalTextList()
        {
            foreach (var id in APEnvironment.ObjectMgr.GetAllObjects(_project.handle))
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_project.handle, id);
                if (typeof(IGlobalTextListObject).IsAssignableFrom(stub.ObjectType) && stub.ParentObjectGuid == _parentGuid)
                {
                    return stub;
                }
            }
            return null;
        }

        /// <summary>
        /// The first factory of text lists of the requested kind, global or not.
        /// </summary>
        private IObjectFactory GetFactory(bool globalTextList)
        {
            var factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(typeof(ITextListObject));
            if (factories != null)
            {
                foreach (var factory in factories)
                {
                    if (typeof(IGlobalTextListObject).IsAssignableFrom(factory.ObjectType) == globalTextList)
                    {
                        return factory;
                    }
                }
            }
            throw new InvalidOperationException(Strings.NoTextListObjectFactories);
        }
    }
}
