/*
 * Maps a requested contract interface, given as the generic type argument, to a concrete model
 * class and builds it from a loosely typed params object[] array. Each Create method compares
 * typeof(T) against a fixed set of interfaces, then picks a constructor by argument count and
 * casts each element to the type that constructor needs. When no interface or count matches, it
 * returns default(T), which is null for these interface types. The remaining members hand out file
 * readers and a writer, the safety function set, two parameter value storages built from a
 * Hashtable, and a default resource byte array. Apart from the settable BaseFactory property the
 * factory holds no state, so each call returns new objects and calls can come in any order.
 */
namespace Lanrovel.Oscilloscope2.Implementations.Model
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Linq;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
    using Lanrovel.Engineering.Oscilloscope.Contracts;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
    using Oscillogram;
    using SafetyValidation;
    using SafetyValidation.SafetyFunctions;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
    using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
    using System.Collections;

    /// <summary>
    /// Factory to create model objects like oscillograms, sources etc.
    /// </summary>
    public sealed class ModelFactory : IModelFactory
    {

        public IModelFactory BaseFactory { get; set; }

        #region IModelFactory member

        /// <summary>
        /// Creates a new channel list
        /// </summary>
        /// <param name="channels">Optional initial channel collection</param>
        /// <returns>A new channel list</returns>
        public IChannelCollection CreateChannelList(IEnumerable<IChannel> channels)
        {
            // A new list is returned on every call, and the given channels are passed to the
            // ChannelList constructor as they are.
            return new ChannelList(channels);
        }

        /// <summary>
        /// Creates a new IOscillogramList
        /// </summary>
        /// <returns>List of IOscillogram</returns>
        public IOscillogramList CreateOscillogramList()
        {
            // Each call yields a separate, newly created list, so callers never share oscillograms
            // through it.
            return new OscillogramList();
        }

        /// <summary>
        /// Erzeugt ein SignalSourceCollection objekt (stromgrafik)
        /// </summary>
        /// <typeparam name="T">erzeugt den typ der collection</typeparam>
        /// <param name="args">argumente abhängik von der unterschiedlichen stromgraifken</param>
        /// <returns>ein generischtyp</returns>
        public T CreateSignalSourceCollection<T>(params object[] args) where T : ISignalSourceCollection
        {
            // A null array is rejected up front, but an array of the wrong length is not an error
            // and only leads to a null result below.
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }
            // Stays null unless one of the branches below matches both the requested interface and
            // the argument count.
            T collection = default(T);
            // Types are compared exactly, so a T that merely derives from one of these interfaces
            // falls through every branch and yields null.
            if (typeof(T) == typeof(IPlcSignalSourceCollection))
            {
                // Expected layout is a card name string, an IList<ISignalSource> and a
                // List<ITask>. Each element is converted with as, so an element of the wrong type
                // reaches the constructor as null instead of throwing here. For example, args of
                // ("X", sources) returns null for this interface because the count is two, not
                // three.
                if (args.Count() == 3)
                {
                    String usedCard =args[0] as String;
                    IList<ISignalSource> source =  args[1] as IList<ISignalSource>;
                    List<ITask> list = args[2] as List<ITask>;
                    // The double cast through object is needed because the compiler cannot convert
                    // a concrete class straight to the open type parameter T. It relies on the
                    // created class implementing the interface that T was just checked to be.
                    collection = (T)(object)new PlcSignalSourceCollection(usedCard,source,list); 
                }
            }
            else if (typeof(T) == typeof(IExternalSignalSourceCollection))
            {
                if (args.Count() == 2)
                {
                    // External collections take a string first and a source list second; a first
                    // element that is not a string is passed on as null.
                    String urlString = args[0] as String;
                    IList<ISignalSource> source = args[1] as IList<ISignalSource>;
                    collection = (T)(object)new ExternalSignalSourceCollection(urlString,source);
                }
            }
            else if (typeof(T) == typeof(ISignalSourceCollection))
            {
                if (args.Count() == 2)
                {
                    // Uses the same two-element layout as the external case, so only T decides
                    // which of the two classes is built.
                    String text   = args[0] as String;
                    IList<ISignalSource> source = args[1] as IList<ISignalSource>;
                    collection = (T)(object)new SignalSourceCollection(text, source);
                }
            }
            return collection;
        }

        /// <summary>
        /// Create a new instance of IOscillogram or a derived interface.
        /// </summary>
        /// <typeparam name="T">Interface of which an object has to be created.</typeparam>
        /// <param name="args">Optional parameters dependent on created type.</param>
        /// <returns>An instance of IOscillogram or a derived interface.</returns>
        public T CreateOscillogram<T>(params object[] args) where T : IOscillogram
        {
            // A null array throws, but a wrong count or an unknown T still just returns null.
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // Remains null for any T other than the three interfaces below, or when the argument
            // count does not fit the chosen interface.
            T oscillogram = default(T);
            
            if (typeof(T) == typeof(IStagedOscillogram))
            {
                // Staged and online oscillograms need exactly one element; an empty array or extra
                // elements give null rather than an exception.
                if (args.Length == 1)
                {
                    IChannelCollection channels = args[0] as IChannelCollection;
                    // Here a missing or wrongly typed channel collection is reported as an
                    // ArgumentException naming args, unlike the collection factory, which passes
                    // null on.
                    if (channels == null)
                    {
                        throw new ArgumentException("Argument is null or has wrong type (args[0]).", "args");
                    }
                    oscillogram = (T)(object)new StagedOscillogram(channels);
                }
            }
            else if (typeof(T) == typeof(IOnlineOscillogram))
            {
                if (args.Length == 1)
                {
                    IChannelCollection channels = args[0] as IChannelCollection;
                    if (channels == null)
                    {
                        throw new ArgumentException("Argument is null or has wrong type (args[0]).", "args");
                    }
                    oscillogram = (T)(object)new OnlineOscillogram(channels);
                }
            }
            else if (typeof(T) == typeof(IArchivedOscillogram))
            {
                // Archived oscillograms expect the file name first and the channel collection
                // second, the reverse of where channels sit in the other two cases.
                if (args.Length == 2)
                {
                    string fileName = args[0] as string;
                    IChannelCollection channels = args[1] as IChannelCollection;
                    // The file name is set through the interface after construction. A first
                    // element that is not a string leaves FileName null.
                    oscillogram = (T)(object)new ArchivedOscillogram(channels);
                    ((IArchivedOscillogram)oscillogram).FileName = fileName;
                }
            }

            return oscillogram;
        }

        /// <summary>
        /// Create a new instance of IChannel or a derived interface.
        /// </summary>
        /// <typeparam name="T">Interface of which an object has to be created</typeparam>
        /// <param name="args">Optional parameters dependent on created type.</param>
        /// <returns>An instance of IChannel or a derived interface.</returns>
        public T CreateChannel<T>(params object[] args) where T : IChannel
        {
            T channel = default(T);

            // Unlike the other factory methods, a null or empty array returns null here instead of
            // throwing.
            if (args == null)
            {
                return default(T);
            }

            if (!args.Any())
            {
                return default(T);
            }

            // args[0] must be a boxed uint, because unboxing requires the exact type. Passing an
            // int such as 3 throws InvalidCastException before any type check, even when T is
            // neither IPlcChannel nor IChannel.
            uint index = (uint)args[0];

            if (typeof(T) == typeof(IPlcChannel))
            {
                // One element builds a channel from its index alone; two elements add a signal
                // source, which is null if args[1] is not an ISignalSource. Three or more elements
                // match no case and leave channel null.
                switch (args.Count())
                {
                    case 1:
                        channel = (T)(object)new PlcChannel(index);
                        break;

                    case 2:
                        ISignalSource source = args[1] as ISignalSource;
                        channel = (T)(object)new PlcChannel(index, source);
                        break;
                }
            }
            else if (typeof(T) == typeof(IChannel))
            {
                // Same index and source layout as the PLC branch, but builds the plain Channel
                // class.
                switch (args.Count())
                {
                    case 1:
                        channel = (T)(object)new Channel(index);
                        break;

                    case 2:
                        ISignalSource source = args[1] as ISignalSource;
                        channel = (T)(object)new Channel(index, source);
                        break;
                }
            }

            return channel;
        }

        /// <summary>
        /// Create a new instance of ITrigger or a derived interface.
        /// </summary>
        /// <typeparam name="T">Interface of which an object has to be created</typeparam>
        /// <returns>An instance of ITrigger or a derived interface.</returns>
        public T CreateTrigger<T>() where T : ITrigger
        {
            // Triggers take no arguments, so T alone selects the class.
            T trigger = default(T);

            // These checks are separate ifs rather than an else-if chain. Because each one
            // compares against a different interface, at most one of them can match.
            if (typeof(T) == typeof(IForcedTrigger))
            {
                trigger = (T)(object)new ForcedTrigger();
            }

            if (typeof(T) == typeof(IChannelTrigger))
            {
                trigger = (T)(object)new ChannelTrigger();
            }

            if (typeof(T) == typeof(ISignalSourceTrigger))
            {
                trigger = (T)(object)new SignalSourceTrigger();
            }

            if (typeof(T) == typeof(ISystemEventTrigger))
            {
                trigger = (T)(object)new SystemEventTrigger();
            }

            // Any other trigger interface, including ITrigger itself, returns null.
            return trigger;
        }

        /// <summary>
        /// Create a new instance of IAddress or a derived interface.
        /// </summary>
        /// <typeparam name="T">Interface of which an object has to be created.</typeparam>
        /// <param name="args">Optional parameters dependent on created type.</param>
        /// <returns>An instance of IAddress or a derived interface.</returns>
        public T CreateAddress<T>(params object[] args) where T : IAddress
        {
            T address = default(T);

            // A null array throws ArgumentNullException and an empty one ArgumentException, both
            // before T is examined.
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            if (args.Length == 0)
            {
                throw new ArgumentException("Arguments are missing.", "args");
            }

            if (typeof(T) == typeof(ICodeAddress))
            {
                // Code addresses always read args[0] and args[1] as ints, so callers must pass at
                // least two boxed ints. A single element throws IndexOutOfRangeException, and
                // extra elements are ignored.
                address = (T)(object)new CodeAddress((int)args[0], (int)args[1]);
            }
            else if (typeof(T) == typeof(IIndexBitAddress))
            {
                // Two ints build an index-bit address and three build it with one more value; any
                // other count leaves the address null.
                switch (args.Count())
                {
                    case 2:
                        address = (T)(object)new IndexBitAddress((int)args[0], (int)args[1]);
                        break;

                    case 3:
                        address = (T)(object)new IndexBitAddress((int)args[0], (int)args[1], (int)args[2]);
                        break;
                }
            }
            else if (typeof(T) == typeof(IIndexAddress))
            {
                switch (args.Count())
                {
                    case 1:
                        address = (T)(object)new IndexAddress((int)args[0]);
                        break;

                    case 2:
                        address = (T)(object)new IndexAddress((int)args[0], (int)args[1]);
                        break;
                }
            }
            else if (typeof(T) == typeof(ITypedVariableAddress))
            {
                switch (args.Count())
                {
                    case 1:
                        // With only the index given, the second constructor argument is passed as
                        // null. In the two-element case, a second element that is not a string
                        // also becomes null through as.
                        address = (T)(object)new TypedVariableAddress((int)args[0], null);
                        break;

                    case 2:
                        address = (T)(object)new TypedVariableAddress((int)args[0], args[1] as string);
                        break;
                }
            }
            else if (typeof(T) == typeof(IVariableAddress))
            {
                // Variable addresses accept exactly one int; any other count yields null.
                if (args.Count() == 1)
                {
                    address = (T)(object)new VariableAddress((int)args[0]);
                }
            }
            else if (typeof(T) == typeof(IIec1131VariableAddress))
            {
                // Counts one to four pick the matching constructor. A single element is expanded
                // to the two-argument constructor with 0 as the second value, so (7) builds the
                // same address as (7, 0). Five or more elements leave the result null.
                switch (args.Count())
                {
                    case 1:
                        address = (T)(object)new Iec1131VariableAddress((int)args[0], 0);
                        break;

                    case 2:
                        address = (T)(object)new Iec1131VariableAddress((int)args[0], (int)args[1]);
                        break;

                    case 3: 
                        address = (T)(object)new Iec1131VariableAddress((int)args[0], (int)args[1], (int)args[2]);
                        break;

                    case 4:
                        address = (T)(object)new Iec1131VariableAddress((int)args[0], (int)args[1], (int)args[2], (int)args[3]);
                        break;
                }
            }

            // The (int) casts in this method unbox, so long, uint or short elements throw
            // InvalidCastException rather than being converted.
            return address;
        }

        /// <summary>
        /// Create a new instance of ISignalSource or a derived interface.
        /// </summary>
        /// <typeparam name="T">Interface of which an object has to be created.</typeparam>
        /// <param name="args">Optional parameters dependent on created type.</param>
        /// <returns>An instance of ISignalSource or a derived interface.</returns>
        public T CreateSignalSource<T>(params object[] args) where T : class, ISignalSource
        {
            T signalSource = default(T);

            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // Math sources are handled before the length check, so they can be created from an
            // empty array with a null channel. A first element that is not an IChannel also
            // becomes null.
            if (typeof(T) == typeof(IMathSignalSource))
            {
                return (T)(object)new MathSignalSource(args.Length >= 1 ? args[0] as IChannel : null);
            }

            // Every other source needs at least a name, a number set and an address. With fewer
            // than three elements the result is null rather than an exception.
            if (args.Length < 3)
            {
                return default(T);
            }

            // The common layout is args[0] name string, args[1] INumberSet and args[2] IAddress.
            // Each is checked below, and a missing or wrongly typed one throws ArgumentException
            // naming its position.
            string name = args[0] as string;
            INumberSet numberSet = args[1] as INumberSet;
            IAddress address = args[2] as IAddress;

            if (name == null)
            {
                throw new ArgumentException("Argument name not defined in args[0].", "args");
            }

            if (numberSet == null)
            {
                throw new ArgumentException("Argument numberSet not defined in args[1].", "args");
            }

            if (address == null)
            {
                throw new ArgumentException("Argument address not defined in args[2].", "args");
            }

            // Both narrowed views are computed once. Each is null when the address does not
            // implement that interface, and several branches below test the one they use before
            // building the source.
            IVariableAddress variableAddress = address as IVariableAddress;
            IIndexBitAddress indexBitAddress = address as IIndexBitAddress;

            // Branch order matters: scalable and bit-field sources also require six elements. A
            // call for IScalableSignalSource with only four elements fails this test, matches no
            // later interface and returns null.
            if (args.Length >= 6 && typeof(T) == typeof(IScalableSignalSource))
            {
                INumber min = (INumber)args[3];
                INumber max = (INumber)args[4];
                // args[3] and args[4] are cast directly to INumber, so a wrong type throws
                // InvalidCastException while null passes through. A null units string is replaced
                // by an empty one, but a non-string element throws.
                string units = (string) args[5] ?? string.Empty;

                signalSource = (T)(object)new ScalableSignalSource(name, numberSet, address, min, max, units);
            }
            else if (args.Length >= 6 && typeof(T) == typeof(IBitFieldSignalSource))
            {
                INumber min = (INumber)args[3];
                INumber max = (INumber)args[4];
                string units = (string)args[5] ?? string.Empty;

                signalSource = (T)(object)new BitFieldSignalSource(name, numberSet, address, min, max, units);
            }
            else if (typeof(T) == typeof(IBitFieldMemberSignalSource))
            {
                // Bit-field members need an index-bit address; any other address type throws
                // ArgumentException.
                if (indexBitAddress == null)
                {
                    throw new ArgumentException("Argument address in args[2] is of wrong type.", "args");
                }

                // The member name is read from args[3], so this case needs at least four elements.
                // The direct cast throws InvalidCastException for a non-string value but lets null
                // through.
                string memberName = (string)args[3];

                signalSource = (T)(object)new BitFieldMemberSignalSource(name, numberSet, indexBitAddress, memberName);
            }
            else if (typeof(T) == typeof(IScaledFunctionBlockVariableSignalSource))
            {
                // When the address is not an IVariableAddress, the variable-based branches throw
                // ArgumentNullException for args rather than ArgumentException.
                if (variableAddress == null)
                {
                    throw new ArgumentNullException("args", "Argument address not defined in args[2].");
                }

                signalSource = (T)(object)new ScaledFunctionBlockVariableSignalSource(name, numberSet, variableAddress);
            }
            else if (typeof(T) == typeof(IScalableVariableSignalSource))
            {
                if (variableAddress == null)
                {
                    throw new ArgumentNullException("args", "Argument address not defined in args[2].");
                }

                signalSource = (T)(object)new ScalableVariableSignalSource(name, numberSet, variableAddress);
            }
            else if (typeof(T) == typeof(IScaledVariableSignalSource))
            {
                if (variableAddress == null)
                {
                    throw new ArgumentNullException("args", "Argument address not defined in args[2].");
                }

                signalSource = (T)(object)new ScaledVariableSignalSource(name, numberSet, variableAddress);
            }
            else if (args.Length >= 5 && typeof(T) == typeof(IIec1131VariableSignalSource))
            {
                // args[3] must be a boxed uint and args[4] the units. With fewer than five
                // elements this branch is skipped, no later branch matches this interface, and the
                // result is null.
                uint dataType = (uint)args[3];
                string units = (string)args[4] ?? string.Empty;

                // Minimum and maximum are not read from args but taken from the number set's
                // MinValue and MaxValue.
                signalSource = (T) (object) new Iec1131VariableSignalSource(dataType, name, numberSet, variableAddress, numberSet.MinValue, numberSet.MaxValue, units);
            }
            else if (typeof(T) == typeof(IVariableSignalSource))
            {
                if (variableAddress == null)
                {
                    throw new ArgumentNullException("args", "Argument address not defined in args[2].");
                }

                signalSource = (T)(object)new VariableSignalSource(name, numberSet, variableAddress);
            }
            else if (typeof(T) == typeof(ISignalSource))
            {
                // The plain source keeps the address as given, without narrowing it to a more
                // specific address type.
                signalSource = (T)(object)new SignalSource(name, numberSet, address);
            }
            // Null when T exactly matches none of the listed interfaces, or when a length
            // condition above was not met.
            return signalSource;
        }

        /// <summary>
        /// Provide list of available IOscillogramFileReader.
        /// </summary>
        /// <remarks>
        /// IOscillogramFileReaders are ordered by order of creation.
        /// </remarks>
        /// <param name="toolBase">Base service provider of the current tool. This parameter may be null.</param>
        /// <returns>List of available IOscillogramFileReader objects.</returns>
        public ReadOnlyCollection<IOscillogramFileReader> GetOscillogramFileReaders(IToolBase toolBase)
        {
            // The legacy reader comes first, then the current one. Fresh instances sharing the
            // same toolBase are built on every call, and the read-only wrapper stops callers from
            // adding or removing readers.
            return new List<IOscillogramFileReader>
                       {
                           new OscillogramLegacyFileReader(toolBase),
                           new OscillogramFileReader(toolBase)
                       }.AsReadOnly();
        }

        /// <summary>
        /// Provide IOscillogramFileWriter objects.
        /// </summary>
        /// <param name="toolBase">Base service provider of the current tool. This parameter may be null.</param>
        /// <returns>IOscillogramFileWriter object to write Oscillogram files.</returns>
        public IOscillogramFileWriter GetOscillogramFileWriter(IToolBase toolBase)
        {
            // A new writer bound to the given toolBase is created on each call.
            return new OscillogramFileWriter(toolBase);
        }

        #region SafetyFunctions
        /// <summary>
        /// Returns a set of safety functions to be used with Lanrovel Engineering Tools like the Oscilloscope.
        /// </summary>
        /// <param name="toolBase">Base service provider of the current tool. This parameter may be null.</param>
        /// <param name="parameterValueStorage">The parameter value storage.</param>
        /// <param name="binParameterValueStorage">The BIN parameter value storage.</param>
        /// <returns>Set of safety functions.</returns>
        public List<ISafetyFunction> GetSafetyValidationFunctions(
            IToolBase toolBase, 
            ISafetyParameterValueStorage parameterValueStorage, 
            ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            // Builds 39 safety function objects that all share the same toolBase and both
            // parameter value storages, so every function reads from the same storage pair. The
            // list is built anew on each call and is mutable, so callers may filter or reorder it
            // without affecting later calls. Entries appear in the order written here.
            return new List<ISafetyFunction>
                       {
                           new STOFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SS1Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SSEFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SS2Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SOSFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new AISafterSTOFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new AISafterSOSFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SLS1Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SLS2Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SLS3Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SLS4Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SMSFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SSMFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new CASFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SliNopFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SliSopFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new OMSFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new RMSFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SDIPosFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SDINegFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SHomFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SCA1Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SCA2Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SCA3Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SCA4Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SLP1Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SLP2Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SLP3Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SLP4Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new PDSSFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SBCFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new MUTFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SdIn1Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SdIn2Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SdIn3Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SdIn4Function(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SBusFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new TwoEncoderSystemFunction(toolBase, parameterValueStorage, binParameterValueStorage),
                           new SdOut1Function(toolBase, parameterValueStorage, binParameterValueStorage),
                       };
        }


        /// <summary>
        /// Creates a SafetyParameterValueStorage, this interface defines a IParameterValueStorage with a few extended functions.
        /// </summary>
        /// <param name="toolBase">Base service provider of the current tool. This parameter may be null.</param>
        /// <param name="data">A hastable containing content-value pairs.</param>
        /// <returns>A SafetyParameterValueStorage instance.</returns>
        public ISafetyParameterValueStorage CreateSafetyParameterValueStorage(IToolBase toolBase, Hashtable data)
        {
            // Wraps the given Hashtable together with toolBase in a new storage object on each
            // call.
            return new ParameterValueStorage(toolBase, data);
        }

        /// <summary>
        /// Creates a SafetyBinParameterValueStorage, this interface defines a IParameterValueStorage with a few extended functions.
        /// </summary>
        /// <param name="toolBase">Base service provider of the current tool. This parameter may be null.</param>
        /// <param name="data">A hastable containing content-value pairs.</param>
        /// <returns>A SafetyBinParameterValueStorage instance.</returns>
        public ISafetyBinParameterValueStorage CreateSafetyBinParameterValueStorage(IToolBase toolBase, Hashtable data)
        {
            // Works like the non-BIN storage but produces the BIN variant from its own Hashtable.
            return new BinParameterValueStorage(toolBase, data);
        }

        /// <summary>
        /// Gets the default tos file.
        /// </summary>
        /// <returns></returns>
        public byte[] GetDefaultOscilloscopeTosFile()
        {
            // Returns the byte array held by SafetyTestTosResources; no argument affects its
            // content.
            return SafetyTestTosResources.InitializeOscilloscope;
        }

        #endregion

        #endregion
    }
}
