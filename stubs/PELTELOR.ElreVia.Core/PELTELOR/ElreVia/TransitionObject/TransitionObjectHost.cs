// Stand-in for the transition object's contracts (namespace PELTELOR.ElreVia.TransitionObject): the transition object
// plug-in is in no part. Members as the PLCopenXML plug-in (370) calls them.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.TransitionObject
{
   /// <summary>A transition of a sequential chart: an object with a body.</summary>
   [ReleasedInterface]
   public interface ITransitionObject : IObject
   {
      IImplementationObject Implementation { get; }
   }

   [ReleasedInterface]
   public interface ITransitionObject2 : ITransitionObject
   {
      IImplementationObject SetImplementation(IImplementationObject impl);
   }

   /// <summary>The meta object property that tells whether a transition is duplicated with its POU.</summary>
   [ReleasedInterface]
   public interface ITransitionObjectDuplicationModeProperty : IObjectProperty
   {
      bool Deep { get; set; }
   }
}
