// Written from the callers in this part (declared by no part): the events the editor views are told
// of, the controls of the view, the edits run on a checked-out object, the items and models the undoable actions find, the
// rows of the symbol list, and the visitor and init-code creator of the generated IEC variable access.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;
using ELREVIA.OpcUaSymbolPublishing.UI.Model;

namespace ELREVIA.OpcUaSymbolPublishing
{
    /// <summary>What happened to the project that an editor view refreshes on.</summary>
    internal enum EEventNotification
    {
        ObjectModified,
        LazyLoadFinished,
        CompoundActionFinished
    }

    /// <summary>The controls of the editor view that a presenter focuses, marks or enables.</summary>
    internal enum EEditorPosition
    {
        RootNode,
        UseUserMgmtForAccessRights,
        SearchEvents,
        EventTypes
    }

    /// <summary>An edit of a checked-out symbol publishing object; answers whether the views are to be refreshed.</summary>
    internal delegate bool GenericOpcUaSymbolPublishingObjectModifyingAction(OpcUaSymbolPublishingObject opcUaSymbolPublishingObject);

    /// <summary>A step that reads the object and both list models before an edit.</summary>
    internal delegate void GenericOpcUaSymbolPublishingObjectModifyPreparingAction(OpcUaSymbolPublishingObject opcUaSymbolPublishingObject, SymbolsTreeTableModel symbolsModel, EventsTreeTableModel eventsModel);

    /// <summary>An edit of a checked-out alarm group.</summary>
    internal delegate void GenericAlarmGroupModifyingAction(IAlarmGroupObject4 alarmGroup);

    /// <summary>A row of the symbol list.</summary>
    internal class SymbolDisplayItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string UaTypeName { get; set; }
        public string IecVariablePath { get; set; }
        public string IecTypeName { get; set; }
        public bool MapToExisting { get; set; }
        public bool Error { get; set; }
        public bool RenamingAllowed { get; set; }
    }
}

namespace ELREVIA.OpcUaSymbolPublishing.Domain
{
    /// <summary>A published symbol or event: its id in the object's repository.</summary>
    public interface IPublishedItem
    {
        int Id { get; }
    }
}

namespace ELREVIA.OpcUaSymbolPublishing.UI.Model
{
    /// <summary>A list model whose nodes an undoable action finds again by the id of their item.</summary>
    internal interface ISearchableTreeTableModel
    {
        ITreeTableNode FindNode(int iId);
    }
}

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
    /// <summary>Takes the statements of the init code of the generated variable access.</summary>
    public interface IInitCodeStatementCreator
    {
        void AddInitCodeStatement(IStatement stmt);

        void AddInitCodeStatement(string stSnippet);
    }

    /// <summary>Visits the nodes of the published tree and their type descriptions, as the traverser orders them.</summary>
    internal interface INodeAndTypeTreeVisitor
    {
        void Visit(IBranchTreeNode branch);
        void Visit(IVariableNode variable);
        void Visit(IEnumerable<IIecVarAccessTypeDesc> typeDescriptions);
        void Visit(ITypeDescArray typeDesc);
        void Visit(ITypeDescEnum typeDesc);
        void Visit(ITypeDescMethod typeDesc);
        void Visit(ITypeDescOpcUaBuiltIn typeDesc);
        void Visit(ITypeDescPou typeDesc);
        void Visit(ITypeDescSimple typeDesc);
        void Visit(ITypeDescString typeDesc);
        void Visit(ITypeDescStruct typeDesc);
        void Visit(ITypeDescUAProperties typeDesc);
        void Visit(ITypeDescVarLenArray typeDesc);
        void VisitUserDef(ITypeDescMember typeDescMember);
        void VisitEnum(ITypeDescMember typeDescMember);
    }
}
