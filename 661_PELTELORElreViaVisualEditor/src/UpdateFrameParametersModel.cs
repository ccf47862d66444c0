namespace PELTELOR.ElreVia.VisualEditor
{
// ReSharper disable RedundantUsingDirective
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Windows.Forms;
  using System.Collections;
  
  using PELTELOR.ElreVia.Controls.Controls;
  using PELTELOR.ElreVia.Controls;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.VisualElem;
  using PELTELOR.ElreVia.VisualObject;
  using PELTELOR.ElreVia.Core;

  using VisualStyles = System.Windows.Forms.VisualStyles;

  // ReSharper restore RedundantUsingDirective
  /// <summary>
  /// Model for the tree to update frame parameters. 
  /// </summary>
  public class UpdateFrameParametersModel : AbstractTreeTableModel
  {
    /// <summary>
    /// When true, AddNodes throws UpdateFrameParametersNothingToDoException if no root node was
    /// added. Constructors then do not complete, and FillResult never runs.
    /// </summary>
    private bool _bThrowNothingToDo;    
    
    private IMetaObjectStub[] _mosChangedVisus;
    private IMetaObjectStub _mosVisToUpdate;
    private IMetaObjectStub _mosReferencedVis;
    private IVisualElem _elemFrame;
    private UpdateFrameParametersResultInformation _result;
    private ObjectEntry _searchContext;

    private UpdateFrameParametersModel(bool bThrowNothingTodo)
    {
      _bThrowNothingToDo = bThrowNothingTodo;
    }

    /// <summary>
    /// Constructor for updating the amount of parameters for one visualization
    /// </summary>
    /// <param name="mosVisToUpdate"></param>
    /// <param name="bThrowNothingTodo">bool if an exception should be thrown when no frames are found to update (for context menu)</param>
    public UpdateFrameParametersModel(IMetaObjectStub mosVisToUpdate, bool bThrowNothingTodo)
      : this(bThrowNothingTodo)
    {
      if (mosVisToUpdate == null)
      {
        throw new ArgumentNullException("mosVisToUpdate");
      }

      _mosVisToUpdate = mosVisToUpdate;
      // Searches are scoped to the parent object of the visualization being updated.
      _searchContext = new ObjectEntry(mosVisToUpdate.ProjectHandle, mosVisToUpdate.ParentObjectGuid);

      this.AddColumns();
      this.AddNodes(false);
      this.FillResult(false);
    }

    /// <summary>
    /// Constructor for assigning a visualization frame to a new target
    /// </summary>
    /// <param name="mosVisToUpdate">Metaobjectstub of the visualization that contains the frame</param>    
    /// <param name="mosReferencedVis">Metaobjectstub of the visualization that is selected as new target</param>
    /// <param name="elemFrame">visualelement of the frame to assign </param>
    /// <param name="bThrowNothingTodo">bool if an exception should be thrown when no frames are found to update (for context menu)</param>
    public UpdateFrameParametersModel(IMetaObjectStub mosVisToUpdate, IMetaObjectStub mosReferencedVis, IVisualElem elemFrame, bool bThrowNothingTodo)
      : this(bThrowNothingTodo)
    {
      if (mosVisToUpdate == null)
      {
        throw new ArgumentNullException("mosVisToUpdate");
      }
      if (mosReferencedVis == null)
      {
        throw new ArgumentNullException("mosReferencedVis");
      }
      if (elemFrame == null)
      {
        throw new ArgumentNullException("elemFrame");
      }

      _elemFrame = elemFrame;
      _mosReferencedVis = mosReferencedVis;
      _mosVisToUpdate = mosVisToUpdate;
      _searchContext = new ObjectEntry(_mosVisToUpdate.ProjectHandle, _mosVisToUpdate.ParentObjectGuid);

      this.AddColumns();
      this.AddNodes(false);
      this.FillResult(false);
    }

    /// <summary>
    /// Constructor for updating the amount of parameters, that have to be displayed when the 
    /// visualizations changes.
    /// </summary>
    /// <param name="mosChangedVisus"></param>
    /// <param name="bThrowNothingTodo">bool if an exception should be thrown when no frames are found to update (for context menu)</param>
    public UpdateFrameParametersModel(IMetaObjectStub[] mosChangedVisus, bool bThrowNothingTodo)
      : this(bThrowNothingTodo)
    {
      if (mosChangedVisus == null)
      {
        throw new ArgumentNullException("mosChangedVisus");
      }

      _mosChangedVisus = mosChangedVisus;

      // When many changed visus are scanned, the context starts at the primary project root.
      // AddChangedVisualizationNodes then reassigns it for each visualization and application.
      _searchContext = new ObjectEntry(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty);
      
      this.AddColumns();
      this.AddNodes(true);
      this.FillResult(true);
    }

    /// <summary>
    /// All visualizations that are tested for the visualization that is selected to display in the tree
    /// </summary>
    public IMetaObjectStub[] ChangedVisualizations
    {
      get
      {
        // In assign mode, the only relevant target is the newly referenced visualization, not the
        // changed-visus array (which is null in that mode).
        if (_elemFrame != null)
        {
          return new IMetaObjectStub[]{_mosReferencedVis};
        }
        return _mosChangedVisus;
      }
    }

    /// <summary>
    /// Indicates if an exception should be thrown if there is nothing to update.
    /// </summary>
    public bool ThrowNothingTodoException
    {
      get
      {
        return _bThrowNothingToDo;
      }
    }
    /// <summary>
    /// Frames that will be updated and with which variables
    /// </summary>
    public UpdateFrameParametersResultInformation Result
    {
      get
      {
        // Always set by the constructors. FillResult runs last in each constructor, after the
        // nodes exist.
        Debug.Assert(_result != null);
        return _result;
      }
    }

    /// <summary>
    /// The context for searching objects in an application
    /// </summary>
    public ObjectEntry SearchContext
    {
      get
      {
        return _searchContext;
      }
    }

    #region private methods
    /// <summary>
    /// sets the information into the columns of the model
    /// </summary>
    private void AddColumns()
    {
      this.UnderlyingModel.AddColumn(Strings.UpdateFrameParametersColum_Parameter
                , HorizontalAlignment.Left
                , IconLabelTreeTableViewRenderer.NormalString
                , TextBoxTreeTableViewEditor.TextBox
                , false
                );
      this.UnderlyingModel.AddColumn(Strings.UpdateFrameParametersColum_Vartype
                , HorizontalAlignment.Left
                , LabelTreeTableViewRenderer.NormalString
                , TextBoxTreeTableViewEditor.TextBox
                , false);

      InputAssistantTextBoxTreeTableViewEditorBase inputAssistant = null;
      // With a single visualization, input assistance is bound to that object. In the multi-visu
      // mode there is no single object, so lookup goes through the node's parents.
      if(_mosVisToUpdate != null)
      {
        inputAssistant = new InputAssistantTextBoxTreeTableViewEditorWithObjectId(_mosVisToUpdate.ProjectHandle, _mosVisToUpdate.ObjectGuid);        
      }
      else
      {
        inputAssistant = InputAssistantTextBoxTreeTableViewEditorSearchObjectIdByParents.Singleton;
      }

      this.UnderlyingModel.AddColumn(Strings.UpdateFrameParametersColum_Varvalue
                , HorizontalAlignment.Left
                , ColorableLabelTreeTableViewRenderer.Singleton
                , inputAssistant
                , true);
    }

    /// <summary>
    /// Adds the nodes for the visualizations that needs updates.
    /// </summary>
    private void AddNodes(bool bCheckAllVisualizations)
    {
      if (bCheckAllVisualizations)
      {
        AddChangedVisualizationNodes();
      }
      else if (_elemFrame != null) 
      {
        // Assign mode is selected by a non-null frame element. Only the four-argument constructor
        // sets it.
        AddNodesToAssign();
      }
      else
      {
        AddChangedFrameNodes();
      }

      // There can be cases where there is no frame to update, because all variables are the same 
      // in the new interface, or because the new interface has no variables at all.
      // In this case an exception is thrown, that is catched further up.
      // The exception is only thrown when the caller asked for it (bThrowNothingTodo),
      // e.g. when updating all visualizations or a single frame per context menu.
      if (ThrowNothingTodoException && this.UnderlyingModel.Sentinel.ChildCount == 0)
      {
        throw new UpdateFrameParametersNothingToDoException();
      }
    }

    /// <summary>
    /// Adds the nodes of the selected visualization
    /// </summary>
    private void AddChangedFrameNodes()
    {
      IMetaObject metaobj = APEnvironment.ObjectMgr.GetObjectToRead(_mosVisToUpdate.ProjectHandle, _mosVisToUpdate.ObjectGuid);
      IVisualObject visu = (IVisualObject)metaobj.Object;
      ObjectEntry context = new ObjectEntry(metaobj);

      // Only frame elements get nodes. Frames whose node constructor throws "nothing to do" are
      // skipped, so the root may end up empty.
      foreach (IVisualElem elem in Utilities.GetElementListFlatIfPossible(visu))
      {
        if (elem.IsFrame)
        {
          try
          {
            this.UnderlyingModel.AddRootNode(new UpdateFrameParametersFrameNode(this, null, elem, context, false));
          }
          catch (UpdateFrameParametersNothingToDoException)
          {
            // ignore this exception, because several frames will be checked. 
            // The fact that there is an exception will only be examined by the caller itself when
            // no frame node at all is added         
          }
        }
      }
    }

    /// <summary>
    /// Adds all nodes in the headerarea of the frame
    /// </summary>    
    /// <param name="node">Node to start</param>
    private void AddOnlyVariableNodes(ITreeTableNode node)
    {
      // Only leaf variable nodes become roots. Intermediate structured variables are flattened
      // into their members. The node is re-rooted without detaching it from its parent, so
      // FindUpdateFrameParametersFrameNode can still walk up to the frame.
      if (node is UpdateFrameParametersVariableNode && node.ChildCount == 0)
      {        
        this.UnderlyingModel.AddRootNode(node);
        return;
      }

      // add all nodes that are variables
      if (node.ChildCount > 0)
      {
        for (int i = 0; i < node.ChildCount; i++)
        {
          ITreeTableNode child = node.GetChild(i);
          AddOnlyVariableNodes(child);
        }
      }      
    }

    /// <summary>
    /// Adds the info about an frame that should be assigned to a new visualization (Info only include the frames header, not the children)
    /// </summary>
    private void AddNodesToAssign()
    {
      IMetaObject metaobj = APEnvironment.ObjectMgr.GetObjectToRead(_mosVisToUpdate.ProjectHandle, _mosVisToUpdate.ObjectGuid);
      try
      {         
        ObjectEntry context = new ObjectEntry(metaobj);
        // The frame node itself is never added to the tree. Only its leaf variables are added as
        // roots via the recursion below.
        UpdateFrameParametersFrameNode frameNode = new UpdateFrameParametersFrameNode(this, null, _elemFrame, context, true);    

        // Delete children of nodes except for variables. We don't want to display the content of the frame
        AddOnlyVariableNodes(frameNode);
      }
      catch (UpdateFrameParametersNothingToDoException)
      {
        // Do nothing if there is nothing to update. This is caught in the constructor
      }     
    }

    /// <summary>
    /// Adds the nodes of the visualization that changed
    /// </summary>
    private void AddChangedVisualizationNodes()
    {
      // all visus
      Guid[] visus = UpdateFrameUtils.GetAllVisualizationsInPrimaryProject(true);

      int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

      Dictionary<Guid, ReferencingVisuInformation> visusToCheck = new Dictionary<Guid, ReferencingVisuInformation>();

      // find visus that do reference the changed visu
      foreach (Guid id in visus)
      {
        IMetaObject metaobj = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, id);
        Guid gdAppl = Utilities.GetApplicationGuid(iProjectHandle, id);
        
        // The search context is set per visualization before the reference test, because resolving
        // references depends on that visu's application.
        _searchContext = new ObjectEntry(iProjectHandle, gdAppl);

        IVisualObject visu = (IVisualObject)metaobj.Object;

        foreach (IMetaObjectStub refMeta in _mosChangedVisus)
        {
          Guid[] elemIds;
          // One visualization may reference several changed visus. Element ids from every hit are
          // appended into one entry per visu GUID. Duplicate ids are not removed.
          if (UpdateFrameUtils.VisualizationReferencesVisu(visu, refMeta, _searchContext, out elemIds))
          {
            if (visusToCheck.ContainsKey(id))
            {
              visusToCheck[id].AddReferencingElements(elemIds);
            }
            else
            {
              ReferencingVisuInformation other = new ReferencingVisuInformation();
              other.metaobject = metaobj;
              other.AddReferencingElements(elemIds);
              visusToCheck[id] = other;
            }            
          }
        }        
      }

      // add visu nodes
      foreach (ReferencingVisuInformation meta in visusToCheck.Values)
      {
        Guid[] changedFrameIds = new Guid[meta.ReferencingElements.Count];
        meta.ReferencingElements.CopyTo(changedFrameIds, 0);        
        try
        {
          Guid gdAppl = Utilities.GetApplicationGuid(meta.metaobject.ProjectHandle, meta.metaobject.ObjectGuid);
          // The context is set again here because the node constructor uses SearchContext. After
          // the loop it holds the context of the last visu processed.
          _searchContext = new ObjectEntry(meta.metaobject.ProjectHandle, gdAppl);
          this.UnderlyingModel.AddRootNode(new UpdateFrameParametersVisuNode(this, meta.metaobject, changedFrameIds));
        }
        catch (UpdateFrameParametersNothingToDoException)
        {
          // ignore, will be checked most likely in the constructor
        }
      }
    }

    /// <summary>
    /// Fills the result information (visualizations, frames and instances that have to be updated)
    /// </summary>
    private void FillResult(bool bCheckAllVisualizations)
    {
      ResultCollector collector = new ResultCollector(this, bCheckAllVisualizations);
      _result = collector.GetResult();
    }

    /// <summary>
    /// Helper class that collects all information for the result of this model
    /// </summary>
    private class ResultCollector
    {
      private UpdateFrameParametersModel _model;
      private bool _bCheckAllVisus;

      public ResultCollector(UpdateFrameParametersModel model, bool bCheckAllVisualizations)
      {
        Debug.Assert(model != null);

        _model = model;
        _bCheckAllVisus = bCheckAllVisualizations;        
      }

      public UpdateFrameParametersResultInformation GetResult()
      {
        return new UpdateFrameParametersResultInformation(GetVisusToChange());
      }

      private UpdateFrameParametersResultInformation.VisuToChange[] GetVisusToChange()
      {
        if (_bCheckAllVisus)
        {
          return GetAllVisusToChange();
        }
        return new UpdateFrameParametersResultInformation.VisuToChange[] {GetSingleVisuToChange()};
      }

      private UpdateFrameParametersResultInformation.VisuToChange GetSingleVisuToChange()
      {
        IMetaObjectStub mosVisu = _model._mosVisToUpdate;
        // A single-visu result is built even when the tree is empty. The result constructors then
        // throw on empty frame or instance arrays.
        return new UpdateFrameParametersResultInformation.VisuToChange(mosVisu.ProjectHandle, mosVisu.ObjectGuid, GetFramesToChange(_model.UnderlyingModel.Sentinel)); 
      }

      private UpdateFrameParametersResultInformation.VisuToChange[] GetAllVisusToChange()
      {
        // In the all-visus mode every root is an UpdateFrameParametersVisuNode; the cast depends
        // on that.
        int iChildCount = _model.UnderlyingModel.Sentinel.ChildCount;

        List<UpdateFrameParametersResultInformation.VisuToChange> visusToChange = new List<UpdateFrameParametersResultInformation.VisuToChange>(iChildCount);

        for (int i = 0; i < iChildCount; i++)
        {
          UpdateFrameParametersVisuNode visu = (UpdateFrameParametersVisuNode) _model.UnderlyingModel.Sentinel.GetChild(i);

          UpdateFrameParametersResultInformation.FrameToChange[] frames = GetFramesToChange(visu);

          visusToChange.Add(new UpdateFrameParametersResultInformation.VisuToChange(visu.ProjectHandle, visu.ObjectGuid, frames));          
        }

        return visusToChange.ToArray();
      }

      private UpdateFrameParametersFrameNode FindUpdateFrameParametersFrameNode(ITreeTableNode node)
      {
        if (node is UpdateFrameParametersFrameNode)
        {
          return node as UpdateFrameParametersFrameNode;
        }
        else if (node.Parent != null)
        {
          return FindUpdateFrameParametersFrameNode(node.Parent);
        }
        return null;
      }
      /// <summary>
      /// It is all right to assume that during visitation of all visualizations we came up with the same frames and other information.
      /// Thus the information of all visus is merged and only one set of results is returned.
      /// </summary>
      private UpdateFrameParametersResultInformation.FrameToChange[] GetFramesToChange(ITreeTableNode visRootNode)
      {
        List<UpdateFrameParametersResultInformation.FrameToChange> frames = new List<UpdateFrameParametersResultInformation.FrameToChange>(visRootNode.ChildCount);


        // if the visu will be assigned to another container, there will be no frame node but variable nodes in the root node
        if (visRootNode.ChildCount > 0 && visRootNode.GetChild(0) is UpdateFrameParametersVariableNode)
        {          
          UpdateFrameParametersFrameNode frameNode = FindUpdateFrameParametersFrameNode(visRootNode.GetChild(0));
          if (frameNode != null)
          {            
            UpdateFrameParametersResultInformation.VisuInstanceInfo[] instancesToChange = GetInstancesToChange(frameNode);
            frames.Add(new UpdateFrameParametersResultInformation.FrameToChange(frameNode.ElementIdentification, instancesToChange));
          }          
        }
        else
        {
          for (int i = 0; i < visRootNode.ChildCount; i++)
          {
            // Outside assign mode, every root child must be a frame node, or the cast throws.
            UpdateFrameParametersFrameNode frameNode = (UpdateFrameParametersFrameNode)visRootNode.GetChild(i);

            UpdateFrameParametersResultInformation.VisuInstanceInfo[] instancesToChange = GetInstancesToChange(frameNode);

            frames.Add(new UpdateFrameParametersResultInformation.FrameToChange(frameNode.ElementIdentification, instancesToChange));
          }
        }
        return frames.ToArray();        
      }

      /// <summary>
      /// Each instance defines the new configured variables of the new interface.
      /// </summary>      
      private UpdateFrameParametersResultInformation.VisuInstanceInfo[] GetInstancesToChange(UpdateFrameParametersFrameNode frameNode)
      {
        List<UpdateFrameParametersResultInformation.VisuInstanceInfo> instances = new List<UpdateFrameParametersResultInformation.VisuInstanceInfo>(frameNode.ChildCount);
        for (int i = 0; i < frameNode.ChildCount; i++)
        {
          // visu node
          if (frameNode.GetChild(i) is UpdateFrameParametersVisuInstNode)
          {
            UpdateFrameParametersVisuInstNode visuInstNode = (UpdateFrameParametersVisuInstNode)frameNode.GetChild(i);

            int iInstIndexInFrame = visuInstNode.VisuInstanceIndexInFrame;

            UpdateFrameParametersVarRootNode rootNode = GetNewVariablesNode(visuInstNode);
            // Instances without a new-interface variable root are left out, so the instance array
            // can be shorter than the child count, or even empty.
            if (rootNode != null)
            {
              instances.Add(new UpdateFrameParametersResultInformation.VisuInstanceInfo(rootNode.VisualizationNode, iInstIndexInFrame));
            }
          }
          // visu assign node
          else if(frameNode.GetChild(i) is AssignFrameParametersVisuInstNode)
          {
            AssignFrameParametersVisuInstNode assignVisuInstNode = (AssignFrameParametersVisuInstNode)(frameNode.GetChild(i));

            int iInstIndexInFrame = assignVisuInstNode.VisuInstanceIndexInFrame;
            instances.Add(new UpdateFrameParametersResultInformation.VisuInstanceInfo(assignVisuInstNode.VisualizationNode, iInstIndexInFrame));
          }
        }

        return instances.ToArray();        
      }

      private UpdateFrameParametersVarRootNode GetNewVariablesNode(UpdateFrameParametersVisuInstNode visInstNode)
      {
        for (int i = 0; i < visInstNode.ChildCount; i++)
        {
          UpdateFrameParametersVarRootNode rootNode = visInstNode.GetChild(i) as UpdateFrameParametersVarRootNode;
          // Returns the first child flagged as the new interface. Old-interface roots are ignored.
          if (rootNode != null && rootNode.NewInterfaceNode)
          {
            return rootNode;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// When a visu changes, there can be more than one visu that used it. 
    /// So for this case there is a class that saves the -changed- frames.
    /// </summary>
    private class ReferencingVisuInformation
    {
      public IMetaObject metaobject;
      
      private List<Guid> _changedFrameIds = new List<Guid>();

      public void AddReferencingElements(Guid[] elems)
      {
        _changedFrameIds.AddRange(elems);
      }

      public IList<Guid> ReferencingElements
      {
        get
        {
          return _changedFrameIds;
        }
      }
    }

    #endregion
  }
}
