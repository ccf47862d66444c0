/*
 * A fake connected device for tool tests, built on a Moq device adapter. Written parameter values
 * go into Values and are read back from there, HasParameter tells whether an address has been
 * written, files come from Files, and the device parameter collection is built from Parameters
 * each time it is requested. Tool creates a tool of the given type through its (object, container)
 * constructor, using a mocked implementations container that hands it this adapter, the view and
 * model factories and the given number sets, and that turns any error the tool shows into an
 * exception. ISeriesNumberSets returns a new dictionary of twelve named number sets on each call.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Implementations.Model.Data;
using Moq;

namespace Oscilloscope2.Tests
{
    /// <summary>
    /// A connected device for the tools: it keeps the parameter values written to it and hands
    /// them out again, knows the parameters of its parameter list, and offers recorder files.
    /// </summary>
    internal sealed class ScopeDevice
    {
        /// <summary>
        /// Keyed by the decimal index/subindex text of an index address, so index 0x2000 with
        /// subindex 1 becomes "8192/1"; any other address is keyed by its own text.
        /// </summary>
        public readonly Dictionary<string, INumber> Values = new Dictionary<string, INumber>();
        /// <summary>
        /// File contents keyed by file name.
        /// </summary>
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        /// <summary>
        /// Read each time the device parameter collection is requested, so sources added after Tool
        /// is called are still seen.
        /// </summary>
        public readonly List<ISignalSource> Parameters = new List<ISignalSource>();
        public readonly Mock<IDeviceAdapter> Adapter = new Mock<IDeviceAdapter>();

        public ScopeDevice()
        {
            Adapter.SetupGet(a => a.ConnectionState).Returns(ConnectionState.Connected);
            Adapter.Setup(a => a.WriteParameterValue(It.IsAny<IAddress>(), It.IsAny<INumber>())).Callback<IAddress, INumber>((a, v) => Values[Key(a)] = v);
            // Reading an address that was never written throws KeyNotFoundException from the
            // dictionary indexer; a raw read returns the same stored number.
            Adapter.Setup(a => a.ReadParameterValue(It.IsAny<IAddress>())).Returns<IAddress>(a => Values[Key(a)]);
            Adapter.Setup(a => a.ReadParameterRawValue(It.IsAny<IAddress>())).Returns<IAddress>(a => Values[Key(a)]);
            Adapter.Setup(a => a.HasParameter(It.IsAny<IAddress>())).Returns<IAddress>(a => Values.ContainsKey(Key(a)));
            // An unknown file reports size 0, while uploading it throws from the indexer.
            Adapter.Setup(a => a.GetFileSize(It.IsAny<string>())).Returns<string>(f => Files.ContainsKey(f) ? (uint)Files[f].Length : 0u);
            Adapter.Setup(a => a.UploadFile(It.IsAny<string>())).Returns<string>(f => Files[f]);
        }

        /// <summary>The device's name of a parameter: index/subindex, in decimal.</summary>
        private static string Key(IAddress address) => address is IIndexAddress i ? i.Index + "/" + i.SubIndex : address.AsText();

        /// <summary>
        /// A tool of the family as the oscilloscope add-in's container builds it, on this device:
        /// the family's number sets, model factories and the given tool type.
        /// </summary>
        public T Tool<T>(IModelFactory secondLevelModelFactory, IDictionary<string, INumberSet> numberSets) where T : IToolBase
        {
            var container = new Mock<IToolImplementationsContainer> { DefaultValue = DefaultValue.Mock };
            var toolBar = new Mock<IToolBarView>();
            // SetupAllProperties makes properties that the tool sets on the tool bar read back
            // what was set.
            toolBar.SetupAllProperties();
            var view = new Mock<IOscilloscopeView> { DefaultValue = DefaultValue.Mock };
            view.SetupGet(v => v.ToolBarView).Returns(toolBar.Object);
            var viewFactory = new Mock<IViewFactory> { DefaultValue = DefaultValue.Mock };
            viewFactory.Setup(f => f.CreateView<IOscilloscopeView>(It.IsAny<IToolBase>())).Returns(view.Object);
            container.Setup(c => c.GetToolImplementation<IViewFactory>()).Returns(viewFactory.Object);
            // The two model factories are told apart by name: the caller's factory for
            // "SecondLevelModelFactory" and a new base factory for "BaseModelFactory".
            container.Setup(c => c.GetToolImplementation<IModelFactory>("SecondLevelModelFactory")).Returns(secondLevelModelFactory);
            container.Setup(c => c.GetToolImplementation<IModelFactory>("BaseModelFactory")).Returns(new Lanrovel.Oscilloscope2.Implementations.Model.ModelFactory());
            container.Setup(c => c.GetToolImplementation<IPresenterFactory>(It.IsAny<string>())).Returns(new Mock<IPresenterFactory> { DefaultValue = DefaultValue.Mock }.Object);
            var adapterFactory = new Mock<IAdapterFactory> { DefaultValue = DefaultValue.Mock };
            // Any device object passed to the factory yields this device's adapter.
            adapterFactory.Setup(f => f.CreateDeviceAdapter(It.IsAny<IToolBase>(), It.IsAny<object>())).Returns(Adapter.Object);
            // An error the tool shows fails the test.
            var environment = new Mock<IFrameEnvironmentAdapter> { DefaultValue = DefaultValue.Mock };
            // Throwing from the callback turns a shown error into an exception at the point where
            // the tool reports it.
            environment.Setup(e => e.ShowError(It.IsAny<string>(), It.IsAny<System.Exception>())).Callback<string, System.Exception>((text, exception) => throw new System.InvalidOperationException(text, exception));
            adapterFactory.Setup(f => f.CreateFrameEnvironmentAdapter()).Returns(environment.Object);
            container.Setup(c => c.GetToolImplementation<IAdapterFactory>()).Returns(adapterFactory.Object);
            // An unknown number set name gives null.
            container.Setup(c => c.GetDataImplementation<INumberSet>(It.IsAny<string>())).Returns<string>(n => numberSets.TryGetValue(n, out var set) ? set : null);
            // T needs a public constructor that takes an object and the container; a plain new
            // object fills the first argument.
            var tool = (T)System.Activator.CreateInstance(typeof(T), new object(), container.Object);
            // Set up after construction because the function uses the tool's own model factory;
            // Returns with a function runs on every call and builds a new collection from the
            // current Parameters.
            Adapter.Setup(a => a.GetSignalSourceCollection("DeviceParameters")).Returns(() => tool.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>("DeviceParameters", Parameters));
            // The full parameter list is always empty.
            Adapter.Setup(a => a.GetSignalSourceCollection("AllDeviceParameters")).Returns(() => tool.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>("AllDeviceParameters", new List<ISignalSource>()));
            return tool;
        }

        /// <summary>The number sets the add-in registers for the i-series families.</summary>
        public static Dictionary<string, INumberSet> ISeriesNumberSets() => new Dictionary<string, INumberSet>
        {
            { "BOOL", new BoolNumberSet() }, { "USINT", new ByteNumberSet() }, { "DOUBLE", new DoubleNumberSet() },
            { "INT", new Int16NumberSet() }, { "DINT", new Int32NumberSet() }, { "LINT", new Int64NumberSet() },
            { "ULINT", new UInt64NumberSet() }, { "UINT", new UInt16NumberSet() }, { "UDINT", new UInt32NumberSet() },
            { "SINT", new SByteNumberSet() }, { "FLOAT", new SingleNumberSet() }, { "BYTEARRAY", new ByteArrayNumberSet() }
        };
    }
}
