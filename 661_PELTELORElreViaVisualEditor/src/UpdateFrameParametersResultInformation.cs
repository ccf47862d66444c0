namespace PELTELOR.ElreVia.VisualEditor
{
  using System;

  using PELTELOR.ElreVia.VisualElem;

  /// <summary>
  /// The result information about which elements in which visualizations to update
  /// with which variables.
  /// </summary>
  public class UpdateFrameParametersResultInformation
  {
    /// <summary>
    /// Holds at least one entry; the constructor rejects null and empty arrays.
    /// </summary>
    private VisuToChange[] _visusToChange;

    /// <summary>
    /// Throws on an empty array. Callers must not build a result when nothing is to be changed.
    /// </summary>
    internal UpdateFrameParametersResultInformation(VisuToChange[] visusToChange)
    {
      if (visusToChange == null)
      {
        throw new ArgumentNullException("visusToChange");
      }

      if (visusToChange.Length == 0)
      {
        throw new InvalidOperationException("there must be at least a visualization to change");
      }

      _visusToChange = visusToChange;
    }

    #region Properties

    internal VisuToChange[] VisusToChange
    {
      get
      {
        return _visusToChange;
      }
    }
    #endregion

    #region Visu/Frame/instance info
    /// <summary>
    /// One visualization to modify, identified by project handle and object GUID, with at least one
    /// frame to change.
    /// </summary>
    internal class VisuToChange
    {
      private int _projectHandle;
      private Guid _gdObject;
      private FrameToChange[] _frames;

      public VisuToChange(int projHandle, Guid gdVisu, FrameToChange[] framesToChange)
      {
        if (framesToChange == null)
        {
          throw new ArgumentNullException("framesToChange");
        }

        // An empty frame list is rejected here, not filtered out. A visualization with no frames
        // must not reach this constructor.
        if (framesToChange.Length == 0)
        {
          throw new InvalidOperationException("there must be a frame to change");
        }

        _frames = framesToChange;
        _projectHandle = projHandle;
        _gdObject = gdVisu;
      }

      /// <summary>
      /// Handle to the project which contains the visualization to be changed.
      /// </summary>
      public int ProjectHandle
      {
        get { return _projectHandle; }
      }
      /// <summary>
      /// Specifies which visualization has to be changed
      /// </summary>
      public Guid ObjectGuid
      {
        get
        {
          return _gdObject;
        }
      }

      /// <summary>
      /// Frames of the visualization that have to be changed.
      /// </summary>
      public FrameToChange[] FramesToChange
      {
        get { return _frames; }
      } 
    }

    /// <summary>
    /// One frame element within a visualization, with the frame instances whose parameters are
    /// rewritten. The instance list must not be empty.
    /// </summary>
    internal class FrameToChange
    {
      private VisuInstanceInfo[] _instancesToUpdate;
      private Guid _gdElemId;

      public FrameToChange(Guid gdElem, VisuInstanceInfo[] instancesToUpdate)
      {
        if (instancesToUpdate == null)
        {
          throw new ArgumentNullException("instancesToUpdate");
        }

        // An empty instance array throws. A frame whose instances all lack a new interface node
        // would therefore fail here.
        if (instancesToUpdate.Length == 0)
        {
          throw new InvalidOperationException("there must be visualizationnodes to update");
        }

        _gdElemId = gdElem;
        _instancesToUpdate = instancesToUpdate;
      }

      /// <summary>
      /// Instances of the frame that have to be updated with variables.
      /// </summary>
      public VisuInstanceInfo[] VisuInstancesToUpdate
      {
        get { return _instancesToUpdate; }
      }

      /// <summary>
      /// GUID of the frame.
      /// </summary>
      public Guid ElementIdentification
      {
        get
        {
          return _gdElemId;
        }
      }      
    }

    /// <summary>
    /// Pairs the new visualization node for an instance with that instance's index in the frame.
    /// The node is required; the index is not range-checked.
    /// </summary>
    internal class VisuInstanceInfo
    {
      private IVisualizationNode2 _newVisNode;
      private int _iInstNrInFrame;

      public VisuInstanceInfo(IVisualizationNode2 newVisNode, int iIndex)
      {
        if (newVisNode == null)
        {
          throw new ArgumentNullException("newVisNode");
        }

        _newVisNode = newVisNode;
        _iInstNrInFrame = iIndex;        
      }

      /// <summary>
      /// This is the new version of the identification of the instance
      /// </summary>
      public IVisualizationNode2 VisuInstanceNode
      {
        get { return _newVisNode; }
      }

      /// <summary>
      /// This is the old version of the instance identification.
      /// It specifies which instance of the frame has to be updated with the new variables.
      /// </summary>
      public int InstanceIndex
      {
        get { return _iInstNrInFrame; }
      }      
    }

    #endregion
  }
}
