using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;
using System.Security.Principal;

namespace PELTELOR.ElreVia.PackageManagement
{
  #region PathChangedEventArgs

  /// <summary>
  /// Arguments raised when the path of an item has changed.
  /// </summary>
  [ReleasedClass]
  [Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
  public class PathChangedEventArgs : EventArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="item">item whose path has changed</param>
    /// <param name="oldPath">previous path</param>
    /// <param name="newPath">new path</param>
    public PathChangedEventArgs(object item, IPath oldPath, IPath newPath)
      : base()
    {
      _item = item;
      _oldPath = oldPath;
      _newPath = newPath;
    }

    /// <summary>
    /// Get item whose path has changed
    /// </summary>
    public object Item
    {
      get { return _item; }
    }

    /// <summary>
    /// Get previous path
    /// </summary>
    public IPath OldPath
    {
      get { return _oldPath; }
    }

    /// <summary>
    /// Get new path
    /// </summary>
    public IPath NewPath
    {
      get { return _newPath; }
    }

    private object _item;
    private IPath _oldPath;
    private IPath _newPath;
  }

  #endregion

  #region SelectionFactory-Interface

  /// <summary>
  /// This Enum indicates how to react if user selects a customization
  /// </summary>
  [Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
  public enum CustomizationSelectionMode
  {
    /// <summary>
    /// use a popup menu. configuration item takes Guid of menu command used for popup menu in CommandConfigurationId property
    /// </summary>
    [ReleasedEnumMember]
    Popup,

    /// <summary>
    /// use a command. configuration item takes Guid of command in CommandConfigurationId property
    /// </summary>
    [ReleasedEnumMember]
    Command
  }
  #endregion

  #region ComponentProgressEventArgs

  /// <summary>
  /// Arguments raised with includes the current component, the number of finished components and the total amount of components
  /// </summary>
  [ReleasedClass]
  public class ComponentProgressEventArgs : CancelEventArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="stCurrentComponent">current component</param>
    /// <param name="nFinishedComponents">number of finished components</param>
    /// <param name="nTotalComponents">total number of components</param>
    public ComponentProgressEventArgs(string stCurrentComponent, int nFinishedComponents, int nTotalComponents)
      : base()
    {
      _stCurrentComponent = stCurrentComponent;
      _nFinishedComponents = nFinishedComponents;
      _nTotalComponents = nTotalComponents;
    }

    /// <summary>
    /// Get current component
    /// </summary>
    public string CurrentComponent
    {
      get { return _stCurrentComponent; }
    }

    /// <summary>
    /// Get number of finished components
    /// </summary>
    public int FinishedComponents
    {
      get { return _nFinishedComponents; }
    }

    /// <summary>
    /// Get total number of components
    /// </summary>
    public int TotalComponents
    {
      get { return _nTotalComponents; }
    }

    private string _stCurrentComponent;
    private int _nFinishedComponents;
    private int _nTotalComponents;
  }

  #endregion

  #region ItemProgressEventArgs

  /// <summary>
  /// Arguments that include the current component, the current item, the amount of finished items and the total amount of items
  /// </summary>
  [ReleasedClass]
  public class ItemProgressEventArgs : CancelEventArgs
  {
    /// <summary>
    /// Consturctor
    /// </summary>
    /// <param name="stCurrentComponent">current component</param>
    /// <param name="stCurrentItem">current item</param>
    /// <param name="nFinishedItems">finished items</param>
    /// <param name="nTotalItems">total items</param>
    public ItemProgressEventArgs(string stCurrentComponent, string stCurrentItem, int nFinishedItems, int nTotalItems)
      : base()
    {
      _stCurrentComponent = stCurrentComponent;
      _stCurrentItem = stCurrentItem;
      _nFinishedItems = nFinishedItems;
      _nTotalItems = nTotalItems;
    }

    /// <summary>
    /// Get current component
    /// </summary>
    public string CurrentComponent
    {
      get { return _stCurrentComponent; }
    }

    /// <summary>
    /// Get current item
    /// </summary>
    public string CurrentItem
    {
        get { return _stCurrentItem; }
    }

    /// <summary>
    /// Get number of finished items
    /// </summary>
    public int FinishedItems
    {
        get { return _nFinishedItems; }
    }

    /// <summary>
    /// Get total number of items
    /// </summary>
    public int TotalItems
    {
        get { return _nTotalItems; }
    }

    private string _stCurrentComponent;
    private string _stCurrentItem;
    private int _nFinishedItems;
    private int _nTotalItems;
  }

  #endregion

  #region PostInstallActionProgressEventArgs

  /// <summary>
  /// Arguments that are raised when a post install action was progressed.
  /// </summary>
  [ReleasedClass]
  public class PostInstallActionProgressEventArgs : CancelEventArgs
  {
    /// <summary>
    /// Consturctor
    /// </summary>
    /// <param name="stCurrentComponent">current Component</param>
    /// <param name="nFinishedComponents">number of finished components</param>
    /// <param name="nTotalComponents">total number of components</param>
    /// <param name="stCurrentAction">Name of current Action</param>
    /// <param name="nFinishedActions">number of finished actions</param>
    /// <param name="nTotalActions">total number of actions</param>
    public PostInstallActionProgressEventArgs(string stCurrentComponent, int nFinishedComponents, int nTotalComponents, string stCurrentAction, int nFinishedActions, int nTotalActions)
      : base()
    {
      _stCurrentComponent = stCurrentComponent;
      _nFinishedComponents = nFinishedComponents;
      _nTotalComponents = nTotalComponents;
      _stCurrentAction = stCurrentAction;
      _nFinishedActions = nFinishedActions;
      _nTotalActions = nTotalActions;
    }

    /// <summary>
    /// Current active component
    /// </summary>
    public string CurrentComponent
    {
      get { return _stCurrentComponent; }
    }

    /// <summary>
    /// Get number of finished components
    /// </summary>
    public int FinishedComponents
    {
      get { return _nFinishedComponents; }
    }

    /// <summary>
    /// Get total number of components
    /// </summary>
    public int TotalComponents
    {
      get { return _nTotalComponents; }
    }

    /// <summary>
    /// Get current action
    /// </summary>
    public string CurrentAction
    {
        get { return _stCurrentAction; }
    }

    /// <summary>
    /// Get number of finished actions
    /// </summary>
    public int FinishedActions
    {
        get { return _nFinishedActions; }
    }

    /// <summary>
    /// Get total number of actions
    /// </summary>
    public int TotalActions
    {
        get { return _nTotalActions; }
    }

    private string _stCurrentComponent;
    private int _nFinishedComponents;
    private int _nTotalComponents;
    private string _stCurrentAction;
    private int _nFinishedActions;
    private int _nTotalActions;
  }

  #endregion

  #region LogItemEventArgs

  /// <summary>
  /// Arguments that are raised when a certain item needs to be installed .
  /// </summary>
  [ReleasedClass]
  public class LogItemEventArgs : EventArgs
  {
    /// <summary>
    /// Consturctor
    /// </summary>
    /// <param name="item">current item</param>
    /// <param name="stCurrentTargetProfile">target profile</param>
    public LogItemEventArgs(IItem item, string stCurrentTargetProfile)
      : base()
    {
      _item = item;
      _stCurrentTargetProfile = stCurrentTargetProfile;
    }

    /// <summary>
    /// Get current item
    /// </summary>
    public IItem Item
    {
      get { return _item; }
    }

    /// <summary>
    /// Get target profile
    /// </summary>
    public string CurrentTargetProfile
    {
      get { return _stCurrentTargetProfile; }
    }

    private IItem _item;
    private string _stCurrentTargetProfile;
  }

  #endregion

  #region LogItemInfoEventArgs

  /// <summary>
  /// Args that indicates what will be installed and how.
  /// </summary>
  [ReleasedClass]
  public class LogItemInfoEventArgs : EventArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="item">item that will be installed</param>
    /// <param name="stCurrentTargetProfile">target profile</param>
    /// <param name="stPattern">string pattern in which args will be embedded</param>
    /// <param name="args">args for string pattern</param>
    public LogItemInfoEventArgs(IItem item, string stCurrentTargetProfile, string stPattern, object[] args)
      : base()
    {
      _item = item;
      _stCurrentTargetProfile = stCurrentTargetProfile;
      _stPattern = stPattern;
      _args = args;
    }

    /// <summary>
    /// Get item which will be installed
    /// </summary>
    public IItem Item
    {
      get { return _item; }
    }

    /// <summary>
    /// Get target profile
    /// </summary>
    public string CurrentTargetProfile
    {
      get { return _stCurrentTargetProfile; }
    }

    /// <summary>
    /// Get string pattern
    /// </summary>
    public string Pattern
    {
        get { return _stPattern; }
    }

    /// <summary>
    /// Get args
    /// </summary>
    public object[] Args
    {
        get { return _args; }
    }

    private IItem _item;
    private string _stCurrentTargetProfile;
    private string _stPattern;
    private object[] _args;
  }

  #endregion

  #region LogItemExceptionEventArgs

  /// <summary>
  /// When an error occurs in an item the error is presented using this event. Later these arguments are interpreted and can be sent per eMail for example.
  /// </summary>
  [ReleasedClass]
  public class LogItemExceptionEventArgs : CancelEventArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="item">current item</param>
    /// <param name="ex">exception</param>
    public LogItemExceptionEventArgs(IItem item, Exception ex)
      : base()
    {
      _item = item;
      _exception = ex;
    }

    /// <summary>
    /// Get item in which the error occurs
    /// </summary>
    public IItem Item
    {
      get { return _item; }
    }

    /// <summary>
    /// Get Exception 
    /// </summary>
    public Exception Exception
    {
      get { return _exception; }
    }
		
    private IItem _item;
    private Exception _exception;
  }

  #endregion

  #region LogHandledItemExceptionEventArgs

  /// <summary>
  /// Event Args to show errors that are handled with MessageBox
  /// </summary>
  [ReleasedClass]
  public class LogHandledItemExceptionEventArgs : CancelEventArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="stItemName">name of item</param>
    /// <param name="ex">Exception</param>
    public LogHandledItemExceptionEventArgs(string stItemName, Exception ex)
      : base()
    {
      _stItemName = stItemName;
      _exception = ex;
    }

    /// <summary>
    /// Get item name
    /// </summary>
    public string ItemName
    {
      get { return _stItemName; }
    }

    /// <summary>
    /// Get exception
    /// </summary>
    public Exception Exception
    {
      get { return _exception; }
    }
		
    private string _stItemName;
    private Exception _exception;
  }

  #endregion

  #region ExitSeverity

  /// <summary>
  /// Severity of errors that just occured. ElreVia will recomend installation restart if the severity is higher than success.
  /// </summary>
  public enum ExitSeverity
  {
    /// <summary>
    /// no error occured
    /// </summary>
    [ReleasedEnumMember]
    Success,

    /// <summary>
    /// error occured. Installation can be continued, but result will mostlikely be inconsistent or unpredictable
    /// </summary>
    [ReleasedEnumMember]
    Error,

    /// <summary>
    /// Fatal Error occured. Installation clean up will be done and installation of package will be interupted.
    /// </summary>
    [ReleasedEnumMember]
    FatalError
  }

  #endregion

  #region FactoryCategory

  /// <summary>
  /// Locates in whichtype of vessel the factory blueprint will be inserted
  /// </summary>
  [Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
  public enum FactoryCategory
  {
    /// <summary>
    /// Factory creates items which can be inserted into the Components of package.
    /// </summary>
    [ReleasedEnumMember]
    Components,

    /// <summary>
    /// Factory creates installation steps or dependencies which can be inserted into the items of package.
    /// </summary>
    [ReleasedEnumMember]
    Items,
		
    /// <summary>
    /// Factory creates external dependencies that can be inserted into the Package's dependencies list.
    /// </summary>
    [ReleasedEnumMember]
    Dependencies,
		
    /// <summary>
    /// Factory creates items which can be used neither for components nor for items.
    /// </summary>
    [ReleasedEnumMember]
    None,

    /// <summary>
    /// Factory creates postinstallactions which can be inserted into the Components of package.
    /// </summary>
    [ReleasedEnumMember]
    PostInstallActions,
  }

  #endregion

  #region ComponentRequirementNotFulfilledException

  /// <summary>
  /// When installation of a package is starting all required components of each package are examined.
  /// If a required component is not selected for installation this exception is thrown.
  /// </summary>
  [ReleasedClass]
  public abstract class ComponentRequirementNotFulfilledException : ApplicationException
  {
    /// <summary>
    /// Protected constructor
    /// </summary>
    protected ComponentRequirementNotFulfilledException()
      : base()
    {
    }

    /// <summary>
    /// Get PackageInstallationContext in which the error happend
    /// </summary>
    public abstract IPackageInstallationContext Context { get; }

    /// <summary>
    /// Get number of deselected components
    /// </summary>
    public abstract int Deselected { get; }

    /// <summary>
    /// Get number of components that require a other component for installation
    /// </summary>
    public abstract int RequiredBy { get; }
  }
  #endregion

  #region DependencyNotFullFilledException

  [ReleasedClass]
  public abstract class DependencyNotFullFilledException : Exception
  {
    /// <summary>
    /// Protected constructor
    /// </summary>
    protected DependencyNotFullFilledException()
      : base()
    {
    }

    /// <summary>
    /// Get Component with the broken dependency
    /// </summary>
    public string Component
    {
      get { return _stComponent; }
      set { _stComponent = value; }
    }

    private string _stComponent;
  }

  #endregion

  #region ExternalCallFailedException

  /// <summary>
  /// Reflects an error of a process initiated using an external call item from a package.
  /// </summary>
  [ReleasedClass]
  public abstract class ExternalCallFailedException : Exception
  {
    /// <summary>
    /// Protected constructor
    /// </summary>
    /// <param name="message">message displayed in exception error box</param>
    protected ExternalCallFailedException(bool abortOnError, string message) : base(message)
    {
      AbortOnError = abortOnError;
    }

    /// <summary>
    /// Returns true if the installation process shall be aborted because of this error
    /// </summary>
    public bool AbortOnError
    {
      get;
      protected set;
    }
  }

  #endregion

  #region UserVariable

  /// <summary>
  /// Variable with name and value that can be set by user
  /// </summary>
  [ReleasedClass]
  public class UserVariable
  {
    #region Properties

    /// <summary>
    /// Variable name. The name should satisfy the syntax for ST identifiers.
    /// </summary>
    public string Name
    {
      get { return _stName; }
      set { _stName = value; }
    }

    /// <summary>
    /// Variable value
    /// </summary>
    public string Value
    {
      get { return _stValue; }
      set { _stValue = value; }
    }

    #endregion

    #region Members

    string _stName;
    string _stValue;

    #endregion
  }

  #endregion

}
