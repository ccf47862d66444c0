using System;
using System.Linq;
using System.Threading;
using Lanrovel.Engineering.DeviceI900.Strategies.DeviceStrategies;
using Lanrovel.Engineering.DeviceI900.Strategies.ManualDeviceControl.ManualOpenLoop;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.DeviceI700;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.OpenLoop;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.RotationIndication;
using Lanrovel.Engineering.ManualDeviceControl.StrategyLibrary;
using Lanrovel.Engineering.ManualDeviceControl.StrategyLibrary.Device8400;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Xunit;

namespace DeviceStrategies.Tests
{
    /// <summary>
    /// The manual controls (044's i700, 158's 8400) as their registrars add them to the device
    /// strategy manager, on simulated devices whose descriptions name them.
    /// </summary>
    public class ManualControlStrategiesTests
    {
        private static readonly IDevice I700 = Registered(() => StrategySystem.Online("69070098", string.Empty,
            StrategySystem.Object("6040", "UNSIGNED_16", 0) + StrategySystem.Object("6041", "UNSIGNED_16", 0) +
            StrategySystem.Object("603F", "UNSIGNED_16", 0) + StrategySystem.Object("2824", "UNSIGNED_8", 0) +
            StrategySystem.Object("2825", "UNSIGNED_8", 0) + StrategySystem.Record("2836", "INTEGER_16", 1, 2, 3, 4, 5) +
            StrategySystem.Record("2DDF", "UNSIGNED_16", 1),
            "IManualControl", "ManualControli700"));

        private static readonly IDevice E84 = Registered(() => StrategySystem.Online("E84AVSCE",
            StrategySystem.Code(150, "UNSIGNED_16", 0) + StrategySystem.Code(155, "UNSIGNED_16", 0) + StrategySystem.Code(158, "UNSIGNED_16", 0) +
            StrategySystem.CodeRecord(2, "UNSIGNED_8", 16) + StrategySystem.CodeRecord(462, "UNSIGNED_16", 1, 2) +
            StrategySystem.CodeRecord(464, "UNSIGNED_16", 1) + StrategySystem.CodeRecord(729, "UNSIGNED_16", 1, 2),
            string.Empty, "IManualControl", "ManualControl8400"));

        private static readonly IDevice I950 = Registered(() => StrategySystem.Online("1950#11#0", string.Empty,
            StrategySystem.Object("6040", "UNSIGNED_16", 0) + StrategySystem.Object("6041", "UNSIGNED_16", 0) +
            StrategySystem.Object("603F", "UNSIGNED_16", 0) + StrategySystem.Object("2824", "UNSIGNED_8", 0) +
            StrategySystem.Object("2C67", "UNSIGNED_8", 0) + StrategySystem.Object("6060", "INTEGER_8", 0),
            "IManualMOLProfile", "ManualMOLProfilei950"));

        private static T Registered<T>(Func<T> create)
        {
            StrategySystem.DeviceStrategyManager
                .AddDeviceStrategies(new DeviceStrategiesRegistrar())
                .AddDeviceStrategies(new DeviceStrategiesRegistrarMdc())
                .AddDeviceStrategies(new DeviceStrategiesRegistrarI900());
            return create();
        }

        // A run needs all preconditions for running: with STO (bit 15 clear) and an error (bit 3)
        // in the status word, the run is refused by their texts and no drive mode is written.
        [Fact]
        public void TheI700RefusesARunWhileTheStatusWordReportsStoAndAnError()
        {
            var control = StrategySystem.DeviceStrategyManager.GetStrategy<IManualControl>(I700);
            Assert.IsType<ManualControli700>(control);
            StrategySystem.Write(I700, 0x6041, (ushort)0x0048);

            var failed = control.GetPreconditions(1).Where(p => !p.GetResult()).Select(p => p.DisplayTitle).ToArray();
            var refusal = Assert.Throws<InvalidOperationException>(() => control.Run(1, 10, CancellationToken.None));

            Assert.Equal(new[] { TextData.PreconditionNoSto, TextData.PreconditionForRunningNoActiveError }, failed);
            Assert.Contains(TextData.PreconditionNoSto, refusal.Message);
            Assert.Equal(0, Convert.ToInt32(StrategySystem.Read(I700, 0x2825)));
        }

        // Taking control switches the cyclic control off; the speed setpoint goes to 0x2836:2, the
        // keep alive sends it again while the axis is not enabled, and the release puts the cyclic
        // control back.
        [Fact]
        public void TheI700WritesTheSpeedSetpointKeepsItAliveAndRestoresTheCyclicControl()
        {
            var control = StrategySystem.DeviceStrategyManager.GetStrategy<IManualControl>(I700);
            StrategySystem.Write(I700, 0x2824, (byte)1);
            StrategySystem.Write(I700, 0x2836, (short)250, 5);
            control.Initialize(1);

            control.TakeControl(1, CancellationToken.None);
            Assert.Equal(0, Convert.ToInt32(StrategySystem.Read(I700, 0x2824)));

            control.SetSpeed(1, 12, CancellationToken.None);
            Assert.Equal(12, Convert.ToInt32(StrategySystem.Read(I700, 0x2836, 2)));
            StrategySystem.Write(I700, 0x2836, (short)0, 2);
            control.KeepAlive(1);
            Assert.Equal(12, Convert.ToInt32(StrategySystem.Read(I700, 0x2836, 2)));
            Assert.Equal(TimeSpan.FromMilliseconds(250), control.GetKeepAliveInterval(1));

            control.ReleaseControl();
            Assert.Equal(1, Convert.ToInt32(StrategySystem.Read(I700, 0x2824)));
        }

        // The 8400 runs only with the controller inhibit shown in C150 (bit 7); its speed is
        // written to C729/2 in hundredths of a percent.
        [Fact]
        public void The8400WritesTheSpeedInHundredthsAndNeedsTheInhibitToRun()
        {
            var control = StrategySystem.DeviceStrategyManager.GetStrategy<IManualControl>(E84);
            Assert.IsType<ManualControl8400>(control);

            Assert.Throws<InvalidOperationException>(() => control.Run(0, 5, CancellationToken.None));

            control.SetSpeed(0, 12.34, CancellationToken.None);
            Assert.Equal(1234, Convert.ToInt32(StrategySystem.ParameterManager.Read(StrategySystem.ParameterManager.GetParameter(E84, new CodeId(729, 2))).ParameterValue.DeviceValue));
        }

        // With the inhibit shown in C150, a run writes its speed and releases the controller
        // inhibit (C2/16) last, so the drive moves.
        [Fact]
        public void The8400RunReleasesTheControllerInhibit()
        {
            var parameters = StrategySystem.ParameterManager;
            Action<CodeId, object> write = (id, value) => parameters.Write(parameters.CreateParameterValue(parameters.GetParameter(E84, id), null, value));
            var control = StrategySystem.DeviceStrategyManager.GetStrategy<IManualControl>(E84);
            write(new CodeId(150, 0), (ushort)0x80);
            write(new CodeId(2, 16), (byte)1);
            try
            {
                control.Run(0, 5, CancellationToken.None);

                Assert.Equal(500, Convert.ToInt32(parameters.Read(parameters.GetParameter(E84, new CodeId(729, 2))).ParameterValue.DeviceValue));
                Assert.Equal(0, Convert.ToInt32(parameters.Read(parameters.GetParameter(E84, new CodeId(2, 16))).ParameterValue.DeviceValue));
            }
            finally
            {
                write(new CodeId(150, 0), (ushort)0);
                write(new CodeId(462, 1), (ushort)0);
            }
        }
    
        // The i950 open loop (327, I900_MANUAL_CONTROL) is offered where the device has 0x2C67;
        // control is not taken while STO is active (status bit 15 clear), and the direction is
        // bit 5 of the control word.
        [Fact]
        public void TheI950OpenLoopRefusesControlUnderStoAndSetsTheDirectionBit()
        {
            var profile = StrategySystem.DeviceStrategyManager.GetStrategy<IManualMOLProfile>(I950);
            Assert.IsType<ManualMOLProfilei950>(profile);
            Assert.True(profile.IsSupported());

            StrategySystem.Write(I950, 0x6041, (ushort)0x0040);
            Assert.Throws<InvalidOperationException>(() => profile.TakeControl(0, CancellationToken.None));
            Assert.Equal(0, Convert.ToInt32(StrategySystem.Read(I950, 0x6060)));

            StrategySystem.Write(I950, 0x6040, (ushort)0x0006);
            profile.SetDirection(MoveDirection.Left);
            Assert.Equal(0x0026, Convert.ToInt32(StrategySystem.Read(I950, 0x6040)));
            Assert.Equal(MoveDirection.Left, profile.GetDirection());
        }
    }
}
