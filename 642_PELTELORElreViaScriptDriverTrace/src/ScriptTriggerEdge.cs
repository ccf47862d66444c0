/*
 * Script-facing trigger edges, cast by number to and from the engine's TriggerEdge.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
    public enum ScriptTriggerEdge : byte
    {
        Undefined = 0,
        Positive = 1,
        Negative = 2,
        Both = 3,
    }
}
