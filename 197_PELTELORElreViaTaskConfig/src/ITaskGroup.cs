/*
 * Declares task groups with a name, a core number, a default flag and an editable flag.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.TaskConfig
{
   public enum TaskGroupType
   {
      [ReleasedEnumMember]
      SequentialPinned = -1,

      [ReleasedEnumMember]
      FixedPinned = -2,
      
      [ReleasedEnumMember]
      FreeFloating = -3,
   }

   [ReleasedInterface]
   public interface ITaskGroup
   {
      string Groupname { get; set; }

      int Core { get; set; }

      bool DefaultGroup { get; }

      bool Editable { get; set; }
   }

   [ReleasedInterface]
   public interface ITaskGroup2 : ITaskGroup
   {
      /// <summary>
      /// The new keyword hides the read-only DefaultGroup, so the setter is reachable only through
      /// an ITaskGroup2 reference.
      /// </summary>
      new bool DefaultGroup { get; set; }
   }
}
