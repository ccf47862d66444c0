/*
 * Declares the contracts that graph and axis-system types implement, with no behavior of its own.
 * A graph exposes its axis system through GetAxisSystem. Line graphs take one X array shared by
 * every Y series, and axis systems map points between real and virtual coordinates using a
 * PlotLib.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PELTELOR.ElreVia._PlotLib;
namespace _3S.ElreVia._PlotLib
{
    public interface LineGraphInterface : GraphInterface
    {
        /// <summary>
        /// Unlike the base FillData, one X array serves every Y series.
        /// </summary>
        bool FillData(object[] pX, object[][] pY, PlotLib pb);
        bool AddSingleDataPoint (object X, object[] Y);
    }

    public interface GraphInterface:IDisposable
    {
        bool Visible{get;set;}
        bool EditProperties (GraphTypeConfigClass pConfig);
        AxisSystemInterface GetAxisSystem();
        GraphTypeConfigClass GetProperties();
        bool FillData (object[][] pX, object [][] pY);
        bool AddSingleDataPoint(object[] X, object[] Y);
        void RestoreConfig();
    }


    public interface AxisSystemInterface
    {
        bool EditProperties(AxisSystemConfigClass pAxisConfig);
        AxisSystemConfigClass GetProperties();
        int ForceFrontiers{get;set;}
        /// <summary>
        /// The frontiers in effect before the call come back through oldX and oldY.
        /// </summary>
        bool SetViewPort(object[] oFrontiersX, object[] oFrontiersY, out object[] oldX,out object[] oldY);
        object [] GetViewPort(bool bReturnX);
        PointF RealToVirtual (PointF p, PlotLib pb);
        void RestoreConfig();
    }

    public interface AxisSystemInterface2 : AxisSystemInterface
    {
        /// <summary>
        /// Declares the mapping opposite to RealToVirtual, also given a PlotLib.
        /// </summary>
        PointF VirtualToReal(PointF p, PlotLib pb);
    }
}
