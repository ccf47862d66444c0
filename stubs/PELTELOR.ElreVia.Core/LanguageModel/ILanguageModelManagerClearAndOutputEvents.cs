// Stand-in for the IDE platform (the host, not rebuilt): what the visual object (666) reads of the host beyond the
// other stand-in files: the type guid of the class that serves a shared single instance (the visual object hands it
// to the command manager), and the language model manager's events before it clears all language models and before
// it puts out a build's messages (its watchers listen to them; the manager interfaces gain no members, so they stand
// in an interface of their own), and the builder's system scope expression its native element types generate (handed
// on to the builder's compo access, as the other builder forms of the stand-in are).
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

// In the components' namespace, which the plug-ins' service locators name.
namespace PELTELOR.ElreVia.Core.Components
{
   public static class SharedSingleInstanceProviderTypeGuid
   {
      extension<T>(ISharedSingleInstanceProvider<T> provider)
      {
         /// <summary>The type guid of the plug-in class that serves T; empty where no loaded class serves it.</summary>
         public Guid TypeGuid
         {
            get
            {
               if (!ComponentManager.Singleton.HasImplementation(typeof(T)))
               {
                  return Guid.Empty;
               }
               TypeGuidAttribute typeGuid = (TypeGuidAttribute)Attribute.GetCustomAttribute(ComponentManager.Singleton.GetImplementationType(typeof(T)), typeof(TypeGuidAttribute), false);
               return typeGuid != null ? typeGuid.Guid : Guid.Empty;
            }
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The language model manager's events before all language models are cleared and before a build's messages are put out.</summary>
   [ReleasedInterface]
   public interface ILanguageModelManagerClearAndOutputEvents
   {
      event EventHandler BeforeClearAll;

      event EventHandler<MessageOutputEventArgs> BeforeMessageOutput;
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class LanguageModelBuilderSystemScopeExpression
   {
      extension(ILanguageModelBuilder6 builder)
      {
         /// <summary>The expression in the system scope (__SYSTEM.expression), as the native element types name the system's type classes.</summary>
         public IExpression CreateSystemScopeExpression(ISourcePosition position, IExpression expression)
            => ((ILanguageModelBuilder)builder).CreateCompoAccessExpression(position, builder.CreateVariableExpression(position, "__SYSTEM"), expression);
      }
   }
}
