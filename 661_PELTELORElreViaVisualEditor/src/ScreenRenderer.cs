using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class ScreenRenderer : IDisposable
    {
	      public ScreenRenderer(Size sz)
        {
            // With a zero or negative size all four fields stay null, and Resize never allocates
            // them later, so such a renderer stays empty.
            if (sz.Width>0 && sz.Height>0)
	            {
	            try
	            {
		            m_StaticBackground = new Bitmap(sz.Width, sz.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
		            m_Backbuffer = new Bitmap(sz.Width, sz.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
	            }
	            catch (ArgumentException)
	            {
		            // An oversized Bitmap request surfaces from GDI+ as ArgumentException; it is
		            // rethrown as OutOfMemoryException so callers see an allocation failure.
		            throw new OutOfMemoryException(Strings.VisualOnlineRendererOutOfMemory_Error);
	            }
	
	            m_BackgroundGrfx = Graphics.FromImage(m_StaticBackground);
	            m_BackgroundGrfx.Clear(Color.White);
	            m_BackBufferGrfx = Graphics.FromImage(m_Backbuffer);
	
	            }
	        }	
		
        ~ScreenRenderer()
        {
	        // Passes false so the finalizer does not touch managed GDI+ objects.
	        Dispose(false);
        }
		#region IDisposable Members

        private bool _bDisposed = false;
        /// <summary>
        /// implements standard dispose pattern
        /// </summary>
        /// <remarks>
        /// <see cref="IDisposable.Dispose"/>
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// implements standard dispose pattern
        /// </summary>
        /// <param name="bDisposing">true if called from user code, false if called from garbage collector</param>
        /// <remarks>
        /// <see cref="IDisposable.Dispose"/>
        /// </remarks>
        private void Dispose(bool bDisposing)
        {
            if (!_bDisposed)
            {
                // dispose managed resources
                if (bDisposing)
                {
                    if (m_BackgroundGrfx != null)
                        m_BackgroundGrfx.Dispose();
                    if (m_StaticBackground != null)
                        m_StaticBackground.Dispose();
                    if (m_BackBufferGrfx != null)
                        m_BackBufferGrfx.Dispose();
                    if (m_Backbuffer != null)
                        m_Backbuffer.Dispose();
                }
                // dispose unmanaged resources
                // none ...
                _bDisposed = true;
            }
        }
        #endregion
        // this background is used to clear the backbuffer region with new content after:
        private Image m_StaticBackground;
        // this backbuffer intialized the screen after invalidate or some other redraw routine:
        private Image m_Backbuffer;
        // this Graphics object correspondents to m_Backbuffer:
        private Graphics m_BackBufferGrfx;
        // this Graphics object correspondents to m_StaticBackground:
        private Graphics m_BackgroundGrfx;
        // access methods:
        /// <summary>
        /// get access to the underlying static background buffer
        /// </summary>
        public Graphics StaticBackground
        {
	       get 
	        {
		        Debug.Assert(m_StaticBackground!=null);
		        return m_BackgroundGrfx;
	        }
        }
        /// <summary>
        /// get access to the underlying backbuffer
        /// </summary>
        public Graphics Backbuffer
        {
	        get 
	        {
		        Debug.Assert(m_Backbuffer!=null);
		        return m_BackBufferGrfx;
	        }
        }

        /// <summary>
        /// function copies static background buffer region to backbuffer
        /// </summary>
        /// <param name="rect"></param>
        public void ClearBackbufferToBackground(Rectangle rect)
        {
	        Debug.Assert(m_StaticBackground!=null);
	        CompositingMode cm = Backbuffer.CompositingMode;
	        try
	        {
		        // SourceCopy makes the background pixels replace the backbuffer pixels, alpha
		        // included, instead of blending over them, so older drawing in the rectangle is
		        // fully wiped.
		        Backbuffer.CompositingMode=CompositingMode.SourceCopy;
                Backbuffer.DrawImage(m_StaticBackground, rect, rect, GraphicsUnit.Pixel);
	        }
	        finally
	        {
		        // Restores the caller's compositing mode, even on failure, because the backbuffer
		        // Graphics object is shared.
		        Backbuffer.CompositingMode=cm;
	        }
        }

        /// <summary>
        /// draws backbuffer as a whole to main screen. No clipping required!
        /// </summary>
        /// <param name="gScreen"></param>
        public void DrawToScreen(Graphics gScreen)
        {
	        Debug.Assert(m_Backbuffer!=null);
	        gScreen.DrawImageUnscaled(m_Backbuffer, 0, 0);
        }
        public void DrawToScreen(Graphics gScreen,Region reg)
        {
	        Debug.Assert(m_Backbuffer!=null);
	        // clipping is not required because backbuffer contains valid data in the "drawn" region only
	        gScreen.DrawImageUnscaled(m_Backbuffer, 0, 0);
        }

        /// <summary>
        /// resize this renderer object. Keeps content
        /// </summary>
        /// <param name="newSize">the new size of background buffer and backbuffer</param>
        public void Resize(Size newSize)
        {
            // Disposed fields are not set to null, so this flag is the only guard against using
            // released bitmaps.
            if(_bDisposed)
            {
                Debug.WriteLine("ScreenRenderer.Resize called while object was disposed. Ignored!");
                return;
            }
	        if (newSize.Width>0 && newSize.Height>0 && m_StaticBackground != null)
	        {
	            if (m_StaticBackground.Size.Width != newSize.Width || m_StaticBackground.Size.Height != newSize.Height)
	            {
		            // The new bitmap is cleared and the old content is drawn at the origin, so
		            // growing from 800x600 to 1024x600 keeps the left 800 columns and leaves 224
		            // new white columns; shrinking crops the right and bottom edges.
		            Image _old = m_StaticBackground;
		            Graphics _gold = m_BackgroundGrfx;
		            m_StaticBackground = new Bitmap(newSize.Width, newSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
		            m_BackgroundGrfx = Graphics.FromImage(m_StaticBackground);
		            m_BackgroundGrfx.Clear(Color.White);
		            m_BackgroundGrfx.DrawImageUnscaled(_old, 0, 0);
		            // The old bitmap and its Graphics are disposed only after their content has
		            // been copied.
		            _old.Dispose();
		            _gold.Dispose();
	
		            _old = m_Backbuffer;
		            _gold = m_BackBufferGrfx;
		            m_Backbuffer = new Bitmap(newSize.Width, newSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
		            m_BackBufferGrfx = Graphics.FromImage(m_Backbuffer);
		            m_BackBufferGrfx.Clear(Color.White);
		            m_BackBufferGrfx.DrawImageUnscaled(_old, 0, 0);
		            _old.Dispose();
		            _gold.Dispose();
	            }
	        }
        }
        internal void RenewBuffers()
        {
	        	// Copies the whole background with whatever compositing mode the backbuffer
	        	// currently has.
	        	Backbuffer.DrawImageUnscaled(m_StaticBackground, 0, 0);
        }
    }
}
