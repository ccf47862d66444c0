/*
 * Registers the globals that scripts see when the driver loads. The name trace gets an object
 * whose create method builds trace objects. Six enum types are prepared by the script engine so
 * scripts can name their members, for example GraphType.LINES or TriggerEdge.Positive.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
    using PELTELOR.ElreVia.TraceObject;

    [HideFromScriptDocu]
    [TypeGuid("BFD4C169-CB5D-44F7-9423-3CD5AE0FCCF8")]
    public class ScriptDriverTrace : IScriptDriver
    {
        public void OnDriverLoad(IScriptExecutor executor)
        {
            // ScriptDriverTraceImpl has no fields, so one instance per load serves every create
            // call.
            executor.ProvideObjectForScript("trace", new ScriptDriverTraceImpl());
            executor.ProvideObjectForScript("GraphType", APEnvironment.ScriptEngine.PrepareType(typeof(GraphType)));
            // Scripts know this enum as TriggerEdge, but it is ScriptTriggerEdge, which
            // ScriptTraceObject casts by number to the engine's TriggerEdge.
            executor.ProvideObjectForScript("TriggerEdge", APEnvironment.ScriptEngine.PrepareType(typeof(ScriptTriggerEdge)));
            executor.ProvideObjectForScript("TriggerState", APEnvironment.ScriptEngine.PrepareType(typeof(TriggerState)));
            executor.ProvideObjectForScript("PacketState", APEnvironment.ScriptEngine.PrepareType(typeof(PacketState)));
            executor.ProvideObjectForScript("AxisScaleMode", APEnvironment.ScriptEngine.PrepareType(typeof(EAxisScaleMode)));
            executor.ProvideObjectForScript("Resolution", APEnvironment.ScriptEngine.PrepareType(typeof(EResolution)));
        }
    }
}
