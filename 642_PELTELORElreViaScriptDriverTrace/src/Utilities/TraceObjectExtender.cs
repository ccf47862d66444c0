/*
 * Attaches a trace marker to script objects. The object manager's stub decides whether the
 * object's type is a trace type. It yields a ScriptTraceObject wrapper if so and the shared
 * NoScriptTraceObject otherwise, so scripts can test is_trace_object on any such object.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject.Utilities
{
    using System;
    using System.Collections.Generic;
    using Core.Components;
    using Core.Objects;
    using ScriptEngine;
    using ScriptEngine.BasicFunctionality;
    using TraceObject;

    [HideFromScriptDocu]
    [TypeGuid("0DC47D0C-B8AD-477E-B7E2-40283574480E")]
    public class TraceObjectExtender : IObjectExtender
    {
        public IEnumerable<Type> ExtendableTypes
        {
            get { yield return typeof(IScriptObject); }
        }

        public IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>
        {
            // A base object that is not an IScriptObject gets no extension at all, not even the
            // negative marker.
            if (extendedObject.BaseObject is IScriptObject scriptTreeObject)
            {
                var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    ((IScriptTreeObject)scriptTreeObject).handle, scriptTreeObject.guid);

                // Any type that implements ITraceObject7 qualifies, whether it is an application
                // trace or a device trace.
                if (typeof(ITraceObject7).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    yield return ScriptTraceObject.CreateScriptTraceObject(
                        ((IScriptTreeObject)scriptTreeObject).handle, metaObjectStub.ObjectGuid);
                }
                else
                {
                    yield return NoScriptTraceObject.Instance;
                }
            }
        }
    }
}
