/*
 * Installs a gradient fill in the visu state for later painting. The constructor reads three
 * dwords, then either seven more dwords or, in the optimized form, a word and three bytes, and
 * builds a GradientInfo from them. Execute acts only on IVisuState3 states and turns bUseGradient
 * on, which SetFillCommand turns off again.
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
  
  [TypeGuid("{07E4EDAA-BD2D-453C-B6E7-136B05F03ABF}")]
  [StorageVersion("3.5.0.0")]//3.5.0
	public class SetGradientFillCommand : CommandBase
	{
		private GradientInfo _gradient;

		public SetGradientFillCommand()
		{
		}

		public SetGradientFillCommand(ReadHelper rh, bool bOptimizedCommando)
		{
      uint u1 = rh.ReadDWord();
      uint u2 = rh.ReadDWord();
      uint u3 = rh.ReadDWord();

      // The full form holds ten dwords in all. The optimized form holds three dwords, then a word
      // passed as color2Percent, then one byte each for gradient type, fill mode and bitset.
      if (!bOptimizedCommando)
      {
        uint u4 = rh.ReadDWord();
        uint u5 = rh.ReadDWord();
        uint u6 = rh.ReadDWord();
        uint u7 = rh.ReadDWord();
        uint u8 = rh.ReadDWord();
        uint u9 = rh.ReadDWord();
        uint u10 = rh.ReadDWord();
        _gradient = new GradientInfo(u1, u2, u3, 
                                     u4, u5, u6, u7, u8, u9,
                                     u10);
      }
      else    // CODE OPTIMIZATION
      {
        ushort color2Percent = rh.ReadWord();
        uint gradientType = rh.ReadByte();
        uint fillMode = rh.ReadByte();
        uint bitset = rh.ReadByte();
        _gradient = new GradientInfo(u1, u2, u3, color2Percent, gradientType, fillMode, bitset);
      }
		}
		
    public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
      if (rend.VisuState is IVisuState3)
      {
        // Handling of semi transparent drawing
        var srd2 = rend as IRendererExtension2;
        // Each of the three colours gets alpha 255 while keeping its RGB, so 0x80FF0000 becomes
        // 0xFFFF0000. The result is written back into _gradient.
        if (srd2 != null && !srd2.SemiTransparentDrawing)
        {
          // Don't paint semi-transparent
          Color col = new Color();
          col = Color.FromArgb((int)_gradient.Color1);
          col = Color.FromArgb(255, col);
          _gradient.Color1 = (uint)col.ToArgb();

          col = Color.FromArgb((int)_gradient.Color2);
          col = Color.FromArgb(255, col);
          _gradient.Color2 = (uint)col.ToArgb();

          col = Color.FromArgb((int)_gradient.Color_Brightness);
          col = Color.FromArgb(255, col);
          _gradient.Color_Brightness = (uint)col.ToArgb();
        }
        ((IVisuState3)rend.VisuState).CurrentGradient = _gradient;        
        ((IVisuState3)rend.VisuState).bUseGradient = true;		
      }
		}


	}

}
