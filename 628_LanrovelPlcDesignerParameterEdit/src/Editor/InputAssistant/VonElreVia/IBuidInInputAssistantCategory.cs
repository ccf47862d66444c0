/*
 * Declares a category whose input assistant scope can be read and set.
 */
namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
  public interface IBuidInInputAssistantCategory
  {
    InputAssistantScope AssistantScope { get; set; }
  }
}
