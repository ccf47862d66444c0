/*
 * Paint commands for images and bitmaps in offline rendering. OfflineDrawImageCommand draws
 * through the inherited DoExecute, choosing the offline image cache or the no-cache instance by
 * CacheImages, and lets an editor move or scale it by rewriting Rectangle.
 * OfflineDrawImageCommand2 reads its own stream layout with a namespace, an image ID and a static
 * fallback ID, and builds a rotation transform from four corner points. Before drawing, it
 * switches to the static ID if the image cannot be found. DrawBitmapCommand and
 * OfflineDrawBitmapCommand only load and hold their data; their Execute draws nothing.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{0E6E646B-F4D1-42c9-828E-529749CAA51D}")]
	[StorageVersion("3.3.0.0")]
    public class OfflineDrawImageCommand : DrawImageCommand, IOfflinePositionablePaintCommand
	{
		public OfflineDrawImageCommand()
		{
		}

        public OfflineDrawImageCommand(ReadHelper rh)
			: base(rh)
		{
		}


        #region IOfflinePositionablePaintCommand Members

        public Rectangle SurroundingRectangle
        {
            get { return Rectangle; }
        }

        /// <summary>
        /// Scaling is delegated to OfflineRectCommandHelper, about the reference point and with
        /// separate x and y factors.
        /// </summary>
        public void Scale(Point ptRef, double x, double y)
        {
            Rectangle = OfflineRectCommandHelper.Scale(Rectangle, ptRef, x, y);
        }

        public void Offset(int x, int y)
        {
            // Rectangle is a struct, so it is copied, offset and assigned back; calling Offset on
            // the property value alone would change only a temporary copy.
            Rectangle rect = Rectangle;
            rect.Offset(x, y);
            Rectangle = rect;
        }
        #endregion


        /// <summary>
        /// CacheImages decides per renderer whether the shared offline cache or the no-cache
        /// instance is passed to DoExecute.
        /// </summary>
        public override void Execute(Graphics g, IVisualEditorRenderer rend)
        {
			//get imagecache
			IImageCache cache = CacheImages(rend) ? ImageCaches.Singleton.OfflineCache : ImageCaches.Singleton.NoCache;			
			DoExecute(g, rend, cache);			
		}

        public override string ToString()
        {
            return string.Format("OfflineDrawImageCommand:\n\t{0}", base.ToString());
        }
    }

	[TypeGuid("{2EB2CF93-8B68-4593-A1A5-ADE2E7DE09F6}"), StorageVersion("4.4.0.0")]
    [SuppressMessage("Major Code Smell", "S110:Inheritance tree of classes should not be too deep", Justification = "Restructuring old code bears risk of unexpected errors.")]
	public class OfflineDrawImageCommand2 : OfflineDrawImageCommand
	{
		/// <summary>
		/// Image ID used when the main ImageID is not available at execute time; it stays empty
		/// unless read from the stream.
		/// </summary>
		readonly string m_stStaticID = string.Empty;

        public OfflineDrawImageCommand2()
		{
        }

        /// <summary>
        /// Reads its full layout itself instead of calling the base ReadHelper constructor:
        /// namespace, image ID and static ID as word-length strings in the default encoding, four
        /// points, flags, transparent color and optional factors. The read position at the start is
        /// kept to measure how many bytes are consumed.
        /// </summary>
        public OfflineDrawImageCommand2(ReadHelper rh)
		{
			// This is to check for length overruns later (adding to read Index)
			int length = rh.ReadIndex;
			
			ushort wLen;
			// read Namespace
			wLen = rh.ReadWord();
			Namespace = rh.ReadString(wLen, Encoding.Default);

			// read ImageName (ID)
			wLen = rh.ReadWord();
			ImageID = rh.ReadString(wLen, Encoding.Default);

			// read StaticName (ID)
			wLen = rh.ReadWord();
			m_stStaticID = rh.ReadString(wLen, Encoding.Default);

			// positions
			Point[] ppt = Read4PointRectangle(rh);

			// flags
			ImageFlags = rh.ReadDWord();

			// transparent color
			TransparentColor = rh.ReadDWord();

			// read image factor if available
			if ((rh.CommandLen > rh.ReadIndex - length + 8))
			{
				// Reached only when CommandLen exceeds the bytes consumed since the start plus 8;
				// for example, after 60 bytes the factors are read only if CommandLen is above 68,
				// otherwise they are not set here.
				FactorsExtension = true;
				FactorX = rh.ReadReal();
				FactorY = rh.ReadReal();
			}

			// calculate angle
			this.Angle = GeometricUtils.CalculateAngleByPoints(ppt);

			//calculate origin rectangle and rotation matrix
			Matrix mat;
			// The angle comes from the four points; the rectangle is then built in unrotated form,
			// and the matching transform is kept in OptTransform.
			Rectangle = GetRotatableRectangleAndTransform(ppt, this.Angle, false, out mat);
			this.OptTransform = mat; 
		}

        /// <summary>
        /// Checks the namespaced ID first in the image cache and then in the active application,
        /// and returns false for an empty ID or a null cache. The renderer must be an
        /// IOfflineEditorRenderer, or the cast below throws.
        /// </summary>
        private bool IsImageAvailable(IVisualEditorRenderer renderer, IImageCache cache, string stImageId)
        {
            if (string.IsNullOrEmpty(stImageId) || cache == null)
            {
                return false;
            }

            Int32 handle;
            Guid guid;
            IOfflineEditorRenderer rend = (IOfflineEditorRenderer)renderer;
            // IDs starting with __VisualizationStyle, in any letter case, are looked up under the
            // top-level project handle and object GUID when the renderer offers them.
            if (stImageId.StartsWith("__VisualizationStyle", StringComparison.OrdinalIgnoreCase) &&
                rend is IOfflineEditorRenderer2)
            {
                IOfflineEditorRenderer2 rend2 = rend as IOfflineEditorRenderer2;
                handle = rend2.TopLevelProjectHandle;
                guid = rend2.TopLevelObjectGuid;
            }
            else
            {
                handle = rend.ProjectHandle;
                guid = rend.ObjectGuid;
            }

            // Only the local copy is prefixed: with Namespace Lib and ID Pump the lookup uses
            // Lib.Pump, while ImageID itself keeps Pump.
            if(!string.IsNullOrEmpty(Namespace))
            {
                stImageId = Namespace + "." + stImageId;
            }

            return cache.GetImage(handle, guid, false, stImageId) != null ||
                TryGetImageFromActiveApp(renderer, cache, stImageId) != null;            
        }

	    public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{            
			//get imagecache
			IImageCache cache = CacheImages(rend) ? ImageCaches.Singleton.OfflineCache : ImageCaches.Singleton.NoCache;

            // The replacement is stored in ImageID, so after one miss every later Execute draws
            // with the static ID.
            if (!this.IsImageAvailable(rend, cache, this.ImageID))
            {
                this.ImageID = m_stStaticID;
            }

            DoExecute(g, rend, cache);			
		}

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("OfflineDrawImageCommand2:\r\n\tStaticID: {0}, \r\n\t{1}", m_stStaticID, base.ToString());
            return sb.ToString();
        }
    }

	[TypeGuid("{2CA20D4C-3CC1-4a21-B216-A0B210A01281}")]
	[StorageVersion("3.3.0.0")]	
	public class DrawBitmapCommand : RectangleCommandBase
	{
		public DrawBitmapCommand()
		{
		}

        /// <summary>
        /// Layout: word-length BitmapID in the default encoding, four points, DWORD flags, then one
        /// DWORD that is read and discarded to keep the read position in step.
        /// </summary>
        public DrawBitmapCommand(ReadHelper rh)
		{
			// read BitmapID
			ushort wLen = rh.ReadWord();
			m_stBitmapID = rh.ReadString(wLen, Encoding.Default);

			// positions
			Point[] points = Read4PointRectangle(rh);

			// flags
			m_dwBitmapFlags = rh.ReadDWord();

			// unused
			rh.ReadDWord();

			m_fAngle = GeometricUtils.CalculateAngleByPoints(points);
			// Points 0 and 2 serve as opposite corners of the unrotated rectangle, and the angle
			// is kept separately.
			Rectangle = GetRectangle(points[0].X, points[0].Y, points[2].X, points[2].Y);
		}

        public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			// Execute only raises a debug assertion and draws nothing.
			Debug.Assert(false, "DrawBitmapCommand.Execute is not implemented. This command is deprecated!");
		}

		#region Properties
		[DefaultSerialization("DrawBitmapID")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		protected string BitmapID
		{
			get { return m_stBitmapID; }
			set { m_stBitmapID = value; }
		}

		[DefaultSerialization("DrawBitmapFlags")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		protected uint BitmapFlags
		{
			get { return m_dwBitmapFlags; }
			set { m_dwBitmapFlags = value; }
		}

		[DefaultSerialization("DrawRectCommandAngle")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		protected float Angle
		{
			get { return m_fAngle; }
			set
			{
                // A NaN angle is stored as 0.
                if (float.IsNaN(value)) value = 0;
				m_fAngle = value;
			}
		}
		#endregion

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("DrawBitmapCommand:\r\n\tBitmapID: {0}, BitmapFlags: {1}\r\n\t, Angle: {2}\r\n\t{3}",
                                m_stBitmapID, m_dwBitmapFlags, m_fAngle, base.ToString());
            return sb.ToString();
        }

		#region data
		uint m_dwBitmapFlags;
		string m_stBitmapID = string.Empty;

		float m_fAngle;
		#endregion
	}

	/// <summary>
	/// offline Draw command of bitmaps is not supported, anyway we have to implement this class because of the 
	/// deserialization of storedata from V2.3, which contains this command.
	/// </summary>
	[TypeGuid("{B7111E06-1AB9-4a32-8EC9-21A1849DCD79}")]
	[StorageVersion("3.3.0.0")]	
    public class OfflineDrawBitmapCommand : DrawBitmapCommand, IOfflinePositionablePaintCommand
	{
		public OfflineDrawBitmapCommand()
		{
		}

        public OfflineDrawBitmapCommand(ReadHelper rh)
			: base(rh)
		{
		}


        #region IOfflinePositionablePaintCommand Members

        public Rectangle SurroundingRectangle
        {
            get { return Rectangle; }
        }

        public void Scale(Point ptRef, double x, double y)
        {
            Rectangle = OfflineRectCommandHelper.Scale(Rectangle, ptRef, x, y);
        }

        /// <summary>
        /// Same copy, offset and assign-back step as in OfflineDrawImageCommand, because Rectangle
        /// is a struct.
        /// </summary>
        public void Offset(int x, int y)
        {
            Rectangle rect = Rectangle;
            rect.Offset(x, y);
            Rectangle = rect;
        }
        #endregion

        public override string ToString()
        {
            return string.Format("OfflineDrawBitmapCommand:\n\t{0}", base.ToString());
        }
    }
}
