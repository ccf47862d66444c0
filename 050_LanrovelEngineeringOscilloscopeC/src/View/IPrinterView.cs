using System.ComponentModel;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Printer operation view
  /// </summary>
  public interface IPrinterView : IView, IComponent, IDisposable
  {
    /// <summary>
    /// Check if a printer is available and accessible
    /// </summary>
    /// <returns></returns>
    bool IsPrinterAvailable();

    /// <summary>
    /// Show printer setup
    /// </summary>
    void ShowSetup();

    /// <summary>
    /// Show print preview
    /// </summary>
    void ShowPreview();

    /// <summary>
    /// Start direkt printing to printer
    /// </summary>
    void Print();
  }
}
