// Stand-in for the IDE platform host (not rebuilt): the interface versions of the message storage and
// the language model manager that the OPC UA mapping editor plug-in (part 626) asks to be injected.
// Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Messages
{
   [ReleasedInterface]
   public interface IMessageStorage2 : IMessageStorage
   {
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface ILanguageModelManager12 : ILanguageModelManager2
   {
   }
}
