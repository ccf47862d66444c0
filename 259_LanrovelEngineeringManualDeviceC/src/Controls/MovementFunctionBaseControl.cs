/*
 * Abstract WPF base for a device function's plug-in view. Two dependency properties hold the
 * function (Movement) and the selected axis (Axis). Each registers a change callback that casts
 * the sender back to this class and passes the new value to the matching abstract setter.
 * Subclasses therefore react whether the value arrives through the CLR wrapper, a binding or a
 * style. Subclasses also supply their own disposal.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Controls
{
    public abstract class MovementFunctionBaseControl : UserControl, IDisposable
    {
        public static readonly DependencyProperty AxisProperty;
        public static readonly DependencyProperty MovementProperty;

        static MovementFunctionBaseControl()
        {
            // WPF calls this callback only when the stored value actually changes, not when the
            // same value is set again. Clearing the property passes null to SetMovementFunction,
            // so subclasses must accept null.
            MovementProperty = DependencyProperty.Register("Movement", typeof (IDeviceFunction),
                                                    typeof (MovementFunctionBaseControl), new PropertyMetadata(null,
                                                        delegate(DependencyObject sender,
                                                                 DependencyPropertyChangedEventArgs e)
                                                            {
                                                                ((MovementFunctionBaseControl) sender)
                                                                    .SetMovementFunction(e.NewValue as IDeviceFunction);
                                                            }));

            // The Axis property follows the same pattern: resetting it to its null default hands
            // null to SetAxisInfo.
            AxisProperty = DependencyProperty.Register("Axis", typeof (IAxisInformation),
                                                    typeof (MovementFunctionBaseControl), new PropertyMetadata(null,
                                                        delegate(DependencyObject sender,
                                                                 DependencyPropertyChangedEventArgs e)
                                                            {
                                                                ((MovementFunctionBaseControl) sender)
                                                                    .SetAxisInfo(e.NewValue as IAxisInformation);
                                                            }));
        }

        public IAxisInformation Axis
        {
            // The cast succeeds on null, which is what the getter returns until an axis is
            // assigned.
            get { return (IAxisInformation) GetValue(AxisProperty); }
            set { SetValue(AxisProperty, value); }
        }

        public IDeviceFunction Movement
        {
            get { return (IDeviceFunction) GetValue(MovementProperty); }
            set { SetValue(MovementProperty, value); }
        }

        public abstract void Dispose();
        protected abstract void SetAxisInfo(IAxisInformation axis);
        protected abstract void SetMovementFunction(IDeviceFunction f);
    }
}
