// Stand-in for the IDE platform host (not rebuilt): the project structure's change event and the
// literal converter's integer parsing that the netX device editor (part 036) calls. Plain
// declarations, called members only; the program that loads the plug-ins hands in the
// implementations.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
   public delegate void PSChangedEventHandler(object sender, PSChangedEventArgs e);

   public enum PSChangeAction
   {
      Insert,
      Delete,
      TreeAdd,
      TreeRemove,
      NodeMove,
      DataName,
      DataModify,
      // Other names of the actions (the trace object 654, the installer integration 513).
      Add = Insert,
      Change = DataModify,
      Remove = Delete,
      // The PROFINET IO configuration's (279) names.
      Create = Insert, Removed = Delete,
      // The names the task-configuration editor (652) reads.
      NodeCreated = Insert,
      // The CIP notifications' (034) name: an object set (stored again).
      ObjectSet = DataModify,
      NodeChanged = DataModify,
      NodeDeleted = Delete,
      NodeDeleted2 = TreeRemove,
      // The changes the ladder object's analysis (588) follows.
      EmbeddedObjectChanged = 2500,
      MessagesChanged = 2501,
      // The EtherCAT editor's (035) names of the actions, and a change that only follows from another one.
      Inserted = Insert,
      Deleted = Delete,
      MovedIn = NodeMove,
      Modify = DataModify,
      NodesInserted = TreeAdd,
      NodesRemoved = TreeRemove,
      NodesMoved = NodeMove,
      ObjectAdded = Insert,
      ObjectChanged = DataModify,
      ObjectDeleted = Delete,
      ObjectMoved = NodeMove,
      SideEffectChanged = 4407,
      // The motion-and-logic plug-in's (624) names of the actions; a subsequent transformation is its own change.
      Cut = TreeRemove,
      Deletion = Delete,
      Moved = NodeMove,
      Rename = DataName,
      ItemAdded = Insert,
      ItemRemoved = Delete,
      ItemChanged = DataModify,
      SubsequentTransformation = 5300,
      // The names the safety NWL editor (640) reads.
      New_NewVersion = 7500,
      New = 7501,
      StateChanged = 7502,
      // Read by the trend recording objects (657).
      PSChangeActionAdd = Insert,
      // The component directory plug-in's (616) name of a move.
      Move = NodeMove,
      // The safety application cluster's (639) names: an update of a node, a link inserted.
      Update = DataModify, InsertLink = 9800,
      // The PROFINET configuration's (279) names of the actions.
      Created = Insert,
      Modified = DataModify,
      Renamed = DataName
   }

   public partial interface IProjectStructure
   {
      int ProjectHandle { get; }

      event PSChangedEventHandler Changed;
   }

   public partial interface IPSChange
   {
      PSChangeAction Action { get; }
   }

   /// <summary>Change event arguments that name the project whose structure changed.</summary>
   public class PSChangedEventArgs2 : PSChangedEventArgs
   {
      public PSChangedEventArgs2(int nProjectHandle, IPSChange[] changes)
         : base(changes)
      {
         ProjectHandle = nProjectHandle;
      }

      public int ProjectHandle { get; private set; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ILiteralConverter
   {
      /// <summary>Parses an IEC integer literal into its value and type class.</summary>
      void GetInteger(string stLiteral, out object value, out TypeClass typeClass);
   }
}
