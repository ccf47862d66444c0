/*
 * Builds two Unity dependency-injection containers for one recordable device model and hands out
 * instances resolved from them. The tool container maps the tool's contracts (tool base, view
 * factory, model and presenter factories) to that device's classes. The data container maps
 * type-name keys to number-set classes. The constructor fills both containers once, based on the
 * device passed in, and the Get methods afterwards only resolve from them. The tool base receives
 * this object as a constructor argument, so it can pull its factories through the same wrapper.
 * Dispose releases both containers.
 */
using System;
using System.Reflection;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Adapters;
using Lanrovel.Oscilloscope2.Implementations.Model.Data;
using Lanrovel.Oscilloscope2.Implementations.View;
using Lanrovel.Oscilloscope2.SafetyValidation;
using Lanrovel.Oscilloscope2.Tool.D8400;
using Lanrovel.Oscilloscope2.Tool.D8400.Model;
using Lanrovel.Oscilloscope2.Tool.D8400.Presenter;
using Microsoft.Practices.Unity;
using BaseModelFactory = Lanrovel.Oscilloscope2.Implementations.Model;
using BasePresenterFactory = Lanrovel.Oscilloscope2.Implementations.Presenter;
using IModelFactory = Lanrovel.Engineering.Oscilloscope.Contracts.Model.IModelFactory;
using IPresenterFactory = Lanrovel.Engineering.Oscilloscope.Contracts.Presenter.IPresenterFactory;

namespace Lanrovel.AddIn.Oscilloscope2
{
    /// <summary>
    /// Implements IDisposable because it creates and holds the two containers; callers dispose it
    /// once the tool is no longer needed.
    /// </summary>
    internal class ToolImplementationsContainer : IToolImplementationsContainer, IDisposable
    {
        /// <summary>
        /// Holds unnamed registrations for IToolBase and IViewFactory. It also holds named
        /// registrations for the base and second-level model and presenter factories.
        /// </summary>
        private readonly IUnityContainer toolImplementationsContainer;
        /// <summary>
        /// Maps type-name keys such as "DOUBLE" or "DINT" to INumberSet implementations; every
        /// registration is named, so lookups must pass a registered key.
        /// </summary>
        private readonly IUnityContainer dataImplementationsContainer;
        
        /// <summary>
        /// Both containers are filled here and nowhere else, so the set of resolvable types is
        /// fixed for the object's lifetime. A RecordableDevice value with no case below leaves both
        /// containers empty, and later interface lookups find no mapping.
        /// </summary>
        public ToolImplementationsContainer(RecordableDevice recordableDevice)
        {
            // Create container and configure it
            toolImplementationsContainer = new UnityContainer();
            dataImplementationsContainer = new UnityContainer();
            switch (recordableDevice)
            {
                case RecordableDevice.Device8400:
                    ConfigureToolContainer8400(toolImplementationsContainer);
                    ConfigureDataContainer8400(dataImplementationsContainer);
                    break;
                case RecordableDevice.Device9400:
                    ConfigureToolContainer9400(toolImplementationsContainer);
                    ConfigureDataContainer9400(dataImplementationsContainer);
                    break;
                case RecordableDevice.DeviceI500:
                    ConfigureToolContaineri500(toolImplementationsContainer);
                    ConfigureDataContaineri500(dataImplementationsContainer);
                    break;
                case RecordableDevice.DeviceI700:
                    ConfigureToolContaineri700(toolImplementationsContainer);
                    ConfigureDataContaineri700(dataImplementationsContainer);
                    break;
                case RecordableDevice.DeviceI750:
                    ConfigureToolContaineri750(toolImplementationsContainer);
                    ConfigureDataContaineri750(dataImplementationsContainer);
                    break;
                // DeviceI950 is configured with the i900 registrations; there are no separate i950
                // configure methods.
                case RecordableDevice.DeviceI950:
                    ConfigureToolContaineri900(toolImplementationsContainer);
                    ConfigureDataContaineri900(dataImplementationsContainer);
                    break;
            }
        }
        
        /// <summary>
        /// Resolves the device's registered IToolBase and passes two constructor arguments by
        /// parameter name: the caller's context object and this wrapper. The override names must
        /// match the constructor parameter names of the registered ToolBase class for the values to
        /// reach it. Because the tool base receives this, it can call GetToolImplementation for its
        /// own factories.
        /// </summary>
        public IToolBase GetToolBaseImplementation(object contextObject)
        {
            return toolImplementationsContainer.Resolve<IToolBase>(new ParameterOverride("contextObject", contextObject), new ParameterOverride("toolImplementationsContainer", this));
        }
        
        /// <summary>
        /// Adapter and safety-validation factories are registered in neither container; they are
        /// created with new on every call, whatever the device. Any other T goes to the tool
        /// container's unnamed registrations; among interfaces, only IToolBase and IViewFactory are
        /// registered without a name.
        /// </summary>
        public T GetToolImplementation<T>() where T : class
        {
            return typeof(T) == typeof(IAdapterFactory) ? new AdapterFactory() as T :
                typeof(T) == typeof(ISafetyValidationFactory) ? new SafetyValidationFactory() as T :
                toolImplementationsContainer?.Resolve<T>();
        }
        
        /// <summary>
        /// Named lookup for the layered factories: "BaseModelFactory" or "SecondLevelModelFactory"
        /// for IModelFactory, "BasePresenterFactory" or "SecondLevelPresenterFactory" for
        /// IPresenterFactory. The registrations carry no lifetime manager, so Unity's default
        /// transient lifetime builds a new factory on each call.
        /// </summary>
        public T GetToolImplementation<T>(string name) where T : class
        {
            return toolImplementationsContainer?.Resolve<T>(name);
        }
        
        /// <summary>
        /// Looks up a number set by its type-name key, and the accepted keys differ per device. For
        /// example, "INT16" works for the 8400, while the 9400 and i-series use "INT" for
        /// Int16NumberSet. "BYTEARRAY" exists only for the i500. Each call builds a new instance,
        /// since the registrations are transient.
        /// </summary>
        public T GetDataImplementation<T>(string name) where T : class, INumberSet
        {
            return dataImplementationsContainer?.Resolve<T>(name);
        }
        
        /// <summary>
        /// The 8400 tool classes come from the D8400 namespaces imported at the top, so its
        /// registrations use the short names ToolBase, ModelFactory and PresenterFactory; the other
        /// devices spell out full namespaces. The view factory is the same shared class for every
        /// device.
        /// </summary>
        private static void ConfigureToolContainer8400(IUnityContainer container)
        {
            container.RegisterType<IToolBase, ToolBase>();
            container.RegisterType<IViewFactory, ViewFactory>();
            // The two IModelFactory registrations differ only by name and neither is unnamed, so
            // IModelFactory has to be resolved with one of these names; the same holds for
            // IPresenterFactory below.
            container.RegisterType<IModelFactory, BaseModelFactory.ModelFactory>("BaseModelFactory");
            container.RegisterType<IModelFactory, ModelFactory>("SecondLevelModelFactory");
            container.RegisterType<IPresenterFactory, BasePresenterFactory.PresenterFactory>("BasePresenterFactory");
            container.RegisterType<IPresenterFactory, PresenterFactory>("SecondLevelPresenterFactory");
        }
        
        /// <summary>
        /// The 8400 keys use width-based names such as INT16 and UINT32 and cover no 64-bit,
        /// signed-byte or single-precision types.
        /// </summary>
        private static void ConfigureDataContainer8400(IUnityContainer container)
        {
            container.RegisterType<INumberSet, DoubleNumberSet>("DOUBLE");
            container.RegisterType<INumberSet, BoolNumberSet>("BOOL");
            container.RegisterType<INumberSet, ByteNumberSet>("BYTE");
            container.RegisterType<INumberSet, Int16NumberSet>("INT16");
            container.RegisterType<INumberSet, Int32NumberSet>("INT32");
            container.RegisterType<INumberSet, UInt16NumberSet>("UINT16");
            container.RegisterType<INumberSet, UInt32NumberSet>("UINT32");
        }
        
        private static void ConfigureToolContainer9400(IUnityContainer container)
        {
            container.RegisterType<IToolBase, Lanrovel.Oscilloscope2.Tool.D9400.ToolBase>();
            container.RegisterType<IViewFactory, ViewFactory>();
            container.RegisterType<IModelFactory, BaseModelFactory.ModelFactory>("BaseModelFactory");
            container.RegisterType<IModelFactory, Lanrovel.Oscilloscope2.Tool.D9400.Model.ModelFactory>("SecondLevelModelFactory");
            container.RegisterType<IPresenterFactory, BasePresenterFactory.PresenterFactory>("BasePresenterFactory");
            container.RegisterType<IPresenterFactory, Lanrovel.Oscilloscope2.Tool.D9400.Presenter.PresenterFactory>("SecondLevelPresenterFactory");
        }
        
        /// <summary>
        /// The keys switch to short names whose widths follow from the classes they map to: SINT
        /// and USINT are 8-bit, INT and UINT 16-bit, DINT and UDINT 32-bit, LINT 64-bit. The 9400
        /// has no ULINT or FLOAT key.
        /// </summary>
        private static void ConfigureDataContainer9400(IUnityContainer container)
        {
            container.RegisterType<INumberSet, DoubleNumberSet>("DOUBLE");
            container.RegisterType<INumberSet, BoolNumberSet>("BOOL");
            container.RegisterType<INumberSet, ByteNumberSet>("USINT");
            container.RegisterType<INumberSet, Int16NumberSet>("INT");
            container.RegisterType<INumberSet, Int32NumberSet>("DINT");
            container.RegisterType<INumberSet, Int64NumberSet>("LINT");
            container.RegisterType<INumberSet, UInt16NumberSet>("UINT");
            container.RegisterType<INumberSet, UInt32NumberSet>("UDINT");
            container.RegisterType<INumberSet, SByteNumberSet>("SINT");
        }
        
        private static void ConfigureToolContaineri500(IUnityContainer container)
        {
            container.RegisterType<IToolBase, Lanrovel.Oscilloscope2.Tool.i500.ToolBase>();
            container.RegisterType<IViewFactory, ViewFactory>();
            container.RegisterType<IModelFactory, BaseModelFactory.ModelFactory>("BaseModelFactory");
            container.RegisterType<IModelFactory, Lanrovel.Oscilloscope2.Tool.i500.Model.ModelFactory>("SecondLevelModelFactory");
            container.RegisterType<IPresenterFactory, BasePresenterFactory.PresenterFactory>("BasePresenterFactory");
            container.RegisterType<IPresenterFactory, Lanrovel.Oscilloscope2.Tool.i500.Presenter.PresenterFactory>("SecondLevelPresenterFactory");
        }
        
        /// <summary>
        /// The i500 has the widest key set: it adds ULINT, FLOAT and BYTEARRAY to the 9400 keys.
        /// </summary>
        private static void ConfigureDataContaineri500(IUnityContainer container)
        {
            container.RegisterType<INumberSet, DoubleNumberSet>("DOUBLE");
            container.RegisterType<INumberSet, BoolNumberSet>("BOOL");
            container.RegisterType<INumberSet, ByteNumberSet>("USINT");
            container.RegisterType<INumberSet, Int16NumberSet>("INT");
            container.RegisterType<INumberSet, Int32NumberSet>("DINT");
            container.RegisterType<INumberSet, Int64NumberSet>("LINT");
            container.RegisterType<INumberSet, UInt64NumberSet>("ULINT");
            container.RegisterType<INumberSet, UInt16NumberSet>("UINT");
            container.RegisterType<INumberSet, UInt32NumberSet>("UDINT");
            container.RegisterType<INumberSet, SByteNumberSet>("SINT");
            container.RegisterType<INumberSet, SingleNumberSet>("FLOAT");
            container.RegisterType<INumberSet, ByteArrayNumberSet>("BYTEARRAY");
        }
        
        private static void ConfigureToolContaineri700(IUnityContainer container)
        {
            container.RegisterType<IToolBase, Lanrovel.Oscilloscope2.Tool.i700.ToolBase>();
            container.RegisterType<IViewFactory, ViewFactory>();
            container.RegisterType<IModelFactory, BaseModelFactory.ModelFactory>("BaseModelFactory");
            container.RegisterType<IModelFactory, Lanrovel.Oscilloscope2.Tool.i700.Model.ModelFactory>("SecondLevelModelFactory");
            container.RegisterType<IPresenterFactory, BasePresenterFactory.PresenterFactory>("BasePresenterFactory");
            container.RegisterType<IPresenterFactory, Lanrovel.Oscilloscope2.Tool.i700.Presenter.PresenterFactory>("SecondLevelPresenterFactory");
        }
        
        /// <summary>
        /// The i700, i750 and i900 data registrations hold the same keys and classes: the i500 set
        /// without BYTEARRAY. Only the registration order differs from the i500, which does not
        /// affect lookups by name.
        /// </summary>
        private static void ConfigureDataContaineri700(IUnityContainer container)
        {
            container.RegisterType<INumberSet, BoolNumberSet>("BOOL");
            container.RegisterType<INumberSet, ByteNumberSet>("USINT");
            container.RegisterType<INumberSet, DoubleNumberSet>("DOUBLE");
            container.RegisterType<INumberSet, Int16NumberSet>("INT");
            container.RegisterType<INumberSet, Int32NumberSet>("DINT");
            container.RegisterType<INumberSet, Int64NumberSet>("LINT");
            container.RegisterType<INumberSet, UInt64NumberSet>("ULINT");
            container.RegisterType<INumberSet, UInt16NumberSet>("UINT");
            container.RegisterType<INumberSet, UInt32NumberSet>("UDINT");
            container.RegisterType<INumberSet, SByteNumberSet>("SINT");
            container.RegisterType<INumberSet, SingleNumberSet>("FLOAT");
        }
        
        private static void ConfigureToolContaineri750(IUnityContainer container)
        {
            container.RegisterType<IToolBase, Lanrovel.Oscilloscope2.Tool.i750.ToolBase>();
            container.RegisterType<IViewFactory, ViewFactory>();
            container.RegisterType<IModelFactory, BaseModelFactory.ModelFactory>("BaseModelFactory");
            container.RegisterType<IModelFactory, Lanrovel.Oscilloscope2.Tool.i750.Model.ModelFactory>("SecondLevelModelFactory");
            container.RegisterType<IPresenterFactory, BasePresenterFactory.PresenterFactory>("BasePresenterFactory");
            container.RegisterType<IPresenterFactory, Lanrovel.Oscilloscope2.Tool.i750.Presenter.PresenterFactory>("SecondLevelPresenterFactory");
        }
        
        private static void ConfigureDataContaineri750(IUnityContainer container)
        {
            container.RegisterType<INumberSet, BoolNumberSet>("BOOL");
            container.RegisterType<INumberSet, ByteNumberSet>("USINT");
            container.RegisterType<INumberSet, DoubleNumberSet>("DOUBLE");
            container.RegisterType<INumberSet, Int16NumberSet>("INT");
            container.RegisterType<INumberSet, Int32NumberSet>("DINT");
            container.RegisterType<INumberSet, Int64NumberSet>("LINT");
            container.RegisterType<INumberSet, UInt64NumberSet>("ULINT");
            container.RegisterType<INumberSet, UInt16NumberSet>("UINT");
            container.RegisterType<INumberSet, UInt32NumberSet>("UDINT");
            container.RegisterType<INumberSet, SByteNumberSet>("SINT");
            container.RegisterType<INumberSet, SingleNumberSet>("FLOAT");
        }
        
        private static void ConfigureToolContaineri900(IUnityContainer container)
        {
            container.RegisterType<IToolBase, Lanrovel.Oscilloscope2.Tool.i900.ToolBase>();
            container.RegisterType<IViewFactory, ViewFactory>();
            container.RegisterType<IModelFactory, BaseModelFactory.ModelFactory>("BaseModelFactory");
            container.RegisterType<IModelFactory, Lanrovel.Oscilloscope2.Tool.i900.Model.ModelFactory>("SecondLevelModelFactory");
            container.RegisterType<IPresenterFactory, BasePresenterFactory.PresenterFactory>("BasePresenterFactory");
            container.RegisterType<IPresenterFactory, Lanrovel.Oscilloscope2.Tool.i900.Presenter.PresenterFactory>("SecondLevelPresenterFactory");
        }
        
        private static void ConfigureDataContaineri900(IUnityContainer container)
        {
            container.RegisterType<INumberSet, BoolNumberSet>("BOOL");
            container.RegisterType<INumberSet, ByteNumberSet>("USINT");
            container.RegisterType<INumberSet, DoubleNumberSet>("DOUBLE");
            container.RegisterType<INumberSet, Int16NumberSet>("INT");
            container.RegisterType<INumberSet, Int32NumberSet>("DINT");
            container.RegisterType<INumberSet, Int64NumberSet>("LINT");
            container.RegisterType<INumberSet, UInt64NumberSet>("ULINT");
            container.RegisterType<INumberSet, UInt16NumberSet>("UINT");
            container.RegisterType<INumberSet, UInt32NumberSet>("UDINT");
            container.RegisterType<INumberSet, SByteNumberSet>("SINT");
            container.RegisterType<INumberSet, SingleNumberSet>("FLOAT");
        }
        
        /// <summary>
        /// Builds an instance from a string of the form "TypeName, AssemblyName". For example,
        /// "Ns.MyControl, MyAssembly" splits into type "Ns.MyControl" and assembly "MyAssembly". A
        /// null string gives null. The string has to contain a comma. With more commas, as in an
        /// assembly-qualified name with a version, only the text between the first and second comma
        /// is taken as the assembly name.
        /// </summary>
        private static T GetInstanceFromType<T>(string controlName) where T : class
        {
            if (controlName == null)
            {
                return null;
            }
        
            string[] typeInfo = controlName.Split(',');
            Assembly targetTypeAssembly = Assembly.Load(typeInfo[1].Trim());
            if (targetTypeAssembly == null)
            {
                return null;
            }
        
            // The type name is looked up in that one assembly only, so it must be the full name
            // including namespace.
            Type targetType = targetTypeAssembly.GetType(typeInfo[0].Trim());
            if (targetType == null || targetType.FullName == null)
            {
                return null;
            }
        
            // Matches T by its simple name, not its full name, so T has to be an interface. The as
            // T cast below is the exact type check: a same-named interface from another namespace
            // passes here but yields null there.
            if (targetType.GetInterface(typeof(T).Name) == null)
            {
                return null;
            }
        
            T instance;
            // CreateInstance needs a public parameterless constructor. Each exception caught in
            // this block becomes a null result, so callers only have to check for null.
            try
            {
                instance = targetTypeAssembly.CreateInstance(targetType.FullName) as T;
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (MissingMethodException)
            {
                return null;
            }
            catch (System.IO.FileNotFoundException)
            {
                return null;
            }
            catch (System.IO.FileLoadException)
            {
                return null;
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        
            return instance;
        }
        
        /// <summary>
        /// Releases both containers created in the constructor, the tool container first.
        /// </summary>
        public void Dispose()
        {
            toolImplementationsContainer?.Dispose();
            dataImplementationsContainer?.Dispose();
        }
    }
}
