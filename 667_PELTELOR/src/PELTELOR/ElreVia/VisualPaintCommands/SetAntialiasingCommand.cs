/*
 * Switches antialiasing for later painting; the constructor reads one byte, and only the value 1
 * means inactive. Execute stores the setting in IRendererExtension4, where DrawTextCommand reads
 * it to render text single-bit. It changes g.SmoothingMode only when the renderer draws
 * antialiased, and renderers without that interface ignore the command.
 */
namespace PELTELOR.ElreVia.VisualPaintCommands
{
	#region Using directives
	using System.Drawing;
  using System.Drawing.Drawing2D;

  using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.VisualEditor;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core;
  #endregion

  #region SetAntialiasingCommand

  [TypeGuid("{4305F29B-16AA-46A3-89CC-1FE4A336EB42}")]
  [StorageVersion("3.5.12.0")]
	public class SetAntialiasingCommand : CommandBase
	{
    [DefaultSerialization("AntialiasingInactive")]
    [StorageVersion("3.5.12.0")]//3.5.12.0
    [StorageDefaultValue(false)]
    [DefaultDuplication(DuplicationMethod.Copy)]
    private bool m_bAntialiasingInactive;

    public SetAntialiasingCommand()
		{
		}

		public SetAntialiasingCommand(ReadHelper rh)
		{
      m_bAntialiasingInactive = (1 == rh.ReadByte());
    }

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
    {
      IRendererExtension4 obj = rend as IRendererExtension4;
      if (obj != null)
      {
        obj.AntialiasingInactive = m_bAntialiasingInactive;
        // Without AntialiasedDrawing the smoothing mode stays as it is, but the stored flag still
        // affects text.
        if (obj.AntialiasedDrawing)
        {
          if (m_bAntialiasingInactive)
          {
            g.SmoothingMode = SmoothingMode.None;
          }
          else
          {
            g.SmoothingMode = SmoothingMode.HighQuality;
          }
        }
      }      
    }
		
	  public override string ToString()
		{
			return "SetAntialiasingCommand:\n\tinactive: " + m_bAntialiasingInactive.ToString();
		}
	}
	#endregion
}
