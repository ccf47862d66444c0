using System;
using System.IO;
using Engineering.Implementations.IoLink;
using Iodd;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Core;
using Lanrovel.Engineering.IoLink.Contracts.Services;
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
			Assert.Null(configurationManager.GetIdOfActiveProcessData(new Mock<IDevice>().Object, 1, null));
		}
	}
}
