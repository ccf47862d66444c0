// Stand-in for the IDE platform host (not rebuilt): the host types that the online command interfaces (249) name.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The compile context of one application, handed out by the host's language model manager.</summary>
   [ReleasedInterface]
   public interface ICompileContext9
   {
      /// <summary>The content (POUs, their versions) of the application as the project compiles it.</summary>
      PELTELOR.ElreVia.Core.Online.IApplicationContent GetApplicationContent();
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   /// <summary>The arguments of an online event that the host raises with its cause.</summary>
   public class OnlineEventArgs2 : OnlineEventArgs
   {
      public OnlineEventArgs2() { }

      public OnlineEventArgs2(Guid guidObject, OnlineEventCause cause, object data) : base(guidObject)
      {
         Cause = cause;
         Data = data;
      }

      public OnlineEventCause Cause { get; }

      /// <summary>What the cause concerns (such as the file a write finished with); null where nothing.</summary>
      public object Data { get; }
   }
}
