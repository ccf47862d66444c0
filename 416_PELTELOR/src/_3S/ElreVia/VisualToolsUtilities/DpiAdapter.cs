using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Security;

namespace PELTELOR.ElreVia.VisualToolsUtilities
{
  /// <summary>Class for adapting controls while vhanging DPI (if the build in mechanism doesn't work)</summary>
  public class DpiAdapter
  {
    /// <summary>All handled controls have to be scaled</summary>
    private readonly Dictionary<Control, object> _alreadyScaledControls = new Dictionary<Control, object>();

    /// <summary>Scales container controls, if the AutoScaleMode wasn't correct by calling the build in function Scale() of the control</summary>
    /// <param name="control">Container controls which has to be rescaled if necessary</param>
    public void AdaptControl(Control control)
    {
      var size = Size.Empty;
      AdaptControl(control, ref size);
    }

    /// <summary>Scales container controls, if the AutoScaleMode wasn't correct by calling the build in function Scale() of the control</summary>
    /// <param name="control">Container controls which has to be rescaled if necessary</param>
    /// <param name="size">Size which should be adapted too</param>
    public void AdaptControl(Control control, ref Size size)
    {
      if (control == null)
      {
        throw new ArgumentNullException("control");
      }

      // Only container controls are scaled; for any other control the size is also left unchanged.
      ContainerControl cc = control as ContainerControl;
      if (cc == null)
      {
        return;
      }

      SizeF? currentAutoScaleDimensions = GetCurrentAutoScaleDimensionsFor(control);
      if (!currentAutoScaleDimensions.HasValue)
      {
        return;
      }

      object before;
      //scale only if control isn't already scaled
      if (!this._alreadyScaledControls.TryGetValue(cc, out before))
      {
        cc.Scale(new SizeF(currentAutoScaleDimensions.Value.Width, currentAutoScaleDimensions.Value.Height));

        this._alreadyScaledControls.Add(cc, null);
      }
      //scale size
      size.Width = (int)(size.Width * currentAutoScaleDimensions.Value.Width);
      size.Height = (int)(size.Height * currentAutoScaleDimensions.Value.Height);
    }
    
    /// <summary>Get current scaling factors</summary>
    /// <param name="control">Container controls which has to be rescaled if necessary</param>
    /// <returns>Null if not scaled, otherwise scale factors</returns>
    private static SizeF? GetCurrentAutoScaleDimensionsFor(Control control)
    {
      //if control is null than there is no need for further processing - return null 
      if (control == null)
      {
        return null;
      }

      // Factors are measured once per process and reused for every control.
      return ScalingMeasuringForm.ScalingFactors;
    }
  }
}
