using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Lanrovel.Engineering.WpfInfrastructure;

namespace Lanrovel.Engineering.ManualDeviceControl.Gui.Common
{
    /// <summary>
    /// Base of the manual device control view models: a bindable object that also sets a backing
    /// field and reports the change.
    /// </summary>
    public abstract class ViewModelBase : BindableObject
    {
        /// <summary>
        /// The context of the thread that created the view model, the UI thread of its view.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;

        /// <summary>
        /// Runs the action on the thread that created the view model and waits for it; at once
        /// when already there or when that thread has no context.
        /// </summary>
        protected void Synchronize(Action action)
        {
            if (this.synchronizationContext == null || SynchronizationContext.Current == this.synchronizationContext)
            {
                action();
            }
            else
            {
                this.synchronizationContext.Send(_ => action(), null);
            }
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged for the calling property; returns false,
        /// and raises nothing, when the value is equal to the stored one.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }
    }
}
