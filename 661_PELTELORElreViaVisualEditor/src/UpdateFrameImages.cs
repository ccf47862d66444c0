using PELTELOR.ElreVia.Core;
using System.Drawing;


namespace PELTELOR.ElreVia.VisualEditor
{
  /// <summary>
  /// Contains all the images that are used for the treetablemodel and its nodes.
  /// </summary>
  public static class UpdateFrameImages
  {
    /// <summary>
    /// The image for displaying a visualization node.
    /// </summary>
    public static readonly Image VisuImage = Icons.VisuIconSmallAsImage;

    /// <summary>
    /// The image for displaying a visualization input node.
    /// </summary>
    public static readonly Image VarinputImage = Bitmap.FromHicon(
      APEnvironment.Engine.ResourceManager.GetIcon(typeof(UpdateFrameParametersVariableNode),
        "PELTELOR.ElreVia.VisualEditor.Resources.VarInputSmall.ico").Handle);

    /// <summary>
    /// The image for displaying a visualization varinout node.
    /// </summary>
    public static readonly Image VarinoutImage = Bitmap.FromHicon(
      APEnvironment.Engine.ResourceManager.GetIcon(typeof(UpdateFrameParametersVariableNode),
        "PELTELOR.ElreVia.VisualEditor.Resources.VarInOutSmall.ico").Handle);

    /// <summary>
    /// The image for displaying a frame node.
    /// </summary>
    public static readonly Image FrameImage = Bitmap.FromHicon(
      APEnvironment.Engine.ResourceManager.GetIcon(typeof(UpdateFrameParametersVariableNode),
        "PELTELOR.ElreVia.VisualEditor.Resources.FrameSmall.ico").Handle);

    /// <summary>
    /// The image for displaying an old parameters node.
    /// </summary>
    public static readonly Image ParametersOld = Bitmap.FromHicon(
      APEnvironment.Engine.ResourceManager.GetIcon(typeof(UpdateFrameParametersVariableNode),
        "PELTELOR.ElreVia.VisualEditor.Resources.ParametersOldSmall.ico").Handle);

    /// <summary>
    /// The image for displaying the new parameters node.
    /// </summary>
    public static readonly Image ParametersNew = Bitmap.FromHicon(
      APEnvironment.Engine.ResourceManager.GetIcon(typeof(UpdateFrameParametersVariableNode),
        "PELTELOR.ElreVia.VisualEditor.Resources.ParametersNewSmall.ico").Handle);
  }
}
