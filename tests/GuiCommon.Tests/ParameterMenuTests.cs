/*
 * Checks that the parameter menu is built from the device description. A Motor submenu that
 * references code 87 becomes the only submenu under a root named after the device, and asking for
 * that submenu's parameters returns only C87 of the device's two parameters. The description and
 * parameter managers are Moq doubles registered on the shared SystemManager, and the menu service
 * comes from the components of the ParameterMenu assembly.
 */
using System.Collections.Generic;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.Services;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace GuiCommon.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so this test cannot overlap others that
    /// register services on the SystemManager.
    /// </summary>
    [Collection("SystemManager")]
    public class ParameterMenuTests
    {
        /// <summary>
        /// A parameter double with the given code and subcode 0, the same subcode the code
        /// reference below uses.
        /// </summary>
        private static IParameter CodeParameter(int code)
        {
            var parameter = new Mock<ICodeParameter>();
            parameter.Setup(p => p.Code).Returns(code);
            parameter.Setup(p => p.SubCode).Returns(0);
            return parameter.Object;
        }

        [Fact]
        public void MenuFromDeviceDescriptionListsTheParametersItsCodesName()
        {
            var lxd = new LXDDevice(null);
            LXDSubMenu motorMenu = lxd.CreateChild<LXDMenu>().CreateChild<LXDSubMenu>();
            motorMenu.CreateChild<LXDLocalizedElement>(LXDSubMenu.LXD_NAME).CDATA = "Motor";
            LXDCodeRef code = motorMenu.CreateChild<LXDCodeRef>();
            code.Number = 87;
            code.SubCode = 0;
            var device = new Mock<IDevice>();
            device.Setup(d => d.DisplayName).Returns("Drive");
            var lxdDescriptionManager = new Mock<ILxdDescriptionManager>();
            lxdDescriptionManager.Setup(m => m.GetLxd(device.Object)).Returns(lxd);
            // C86 has no code reference in the description, so it must not appear among the Motor
            // parameters.
            IParameter c86 = CodeParameter(86), c87 = CodeParameter(87);
            var parameterManager = new Mock<IParameterManager>();
            parameterManager.Setup(m => m.GetParameters(device.Object)).Returns(new ReadOnlyCollection<IParameter>(new List<IParameter> { c86, c87 }));
            SystemManager.RegisterInstance(lxdDescriptionManager.Object);
            SystemManager.RegisterInstance(parameterManager.Object);
            SystemManager.RegisterComponents(typeof(Lanrovel.Implementations.ParameterMenu.ParameterMenu).Assembly);
            IParameterMenu parameterMenu = SystemManager.GetService<IParameterMenu>();

            IMenuDescription root = parameterMenu.GetParameterMenu(device.Object);

            Assert.Equal("Drive", root.Text);
            IMenuDescription motor = Assert.Single(root.SubMenus);
            Assert.Equal("Motor", motor.Text);
            Assert.Equal(new[] { c87 }, parameterMenu.GetParameters(device.Object, motor));
        }
    }
}
