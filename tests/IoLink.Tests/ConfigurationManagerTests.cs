/*
 * Starts the engineering system and checks the IO-Link configuration manager it serves. The first
 * test checks that the manager returns the active process data id of a description read from a
 * written test IODD. The second checks that it turns a stored scaled port cycle time back into its
 * device value. For that, the manager is given a mocked IO-Link strategy through StrategyFactory,
 * which answers only for the one device the test created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Engineering.ComponentModel.FunctionStrategies;
using DorsaVo;
using Engineering.Implementations.IoLink;
using Iodd;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Core;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace IoLink.Tests
{
	public class ConfigurationManagerTests
	{
		[Fact]
		public void EngineeringSystemServesConfigurationManagerThatTakesTheProcessDataOfAnIodd()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", IoddTests.NewDirectory());
			Initializer.StartEngineeringSystem("Try");
			var description = new IoddReader().Read(IoddTests.WriteTestIodd(IoddTests.NewDirectory()), new IoddReaderOptions { LanguageIdForAbstractionModel = "en" });

			var configurationManager = SystemManager.GetService<IIoLinkConfigurationManager>();

			Assert.IsType<IoLinkConfigurationManager>(configurationManager);
			Assert.Equal("P_Data", configurationManager.GetIdOfActiveProcessData(new Mock<IDevice>().Object, 1, description));
			// Without a description, no process data id is found and null comes back.
			Assert.Null(configurationManager.GetIdOfActiveProcessData(new Mock<IDevice>().Object, 1, null));
		}

		[Fact]
		public void AStoredScaledPortCycleTimeIsTakenBackAsItsDeviceValue()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", IoddTests.NewDirectory());
			Initializer.StartEngineeringSystem("Try");
			// A device of the project model, which the other strategy factories of the system can ask about too.
			var lxd = new LXDDevice(new LXD());
			new LXDIdentity(lxd);
			var device = SystemManager.GetService<IObjectFactory>().CreateDevice(lxd);
			var terminal = new Mock<ITerminalCapabilities>();
			// The six terminal addresses share index 0x2000 and differ by subindex; the cycle-time
			// parameter below uses the subindex of PortCycleTimeAddress, 4.
			terminal.SetupGet(t => t.ValidationMethodAddress).Returns(new IndexId(0x2000, 1));
			terminal.SetupGet(t => t.BackupMethodAddress).Returns(new IndexId(0x2000, 2));
			terminal.SetupGet(t => t.RevisionIdCheckAddress).Returns(new IndexId(0x2000, 3));
			terminal.SetupGet(t => t.PortCycleTimeAddress).Returns(new IndexId(0x2000, 4));
			terminal.SetupGet(t => t.ErrorResponseAddress).Returns(new IndexId(0x2000, 5));
			terminal.SetupGet(t => t.WarningResponseAddress).Returns(new IndexId(0x2000, 6));
			// The port cycle time is counted in tenths of a millisecond: shown value = device value * 1 / 10.
			var cycleTime = Mock.Of<IParameter>(p => p.Id == new IndexId(0x2000, 4) && p.Option == Mock.Of<ILinearValue>(l =>
				l.Numerator == 1 && l.Denominator == 10 && l.LowLimit.DeviceValue == (object)0L && l.HighLimit.DeviceValue == (object)1000L));
			var strategy = new Mock<IIoLinkFunctionStrategy>();
			// Setups match the exact device object, so only calls about this device get these
			// answers.
			strategy.Setup(s => s.IsIoLinkMaster(device)).Returns(true);
			strategy.Setup(s => s.GetDeviceCapabilities(device)).Returns(Mock.Of<IDeviceCapabilities>(c => c.GetTerminalCapabilities(1) == terminal.Object));
			strategy.Setup(s => s.GetTerminalConfigurationParameter(device, 1)).Returns(new[] { cycleTime });
			// Registers the factory so the configuration manager can obtain the mocked strategy
			// for the device.
			SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(new StrategyFactory(device, strategy.Object));
			var function = new TerminalFunction(1, TerminalFunction.FunctionSource.ParameterDescriptionInLxd, 1, true, true, null, true, "IO-Link",
				applicationConfiguration: new ApplicationConfiguration { PortConfiguration = new PortConfiguration { ConfigurationSettingList = new List<ConfigurationSetting> {
					new ConfigurationSetting(null, 4, null, ConfigurationSetting.ParameterValueType.Scaled, "20") } } });

			SystemManager.GetService<IIoLinkConfigurationManager>().PreciseAndCompleteApplicationConfiguration(device, function);

			// The stored scaled value 20 is converted with the ratio 1 / 10 into 20 * 10 / 1 = 200
			// device units.
			Assert.Equal(200, function.ApplicationConfiguration.PortConfiguration.PortCycleTime.DeviceValue);
		}

		private sealed class StrategyFactory : IFunctionStrategyFactory
		{
			/// <summary>
			/// Compared by reference in GetFunctionStrategy.
			/// </summary>
			private readonly object context;
			private readonly IFunctionStrategy strategy;

			public StrategyFactory(object context, IFunctionStrategy strategy) { this.context = context; this.strategy = strategy; }

			/// <summary>
			/// Returns the strategy only for the registered context, by reference. For any other
			/// object, or when the strategy is not a T, it returns null.
			/// </summary>
			public T GetFunctionStrategy<T>(object c) where T : class, IFunctionStrategy => c == context ? strategy as T : null;
		}
	}
}
