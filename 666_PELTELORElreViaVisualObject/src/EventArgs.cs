/*
 * Delegate types for events raised around an application that contains an internal visualization:
 * three for online steps and two for compile steps. Each takes the sender and an argument object.
 * The login and logout handlers share InternalVisualizationEventArgs, while download and both
 * compile handlers have their own argument types.
 */
namespace PELTELOR.ElreVia.VisualObject
{
  #region OnlineEventHandler

  public delegate void AfterLoginApplicationWithInternalVisualizationEventHandler(object sender, InternalVisualizationEventArgs args);

  public delegate void DuringDownloadWithInternalVisualizationEventHandler(object sender, DuringDownloadWithInternalVisualizationEventArgs args);

  public delegate void AfterLogoutApplicationWithInternalVisualizationEventHandler(object sender, InternalVisualizationEventArgs args);

  #endregion

  #region CompileEventHandler

  public delegate void AfterCompileApplicationWithInternalVisualizationEventHandler(object sender, AfterCompileApplicationWithInternalVisualizationEventArgs args);

  public delegate void CompileApplicationWithInternalVisualizationEventHandler(object sender, CompileApplicationWithInternalVisualizationEventArgs args);

  #endregion
}
