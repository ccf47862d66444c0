/*
 * Keeps Ladder normalization warnings in the message storage in step with the project. A full pass
 * runs over the primary project when it is switched. After that, per-object passes are driven by
 * project-structure transactions. Objects are picked by the embedded object types on their meta
 * stubs. Each ladder implementation's data model is checked by the normalization detection
 * service, and every due path becomes one warning in the Ladder analysis category. The static
 * structure field holds the structure whose TransactionCompleted event this class listens to, and
 * the switch handler moves that subscription.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ELREVIA.LadderObject.Identification;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ELREVIA.LadderObjectAP.Analysis
{
  internal static class AnalysisController
  {
    /// <summary>
    /// Structure of the project whose transactions are watched; it is replaced on each switch to a
    /// non-null project.
    /// </summary>
    private static IProjectStructure2 _projectStructure;

    internal static void OnPrimaryProjectSwitched(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
    {
      // This runs before the subscription moves. It also clears warnings of the old project, since
      // AnalyzePrimaryProject removes every Ladder analysis message regardless of project.
      AnalyzePrimaryProject();

      if (newProject != null)
      {
        if (_projectStructure != null)
        {
          // Unsubscribing first keeps the handler from staying attached to the previous project's
          // structure and firing for it.
          _projectStructure.TransactionCompleted -= OnTransactionCompleted;
        }

        // The cast yields null if the structure does not implement IProjectStructure2, and then no
        // transaction events are watched.
        _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle) as IProjectStructure2;
        if (_projectStructure != null)
        {
          _projectStructure.TransactionCompleted += OnTransactionCompleted;
        }
      }
      else if (_projectStructure != null)
      {
        _projectStructure.TransactionCompleted -= OnTransactionCompleted;
      }
    }

    internal static void AnalyzePrimaryProject()
    {
      APEnvironment.MessageStorage.RemoveMessages(LadderObjectSystemInterface.LadderAnalysisMessageCategory,
        (msg) => msg is LadderAnalyzationMessage); // Not only for the primary project.

      // With no primary project the old messages are still cleared, but nothing is reported.
      if (APEnvironment.Engine.Projects.PrimaryProject == null) {
        return;
      }

      int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      foreach (Guid guidObject in GetObjectsWithLadderImplementations(nProjectHandle))
      {
        var ladderEmbeddedObjects = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject).Object.EmbeddedObjects;
        if (ladderEmbeddedObjects == null){
          continue;
        }

        // Analyze all Ladder Implementations of the object.
        var dataModels = ladderEmbeddedObjects.OfType<ILadderImplementationObject>().Select(implObj => implObj.DataModel);
        
        AnalyzeAndReport(nProjectHandle, guidObject, dataModels);
      }
    }

    /// <summary>
    /// Filters on meta object stubs, so only objects that embed a type assignable to
    /// ILadderImplementationObject get loaded afterwards. The query is lazy and re-reads the object
    /// list each time it is enumerated.
    /// </summary>
    internal static IEnumerable<Guid> GetObjectsWithLadderImplementations(int nProjectHandle)
    {
      return APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)
                                    .Select(guid => APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid))
                                    .Where(mos => mos.EmbeddedObjectTypes.Any(t => typeof(ILadderImplementationObject).IsAssignableFrom(t)))
                                    .Select(mos => mos.ObjectGuid);
    }

    internal static void AnalyzeObject(int nProjectHandle, Guid guidObject)
    {
      // Clears every message of this object in the category first. A removed or now-clean object
      // therefore ends with no warnings, and a re-run never duplicates them.
      APEnvironment.MessageStorage.RemoveMessages(LadderObjectSystemInterface.LadderAnalysisMessageCategory,
        (msg) => msg.ProjectHandle == nProjectHandle && msg.ObjectGuid == guidObject);

      // A deleted object stops here, with its messages already cleared.
      if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidObject)) {
        return;
      }

      var embeddedOjbects = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject).Object.EmbeddedObjects;
      if (embeddedOjbects == null)
      {
        return;
      }

      // Analyze all LadderImplementations of the object.
      var dataModels = embeddedOjbects.OfType<ILadderImplementationObject>().Select(implObj => implObj.DataModel);
      
      AnalyzeAndReport(nProjectHandle, guidObject, dataModels);
    }

    /// <summary>
    /// Each due path from the normalization detection service yields one warning. The text is the
    /// branch variant when the path resolves to a ParallelOpen, and the network variant otherwise.
    /// Either way the position is taken from the path's network, so the warning points at the
    /// network that contains the problem.
    /// </summary>
    private static void AnalyzeAndReport(int nProjectHandle, Guid guidObject, IEnumerable<LadderObject.LadderDataModel> dataModels)
    {
      foreach (var dataModel in dataModels)
      {
        // A fresh identification model per data model maps paths to objects and position ids
        // within that model only.
        IIdentificationModel identificationModel = APEnvironment.IdentificationService.CreateIdentificationModel(dataModel, null);

        foreach (ILadderPath problemPath in APEnvironment.NormalizationDetectionService.DuePaths(dataModel, identificationModel))
        {
          string message = Properties.Resources.NormalizationRequiredNetwork;

          if (identificationModel.GetObject(problemPath) is LadderObject.ParallelOpen) {
            message = Properties.Resources.NormalizationRequiredBranch;
          }

          var msg = new LadderAnalyzationMessage(nProjectHandle, guidObject,
                                                 identificationModel.GetPositionId(
                                                 identificationModel.GetObject(
                                                 APEnvironment.IdentificationService.ParsePath(problemPath.NetworkId))), message,
                                                 PELTELOR.ElreVia.Core.Messages.Severity.Warning);
          APEnvironment.MessageStorage.AddMessage(LadderObjectSystemInterface.LadderAnalysisMessageCategory, msg);
        }
      }
    }

    /// <summary>
    /// Dispatches each change of a completed transaction. Removals only drop the object's messages,
    /// while additions and embedded-object changes re-run the object's analysis.
    /// </summary>
    private static void OnTransactionCompleted(object sender, PSChangedEventArgs e)
    {
      if (e == null)
      {
        throw new ArgumentNullException("e");
      }

      foreach (var change in e.Changes)
      {
        if (change.Action == PSChangeAction.Remove)
        {
         APEnvironment.MessageStorage.RemoveMessages(LadderObjectSystemInterface.LadderAnalysisMessageCategory,
            (msg) => msg.ProjectHandle == change.AffectedNode.ProjectHandle && msg.ObjectGuid == change.AffectedNode.ObjectGuid);
        }
        else if (change.Action == PSChangeAction.Add || change.Action == PSChangeAction.EmbeddedObjectChanged)
        {
          AnalyzeObject(change.AffectedNode.ProjectHandle, change.AffectedNode.ObjectGuid);
        }
        else if (change.Action == PSChangeAction.MessagesChanged)
        {
          // Only re-analyze if Ladder analysis messages exist for the same object.

          bool messagesExistForObject = APEnvironment.MessageStorage.GetMessages(LadderObjectSystemInterface.LadderAnalysisMessageCategory)
                                                                            .Any(msg => msg.ProjectHandle == change.AffectedNode.ProjectHandle && msg.ObjectGuid == change.AffectedNode.ObjectGuid);

          if (messagesExistForObject)
          {
            AnalyzeObject(change.AffectedNode.ProjectHandle, change.AffectedNode.ObjectGuid);
          }
        }
      }
    }

  }
}
