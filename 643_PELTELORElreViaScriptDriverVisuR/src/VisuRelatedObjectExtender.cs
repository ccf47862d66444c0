using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ScriptDriverVisuRelated.ImagePool;
using PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated
{
    /// <summary>
    /// The script object extender the host loads (written from the image pool and text list script
    /// objects and their markers): each script object gets its image pool object or the "no image
    /// pool" marker and its text list object or the "no text list" marker, chosen by the type of its
    /// stored object; an application and a project get the image pool and text list containers.
    /// </summary>
    [TypeGuid("{B3C1E0D2-5A47-4F61-9E28-6D0A7C4B19E5}")]
    public class VisuRelatedObjectExtender : IObjectExtender
    {
        public IEnumerable<Type> ExtendableTypes
        {
            get
            {
                yield return typeof(IScriptObject);
                yield return typeof(IScriptProject);
            }
        }

        public IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>
        {
            IScriptObject scriptObject = extendedObject.BaseObject as IScriptObject;
            if (scriptObject != null)
            {
                Type objectType = APEnvironment.ObjectMgr.GetMetaObjectStub(scriptObject.handle, scriptObject.guid).ObjectType;
                if (typeof(IImagePoolObject).IsAssignableFrom(objectType))
                    yield return new ScriptImagePoolObject(scriptObject);
                else
                    yield return NoImagePoolObject.Singleton;

                if (typeof(ITextListObject).IsAssignableFrom(objectType))
                    yield return new ScriptTextListObject(scriptObject);
                else
                    yield return NoTextListObject.Singleton;

                if (typeof(IApplicationObject).IsAssignableFrom(objectType))
                {
                    yield return new ScriptImagePoolContainer(scriptObject);
                    yield return new ScriptTextListContainer(scriptObject);
                }
            }
            IScriptProject scriptProject = extendedObject.BaseObject as IScriptProject;
            if (scriptProject != null)
            {
                yield return new ScriptImagePoolContainer(scriptProject);
                yield return new ScriptTextListContainer(scriptProject);
            }
        }
    }
}
