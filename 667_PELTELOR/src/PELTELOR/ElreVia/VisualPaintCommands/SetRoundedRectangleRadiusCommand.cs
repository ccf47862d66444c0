/*
 * Sets the corner radii that the visu state uses for rounded rectangles. The constructor reads two
 * signed 16-bit values, X then Y, and Execute copies them into IVisuState6; other states ignore
 * the command.
 */
namespace PELTELOR.ElreVia.VisualPaintCommands
{
	#region Using directives
	using System.Drawing;

  using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.VisualEditor;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core;
  #endregion

  #region RoundedRectangleRadiusCommand

  [TypeGuid("{2C1F900B-6D38-49C4-94F7-07EEB382FD41}")]
  [StorageVersion("3.5.14.0")]
	public class SetRoundedRectangleRadiusCommand : CommandBase
	{
    [DefaultSerialization("RadiusX")]
    [StorageVersion("3.5.14.0")]//3.5.14.0
    [StorageDefaultValue(-1)]
    [DefaultDuplication(DuplicationMethod.Copy)]
    private int m_iRadiusX = -1;

    [DefaultSerialization("RadiusY")]
    [StorageVersion("3.5.14.0")]//3.5.14.0
    [StorageDefaultValue(-1)]
    [DefaultDuplication(DuplicationMethod.Copy)]
    private int m_iRadiusY = -1;

    public SetRoundedRectangleRadiusCommand()
		{
		}

		public SetRoundedRectangleRadiusCommand(ReadHelper rh)
		{
      m_iRadiusX = (int)rh.ReadShort();
      m_iRadiusY = (int)rh.ReadShort();
    }

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
      IVisuState6 visuState6 = rend.VisuState as IVisuState6;
      if (visuState6 != null)
      {
        visuState6.RadiusStateX = m_iRadiusX;
        visuState6.RadiusStateY = m_iRadiusY;
      }
		}
		
	  public override string ToString()
		{
			// Only the X radius appears in the text.
			return "SetRadiusCommand:\n\tRadius: " + m_iRadiusX.ToString();
		}
	}
	#endregion
}
