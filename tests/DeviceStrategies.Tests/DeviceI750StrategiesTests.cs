using Lanrovel.Engineering;
using Lanrovel.Engineering.DeviceI750.Strategies.FunctionStrategies;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Model.Device;
using Xunit;

namespace DeviceStrategies.Tests
{
    /// <summary>
    /// The I750 function strategies (155) added to the device strategy manager as the i9xx device
    /// family plug-in adds their factory, on a simulated I750.
    /// </summary>
    public class DeviceI750StrategiesTests
    {
        private static readonly IDevice I750 = Registered(() => StrategySystem.Online("69075001",
            string.Empty, StrategySystem.Object("2C00", "UNSIGNED_8", 1)));

        private static T Registered<T>(System.Func<T> create)
        {
            StrategySystem.DeviceStrategyManager.AddFunctionStrategyFactory(new FunctionStrategyFactoryI750());
            return create();
        }

        // The motor calculation flags follow the control mode (0x2C00): the V/f modes 2 and 6 add
        // the common-only f0n calculations, the vector mode 1 the Ini1101 one; a servo drive
        // initialization adds the master type and both speed preset compactions, a motion pack
        // only the first-initialization one.
        [Fact]
        public void TheMotorCalculationFlagsFollowTheControlModeAndTheUseCase()
        {
            var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IMotorCommissioningWithCalculationExtension>(I750);
            const InitializationFlags Common = InitializationFlags.F0nCalculation_Common | InitializationFlags.F0nCalculation_Up_Down_Ini90xx | InitializationFlags.F0nCalculation_Init11272;

            Assert.Equal(Common | InitializationFlags.F0nCalculation_Vector_Ini1101 | InitializationFlags.InitializeMasterType | InitializationFlags.CompactSpeedPresetsOnFirstInit,
                extension.GetInitializationFlags(I750, 0, ControllerInitializationUseCase.MotionpackInit));

            StrategySystem.Write(I750, 0x2C00, (byte)6);
            Assert.Equal(
                Common | InitializationFlags.F0nCalculation_CommonOnly_n_f_U_Calculation | InitializationFlags.F0nCalculation_CommonOnly_U_Calculation
                | InitializationFlags.F0nCalculation_CommonOnly_UxF_Calculation | InitializationFlags.F0nCalculation_CommonOnly_Ini90xx
                | InitializationFlags.InitializeMasterType | InitializationFlags.CompactSpeedPresetsOnFirstInit | InitializationFlags.CompactSpeedPresetsOnAxisResolutionExtensionInit,
                extension.GetInitializationFlags(I750, 0, ControllerInitializationUseCase.ServoDriveInit));

            StrategySystem.Write(I750, 0x2C00, (byte)4);
            Assert.Equal(Common, extension.GetInitializationFlags(I750, 0, ControllerInitializationUseCase.AssignMotor));
        }
    }
}
