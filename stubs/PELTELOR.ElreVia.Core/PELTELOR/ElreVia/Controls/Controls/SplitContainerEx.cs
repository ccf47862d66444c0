// Stand-in for the platform's split container (PELTELOR.ElreVia.Controls.Controls), written from the POU editor (201)
// that uses it: a WinForms SplitContainer whose panels can be minimized and restored to the splitter ratio they had.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   public class SplitContainerEx : SplitContainer
   {
      private double _dRestoredSplitterRatio = 0.5;

      public bool Panel1Minimized => Panel1Collapsed;

      public bool Panel2Minimized => Panel2Collapsed;

      /// <summary>The share of the first panel in the whole length, the one RestorePanels brings back.</summary>
      public double RestoredSplitterRatio
      {
         get
         {
            if (!Panel1Collapsed && !Panel2Collapsed && Length > 0)
               _dRestoredSplitterRatio = (double)SplitterDistance / Length;
            return _dRestoredSplitterRatio;
         }
         set { _dRestoredSplitterRatio = value; }
      }

      public void MinimizePanel1()
      {
         _dRestoredSplitterRatio = RestoredSplitterRatio;
         Panel2Collapsed = false;
         Panel1Collapsed = true;
      }

      public void MinimizePanel2()
      {
         _dRestoredSplitterRatio = RestoredSplitterRatio;
         Panel1Collapsed = false;
         Panel2Collapsed = true;
      }

      public void RestorePanels()
      {
         double dRatio = RestoredSplitterRatio;
         Panel1Collapsed = false;
         Panel2Collapsed = false;
         int nDistance = (int)(dRatio * Length);
         if (nDistance > Panel1MinSize && nDistance < Length - Panel2MinSize)
            SplitterDistance = nDistance;
      }

      private int Length => Orientation == Orientation.Horizontal ? Height : Width;
   }
}
