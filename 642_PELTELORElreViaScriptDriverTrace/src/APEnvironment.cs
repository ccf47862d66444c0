/*
 * Gives the script driver static access to platform services. A DependencyBag is built on first
 * use, and its constructor has the component model fill the bag's attributed provider properties.
 * APEnvironment then hands out shared instances through each provider's Value, and new trace
 * objects, variables and diagrams through Create. The two factory methods do not use the bag's
 * providers; they look a factory up by a fixed GUID in the object manager's factory manager, so
 * they need ObjectMgr to be injectable first.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.ComponentModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ObjectManagerUtilities;
	using PELTELOR.ElreVia.ScriptEngine;
	using PELTELOR.ElreVia.TraceEditor;
	using PELTELOR.ElreVia.TraceObject;
	using System;

	/// <summary>
	/// Holds the injected providers; properties marked Shared expose one common instance through
	/// Value, while the others are used here through Create.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// The private setters are written only by this injection call, which runs inside the
			// constructor.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		/// <summary>
		/// Nothing further runs once injection has finished.
		/// </summary>
		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager14> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider { get; private set; }

		/// <summary>
		/// Requests the implementation registered under this exact GUID rather than any single
		/// instance of the interface.
		/// </summary>
		[InjectSpecificInstance("{F7AA3620-8073-4c91-B6EC-86ED9EB60303}")]
		public ISingleInstanceProvider<ITraceObject7> TraceObjectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ITraceVariable4> TraceVariableProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IObjectFactory> TraceObjectFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IObjectFactory> DeviceTraceObjectFactoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ITraceDiagram2> TraceDiagramProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITraceVariableColorPalette> TraceVariableColorPaletteProvider { get; private set; }
	}

	static class APEnvironment
	{
		/// <summary>
		/// Lazy defers building the bag, and with it the injection, until the first member of
		/// APEnvironment reads it. In the default Lazy mode the constructor runs at most once, even
		/// when several threads make the first call at the same time.
		/// </summary>
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IObjectManager14 ObjectMgr
		{
			get
			{
				return s_bag.Value.ObjectMgrProvider.Value;
			}
		}

		public static IEngine9 Engine
		{
			get
			{
				return s_bag.Value.EngineProvider.Value;
			}
		}

		public static IScriptEngine ScriptEngine
		{
			get
			{
				return s_bag.Value.ScriptEngineProvider.Value;
			}
		}

		public static IObjectManagerUtilities3 ObjectMgrUtilities
		{
			get
			{
				return s_bag.Value.ObjectMgrUtilitiesProvider.Value;
			}
		}

		public static ITraceVariableColorPalette TraceVariableColorPalette 
		{ 
			get
			{
				return s_bag.Value.TraceVariableColorPaletteProvider.Value;
			}
		}

		/// <summary>
		/// Returns a new trace object on each call, unlike the shared-instance properties above.
		/// </summary>
		public static ITraceObject7 CreateTraceObject()
		{
			return s_bag.Value.TraceObjectProvider.Create();
		}

		public static ITraceVariable4 CreateTraceVariable()
		{
			return s_bag.Value.TraceVariableProvider.Create();
		}

		readonly static Guid _traceObjectFactoryGuid = new Guid("8AAB342B-2B2B-47c1-8735-10E4CF3C6D8E");

		/// <summary>
		/// Looks the factory up again on every call without caching it; the cast to IObjectManager
		/// is what gives access to ObjectFactoryManager here.
		/// </summary>
		public static IObjectFactory CreateTraceObjectFactory()
		{
			return ((IObjectManager)ObjectMgr).ObjectFactoryManager.GetFactory(_traceObjectFactoryGuid);
		}

		readonly static Guid _deviceTraceObjectFactoryGuid = new Guid("91215326-F394-4a3a-86FA-9F56013E45B8");

		public static IObjectFactory CreateDeviceTraceObjectFactory()
		{
			return ((IObjectManager)ObjectMgr).ObjectFactoryManager.GetFactory(_deviceTraceObjectFactoryGuid);
		}

		public static ITraceDiagram2 CreateTraceDiagram()
		{
			return s_bag.Value.TraceDiagramProvider.Create();
		}
	}
}
