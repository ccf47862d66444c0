namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
  using System.Diagnostics;
  using PELTELOR.ElreVia.VisualObject;

  /// <summary>
  /// ScriptVisualObject = Wrapper for Visual Objects
  /// </summary>
  public class ScriptVisualObject : IScriptVisualObject, IScriptVisualObjectMarker
  {
    /// <summary>
    /// Holds only the handle and guid; the visual object is fetched from the object manager on
    /// every access.
    /// </summary>
    private readonly IScriptObject _baseObject;
    private Modifyable<IVisualObject> _modifiable;
    private readonly IScriptVisualElementList _visualElemList;

    /// <summary>Creates the wrapper for the given script object</summary>
    internal ScriptVisualObject(IScriptObject baseObject)
    {
      Debug.Assert(baseObject != null, "baseObject != null");
      _baseObject = baseObject;
      _visualElemList = new ScriptVisualElementList(this);
    }

    /// <summary>
    /// The flag to identify an object as a visual object.
    /// </summary>
    public bool is_visualobject { get { return true; } }

    /// <summary>
    /// The list of the visual elements of this visual object.
    /// </summary>
    public IScriptVisualElementList visual_element_list
    {
      get { return _visualElemList; }
    }

    /// <summary>
    /// A factory to create input actions.
    /// </summary>
    public IScriptInputActionFactory input_action_factory
    {
      get { return new ScriptInputActionFactory(); }
    }

    /// <summary>
    /// Starts modifying the visual object.
    /// </summary>
    public void begin_modify()
    {
      // Calling this again commits the pending modifiable before a new one replaces it.
      end_modify();
      _modifiable = new Modifyable<IVisualObject>(APEnvironment.ObjectMgr.GetObjectToModify(_baseObject.handle, _baseObject.guid));
      _modifiable.BeginModify = true;
    }

    /// <summary>
    /// Ends modifying the visual object and commits the changes.
    /// </summary>
    public void end_modify()
    {
      // Without a preceding begin_modify this does nothing; the modifiable is kept after
      // committing, so HasModifyable turns false.
      if (_modifiable != null && _modifiable.BeginModify)
      {
        _modifiable.BeginModify = false;
        _modifiable.Commit();
      }
    }

    /// <summary>
    /// Creates a reference to a frame visualization.
    /// </summary>
    /// <param name="visuName">The name of the referenced visualization.</param>
    /// <returns>The new frame reference.</returns>
    public IScriptVisualFrameReference create_frame_reference(string visuName)
    {
      return new ScriptVisualFrameReference(visuName);
    }

    internal IVisualObject GetReadable()
    {
      return (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(_baseObject.handle, _baseObject.guid).Object;
    }

    /// <summary>
    /// Returns the open modification when there is one; otherwise a new modifiable that nobody
    /// commits here, so callers must commit it themselves.
    /// </summary>
    internal virtual Modifyable<IVisualObject> GetModifyable()
    {
      return HasModifyable ? _modifiable : new Modifyable<IVisualObject>(APEnvironment.ObjectMgr.GetObjectToModify(_baseObject.handle, _baseObject.guid));
    }
    internal bool HasModifyable { get { return _modifiable != null && _modifiable.BeginModify; } }
  }
}
