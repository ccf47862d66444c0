using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject.TextListSupport
{
  /// <summary>
  /// Provides helper methods for updating text list references inside visualizations.
  /// </summary>
  public static class TextlistUtilities
  {
    /// <summary>
    /// Overload, which updateds all visu manager objects in a specific project.
    /// </summary>
    /// <param name="projectHandle">The interested project</param>
    /// <param name="applicationGuid">The guid of the application</param>
    /// <param name="globalTextList">The textlist to add text to if necessary</param>
    /// <param name="bToModify">if true, search in a meta object the for modification, if false, search the objects </param>
    internal static void UpdateVisualManagerObjects(int projectHandle, Guid applicationGuid, ITextListObject6 globalTextList, bool bToModify)
    {
      IObjectManager om = APEnvironment.ObjectMgr;
      // Applications come from the given project only, and when applicationGuid is Guid.Empty
      // every application in it is visited.
      foreach (IMetaObjectStub app in Utilities.GetAllApplications(projectHandle))
      {
        if (applicationGuid == Guid.Empty || app.ObjectGuid == applicationGuid)
        {
          foreach (Guid subGuid in app.SubObjectGuids)
          {
            IMetaObjectStub subMetaStub = om.GetMetaObjectStub(projectHandle, subGuid);
            // Only sub objects whose type can be assigned to IVisualManagerObject are processed;
            // other children of the application are skipped.
            if (typeof(IVisualManagerObject).IsAssignableFrom(subMetaStub.ObjectType))
            {
              IMetaObject visuMgrMetaObject = null;

              if (bToModify)
              {
                // In modify mode the object is fetched for writing, so every path below must hand
                // it back through SetObject, which the outer finally does.
                visuMgrMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, subMetaStub.ObjectGuid);
              }
              else
              {
                visuMgrMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, subMetaStub.ObjectGuid);
              }

              if (visuMgrMetaObject != null)
              {
                // A fetched object that the manager does not report as modifiable is left
                // untouched in modify mode, and SetObject is not called for it because this branch
                // is never entered.
                if (false == bToModify || om.IsObjectToModify(visuMgrMetaObject))
                {
                  try
                  {
                    IVisualManagerObject5 visuMgrObject = visuMgrMetaObject.Object as IVisualManagerObject5;

                    if ((visuMgrObject != null) && (visuMgrObject.VisuUserMgmt != null))
                    {
                      IVisuGroupList groups = visuMgrObject.VisuUserMgmt.GetGroups();
                      // The searcher is initialized on the visu manager object, so text lookups
                      // start from that object's position in the project.
                      IGlobalTextListSearcher searcher = APEnvironment.CreateGlobalTextListSearcher();
                      searcher.Initialize(projectHandle, visuMgrMetaObject.ObjectGuid, false);

                      IMetaObjectStub textListMetaObjectStub = null;
                      IMetaObject textListMetaObject = null;
                      IGlobalTextListObject textList = null;
                      try
                      {
                        // Modify mode gives each group its text id from a table, while read mode
                        // only marks the existing ids as used in the global list.
                        foreach (IVisuGroup group in groups)
                        {
                          string stIndex = String.Empty;
                          string stTextListVisuGroup = group.Name;
                          if (bToModify)
                          {
                            // When the group name already exists, its id is taken as it is; when
                            // it does not, the returned stub names the table that should receive
                            // the new text.
                            textListMetaObjectStub = searcher.SearchForTextList(stTextListVisuGroup, out bool bFound, out stIndex);
                            if (bFound == true)
                            {
                              group.GroupNameIndex = stIndex;
                            }
                            else if (textListMetaObjectStub != null)
                            {
                              // The text table is fetched for writing only once, on the first
                              // group that needs a new text, and the same instance is reused for
                              // the groups that follow.
                              if (textListMetaObject == null)
                              {
                                textListMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, textListMetaObjectStub.ObjectGuid);
                              }
                              if (textListMetaObject != null)
                              {
                                textList = textListMetaObject.Object as IGlobalTextListObject;
                              }
                              if (textList != null)
                              {
                                // AddText returns the id of the new row, and that id becomes the
                                // group's reference.
                                group.GroupNameIndex = textList.AddText(stTextListVisuGroup);
                              }
                            }
                          }
                          else
                          {
                            AssureTextIdMarkedUsedInGlobalTextlist(globalTextList, group.GroupNameIndex);
                          }
                        }
                      }
                      finally
                      {
                        // The text table is handed back before the visu manager object, even when
                        // adding a text throws.
                        if (textListMetaObject != null)
                        {
                          APEnvironment.ObjectMgr.SetObject(textListMetaObject, true, null);
                        }
                      }
                    }
                  }
                  finally
                  {
                    // Only modify mode fetched the object for writing, so a read copy is never
                    // passed to SetObject.
                    if (bToModify && visuMgrMetaObject != null)
                    {
                      APEnvironment.ObjectMgr.SetObject(visuMgrMetaObject, true, null);
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Overload, which updates all visu manager objects in the primary project
    /// </summary>
    /// <param name="globalTextList">The textlist to add text to if necessary</param>
    /// <param name="bToModify">if true, search in a meta object the for modification, if false, search the objects </param>
    internal static void UpdateVisualManagerObjects(ITextListObject6 globalTextList, bool bToModify)
    {
      // Guid.Empty makes the overload visit every application of the primary project.
      UpdateVisualManagerObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty, globalTextList, bToModify);
    }

    /// <summary>
    /// After importing a project, for every object check, whether it contains a login visu. If so, assure
    /// all texts, used in the login visu are marked as "in use" in the global textlist.
    /// </summary>
    /// <param name="iProjectHandle">The project handle of the interesting project</param>
    /// <param name="globalTextList">The global textlist, to which should be added the imported texts</param>
    internal static void CollectLoginVisualizationTexts(int iProjectHandle, ITextListObject6 globalTextList)
    {
      foreach (IMetaObjectStub app in Utilities.GetAllApplications(iProjectHandle))
      {
        foreach (Guid subGuid in app.SubObjectGuids)
        {
          IMetaObjectStub subMetaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, subGuid);
          // The short-circuit && means only visu manager objects reach
          // AssureLoginVisualizationTexts. The break ends the search in this application at the
          // first manager whose web visus had a login visualization, so at most one manager per
          // application is processed.
          if (typeof(IVisualManagerObject).IsAssignableFrom(subMetaStub.ObjectType) &&
              true == AssureLoginVisualizationTexts(iProjectHandle, subGuid, globalTextList))
          {
            break; // visu manager objects only once to process
          }
        }
      }
    }

    /// <summary>
    /// Add the texts of login visualization of web visus to the textlist, and return true, if the visu manager 
    /// has web visus are are not empty.
    /// </summary>
    /// <param name="iProjectHandle">The project, containing the visu manager object</param>
    /// <param name="guid">The id of the object</param>
    /// <param name="globalTextList">The global textlist</param>
    /// <returns>True, if web visus were iterated else false.</returns>
    internal static bool AssureLoginVisualizationTexts(int iProjectHandle, Guid guid, ITextListObject6 globalTextList)
    {
      // This stays false when there are no web visus, when none has a login visu, or when a client
      // object is not an ILoginVisualization.
      bool result = false; // no webvisus or empty webvisus => empty clients collection

      ClientsCollection clients = new ClientsCollection(iProjectHandle, guid);

      if (clients != null)
      {
        foreach (WebVisuClientInfo client in clients.GetWebVisus())
        {
          if (!String.IsNullOrEmpty(client.LoginVisu))
          {
            // Cast to IWebVisualizationObject first, then try ILoginVisualization; a client object
            // without that interface is skipped and does not set result.
            ILoginVisualization loginVisualization = (IWebVisualizationObject)client.ClientObject as ILoginVisualization;
            if (loginVisualization != null)
            {
              foreach (KeyValuePair<string, string> error in loginVisualization.LoginVisuErrors)
              {
                // Each error key is a text id, and the id's default text is copied into the global
                // list.
                AssureTextIdMarkedUsedInGlobalTextlist(globalTextList, error.Key);
              }
              result = true; // we walked through this object
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Check, if the ViusalElemList of this VisualObject has a textelement containing the given oldtext.
    /// </summary>
    /// <param name="visualObject">The visualObject</param>
    /// <param name="stOldText">The old text</param>
    /// <returns>True, if an element whith the old text was found in VisualElemList else false.</returns>
    private static bool ContainsOldText(IVisualObject visualObject, string stOldText)
    {
      IVisualElemList2 visuElemList = (IVisualElemList2)visualObject.VisualElemList;
      FlatVisualElementWrapper flatList = new FlatVisualElementWrapper();
      flatList.Initialize(visuElemList);
      foreach (IVisualElem visuElem in flatList)
      {
        // Both the static text and the tooltip are compared, and the first match in the flattened
        // element list ends the search.
        IVisualElemMember member = visuElem.GetVisualElemMember("m_StaticTexts.pstText");
        // Only string values are compared, with ordinal equality, so an element whose text is not
        // a string never matches.
        if (member.Value != null && member.Value is string && member.Value.Equals(stOldText))
        {
          return true;
        }
        IVisualElemMember staticToolTip = visuElem.GetVisualElemMember("m_StaticTexts.pstToolTip");
        if (staticToolTip.Value != null && staticToolTip.Value is string && staticToolTip.Value.Equals(stOldText))
        {
          return true;
        }
      }
      return false;
    }

    private static void CollectTraceVariableTextsFromTraceMgrPacket(
      ITraceMgrPacket packet,
      ITextListObject6 globalTextList)
    {
      if (packet != null && packet.Variables != null)
      {
        foreach (ITraceMgrVariable traceVariable in packet.Variables)
        {
          // Only variables that implement ITraceMgrVariable4 and carry a non-empty description id
          // are collected.
          if (traceVariable is ITraceMgrVariable4 traceVariable2 && !String.IsNullOrEmpty(traceVariable2.DescriptionTextID))
          {
            AssureTextIdMarkedUsedInGlobalTextlist(globalTextList, traceVariable2.DescriptionTextID);
          }
        }
      }
    }

    /// <summary>
    /// Rows are looked up by id in tlo, and the row's default text, not its id, is added to the
    /// list. An id that is not found is ignored.
    /// </summary>
    private static void AssureTextIdMarkedUsedInGlobalTextlist(ITextListObject6 tlo, string textId)
    {
      IGlobalTextListObject2 gtl = tlo as IGlobalTextListObject2;
      Debug.Assert(gtl != null);
      // Row lookup starts at index 0.
      if (tlo.ContainsText(textId, 0, out int nRowIndex))
      {
        ITextListRow row = tlo.GetTextListRowAt(nRowIndex);
        gtl.AddText(row.Default);
      }
    }

    private static string GetDefaultTextFromId(string textId, ITextListObject6 tlo)
    {
      Debug.Assert(!String.IsNullOrEmpty(textId));
      Debug.Assert(tlo != null);
      // Linear scan that returns the default text of the first row whose ID matches, or null when
      // none does.
      for (int nRowIndex = 0; nRowIndex < tlo.Count; nRowIndex++)
      {
        ITextListRow row = tlo.GetTextListRowAt(nRowIndex);
        if (row.ID == textId)
        {
          return row.Default;
        }
      }
      return null;
    }

    /// <summary>
    /// An element can expose nested children through IVisualElem5, IVisualElem8 or both, and both
    /// paths are walked, so shared children may be visited twice.
    /// </summary>
    private static void CollectTraceVariableTextsFromVisualElement(IVisualElem visualElem, ITextListObject6 globalTextList)
    {
      IVisualElem5 visualElem5 = visualElem as IVisualElem5;
      IVisualElem8 visualElem8 = visualElem as IVisualElem8;
      if (visualElem5 != null)
      {
        IVisualElemMemberList memberList = visualElem5.MemberList;
        if (memberList != null)
        {
          foreach (IVisualElemMember visualElemMember in memberList)
          {
            if (visualElemMember != null && visualElemMember.Value != null)
            {
              // Only member values that are packet containers carry trace variables.
              if (visualElemMember.Value is ITraceMgrPacketContainer traceMgrPacketContainer)
              {
                CollectTraceVariableTextsFromTraceMgrPacket(traceMgrPacketContainer.Packet, globalTextList);
              }
            }
          }
        }

        if (visualElem5.NestedElements != null && visualElem5.NestedElements.Length > 0)
        {
          foreach (IVisualElem nestedVisualElem in visualElem5.NestedElements)
          {
            CollectTraceVariableTextsFromVisualElement(nestedVisualElem, globalTextList);
          }
        }
      }

      if (visualElem8 != null)
      {
        IVisualElemList visualElemList = visualElem8.GetSubElements();
        if (visualElemList != null && visualElemList.Count > 0)
        {
          foreach (IVisualElem nestedVisualElem in visualElemList)
          {
            CollectTraceVariableTextsFromVisualElement(nestedVisualElem, globalTextList);
          }
        }
      }
    }

    internal static void CollectTraceVariableTextsFromTrendRecordings(int nProjectHandle, ITextListObject6 globalTextList)
    {
      List<IMetaObjectStub> aTROStubs = Utilities.GetAllTrendRecordingStubs(nProjectHandle);

      Exception occurredException = null;

      // are we importing into an Application?
      Guid appGuid = globalTextList.MetaObject.ParentObjectGuid;

      foreach (IMetaObjectStub stub in aTROStubs)
      {
        // A failure in one recording does not stop the others. Only the first exception is kept
        // and rethrown after the loop.
        try
        {
          // we are importing into an application, skip trendrecordings of other applications
          if ((appGuid != Guid.Empty) && (stub.ParentObjectGuid != appGuid))
            continue;

          IMetaObject trMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, stub.ObjectGuid);
          if (trMetaObject != null)
          {
            // The object is cast to ITrendRecordingObject2 directly, so another type throws and is
            // recorded as the first error.
            CollectTraceVariableTextsFromTraceMgrPacket(((ITrendRecordingObject2)trMetaObject.Object).Packet, globalTextList);
          }
        }
        catch (Exception ex)
        {
          if (occurredException == null)
          {
            occurredException = ex;
          }
        }
      }

      if (occurredException != null)
      {
        throw new ApplicationException(
          string.Format(Strings.CannotUpdateTextIds, occurredException.Message),
          occurredException);
      }
    }

    internal static void CollectTraceVariableTextsFromVisualizations(int nProjectHandle, ITextListObject6 globalTextList)
    {
      List<IMetaObjectStub> aVisualizations = Utilities.GetAllVisualizationStubs(nProjectHandle);

      Exception occurredException = null;

      // are we importing into an Application?
      Guid appGuid = globalTextList.MetaObject.ParentObjectGuid;

      foreach (IMetaObjectStub stub in aVisualizations)
      {
        // Errors are collected per visualization so the rest still run; the first one is rethrown
        // wrapped in an ApplicationException.
        try
        {
          // we are importing into an application, skip visualizations of other applications
          if ((appGuid != Guid.Empty) && (stub.ParentObjectGuid != appGuid))
            continue;

          IMetaObject visuMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, stub.ObjectGuid);
          if (visuMetaObject != null)
          {
            foreach (IVisualElem visualElem in ((IVisualObject)visuMetaObject.Object).VisualElemList)
            {
              CollectTraceVariableTextsFromVisualElement(visualElem, globalTextList);
            }
          }
        }
        catch (Exception ex)
        {
          if (occurredException == null)
          {
            occurredException = ex;
          }
        }
      }
      if (occurredException != null)
      {
        throw new ApplicationException(
          string.Format(Strings.CannotUpdateTextIds, occurredException.Message),
          occurredException);
      }
    }

    /// <summary>
    /// Updates the visualizations in the given project.
    /// All text table references are updated, to reference the texts in the given text table.
    /// </summary>
    /// <param name="nProjectHandle">The project for which to update the visualizations</param>
    /// <param name="textList">The text table in which to search for the references</param>
    /// <param name="bModify">If the objects should be modified and saved, or just checked for that an update is needed</param>
    /// <param name="bChangeText">If the texts should be changed instead of the texts ids</param>
    /// <param name="stOldText"></param>
    /// <param name="stNewText"></param>
    public static void UpdateVisualizations(int nProjectHandle, ITextListObject textList, bool bModify, bool bChangeText, string stOldText, string stNewText)
    {
      List<IMetaObjectStub> aVisualizations = Utilities.GetAllVisualizationStubs(nProjectHandle);

      Exception occurredException = null;

      // are we importing into an Application?
      Guid appGuid = textList.MetaObject.ParentObjectGuid;

      foreach (IMetaObjectStub stub in aVisualizations)
      {
        try
        {
          // we are importing into an application, skip visualizations of other applications
          if ((appGuid != Guid.Empty) && (stub.ParentObjectGuid != appGuid))
            continue;

          IMetaObject visuMetaObject = null;

          // a text was changed, too, so lets check if we find that text
          if (bChangeText)
          {
            visuMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, stub.ObjectGuid);
            if (!ContainsOldText((IVisualObject)visuMetaObject.Object, stOldText))
            {
              // dont even think about it, skip it, if the visu doesnt contain a text collection with the old text
              continue;
            }
          }

          if (bModify)
          {
            visuMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, stub.ObjectGuid);
          }
          else
          {
            visuMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, stub.ObjectGuid);
          }


          if (visuMetaObject != null)
          {
            if (!bModify || APEnvironment.ObjectMgr.IsObjectToModify(visuMetaObject))
            {
              try
              {
                IVisualElemList2 visuElemList = (IVisualElemList2)((IVisualObject)visuMetaObject.Object).VisualElemList;

                // Literal texts are replaced only when the list is a global text list; other lists
                // only have their references updated.
                if (textList is IGlobalTextListObject && bChangeText)
                {
                  FlatVisualElementWrapper flatList = new FlatVisualElementWrapper();
                  flatList.Initialize(visuElemList);
                  foreach (IVisualElem visuElem in flatList)
                  {
                    IVisualElemMember member = visuElem.GetVisualElemMember("m_StaticTexts.pstText");
                    if (member.Value != null && member.Value is string && member.Value.Equals(stOldText))
                    {
                      member.Value = stNewText;
                      // Repaint is set so a changed element is drawn again with its new text.
                      visuElem.Repaint = true;
                    }
                    IVisualElemMember staticToolTip = visuElem.GetVisualElemMember("m_StaticTexts.pstToolTip");
                    if (staticToolTip.Value != null && staticToolTip.Value is string && staticToolTip.Value.Equals(stOldText))
                    {
                      staticToolTip.Value = stNewText;
                      visuElem.Repaint = true;
                    }
                  }
                }
                // Called in both modes; without bModify the object is a read copy and is never
                // saved.
                visuElemList.UpdateGlobalTextList(textList);
              }
              finally
              {
                // The finally returns a writable object even if the update throws, so it is not
                // left checked out.
                if (visuMetaObject != null && bModify)
                {
                  APEnvironment.ObjectMgr.SetObject(visuMetaObject, true, null);
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          if (occurredException == null)
          {
            occurredException = ex;
          }
        }
      }
      if (occurredException != null)
      {
        throw new ApplicationException(string.Format(Strings.CannotUpdateTextIds, occurredException.Message), occurredException);
      }
    }

    /// <summary>
    /// Updates the visualizations of a project. All text table references are updated, to reference the texts
    /// in the given text table.
    /// </summary>
    /// <param name="nProjectHandle">The project for which the visualizations should be updated</param>
    /// <param name="appGuid">The id, which allows to distinguish an application visu, from a global visu</param>
    /// <param name="bModify">If the objects should be modified and saved, or just checked for a needed update</param>
    /// <param name="bChangeText">If the texts should be changed instead of the text ids</param>
    /// <param name="stOldText"></param>
    /// <param name="stNewText"></param>
    public static void UpdateVisualizations(int nProjectHandle, Guid appGuid, bool bModify, bool bChangeText, string stOldText, string stNewText)
    {
      List<IMetaObjectStub> aVisualizations = Utilities.GetAllVisualizationStubs(nProjectHandle);

      Exception occurredException = null;

      // The lengthy operation is finished in the outer finally, including when the collected error
      // is rethrown.
      IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();

      try
      {
        foreach (IMetaObjectStub stub in aVisualizations)
        {
          try
          {
            // we are importing into an Application, skip visualizations of other applications
            if ((appGuid != Guid.Empty) && (stub.ParentObjectGuid != appGuid))
              continue;

            IMetaObject visuMetaObject = null;

            if (bChangeText)
            {
              visuMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, stub.ObjectGuid);
              if (!ContainsOldText((IVisualObject)visuMetaObject.Object, stOldText))
              {
                // dont even think about it, skip it, if the visu doesnt contain a text collection with the old text
                continue;
              }
            }

            // we cannot save objects reference as readonly
            if (bModify)
            {
              visuMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, stub.ObjectGuid);
            }
            else
            {
              visuMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, stub.ObjectGuid);
            }

            if (visuMetaObject != null)
            {
              if (!bModify || APEnvironment.ObjectMgr.IsObjectToModify(visuMetaObject))
              {
                try
                {
                  IVisualElemList2 visuElemList = (IVisualElemList2)((IVisualObject)visuMetaObject.Object).VisualElemList;

                  // One progress step is reported for each visualization that is actually
                  // processed; skipped ones add none.
                  callback.NextTask(string.Format(Strings.UpdateTextIdsInVisualization, visuMetaObject.Name), 1, "");

                  if (bChangeText)
                  {
                    FlatVisualElementWrapper flatList = new FlatVisualElementWrapper();
                    flatList.Initialize(visuElemList);
                    foreach (IVisualElem visuElem in flatList)
                    {
                      IVisualElemMember member = visuElem.GetVisualElemMember("m_StaticTexts.pstText");
                      if (member.Value != null && member.Value is string && member.Value.Equals(stOldText))
                      {
                        member.Value = stNewText;
                        visuElem.Repaint = true;
                      }
                      IVisualElemMember staticToolTip = visuElem.GetVisualElemMember("m_StaticTexts.pstToolTip");
                      if (staticToolTip.Value != null && staticToolTip.Value is string && staticToolTip.Value.Equals(stOldText))
                      {
                        staticToolTip.Value = stNewText;
                        visuElem.Repaint = true;
                      }
                    }
                  }
                  // Unlike the text list overload, this one only asks the element list to update
                  // with the save flag, without a text list.
                  visuElemList.Update(VisualUpdateFlags.Save);
                }
                finally
                {
                  // Release Object to Modify.
                  if (visuMetaObject != null && bModify)
                  {
                    APEnvironment.ObjectMgr.SetObject(visuMetaObject, true, null);
                  }
                }
              }
            }
          }
          catch (Exception ex)
          {
            if (occurredException == null)
            {
              occurredException = ex;
            }
          }
        }
        if (occurredException != null)
        {
          throw new ApplicationException(
            string.Format(Strings.CannotUpdateTextIds, occurredException.Message),
            occurredException);
        }
      }
      finally
      {
        callback.Finish();
      }
    }
  }
}
