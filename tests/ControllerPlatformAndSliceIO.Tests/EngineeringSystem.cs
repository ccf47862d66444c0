/*
 * Starts the ControllerPlatform and SliceIO modules once, in the static constructor, after
 * registering the services they call, and lets tests steer those services through public static
 * fields. Command traffic goes to Communicate: each item definition carries its subindex as Id,
 * each write is recorded, and each read takes the next queued status. File calls go to AccessFile,
 * which looks up Files by path. The parameter, description, device, module and strategy managers
 * forward every call to DeviceServices. Test classes call Reset in their constructors, since this
 * static state outlives each test.
 */
using System;
using System.Collections.Generic;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Implementations;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.SliceIO;
using Xunit;

namespace ControllerPlatformAndSliceIO.Tests
{
    /// <summary>
    /// The engineering system as Initializer starts it for these modules: ControllerPlatformModule and
    /// SliceIOModule added to the SystemManager. The services of other parts that they call are
    /// stand-ins for one controller: its 0x2022 command subindices, its files and its description.
    /// </summary>
    public static class EngineeringSystem
    {
        /// <summary>Status values the controller answers to the polls of a command, then 0 (done).</summary>
        public static readonly Queue<byte> CommandStates = new Queue<byte>();

        /// <summary>Subindex and value of each command write.</summary>
        public static readonly List<Tuple<int, object>> CommandWrites = new List<Tuple<int, object>>();

        public static readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

        public static bool Connected = true;

        /// <summary>
        /// When set, every write fails and carries this object as its error.
        /// </summary>
        public static object WriteError;

        public static LXDDevice Description;

        /// <summary>
        /// Receives the method name and arguments of each call to the five device-side managers;
        /// while it is null, those calls return null or zero.
        /// </summary>
        public static Func<string, object[], object> DeviceServices;

        private static readonly IConnection connection = Fake<IConnection>.Create();

        static EngineeringSystem()
        {
            // Answers any method with the one connection, or with null when Connected is false; a
            // method with some other return type gets null or zero instead.
            SystemManager.RegisterInstance(Fake<IConnectionManager>.Create((method, args) => Connected ? connection : null));
            SystemManager.RegisterInstance(Fake<ICommunication>.Create(Communicate));
            SystemManager.RegisterInstance(Fake<IDeviceFileServices>.Create(AccessFile));
            // ReplaceProductNames returns its first argument unchanged; every other method returns
            // null or zero.
            SystemManager.RegisterInstance(Fake<ICustomization>.Create((method, args) => method == "ReplaceProductNames" ? args[0] : null));
            SystemManager.RegisterInstance(Fake<ILxdDescriptionManager>.Create((method, args) => Description));
            SystemManager.RegisterInstance(Fake<IParameterManager>.Create((method, args) => DeviceServices?.Invoke(method, args)));
            SystemManager.RegisterInstance(Fake<IDescriptionManager>.Create((method, args) => DeviceServices?.Invoke(method, args)));
            SystemManager.RegisterInstance(Fake<IDeviceManager>.Create((method, args) => DeviceServices?.Invoke(method, args)));
            SystemManager.RegisterInstance(Fake<IDeviceModuleManager>.Create((method, args) => DeviceServices?.Invoke(method, args)));
            SystemManager.RegisterInstance(Fake<IDeviceStrategyManager>.Create((method, args) => DeviceServices?.Invoke(method, args)));
            SystemManager.Initialize()
                .Add(new ControllerPlatformModule())
                .Add(new SliceIOModule());
            SystemManager.Startup();
        }

        public static void Reset()
        {
            CommandStates.Clear();
            CommandWrites.Clear();
            Files.Clear();
            Connected = true;
            WriteError = null;
            Description = null;
            DeviceServices = null;
        }

        private static object Communicate(string method, object[] args)
        {
            switch (method)
            {
                case "CreateItemDefinitionByIndex":
                    var subIndex = (int)args[2];
                    // The subindex becomes the Id of the definition as text, which Write parses
                    // back to record the write under its number.
                    var definition = Fake<IItemDefinition>.Create((member, none) => member == "get_Id" ? subIndex.ToString() : null);
                    return new Result<IConnection, IItemDefinition>((IConnection)args[0], definition);
                case "Write":
                    CommandWrites.Add(Tuple.Create(int.Parse(((IItemDefinition)args[1]).Id), args[2]));
                    return new Result<IItemDefinition, bool>((IItemDefinition)args[1], WriteError == null, WriteError);
                case "Read":
                    // An empty queue answers 0, so even a test that queues nothing gets an answer
                    // for every poll.
                    return new Result<IItemDefinition, object>((IItemDefinition)args[1], CommandStates.Count > 0 ? CommandStates.Dequeue() : (byte)0);
                default:
                    return null;
            }
        }

        private static object AccessFile(string method, object[] args)
        {
            // Both file calls take the path as their second argument; a missing path gives size 0
            // or null content, each with "No file" and the path as the error text.
            var path = (string)args[1];
            var exists = Files.TryGetValue(path, out byte[] content);
            switch (method)
            {
                case "GetFileSize":
                    return new Result<uint>(exists ? (uint)content.Length : 0, exists ? null : "No file " + path);
                case "ReadFile":
                    return new Result<byte[]>(content, exists ? null : "No file " + path);
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Tests in this collection never run in parallel, since they share the static fields above.
    /// </summary>
    [CollectionDefinition("Engineering system", DisableParallelization = true)]
    public class EngineeringSystemCollection
    {
    }
}
