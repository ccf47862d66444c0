using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.InputAssistant;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeInstance;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Commands
{
  internal class CommandHelper
  {
    /// <summary>
    /// Adds a variable to the function block or structure of the selected node. A root node is that
    /// type itself, and a child node stands for one of its variables, so its parent is used
    /// instead. Any exception is swallowed, so a failure ends the command silently.
    /// </summary>
    internal static void CommandAddNewVariable(TreeTableView treeTableView, IDeviceObject devPlcDeviceObject)
    {
      try
      {
        // Works on a single selection only, so no selection or several selected nodes do nothing.
        if (treeTableView.SelectedNodes.Count != 1)
        {
          return;
        }

        TreeTableViewNode selectedNode = treeTableView.SelectedNodes[0];
        if (selectedNode.Parent == null)
        {
          PeTypeNodeFbDut nodeFbDut = treeTableView.GetModelNode(selectedNode) as PeTypeNodeFbDut;
          SelectBaseVariableFromInputAssistant(treeTableView, nodeFbDut, devPlcDeviceObject);
        }
        else
        {
          PeTypeNodeFbDut nodeFbDut = treeTableView.GetModelNode(selectedNode.Parent) as PeTypeNodeFbDut;
          SelectBaseVariableFromInputAssistant(treeTableView, nodeFbDut, devPlcDeviceObject);
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Lets the user pick a function block or structure of the device's application in the input
    /// assistant, marks it with the LanrovelParamExist pragma and adds it to the type table. A name
    /// that is no function block or structure of the application adds nothing.
    /// </summary>
    internal static void CommandAddNewFbOrStruct(TreeTableView treeTableView, IDeviceObject devPlcDeviceObject)
    {
      // The input assistant and both object lookups are scoped to this application, which is
      // Guid.Empty when the device has none.
      Guid guidAppl = GetApplicationGuid(devPlcDeviceObject);
      int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      string name = APEnvironment.CreateInputAssistantService().Invoke(
        new IInputAssistantCategory[] { APEnvironment.CreateStructureTypeInputAssistantCategory() },
        null, null, null, null, null, projectHandle, guidAppl, null);
      // A null or empty name returns before any lookup.
      if (string.IsNullOrEmpty(name))
      {
        return;
      }

      // Looks for a POU first and only then for a DUT, both by the trimmed name, so a POU and a
      // DUT with the same name resolve to the POU.
      IMetaObject moFbOrStruct = Helper.FindObject(projectHandle, guidAppl, typeof(IPOUObject), name.Trim())
        ?? Helper.FindObject(projectHandle, guidAppl, typeof(IDUTObject), name.Trim());
      if (moFbOrStruct == null)
      {
        APEnvironment.Engine.MessageService.Error(string.Format(ResourcesEditor.ErrorPOUNotExist, name));
        return;
      }

      var paramExist = new LanrovelParamExist(moFbOrStruct.Name, moFbOrStruct.ObjectGuid);
      if (((PeTypeModel)treeTableView.Model).GetNodeFbDutWithObjectGuid(moFbOrStruct.ObjectGuid) == null && paramExist.WriteNewParamExistPragma(moFbOrStruct))
      {
        ((PeTypeModel)treeTableView.Model).AddNewFbOrDutNode(moFbOrStruct, paramExist);
      }
    }

    /// <summary>
    /// Lets the user pick an instance ("POU.instance") of a user-defined type in a program or
    /// function block of the device's application, marks it with the LanrovelParamInst pragma
    /// and reads the instance table again.
    /// </summary>
    internal static void CommandAddNewFbOrStructInstance(TreeTableView treeTableView, IDeviceObject devPlcDeviceObject)
    {
      Guid guidAppl = GetApplicationGuid(devPlcDeviceObject);
      string selection = InputAssistentHelper.SelectFbOrDutInstanceFromInputAssistant(guidAppl);
      // Splits at the last dot: for "MAIN.fbAxis" the dot is 4, giving POU "MAIN" and variable
      // "fbAxis". A null selection, a name without a dot, or a leading dot at index 0 ends the
      // command.
      int dot = selection?.LastIndexOf('.') ?? -1;
      if (dot <= 0)
      {
        return;
      }

      string pouName = selection.Substring(0, dot).Trim();
      string variableName = selection.Substring(dot + 1).Trim();
      int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      IMetaObject moPou = Helper.FindObject(projectHandle, guidAppl, typeof(IPOUObject), pouName);
      // The signature is looked up only when the POU exists and the application has a precompile
      // context. Otherwise the loop below sees an empty array and the error is shown.
      ISignature signature = moPou == null ? null : APEnvironment.LanguageModelMgr.GetPrecompileContext(guidAppl)?.GetSignature(moPou.ObjectGuid);
      IVariable variable = null;
      // Names are compared case-insensitively and the scan does not stop at a match, so when
      // several match, the last one wins.
      foreach (IVariable candidate in signature?.All ?? new IVariable[0])
      {
        if (string.Equals(candidate.OrgName, variableName, StringComparison.OrdinalIgnoreCase))
        {
          variable = candidate;
        }
      }
      if (variable == null)
      {
        APEnvironment.Engine.MessageService.Error(string.Format(ResourcesEditor.ErrorPOUNotExist, selection));
        return;
      }

      new LanrovelParamInst(moPou.ObjectGuid, signature.OrgName, variable.OrgName, variable.OriginalType.ToString()).WriteNewPragma();
      ((PeInstModel)treeTableView.Model).InsertAllExitingPragmas(devPlcDeviceObject);
    }

    /// <summary>The application below the device (the first one), or Guid.Empty when it has none.</summary>
    private static Guid GetApplicationGuid(IDeviceObject devPlcDeviceObject)
    {
      // Walks every application stub of the primary project and returns the first one whose host
      // stub is the device, so the enumeration order decides between several applications.
      int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      Guid deviceGuid = devPlcDeviceObject?.MetaObject?.ObjectGuid ?? Guid.Empty;
      foreach (IMetaObjectStub appMos in APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(projectHandle, typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject)))
      {
        if (Helper.GetHostStub(projectHandle, appMos.ObjectGuid)?.ObjectGuid == deviceGuid)
        {
          return appMos.ObjectGuid;
        }
      }
      return Guid.Empty;
    }

    internal static void Delete(TreeTableView treeTableView)
    {
      if (treeTableView.SelectedNodes.Count != 1)
      {
        return;
      }

      var node = treeTableView.GetModelNode(treeTableView.SelectedNodes[0]);

      if (node.GetType() == typeof(PeTypeNodeVar))
      {
        if (APEnvironment.Engine.MessageService.Prompt(ResourcesEditor.DeleteNodeQuestion, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
        {
          return;
        }

        if (DeleteParamTemplateExtPragma(treeTableView, (PeTypeNodeVar)node))
        {
          if (treeTableView.Model is PeTypeModel peTypeModel)
          {
            peTypeModel.FireEventVariableDeleted(((PeTypeNodeVar)node).ParTemplExt);
          }
        }

        return;
      }

      if (node.GetType() == typeof(PeTypeNodeFbDut))
      {
        if (APEnvironment.Engine.MessageService.Prompt(ResourcesEditor.DeleteNodeWithSubNodes, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
        {
          return;
        }

        // The root node is removed first, and the event then reports the type's object GUID.
        if (LanrovelParamExist.DeleteLanrovelParamExistPragma(treeTableView, (PeTypeNodeFbDut)node))
        {
          ((PeTypeModel)treeTableView.Model).RemoveRootNode(node);
          if (treeTableView.Model is PeTypeModel peTypeModel)
          {
            peTypeModel.FireEventFbOrDutDeleted(((PeTypeNodeFbDut)node).ParaExist.ObjectGuid);
          }
        }

        return;
      }

      if (node.GetType() == typeof(PeInstNodeBaseIndex))
      {
        if (APEnvironment.Engine.MessageService.Prompt(ResourcesEditor.DeleteBaseIndex, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
        {
          return;
        }

        var nodeBase = (PeInstNodeBaseIndex)node;
        if (!nodeBase.ParamInst.DeletePragma(null))
        {
          return;
        }

        if (nodeBase.Parent is not PeInstNodePouGvl nodePouGvl)
        {
          return;
        }

        // A POU or GVL node left without instances is removed as a root node. Otherwise only a
        // structure change is raised, with index -1 and the removed child.
        nodePouGvl.Children.Remove(nodeBase);
        if (nodePouGvl.HasChildren)
        {
          treeTableView.Model.RaiseStructureChanged(new TreeTableModelEventArgs(nodePouGvl, -1, nodeBase));
        }
        else
        {
          ((PeInstModel)treeTableView.Model).RemoveRootNode(nodePouGvl);
        }

        return;
      }

      if (node.GetType() == typeof(PeInstNodePouGvl))
      {
        if (APEnvironment.Engine.MessageService.Prompt(ResourcesEditor.DeleteNodeWithSubNodes, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
        {
          return;
        }

        var nodePouGvl = (PeInstNodePouGvl)node;
        foreach (PeInstNodeBaseIndex nodeBase in nodePouGvl.Children)
        {
          nodeBase.ParamInst.DeletePragma(null);
        }

        ((PeInstModel)treeTableView.Model).RemoveRootNode(nodePouGvl);
      }
    }

    private static void SelectBaseVariableFromInputAssistant(TreeTableView treeTableView, PeTypeNodeFbDut nodeFbDut, IDeviceObject devObjPlc)
    {
      var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      IMetaObject moFbOrStruct = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, nodeFbDut.ParaExist.ObjectGuid);
      if (moFbOrStruct == null)
      {
        APEnvironment.Engine.MessageService.Error(string.Format(ResourcesEditor.ErrorPOUNotExist, nodeFbDut.ParaExist.FbOrStructName));
        return;
      }

      DevDescCustomItemsPlc devDescCustomItemsExtended = Helper.GetDevDescCustomItemsForPlc(devObjPlc);
      var applicationGuid = Helper.GetApplicationGuid(moFbOrStruct.ProjectHandle, moFbOrStruct.ObjectGuid);
      IPreCompileContext preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);
      IPreCompileContext[] availablePreCompileContexts = Helper.GetAllPreCompileContexts();

      var lanrovelParamTemplates = new System.Collections.Generic.List<LanrovelParamTemplateExt>();
      // Collects the parameter templates already defined for this type, using the device's custom
      // description items, the application's precompile context and every available context.
      LanrovelParamTemplateExt.GetLanrovelParamTemplates(devDescCustomItemsExtended, APEnvironment.LanguageModelUtilities, preCompileContext,
        availablePreCompileContexts, lanrovelParamTemplates, applicationGuid, moFbOrStruct.ObjectGuid, moFbOrStruct.Name, true);

      // Variable names already covered by a template are handed to the dialog together with the
      // type.
      var usedVariableNames = new System.Collections.Generic.List<string>();
      foreach (LanrovelParamTemplateExt parTemplExt in lanrovelParamTemplates)
      {
        if (!string.IsNullOrEmpty(parTemplExt.VariableName))
        {
          usedVariableNames.Add(parTemplExt.VariableName);
        }
      }

      var selectVariablesForm = new SelectVariablesForm();
      selectVariablesForm.Init(moFbOrStruct, usedVariableNames);
      if (selectVariablesForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
      {
        return;
      }

      LanrovelParamTemplateExt.WriteNewParamTemplateExtPragma(treeTableView, nodeFbDut, moFbOrStruct, selectVariablesForm.Variable);
    }

    private static bool DeleteParamTemplateExtPragma(TreeTableView treeTableView, PeTypeNodeVar nodeVar)
    {
      if (nodeVar?.ParTemplExt == null)
      {
        return false;
      }

      if (!nodeVar.ParTemplExt.DeletePragma(null, out System.String errorMessage))
      {
        if (!string.IsNullOrEmpty(errorMessage))
        {
          APEnvironment.Engine.MessageService.Error(errorMessage);
        }

        return false;
      }

      if (nodeVar.Parent is PeTypeNodeFbDut nodeFbDut)
      {
        nodeFbDut.Children.Remove(nodeVar);
        treeTableView.Model.RaiseStructureChanged(new TreeTableModelEventArgs(nodeFbDut, -1, nodeVar));
      }
      else if (nodeVar.Parent is PeInstNodeBaseIndex nodeBase)
      {
        nodeBase.Children.Remove(nodeVar);
        treeTableView.Model.RaiseStructureChanged(new TreeTableModelEventArgs(nodeBase, -1, nodeVar));
      }

      return true;
    }

    private static void AddFbOrStructInstanceNodes(TreeTableView treeTableView, LanrovelParamInst paramInst, IDeviceObject devPlcDeviceObject,
      IMetaObject moPouGvl, System.String variableName)
    {
      // Any object that is not a GVL is shown as a POU.
      PeInstNodePouGvl.NodeType nodeType = PeInstNodePouGvl.NodeType.POU;
      if (moPouGvl.Object is IGVLObject)
      {
        nodeType = PeInstNodePouGvl.NodeType.Gvl;
      }

      PeInstNodePouGvl nodePouGvl = null;
      // Root nodes are matched by name, not by GUID, and the first match is reused.
      for (int i1 = 0; i1 < treeTableView.Model.Sentinel.ChildCount; i1++)
      {
        PeInstNodePouGvl item = treeTableView.Model.Sentinel.GetChild(i1) as PeInstNodePouGvl;
        if (item == null || item.PouOrGvlName != moPouGvl.Name)
        {
          continue;
        }

        nodePouGvl = item;
        break;
      }

      if (nodePouGvl == null)
      {
        nodePouGvl = new PeInstNodePouGvl(treeTableView.Model as PeInstModel, nodeType, moPouGvl.ObjectGuid, moPouGvl.Name);
        ((PeInstModel)treeTableView.Model).AddRootNode(nodePouGvl);
      }

      var nodeBase = new PeInstNodeBaseIndex(nodePouGvl, treeTableView.Model as PeInstModel, paramInst);
      nodePouGvl?.Children.Add(nodeBase);

      DevDescCustomItemsPlc devDescCustomItemsExtended = Helper.GetDevDescCustomItemsForPlc(devPlcDeviceObject);
      IPreCompileContext preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(Helper.GetApplicationGuid(moPouGvl.ProjectHandle, moPouGvl.ObjectGuid));

      foreach (var parTemplExt in SignatureHelper.GetTypeInfo(devDescCustomItemsExtended, preCompileContext, moPouGvl.ObjectGuid, moPouGvl.Name, variableName))
      {
        nodeBase.Children.Add(new PeInstNodeVar(nodeBase, treeTableView.Model as PeInstModel, parTemplExt));
      }

      // Raised once for the new base node, after all its variable nodes exist.
      treeTableView.Model.RaiseStructureChanged(new TreeTableModelEventArgs(nodePouGvl, -1, nodeBase));
      var viewNode = treeTableView.GetViewNode(nodePouGvl);
      if (viewNode != null && !viewNode.Expanded)
      {
        viewNode.Expand();
      }

      viewNode = treeTableView.GetViewNode(nodeBase);
      if (viewNode != null && !viewNode.Expanded)
      {
        viewNode.Expand();
      }
    }
  }
}
