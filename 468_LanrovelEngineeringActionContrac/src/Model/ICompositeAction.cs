/*
 * Describes an action that also holds other actions as its children.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Lanrovel.Engineering.Action.Contracts.Model
{
    public interface ICompositeAction : IAction, INotifyPropertyChanged
    {
        /// <summary>
        /// Callers cannot modify this list directly; use Add, Remove and Clear.
        /// </summary>
        ReadOnlyCollection<IAction> Actions { get; }
        
        void Add(IAction action);
        void Remove(IAction action);
        void Clear();
    }
}
