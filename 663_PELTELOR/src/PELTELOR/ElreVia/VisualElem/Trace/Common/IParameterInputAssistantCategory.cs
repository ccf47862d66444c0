using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    /// <summary>
    /// Written from its caller (tr1): the host's input assistant category of the trace parameters, whose shown name the
    /// trace dialogs set (AbstractTraceConfigController.CreateParamInputCategory).
    /// </summary>
    public interface IParameterInputAssistantCategory : IInputAssistantCategory
    {
        new string Name { get; set; }
    }
}
