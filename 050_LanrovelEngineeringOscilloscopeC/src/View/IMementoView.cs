using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Memento pattern extension, to store and restore internal view state
  /// </summary>
  public interface IMementoView : IView, IComponent, IDisposable
  {
    /// <summary>
    /// Create a memoto object
    /// </summary>
    /// <returns>Memento object</returns>
    object CreateMemento();

    /// <summary>
    /// Set internal state with Memento
    /// </summary>
    void SetMemento(object memento);
  }
}
