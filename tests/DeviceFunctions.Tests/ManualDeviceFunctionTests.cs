/*
 * Drives a DeviceFunctionBase subclass through a hand-written movement strategy whose Raise method
 * fires PreconditionChanged directly. The tests check how the function turns those strategy events
 * into its own PreconditionsChanged events. They also check that an OK run condition alone does
 * not change its operation mode.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Movement;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Xunit;

namespace DeviceFunctions.Tests
{
    public class ManualDeviceFunctionTests
    {
        [Fact]
        public void ChangedRunConditionsAreForwardedOnceAndRepeatsDropped()
        {
            var strategy = new MovementStrategy();
            var function = new MovementFunction(strategy);
            var events = new List<PreconditionsChangedEventArguments>();
            function.PreconditionsChanged += (s, e) => events.Add(e);
            var id = Guid.NewGuid();

            // Three run preconditions share one id, with OK values false, false, then true. The
            // repeated false is dropped, so two events arrive: the first with IsOk false and the
            // second with IsOk true.
            strategy.Raise(new PreconditionChangedEventArgs(id, PreconditionType.ForRunning, null, false, null));
            strategy.Raise(new PreconditionChangedEventArgs(id, PreconditionType.ForRunning, null, false, null));
            strategy.Raise(new PreconditionChangedEventArgs(id, PreconditionType.ForRunning, null, true, null));

            Assert.Equal(2, events.Count);
            // The fourth constructor argument of the strategy event shows up as IsOk on the first
            // result of the forwarded event.
            Assert.True(events[0].IsRunCondition);
            Assert.False(events[0].Results[0].IsOk);
            Assert.True(events[1].Results[0].IsOk);
        }

        [Fact]
        public void RunConditionsGettingOkLeaveAFunctionWithoutControlOff()
        {
            var strategy = new MovementStrategy();
            var function = new MovementFunction(strategy);

            // No control was taken, so even with run conditions OK the operation mode stays Off.
            strategy.Raise(new PreconditionChangedEventArgs(Guid.NewGuid(), PreconditionType.ForRunning, null, true, null));

            Assert.Equal(DeviceOperationMode.Off, function.OperationMode);
        }

        /// <summary>
        /// A minimal function that reports itself available, has no GUI provider, and has no-op
        /// keep-alive and take-control actions. The two further base arguments are null.
        /// </summary>
        private sealed class MovementFunction : DeviceFunctionBase<IManualMovementBase>
        {
            public MovementFunction(IManualMovementBase strategy) : base(strategy, null, null)
            {
            }

            public override string Description => "test";

            public override string DisplayName => "test";

            public override bool GetIsAvailable() => true;

            protected override IFunctionGuiProvider GetGuiProvider() => null;

            protected override void KeepAliveAction()
            {
            }

            protected override void TakeControlAction()
            {
            }
        }

        /// <summary>
        /// Strategy with no axes, no preconditions and a zero keep-alive interval. Only Raise has
        /// an effect, and IsRunningChanged is never fired.
        /// </summary>
        private sealed class MovementStrategy : IManualMovementBase
        {
            public event EventHandler<IsRunningChangedEventArguments> IsRunningChanged;

            public event EventHandler<PreconditionChangedEventArgs> PreconditionChanged;

            public IAxisDetector Axes => null;

            /// <summary>
            /// Fires PreconditionChanged synchronously on the caller's thread, so the function's
            /// handler has already run when Raise returns.
            /// </summary>
            public void Raise(PreconditionChangedEventArgs e) => this.PreconditionChanged?.Invoke(this, e);

            public TimeSpan GetKeepAliveInterval(int axisnumber) => TimeSpan.Zero;

            public IEnumerable<IPrecondition> GetPreconditions(int axis) => new IPrecondition[0];

            public void Initialize(int axis)
            {
            }

            public void KeepAlive(int axisNumber)
            {
            }

            public void OnUnexpectedStop(int axisNumber)
            {
            }

            public void ReleaseControl()
            {
            }

            public void Stop(int axisNumber)
            {
            }

            public void TakeControl(int axis, CancellationToken cancelToken)
            {
            }
        }
    }
}
