/*
 * Immutable bundle of the arguments a visualisation factory needs: a project handle, the visual
 * object and online application ids, generated factories, an enum lookup, the global context, and
 * the online and message managers. The internal constructor copies every argument into a private
 * field, and each property only returns its field, so no value changes after construction.
 */
using System;
using PELTELOR.ElreVia.ConvertedIECCode;
using _3S.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;

namespace PELTELOR.ElreVia.VisualElem
{
  #region Class VisualisationFactoryCreateArguments
  sealed class VisualisationFactoryCreateArguments : IVisualisationFactoryCreateArguments
  {
    #region Constructors
    /// <summary>
    /// VisuContainingProjectHandle and VisuSearchApplication get no parameters of their own. They
    /// are copied from iOnlineApplicationProjectHandle and gdOnlineApplication, so for this type
    /// they always equal OnlineApplicationProjectHandle and OnlineApplication. Reference arguments
    /// are stored without a null check, so a null passed in is later returned as null.
    /// </summary>
    internal VisualisationFactoryCreateArguments(
      int iOnlineApplicationProjectHandle,
      Guid gdVisualObject,
      Guid gdOnlineApplication,
      IGeneratedVisualizationInstance visualizationInstance,
      IGeneratedElementObjectFactory elementObjectFactory,
      IGeneratedAssemblyObjectFactory assemblyObjectFactory,
      IEnumValueLookup enumValueLookup,
      IGlobalContext globalContext,
      IVisuOnlineManager visuOnlineManager,
      IVisuMessageManager visuMessageManager)
    {
      _iOnlineApplicationProjectHandle = iOnlineApplicationProjectHandle;
      _gdVisualObject = gdVisualObject;
      _gdOnlineApplication = gdOnlineApplication;
      _visualizationInstance = visualizationInstance;
      _elementObjectFactory = elementObjectFactory;
      _assemblyObjectFactory = assemblyObjectFactory;
      _enumValueLookup = enumValueLookup;
      _globalContext = globalContext;
      _visuOnlineManager = visuOnlineManager;
      _visuMessageManager = visuMessageManager;
      _iVisuContainingProjectHandle = iOnlineApplicationProjectHandle;
      _gdVisuSearchApplication = gdOnlineApplication;
    }
    #endregion

    #region IVisualisationFactoryCreateArguments Members
    public int OnlineApplicationProjectHandle
    {
      get { return _iOnlineApplicationProjectHandle; }
    }

    public Guid VisualObject
    {
      get { return _gdVisualObject; }
    }

    public Guid OnlineApplication
    {
      get { return _gdOnlineApplication; }
    }

    public IGeneratedVisualizationInstance VisualizationInstance
    {
      get { return _visualizationInstance; }
    }

    public IGeneratedElementObjectFactory ElementObjectFactory
    {
      get { return _elementObjectFactory; }
    }

    public IGeneratedAssemblyObjectFactory AssemblyObjectFactory
    {
      get { return _assemblyObjectFactory; }
    }

    public IEnumValueLookup EnumValueLookup
    {
      get { return _enumValueLookup; }
    }

    public IGlobalContext GlobalContext
    {
      get { return _globalContext; }
    }

    public IVisuOnlineManager VisuOnlineManager
    {
      get { return _visuOnlineManager; }    
    }

    public IVisuMessageManager VisuMessageManager
    {
      get { return _visuMessageManager; }
    }

    public int VisuContainingProjectHandle
    {
      get { return _iVisuContainingProjectHandle; }
    }

    public Guid VisuSearchApplication
    {
      get { return _gdVisuSearchApplication; }
    }

    #endregion

    #region Fields
    private int _iOnlineApplicationProjectHandle;
    /// <summary>
    /// These Guid.Empty initializers are always overwritten by the constructor, which is the type's
    /// only constructor.
    /// </summary>
    private Guid _gdVisualObject = Guid.Empty;
    private Guid _gdOnlineApplication = Guid.Empty;
    private IGeneratedVisualizationInstance _visualizationInstance;
    private IGeneratedElementObjectFactory _elementObjectFactory;
    private IGeneratedAssemblyObjectFactory _assemblyObjectFactory;
    private IEnumValueLookup _enumValueLookup;
    private IGlobalContext _globalContext;
    private IVisuOnlineManager _visuOnlineManager;
    private IVisuMessageManager _visuMessageManager;
    /// <summary>
    /// Written only in the constructor, from the same parameters as the online handle and
    /// application fields.
    /// </summary>
    private int _iVisuContainingProjectHandle;
    private Guid _gdVisuSearchApplication = Guid.Empty;
    #endregion
  }
  #endregion
}
