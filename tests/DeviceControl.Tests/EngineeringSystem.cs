/*
 * Static test host that boots SystemManager once, in its static constructor. It registers fakes
 * for the services outside the controller platform, adds ControllerPlatformModule, starts up and
 * registers the strategy library assembly loaded by name. The fakes route into shared static
 * state: file reads use Files, 0x2022 command writes land in CommandWrites, description lookups
 * return Description, and parameter and identification calls go to DeviceServices. Tests call
 * Reset in their constructors and then set only what they need; the collection definition below
 * keeps such tests from running in parallel on this shared state.
 */
using System;
using System.Collections.Generic;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Device.ControllerPlatform.Implementations;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Xunit;

namespace DeviceControl.Tests
{
    /// <summary>
    /// The engineering system as Initializer starts it for the controller platform: ControllerPlatformModule
    /// added to the SystemManager and the strategy library registered as the loader registers it. The
    /// services of other parts are stand-ins for one controller: its 0x2022 commands, its files,
    /// its description and its parameters.
    /// </summary>
    public static class EngineeringSystem
    {
        /// <summary>
        /// Controller file contents keyed by path; a path missing here makes size and read calls
        /// fail.
        /// </summary>
        public static readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

        /// <summary>
        /// Returned by every ILxdDescriptionManager call; null after Reset until a test sets it.
        /// </summary>
        public static LXDDevice Description;

        /// <summary>Subindex and value of each 0x2022 command write.</summary>
        public static readonly List<Tuple<int, object>> CommandWrites = new List<Tuple<int, object>>();

        /// <summary>Answers the parameter manager and the online identification (method name, arguments).</summary>
        public static Func<string, object[], object> DeviceServices;

        /// <summary>
        /// The single connection returned for every IConnectionManager call; item definition
        /// results carry back whatever connection they were given.
        /// </summary>
        private static readonly IConnection connection = Fake<IConnection>.Create();

        static EngineeringSystem()
        {
            SystemManager.RegisterInstance(Fake<IConnectionManager>.Create((method, args) => connection));
            SystemManager.RegisterInstance(Fake<ICommunication>.Create(Communicate));
            SystemManager.RegisterInstance(Fake<IDeviceFileServices>.Create(AccessFile));
            SystemManager.RegisterInstance(Fake<ILxdDescriptionManager>.Create((method, args) => Description));
            // DeviceServices is read at call time through ?.Invoke, so tests may replace it after
            // startup; while it is null the call answers null, which Fake turns into null or zero.
            SystemManager.RegisterInstance(Fake<IParameterManager>.Create((method, args) => DeviceServices?.Invoke(method, args)));
            SystemManager.RegisterInstance(Fake<IOnlineIdentification>.Create((method, args) => DeviceServices?.Invoke(method, args)));
            SystemManager.RegisterInstance(Fake<IParameterCommunication>.Create((method, args) => DeviceServices?.Invoke(method, args)));
            SystemManager.RegisterInstance(Fake<IDescriptionManager>.Create((method, args) => DeviceServices?.Invoke(method, args)));
            SystemManager.Initialize().Add(new ControllerPlatformModule());
            SystemManager.Startup();
            // The strategy library is loaded by assembly name, so that assembly must be resolvable
            // from the test output.
            SystemManager.RegisterStrategyComponents(System.Reflection.Assembly.Load("Lanrovel.Engineering.Device.ControllerPlatform.StrategyLibrary"));
        }

        /// <summary>
        /// Clears only the state that tests set; the registrations and startup done in the static
        /// constructor stay.
        /// </summary>
        public static void Reset()
        {
            Files.Clear();
            CommandWrites.Clear();
            Description = null;
            DeviceServices = null;
        }

        /// <summary>The controller finishes every command at once (status 0).</summary>
        private static object Communicate(string method, object[] args)
        {
            switch (method)
            {
                case "CreateItemDefinitionByIndex":
                    // The subindex comes from the third argument and is kept as the definition's
                    // string Id, so Write can parse it back.
                    var subIndex = (int)args[2];
                    var definition = Fake<IItemDefinition>.Create((member, none) => member == "get_Id" ? subIndex.ToString() : null);
                    return new Result<IConnection, IItemDefinition>((IConnection)args[0], definition);
                case "Write":
                    // Records the parsed subindex with the written value and always reports
                    // success.
                    CommandWrites.Add(Tuple.Create(int.Parse(((IItemDefinition)args[1]).Id), args[2]));
                    return new Result<IItemDefinition, bool>((IItemDefinition)args[1], true);
                case "Read":
                    // Every read answers byte 0, whatever item is read.
                    return new Result<IItemDefinition, object>((IItemDefinition)args[1], (byte)0);
                default:
                    return null;
            }
        }

        private static object AccessFile(string method, object[] args)
        {
            // Both file methods take the path as second argument and look it up in Files before
            // branching.
            var path = (string)args[1];
            var exists = Files.TryGetValue(path, out byte[] content);
            switch (method)
            {
                case "GetFileSize":
                    // A missing file gives size 0 together with an error message naming the path.
                    return new Result<uint>(exists ? (uint)content.Length : 0, exists ? null : "No file " + path);
                case "ReadFile":
                    // For a missing file, content is null from TryGetValue and the error message
                    // is set.
                    return new Result<byte[]>(content, exists ? null : "No file " + path);
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Test classes marked with this collection run one at a time, since they all share the static
    /// state above.
    /// </summary>
    [CollectionDefinition("Engineering system", DisableParallelization = true)]
    public class EngineeringSystemCollection
    {
    }
}
