/*
 * Creates a new trace object under an application or a device in the project tree and returns a
 * script wrapper for it. The parent's extensions must hold exactly one application marker or one
 * device marker that reports true. A parent with neither, or any exception on the way, yields the
 * shared NoScriptTraceObject instead of an error. Both kinds are added through the object manager
 * and then reported to the matching factory, but only application traces receive the task name.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
    using PELTELOR.ElreVia.TraceObject;

    public class ScriptDriverTraceImpl
    {
        public IScriptTraceObjectMarker create(IExtendedObject<IScriptObject> parentObject, string traceName, string taskName = "")
        {
            try
            {
                // Zero or several application markers both count as not an application, because
                // TryGetSingle rejects both cases.
                bool isApplication = TryGetSingle(parentObject.Extensions
                        .OfType<IScriptApplicationMarker>(), out var appMarker) && appMarker.is_application;

                bool isDevice = TryGetSingle(parentObject.Extensions
                        .OfType<IScriptDeviceObjectMarker>(), out var deviceMarker) && deviceMarker.is_device;

                if (!isApplication && !isDevice)
                {
                    return NoScriptTraceObject.Instance;
                }

                ITraceObject7 newTraceObject = APEnvironment.CreateTraceObject();

                // When both markers hold, this application branch wins and the device branch is
                // never reached.
                if (isApplication)
                {
                    newTraceObject.Record.stTaskName = taskName;

                    // The GUID returned by AddObject, not the freshly generated one passed in, is
                    // what the factory call and the wrapper use.
                    var traceObjectGuid = APEnvironment.ObjectMgr.AddObject(((IScriptTreeObject)parentObject.BaseObject).handle,
                        parentObject.BaseObject.guid, Guid.NewGuid(), newTraceObject, traceName, -1);

                    APEnvironment.CreateTraceObjectFactory().ObjectCreated(((IScriptTreeObject)parentObject.BaseObject).handle,
                        traceObjectGuid);

                    return ScriptTraceObject.CreateScriptTraceObject(
                        ((IScriptTreeObject)parentObject.BaseObject).handle, traceObjectGuid);
                }

                // Device traces never get a task name, so taskName is ignored on this path.
                var deviceTraceObjectGuid = APEnvironment.ObjectMgr.AddObject(((IScriptTreeObject)parentObject.BaseObject).handle,
                    parentObject.BaseObject.guid, Guid.NewGuid(), newTraceObject, traceName, -1);

                APEnvironment.CreateDeviceTraceObjectFactory().ObjectCreated(((IScriptTreeObject)parentObject.BaseObject).handle,
                    deviceTraceObjectGuid);

                return ScriptTraceObject.CreateScriptTraceObject(((IScriptTreeObject)parentObject.BaseObject).handle,
                    deviceTraceObjectGuid);

            }
            catch
            {
                //Ignore the exception
            }

            // Reached only when a step above threw, so callers cannot tell a failure apart from an
            // unsupported parent.
            return NoScriptTraceObject.Instance;
        }

        //Collection returns just one element or none at all.
        //There does not seem to be something like this in LINQ.
        private static bool TryGetSingle<T>(IEnumerable<T> values, out T singleValue)
        {
            // Reads at most two elements: for [a] it returns true with a, and for [] or [a, b,
            // ...] it returns false with default(T).
            using(var enumerator = values.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                {
                    singleValue = default(T);
                    return false;
                }

                singleValue = enumerator.Current;

                if (enumerator.MoveNext())
                {
                    singleValue = default(T);
                    return false;
                }

                return true;
            }
        }
    }
}
