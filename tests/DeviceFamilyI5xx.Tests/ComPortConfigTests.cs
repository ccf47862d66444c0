/*
 * Tests the USB COM port check of the i5xx communication configuration by calling its private
 * CheckAndAddComPortForIsmCommunication through reflection, with found port numbers and the
 * gateway's configured ports. TestEngine stands in for the host engine so the plug-in's prompts
 * reach a static Moq message service that the test scripts and verifies. TestOnlineManager and
 * TestLanguageModelManager only return null. The gateway mock records calls, so the test can show
 * that refused or unneeded changes never touch it.
 */
using System.Reflection;
using Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.CommunicationConfig;
using Lanrovel.PlcDesigner.Essential.Contracts.Gateway;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace DeviceFamilyI5xx.Tests
{
    // The host's engine as the plug-in's environment injects it: its message service is the test's.
    [SystemInterface("PELTELOR.ElreVia.Core.IEngine5")]
    public class TestEngine : IEngine5
    {
        /// <summary>
        /// Static and shared: calls recorded in one step stay visible to later Verify calls, and a
        /// prompt without a setup returns the default PromptResult.
        /// </summary>
        public static readonly Mock<IMessageService> Messages = new Mock<IMessageService>();
        public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
        public IMessageService MessageService => Messages.Object;
        public IResourceManager ResourceManager => null;
        public IOEMCustomization OEMCustomization => null;
        public object InvokeInPrimaryThread(System.Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
        public event ExitingEventHandler Exiting { add { } remove { } }
        public event EngineStateHandler UIReady { add { } remove { } }
    }

    public class ComPortConfigTests
    {
        // The COM port check of the USB communication configuration: found ports that the gateway already
        // has at 115200 need no change; a port configured at another rate is reconfigured only when the
        // user agrees.
        [Fact]
        public void OnlyFoundPortsMissingOrAtAnotherRateAreReconfigured()
        {
            var gateway = new Mock<ILocalGatewayConfig>();
            var config = new UsbDeviceComPortConfig(gateway.Object);
            MethodInfo check = typeof(UsbDeviceComPortConfig).GetMethod("CheckAndAddComPortForIsmCommunication", BindingFlags.Instance | BindingFlags.NonPublic);

            // Port 5 is found and is already configured at 115200, so only the no-change notice
            // with an OK button is expected.
            check.Invoke(config, new object[] { new[] { 5 }, new[] { new ComPort { Port = 5, Baudrate = 115200 } } });
            TestEngine.Messages.Verify(m => m.Prompt(ResourceGateway.NoChangedConfiguration, PromptChoice.OK, PromptResult.OK));

            // The user's answer is scripted before the call: No to reconfiguring port 5, which the
            // gateway has at 9600.
            TestEngine.Messages.Setup(m => m.Prompt(ResourceGateway.OneComPortFound, PromptChoice.YesNo, PromptResult.Yes)).Returns(PromptResult.No);
            check.Invoke(config, new object[] { new[] { 5 }, new[] { new ComPort { Port = 5, Baudrate = 9600 } } });
            TestEngine.Messages.Verify(m => m.Prompt(ResourceGateway.OneComPortFound, PromptChoice.YesNo, PromptResult.Yes));

            TestEngine.Messages.Setup(m => m.Prompt(ResourceGateway.SeveralComPortsFound, PromptChoice.YesNo, PromptResult.Yes)).Returns(PromptResult.No);
            // Two found ports and null for the configured list; the several-ports question is
            // expected rather than an exception, and it is again answered No.
            check.Invoke(config, new object[] { new[] { 5, 6 }, null });
            TestEngine.Messages.Verify(m => m.Prompt(ResourceGateway.SeveralComPortsFound, PromptChoice.YesNo, PromptResult.Yes));
            // Across all three calls the gateway is neither cleared nor given a port, since either
            // no change was needed or the user refused.
            gateway.Verify(g => g.DeleteAllComPorts(), Times.Never());
            gateway.Verify(g => g.AddComPort(It.IsAny<int>(), It.IsAny<int>()), Times.Never());
        }
    }
}

namespace DeviceFamilyI5xx.Tests
{
    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;

    // The host's online and language-model managers the plug-in's environment injects; the rule runs
    // through neither.
    [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
    public class TestOnlineManager : IOnlineManager
    {
        /// <summary>
        /// No online device exists for any guid, and the events drop their handlers.
        /// </summary>
        public IOnlineDevice GetOnlineDevice(Guid objectGuid) => null;
        public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } }
        public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } }
        public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } }
        public event AfterDeviceLogoutEventHandler AfterDeviceLogout { add { } remove { } }
        public event ApplicationStateChangedEventHandler ApplicationStateChanged { add { } remove { } }
    }

    [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager12")]
    public class TestLanguageModelManager : ILanguageModelManager12
    {
        public ICompileContext GetReferenceContextIfAvailable(Guid guidApplication) => null;
    }
}
