// Stand-in for the platform host types the project compare (632) names: the virtual project-structure node of a
// project source, its take-over event, the cancellable property change, the aborted project-structure transaction,
// the hidden-object context and the views that close with their owner. Called members only.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>A node of a project source as the project structure sees it before the object is read.</summary>
   public interface IVirtualPSNode
   {
      Guid ObjectGuid { get; }

      IProjectSourceNode Parent { get; }

      Type[] EmbeddedObjectTypes { get; }

      Type ObjectType { get; }

      string Name { get; }

      IEnumerable<IVirtualPSNode> ChildNodes { get; }
   }

   /// <summary>A node of a project source is about to change before the project that reads the source took it over.</summary>
   public class ObjectTakeOverRequiredEventArgs : EventArgs
   {
      public ObjectTakeOverRequiredEventArgs(IProjectSourceNode node)
      {
         Node = node;
      }

      public IProjectSourceNode Node { get; private set; }
   }

   /// <summary>A property of an object is about to change; a handler may refuse the change.</summary>
   public partial class ObjectPropertyModifyingEventArgs
   {
      public ObjectPropertyModifyingEventArgs(int nProjectHandle, Guid objectGuid)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
      }

      public int ProjectHandle { get; private set; }

      public Guid ObjectGuid { get; private set; }

      /// <summary>The reason a handler gave for refusing the change; null while none refused it.</summary>
      public Exception CancelReason { get; private set; }

      public void Cancel(Exception reason)
      {
         CancelReason = reason;
      }
   }

   /// <summary>A transaction on the project structure was aborted.</summary>
   public partial class PSAbortEventArgs : EventArgs
   {
      public PSAbortEventArgs(int nProjectHandle)
      {
         ProjectHandle = nProjectHandle;
      }

      public int ProjectHandle { get; private set; }
   }

   /// <summary>Where an object is about to be shown when a hidden-object adorner is asked.</summary>
   public enum HiddenObjectAdornerContext
   {
      ObjectOrganizer
   }
}

namespace PELTELOR.ElreVia.Core.Views
{
   /// <summary>Marks a view that is closed, not kept, when its window closes.</summary>
   public interface ICloseViewOnClose
   {
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>What a hidden-object adorner is asked about: the object and where it is to be shown.</summary>
   public class HiddenObjectAdornerParameters
   {
      public HiddenObjectAdornerContext Context { get; set; }

      public IMetaObjectStub MetaObjectStub { get; set; }
   }

   public interface IHiddenObjectAdorner2 : IHiddenObjectAdorner
   {
      bool ShouldBeHiddenWithContext(HiddenObjectAdornerParameters parameters);
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>An object is about to move in the project structure; a handler may refuse the move.</summary>
   public partial class ObjectMovingEventArgs
   {
      public ObjectMovingEventArgs(int nProjectHandle, Guid objectGuid)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
      }

      public int ProjectHandle { get; private set; }

      public Guid ObjectGuid { get; private set; }

      /// <summary>The reason a handler gave for refusing the move; null while none refused it.</summary>
      public Exception CancelReason { get; private set; }

      public void Cancel(Exception reason)
      {
         CancelReason = reason;
      }
   }

   /// <summary>The project structure that tells of transactions that were aborted as well as completed.</summary>
   public interface IProjectStructure4 : IProjectStructure2
   {
      event EventHandler<PSAbortEventArgs> TransactionAborted;
   }

   /// <summary>A meta object whose object can be replaced by another one.</summary>
   public interface IMetaObject2 : IMetaObject
   {
      void ReplaceObject(IObject obj);
   }

   public partial class MetaObject : IMetaObject2
   {
      public void ReplaceObject(IObject obj)
      {
         Object = obj;
      }
   }

   public static class ObjectCloning
   {
      extension(IObject obj)
      {
         /// <summary>A copy of the object, made by the object's own Clone.</summary>
         public object Clone() => ((ICloneable)obj).Clone();

         /// <summary>
         /// Whether the object takes the name: the object's own CheckName method when its class has one, else true.
         /// </summary>
         public bool CheckName(string stName)
         {
            var method = obj.GetType().GetMethod("CheckName", new[] { typeof(string) });
            return method == null || method.ReturnType != typeof(bool) || (bool)method.Invoke(obj, new object[] { stName });
         }
      }

      extension(IObjectProperty property)
      {
         /// <summary>A copy of the property, made by the property's own Clone.</summary>
         public object Clone() => ((ICloneable)property).Clone();
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class TreeTableView
   {
      /// <summary>Lets go of the model, so that nothing the view holds keeps it alive.</summary>
      public void Clear()
      {
         Model = null;
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public static class ProjectStructureNodeTypes
   {
      extension(IPSNode node)
      {
         /// <summary>The types of the objects embedded in the node's object; the stand-in's object manager keeps none.</summary>
         public Type[] EmbeddedObjectTypes => Type.EmptyTypes;
      }
   }
}
