/*
 * Generic IFunctionGuiProvider that builds its control type T, through a Lazy wrapper, the first
 * time PlugInControl is read. It assigns the device function to the control's Movement property
 * before returning it, so the change callback runs during creation. Later reads return that same
 * instance.
 */
using System;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Controls;

namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services
{
    public class UiProvider<T> : IFunctionGuiProvider where T : MovementFunctionBaseControl, new()
    {
        #region Fields

        private readonly Lazy<T> ctrl;

        #endregion


        #region Constructors

        public UiProvider(IDeviceFunction movement)
        {
            ctrl = new Lazy<T>(delegate
                                              {
                                                  var c = new T();
                                                  c.Movement = movement;
                                                  return c;
                                              });
        }

        #endregion


        #region  Properties and Indexers

        public MovementFunctionBaseControl PlugInControl
        {
            get { return ctrl.Value; }
        }

        #endregion


        #region  Public Members (methods)

        public void Dispose()
        {
            // Checking IsValueCreated first keeps Dispose from creating a control only to dispose
            // of it straight away.
            if (ctrl.IsValueCreated)
            {
                ctrl.Value.Dispose();
            }
        }

        #endregion
    }
}
