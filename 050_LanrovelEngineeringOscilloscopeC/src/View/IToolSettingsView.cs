using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Oscillogram summarizing options view
  /// </summary>
  public interface IToolSettingsView : ILoadOscillogramRequestView, IDisposable
  {
    /// <summary>
    /// Gets / Sets if oscillogram record should be restarted
    /// </summary>
    bool StartRecordingAlwaysAfterStop { get; set; }

    /// <summary>
    /// Get/Set the preferred summarization method 
    /// </summary>
    int SummarizationMethod { get; set; }
  }
}
