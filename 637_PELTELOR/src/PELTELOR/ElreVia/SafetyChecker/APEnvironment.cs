/*
 * Gives the safety checker static access to host services: engine, message service and storage,
 * object manager, build message category, safety colors, a CRC calculator and the frame form.
 * Every accessor goes through a lazily created DependencyBag, whose constructor has the component
 * model fill its attributed provider properties. The first access to any member builds and injects
 * that bag, and later accesses reuse it. Shared services are read through each provider's Value,
 * while CreateCrcCalculator calls Create on every invocation instead of keeping a result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor;


namespace PELTELOR.ElreVia.SafetyChecker
{
  static class APEnvironment
  {
    #region Dependency injection

    public static IEngine3 Engine
    {
      // Reading s_bag.Value here means the first call to any accessor runs the whole injection
      // before returning.
      get { return s_bag.Value.EngineProvider.Value; }
    }

	public static IMessageServiceWithKeys2 MessageService
	{
      get { return s_bag.Value.MessageServiceProvider.Value; }
    }

    public static IMessageStorage MessageStorage
    {
      get { return s_bag.Value.MessageStorageProvider.Value; }
    }

    public static IObjectManager ObjectMgr
    {
      get { return s_bag.Value.ObjectMgrProvider.Value; }
    }

    public static IMessageCategory BuildCategory
    {
      get { return s_bag.Value.BuildCategoryProvider.Value; }
    }

	public static ISafetyColorsProvider SafetyColors
	{
      get { return s_bag.Value.SafetyColorsProvider.Value; }
    }

    public static ISafetyCrcCalculator CreateCrcCalculator ()
    {
      // No calculator is stored, so each caller works with whatever this Create call returns.
      ISafetyCrcCalculator calculator = s_bag.Value.CrcCalculatorProvider.Create();
      return calculator;
    }
    
    public static IWinFormWrapper FrameForm
	{
      // The frame form is read through the proxy on every access rather than being kept in the
      // bag.
      get { return s_bag.Value.FrameFormProxy.FrameForm; }
    }

    /// <summary>
    /// The Lazy created with only a factory uses its default thread-safe mode, so concurrent first
    /// accesses still build and inject just one bag.
    /// </summary>
    static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag> (() => new DependencyBag ());

    #endregion
  }

  class DependencyBag : IDependencyInjectable
  {
    public DependencyBag ()
    {
      // Fills the attributed provider properties of this instance, using its runtime type to find
      // them.
      ComponentModel.Singleton.InjectDependencies(this, GetType ());
    }
    public void InjectionComplete ()
    {
    }
    [SuppressMessage ("Microsoft.Compatibility", "CA1805")]
    [SuppressMessage ("Microsoft.Compatibility", "CA1823")]
    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

    [SuppressMessage ("Microsoft.Compatibility", "CA1805")]
    [SuppressMessage ("Microsoft.Compatibility", "CA1823")]
    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<IMessageServiceWithKeys2> MessageServiceProvider { get; private set; }

    [SuppressMessage ("Microsoft.Compatibility", "CA1805")]
    [SuppressMessage ("Microsoft.Compatibility", "CA1823")]
    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

    [SuppressMessage ("Microsoft.Compatibility", "CA1805")]
    [SuppressMessage ("Microsoft.Compatibility", "CA1823")]
    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

    /// <summary>
    /// Specific-instance injection picks the implementation by this identifier instead of by
    /// interface type alone.
    /// </summary>
    [SuppressMessage ("Microsoft.Compatibility", "CA1805")]
    [SuppressMessage ("Microsoft.Compatibility", "CA1823")]
    [InjectSpecificInstance ("{97F48D64-A2A3-4856-B640-75C046E37EA9}", Shared = true)]
    public ISharedSingleInstanceProvider<IMessageCategory> BuildCategoryProvider { get; private set; }

    [SuppressMessage ("Microsoft.Compatibility", "CA1805")]
    [SuppressMessage ("Microsoft.Compatibility", "CA1823")]
    [InjectSpecificInstance ("{DE65D390-026E-4AC9-B88F-4FA3CE25114E}", Shared = true)]
    public ISharedSingleInstanceProvider<ISafetyColorsProvider> SafetyColorsProvider { get; private set; }
    
    /// <summary>
    /// Unlike the other providers, this one is not shared and is typed as ISingleInstanceProvider,
    /// which is why the facade uses Create instead of Value.
    /// </summary>
    [SuppressMessage ("Microsoft.Compatibility", "CA1805")]
    [SuppressMessage ("Microsoft.Compatibility", "CA1823")]
    [InjectSpecificInstance ("{20A6DD3D-FC94-471f-829D-DC1210906ACB}")]
    public ISingleInstanceProvider<ISafetyCrcCalculator> CrcCalculatorProvider { get; private set; }

	[SuppressMessage("Microsoft.Compatibility", "CA1805")]
	[SuppressMessage("Microsoft.Compatibility", "CA1823")]
	[InjectFrameForm]
	public IWinFormWrapperProxy FrameFormProxy { get; private set; }
  }
}
