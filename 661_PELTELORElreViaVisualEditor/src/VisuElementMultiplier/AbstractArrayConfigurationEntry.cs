using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
  /// <summary>
  /// This class provides handling of the BindingEntryMember of a bound visualization element which has been identified 
  /// to be an array bound via a connector binding.
  /// </summary>
  internal abstract class AbstractArrayConfigurationEntry : IArrayConfigurationEntry, System.ICloneable
  {
  #region Fields

  /// <summary>
  /// Clones made by the derived classes refer to this same instance.
  /// </summary>
  protected ArrayInformation _arrayInfo;

  /// <summary>
  /// stores the old string value
  /// </summary>
  protected string _stOldValue;
  /// <summary>
  /// stores the new string value
  /// </summary>
  protected string _stNewValue;

  #endregion

  #region Constructors

    internal AbstractArrayConfigurationEntry(ArrayInformation arrayInfo)
    {
      _arrayInfo = arrayInfo;
    }

  #endregion

  #region Public methods

    public ArrayInformation ConfiguredArray
    {
      get
      {
        return _arrayInfo;
      }
    }

    /// <summary>
    /// OldValue and NewValue are plain storage. The Get and Set methods of the shown derived class
    /// neither read nor write them.
    /// </summary>
    public string OldValue
    {
      get
      {
        return _stOldValue;
      }
      set
      {
        _stOldValue = value;
      }
    }

    public string NewValue
    {
      get
      {
        return _stNewValue;
      }
      set
      {
        _stNewValue = value;
      }
    }

    public abstract string GetConfigurationEntry(IVisualElem5 elem);
    
    public abstract void SetConfigurationEntry(IVisualElem5 elem, string stValue);
  #endregion

    public abstract object Clone();
}
}
