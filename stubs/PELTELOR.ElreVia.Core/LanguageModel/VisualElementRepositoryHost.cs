// Stand-in for the host pieces the visual element repository (665) names and the platform stand-in lacked:
// the language model manager's members it calls (held by the host's services), an expression's messages, the message
// service's online help topic, a signature whose object guid the repository sets, an image pool whose items keep an
// order, the progress control's lengthy operation, the platform's base generic interface extension provider (the
// repository builds its own on it) and the object manager's project converter factories (the profile manager listens
// to their conversions). Called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The language model manager's members the visual element repository calls.</summary>
   public static class VisualElementRepositoryLanguageModelMembers
   {
      private static ILMPreCompileService PreCompileService => ComponentManager.Singleton.GetSystemInstance<ILMServiceProvider>().PreCompileService;

      extension(ILanguageModelManager9 manager)
      {
         /// <summary>The methods of a function block or interface, its own and those it inherits.</summary>
         public ISignature2[] GetAllMethods(ISignature2 signature)
            => ((ILanguageModelManager21)manager).GetAllMethods(signature as ISignature7, Guid.Empty).OfType<ISignature2>().ToArray();

         /// <summary>The interfaces a signature implements, its own and those it inherits.</summary>
         public IEnumerable<ISignature> GetAllInterfaces(ISignature2 signature) => PreCompileService.GetAllInterfaces(signature, Guid.Empty);

         /// <summary>The compile contexts of the compiled applications.</summary>
         public ICompileContext[] ReferenceContexts => ((ILanguageModelManager30)manager).ReferenceContexts;
      }
   }

   /// <summary>An expression that keeps the messages its parse gave.</summary>
   public interface IExprementWithMessages : IExprement2
   {
      PELTELOR.ElreVia.Core.Messages.IMessage[] GetAllMessages();
   }

   public static class ExprementAllMessages
   {
      extension(IExprement2 expression)
      {
         /// <summary>The messages the expression's parse gave; none where the expression keeps none.</summary>
         public PELTELOR.ElreVia.Core.Messages.IMessage[] GetAllMessages()
            => (expression as IExprementWithMessages)?.GetAllMessages() ?? new PELTELOR.ElreVia.Core.Messages.IMessage[0];
      }
   }

   /// <summary>A signature whose object guid can be set (the repository gives a parsed HTML5 control's signature the
   /// guid of its image pool).</summary>
   public interface ISignatureWithObjectGuid : ISignature
   {
      new Guid ObjectGuid { get; set; }
   }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>
   /// The platform's base generic interface extension provider, which an object that offers functions and events by
   /// name builds on (the repository creates it through its environment): it offers no functions of its own and hands
   /// an event on to those attached to it.
   /// </summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider")]
   public class GenericInterfaceExtensionProviderImpl : IGenericInterfaceExtensionProvider
   {
      private readonly Dictionary<string, GenericEventDelegate> _events = new Dictionary<string, GenericEventDelegate>();

      public bool IsFunctionAvailable(string stFunction) => false;

      public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument xmlInput)
         => throw new NotSupportedException("The function " + stFunction + " is not available.");

      public void RaiseEvent(string stEvent, System.Xml.XmlDocument eventData)
      {
         GenericEventDelegate callbacks;
         if (_events.TryGetValue(stEvent, out callbacks))
            callbacks(stEvent, eventData);
      }

      public void AttachToEvent(string stEvent, GenericEventDelegate callback)
      {
         GenericEventDelegate callbacks;
         _events.TryGetValue(stEvent, out callbacks);
         _events[stEvent] = callbacks + callback;
      }

      public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
      {
         GenericEventDelegate callbacks;
         if (_events.TryGetValue(stEvent, out callbacks))
         {
            callbacks -= callback;
            if (callbacks == null)
               _events.Remove(stEvent);
            else
               _events[stEvent] = callbacks;
         }
      }
   }

   /// <summary>A message service that shows an online help topic with its next message.</summary>
   [ReleasedInterface]
   public interface IMessageServiceWithOnlineHelp
   {
      void SetOnlineHelpTopicForNextCall(string stOnlineHelpTopic);
   }
}

namespace PELTELOR.ElreVia.ImagePool
{
   /// <summary>An image pool whose items keep an order, so that an item can be put at a place.</summary>
   public interface IOrderedImagePoolObject : IImagePoolObject3
   {
      void Insert(int nIndex, IImagePoolItem2 item);
   }

   public static class ImagePoolObjectInsert
   {
      extension(IImagePoolObject3 pool)
      {
         /// <summary>Puts the item at the place, where the pool keeps an order of its items; a pool without one
         /// leaves the item where it added it.</summary>
         public void Insert(int nIndex, IImagePoolItem2 item) => (pool as IOrderedImagePoolObject)?.Insert(nIndex, item);
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class ProgressControl
   {
      /// <summary>Raised when the lengthy operation finishes.</summary>
      public event EventHandler Finished;

      /// <summary>Starts a lengthy operation: no abort asked yet, the control shown.</summary>
      public void StartLengthyOperation()
      {
         Aborting = false;
         Visible = true;
      }

      /// <summary>Back to the state before an operation: no task, an empty bar, no abort asked.</summary>
      public void Reset()
      {
         Aborting = false;
         _task.Text = string.Empty;
         _bar.Value = 0;
      }

      private void OnFinished() => Finished?.Invoke(this, EventArgs.Empty);
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>
   /// The project converter factories of the loaded parts, one shared instance of each, and the conversion events
   /// (the object manager stand-in hosts no conversion of its own, so it raises none).
   /// </summary>
   public sealed class HostProjectConverterFactoryManager : IProjectConverterFactoryManager2
   {
      public static readonly HostProjectConverterFactoryManager Instance = new HostProjectConverterFactoryManager();

      public IProjectConverterFactory[] Factories
         => ComponentManager.Singleton.GetPlugInTypes(typeof(IProjectConverterFactory))
            .Select(type => (IProjectConverterFactory)ComponentManager.Singleton.GetSharedInstance(((TypeGuidAttribute)Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute))).Guid))
            .ToArray();

      public IProjectConverterFactory GetFactory(Guid factoryGuid) => Factories.FirstOrDefault(f => TypeGuidAttribute.FromObject(f)?.Guid == factoryGuid);

      public event ProjectBeforeImportEventHandler BeforeProjectConversion;

      public event ProjectAfterImportEventHandler AfterProjectConversion;
   }
}
