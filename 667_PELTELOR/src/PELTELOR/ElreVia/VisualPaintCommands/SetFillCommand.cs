/*
 * Sets the solid fill brush for later fill painting and switches gradient filling off. The
 * constructor reads a flags dword and a colour dword. Execute may force the colour opaque and then
 * stores the brush in the visu state.
 */
namespace PELTELOR.ElreVia.VisualPaintCommands
{
	#region Using directives

	using System;
	using System.Drawing;
  using System.Diagnostics;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.VisualEditor;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core;
	#endregion

  [TypeGuid("{45C0ABB3-F4F2-4B7F-B056-650E7E77C24E}")]
  [StorageVersion("3.3.0.0")] //3.2.2
	public class SetFillCommand : CommandBase
	{
    [DefaultDuplication(DuplicationMethod.Copy)]
	  private SolidBrush m_Brush;

    private UInt32 _dwFlags;
    private enum FillFlags : uint
    {
      Hollow = 0x0001, 
    }

		public SetFillCommand()
		{
		}

		public SetFillCommand(ReadHelper rh)
		{
      _dwFlags = rh.ReadDWord();
		  uint u = rh.ReadDWord();
      // Only a flags value exactly equal to Hollow clears the top byte, so 0x80FF0000 becomes
      // 0x00FF0000. Otherwise, when CompilerVersions.GE_V35_6 is false, the top byte is forced to
      // 0xff.
      if (_dwFlags == (uint)FillFlags.Hollow)
      {
        u &= 0x00ffffff;
      }
      else if (!CompilerVersions.GE_V35_6)
      {
        u |= 0xff000000;
      }
      m_Brush =  new SolidBrush(ReadHelper.FromDWord(u));
    }

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
      // Handling of semi transparent drawing
      var srd2 = rend as IRendererExtension2;
      if (srd2 != null && !srd2.SemiTransparentDrawing)
      {
        // Hollow brushes keep their cleared top byte. The replaced brush is stored back in
        // m_Brush, so later executions reuse the opaque colour.
        if (_dwFlags != (uint)FillFlags.Hollow)
        {
          // Don't paint semi-transparent
          Color color = new Color();
          color = Color.FromArgb(255, m_Brush.Color);
          m_Brush = new SolidBrush(color);
        }
      }
      rend.VisuState.FillState = m_Brush; 
      var vs = rend.VisuState as IVisuState3;
      if (vs != null)
      {
        // Turning the gradient off lets this plain fill override an earlier
        // SetGradientFillCommand.
        vs.bUseGradient = false;
      }
    }


		[DefaultSerialization("SetFillCommandBrush")]
		[StorageVersion("3.3.0.0")]//2.9.1
		protected SerializableBrush SafeableBrush
		{
		  get
		  {
		    return new SerializableBrush(m_Brush);
		  }
		  set
		  {
		    Debug.Assert(value.LoadedBrush is SolidBrush);
		    m_Brush = (SolidBrush)value.LoadedBrush;
		  }
		}

    

		public override string ToString()
		{
			return "SetFillCommand:\n\tColor: " + m_Brush.Color.ToString();
		}
	}
}
