/*
 * Collects the identifiers the editor passes to the component manager, with thin factories around
 * them. Each Common factory asks ComponentManager.Singleton for an instance of one interface under
 * one GUID from Guids, so callers name only interfaces. Html5ControlAndModel uses
 * CreateHtml5ControlDataModel for every control it opens or creates. Html5ControlEditorException
 * is the error type thrown on the save path, for example when saving into the repository or into a
 * non-empty folder.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.Html5ControlEditor
{
   /// <summary>
   /// Fixed identifiers handed to the component manager; changing one makes the matching factory
   /// request a different component.
   /// </summary>
   static class Guids
   {
      public static readonly Guid EditUndo = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
      public static readonly Guid EditRedo = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
      public static readonly Guid EditCut = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
      public static readonly Guid EditCopy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
      public static readonly Guid EditPaste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
      public static readonly Guid EditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
      /// <summary>
      /// Read by CreateUndoManager and CreateHierarchicalPropertiesEditor below.
      /// </summary>
      public static readonly Guid UndoMgr = new Guid("{80b00ace-b8b1-454a-83f8-f96f29308ec6}");
      public static readonly Guid HierarchicalPropertiesEditor = new Guid("{a15a6199-3510-4354-82e1-b76aae587ffd}");

      /// <summary>
      /// Identifiers for the hierarchical properties editor commands; each is read by exactly one
      /// command factory in Common.
      /// </summary>
      public static readonly Guid AddNodeHierarchicalPropertiesEditorCommand = new Guid("{6442CEEF-6A51-4822-B791-D366755BD7A5}");
      public static readonly Guid AddChildNodeHierarchicalPropertiesEditorCommand = new Guid("{32931F24-F0B5-4506-ABF7-E03DCFA1B210}");
      public static readonly Guid AddCategoryNodeHierarchicalPropertiesEditorCommand = new Guid("{F9FC6A36-951E-42C3-9CBD-743EBBC2DC8A}");
      public static readonly Guid AddCategoryNodeAsChildHierarchicalPropertiesEditorCommand = new Guid("{56997173-C88D-4CD7-A7D9-8BE53787FD47}");
      public static readonly Guid MoveSelectedNodeUpHierarchicalPropertiesEditorCommand = new Guid("{6D28ABA9-B063-48B7-97DA-F0EA1D848D82}");
      public static readonly Guid MoveSelectedNodeDownHierarchicalPropertiesEditorCommand = new Guid("{C75AE092-3907-4E33-BAAC-D3399C740031}");
      public static readonly Guid AddAllStandardPropertyNodesHierarchicalPropertiesEditorCommand = new Guid("{AFDC7226-C9A5-49EE-B71A-C7BBE297E485}");
      public static readonly Guid AddStandardPropertyNodeHierarchicalPropertiesEditorCommand = new Guid("{4FE79058-BD27-457A-B060-D3939399B324}");
      public static readonly Guid CreateAddDescriptionNodeHierarchicalPropertiesEditorCommand = new Guid("{25769029-CAF9-40CD-BFD8-A71DE641E77A}");

      public static readonly Guid TextListObject = new Guid("{2BEF0454-1BD3-412a-AC2C-AF0F31DBC40F}");

      /// <summary>
      /// Read by CreateHtml5ControlDataModel and CreateHtml5ControlDataModelChecker respectively.
      /// </summary>
      public static readonly Guid Html5ControlDataModel = new Guid("{2ED05651-14D1-4792-84C8-44C659936F41}");
      public static readonly Guid Html5ControlDataModelChecker = new Guid("{DAB3BAB3-3464-49C4-BD95-578E375A42F9}");
   }

   static class Common
   {
      /// <summary>
      /// Expression-bodied, so the system instance is looked up again on every access rather than
      /// held here.
      /// </summary>
      internal static IVisualElementRepository7 VisualElementRepository => ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository7>();

      /// <summary>
      /// Unlike VisualElementRepository, the factories go through CreateInstance rather than
      /// GetSystemInstance; the generic argument fixes the returned interface and the GUID picks
      /// the component.
      /// </summary>
      public static IUndoManager CreateUndoManager()
      {
         return ComponentManager.Singleton.CreateInstance<IUndoManager>(Guids.UndoMgr);
      }

      public static IHierarchicalPropertiesEditor CreateHierarchicalPropertiesEditor()
      {
         return ComponentManager.Singleton.CreateInstance<IHierarchicalPropertiesEditor>(Guids.HierarchicalPropertiesEditor);
      }

      /// <summary>
      /// The command factories below differ only in their GUID and all return IStandardCommand, so
      /// callers tell them apart only by which method they call.
      /// </summary>
      public static IStandardCommand CreateAddNodeHierarchicalPropertiesEditorCommand()
      {
         return ComponentManager.Singleton.CreateInstance<IStandardCommand>(Guids.AddNodeHierarchicalPropertiesEditorCommand);
      }

      public static IStandardCommand CreateAddChildNodeHierarchicalPropertiesEditorCommand()
      {
         return ComponentManager.Singleton.CreateInstance<IStandardCommand>(Guids.AddChildNodeHierarchicalPropertiesEditorCommand);
      }

      public static IStandardCommand CreateAddCategoryNodeHierarchicalPropertiesEditorCommand()
      {
         return ComponentManager.Singleton.CreateInstance<IStandardCommand>(Guids.AddCategoryNodeHierarchicalPropertiesEditorCommand);
      }

      public static IStandardCommand CreateAddCategoryNodeAsChildHierarchicalPropertiesEditorCommand()
      {
         return ComponentManager.Singleton.CreateInstance<IStandardCommand>(Guids.AddCategoryNodeAsChildHierarchicalPropertiesEditorCommand);
      }

      public static IStandardCommand CreateMoveSelectedNodeUpHierarchicalPropertiesEditorCommand()
      {
         return ComponentManager.Singleton.CreateInstance<IStandardCommand>(Guids.MoveSelectedNodeUpHierarchicalPropertiesEditorCommand);
      }

      public static IStandardCommand CreateMoveSelectedNodeDownHierarchicalPropertiesEditorCommand()
      {
         return ComponentManager.Singleton.CreateInstance<IStandardCommand>(Guids.MoveSelectedNodeDownHierarchicalPropertiesEditorCommand);
      }

      public static IStandardCommand CreateAddAllStandardPropertyNodesHierarchicalPropertiesEditorCommand()
      {
         return ComponentManager.Singleton.CreateInstance<IStandardCommand>(Guids.AddAllStandardPropertyNodesHierarchicalPropertiesEditorCommand);
      }

      public static IStandardCommand CreateAddStandardPropertyNodeHierarchicalPropertiesEditorCommand()
      {
         return ComponentManager.Singleton.CreateInstance<IStandardCommand>(Guids.AddStandardPropertyNodeHierarchicalPropertiesEditorCommand);
      }

      public static IStandardCommand CreateAddDescriptionNodeHierarchicalPropertiesEditorCommand()
      {
         return ComponentManager.Singleton.CreateInstance<IStandardCommand>(Guids.CreateAddDescriptionNodeHierarchicalPropertiesEditorCommand);
      }

      /// <summary>
      /// Html5ControlAndModel's constructor calls this once per opened or new control, then
      /// initialises the result and subscribes to it.
      /// </summary>
      public static IHtml5ControlDataModel2 CreateHtml5ControlDataModel()
      {
         return ComponentManager.Singleton.CreateInstance<IHtml5ControlDataModel2>(Guids.Html5ControlDataModel);
      }

      /// <summary>
      /// Uses the second model identifier; the result is typed as the checker interface, not the
      /// model.
      /// </summary>
      public static IHtml5ControlDataModelChecker2 CreateHtml5ControlDataModelChecker()
      {
         return ComponentManager.Singleton.CreateInstance<IHtml5ControlDataModelChecker2>(Guids.Html5ControlDataModelChecker);
      }
   }

   /// <summary>
   /// Thrown by DoSaveAs with a resource message for a repository target, a path without a folder
   /// or a non-empty folder; derives from ApplicationException and offers the three usual
   /// constructors.
   /// </summary>
   public class Html5ControlEditorException : ApplicationException
   {
      public Html5ControlEditorException()
      {
      }

      public Html5ControlEditorException(string stMsg)
         : base(stMsg)
      {
      }

      /// <summary>
      /// Keeps the causing exception as InnerException.
      /// </summary>
      public Html5ControlEditorException(string stMsg, Exception inner)
         : base(stMsg, inner)
      {
      }
   }

}
