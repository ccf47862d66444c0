using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Provides methods for interaction between controls.
  /// </summary>
  public interface IOsciGraphManager
  {
    /// <summary>
    /// Saves the osci graph to a file.
    /// </summary>
    void SaveOscilloscopeAsBitmap(string fileName);
  }
}
