/*
 * Lets a category read and set its input assistant scope.
 */
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IBuidInInputAssistantCategory
    {
        InputAssistantScope AssistantScope { get; set; }
    }
}
