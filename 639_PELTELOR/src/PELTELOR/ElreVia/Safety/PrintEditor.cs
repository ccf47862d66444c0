using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;


using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.AutoDeclare;

namespace PELTELOR.ElreVia.Safety
{
	#region IPrintPainterEx

	#region documentation
	/// <summary>
	/// Base class for the print painters of all safety editors.
	/// </summary>
	#endregion
	public abstract class AbstractSafetyBasePrintPainter : IPrintPainterEx, IPrintPainter
	{
		#region protected members

		/// <summary>
		/// Holder for the print part being printed on
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected AbstractSafetyPartPrintPainter _printNext;

		/// <summary>
		/// List of all print parts
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected List<AbstractSafetyPartPrintPainter> _allPartsToPrint;
		#endregion

		#region PrintPage

		/// <summary>
		/// Waterfaller implementation of prints parts
		/// Print pages by first drawing as much as fits in the page provided by ctx, using _printNext
		/// then using as much as fits on the next printer page, using the next element
		/// etc., until an element reports that it is not finished, or the last element is full
		/// </summary> 
		/// <param name="ctx">Context for current printing operation.</param> 
		/// <param name="nConsumedHeight">Output: consumed text area</param> 
		/// <returns>true: this page is printed and there are pages available for this painter's object; false: no pages available for further printing, 
		///          the last page was ordered to print.</returns> 
		public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
		{
			nConsumedHeight = 0;
			// Working copy of the free page area; each part gives back the area it left unused,
			// and the next part gets it.
			Rectangle rectWorkingPage = new Rectangle(ctx.ThisPageRect.X, ctx.ThisPageRect.Y, ctx.ThisPageRect.Width, ctx.ThisPageRect.Height);
			int i;
			for (i = 0; i < _allPartsToPrint.Count; i++)
			{
				// Finds the part that is printing now; parts before it are finished.
				if (_printNext == _allPartsToPrint[i])
				{
					int numOfPrintedPages;
					// Hands the part the space left on this page.
					_printNext.TextAreaRect = rectWorkingPage;
					// A part returns true when it still has content for another page.
					bool content_left = _printNext.PrintPage(ctx, out numOfPrintedPages);
					rectWorkingPage = _printNext.TextAreaRect;
					// Adds up what each part reports as consumed; this sum is the consumed height
					// of the page.
					nConsumedHeight += numOfPrintedPages;
					// The page is full, so the same part goes on with the next page.
					if (content_left)
						break;
					// The loop goes on, so the next part prints on the rest of this page.
					if (_allPartsToPrint.Count > i + 1)
						_printNext = _allPartsToPrint[i + 1];
					else
						_printNext = null;
				}
			}
			// Null after the last part means printing is over; _printNext must start at the first
			// part for printing to begin.
			if (_printNext == null)
				return false;
			return true;
		}

		/// <summary> 
		/// Print the next page(s) using the underlying code objects print routine.
		/// </summary> 
		/// <param name="g">Graphics device.</param> 
		/// <param name="pageRect">Rectangle to print text.</param> 
		/// <param name="nConsumedHeight">Out parameter: Height in pixels that has been consumed by this painter before ending this page</param>
		/// <returns>true: this page is printed and there are pages available for this painter's object; false: no pages available for further printing, 
		///          the last page was ordered to print.</returns> 
		public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
		{
			// Wraps a plain graphics and page rectangle so the page logic above can be used
			// without a host print context.
			SafetyPrintContext ctx = new SafetyPrintContext(g, pageRect);
			bool bRet = PrintPage(ctx, out nConsumedHeight);
			return bRet;
		}
		#endregion

		#region not implemented

		class SafetyPrintContext : IPrintContext
		{
			private Graphics _g;
			private Rectangle _pageRect;

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="g"></param>
			/// <param name="pageRect"></param>
			public SafetyPrintContext(Graphics g, Rectangle pageRect)
			{
				this._g = g;
				this._pageRect = pageRect;
			}

			/// <summary>
			/// The print device.
			/// </summary>
			public Graphics Graphics
			{
				get { return _g; }
			}
			/// <summary>
			/// The printable print area of this page.
			/// </summary>
			public Rectangle ThisPageRect
			{
				get { return _pageRect; }
				set { _pageRect = value; }
			}
			/// <summary>
			/// The drawable printing area of this page.
			/// </summary>
			public Rectangle FullPageRect
			{
				// The whole page and the printable area are the same rectangle here.
				get { return _pageRect; }
			}
			/// <summary>
			/// Zero Based Positive number of current page.
			/// </summary>
			public int CurrentPage
			{
				// Always reports page 0, because this context does not count pages.
				get { return 0; }
			}

			/// <summary>
			/// Not supported by this print context.
			/// </summary>
			/// <param name="stCaption"></param>
			/// <param name="nRelativeCaptionLevel"></param>
			/// <param name="nStartPosition"></param>
			/// <param name="nConsumedHeight"></param>
			/// <returns></returns>
			public bool AddCaption(string stCaption, int nRelativeCaptionLevel, int nStartPosition, out int nConsumedHeight)
			{
				// Parts printed through this context must not add captions or glossary entries.
				throw new NotSupportedException();
			}
			/// <summary>
			/// Not supported by this print context.
			/// </summary>
			/// <param name="glossaryEntry"></param>
			public void AddToGlossary(string[] glossaryEntry)
			{
				throw new NotSupportedException();
			}
		}
		#endregion
	}
	#endregion

	#region AbstractSafetyPartPrintPainter
	/// <summary> 
	/// Base class for a painter of safety application objects.
	/// </summary> 
	public abstract class AbstractSafetyPartPrintPainter : IPrintPainterEx
	{
		#region protected members

		/// <summary>
		/// A rectangel defining the area on the output page that can be used by this painter
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected Rectangle _textAreaRect;
		#endregion

		/// <summary>
		/// Base for all implementation of waterfall printers
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="nConsumedHeight"></param>
		/// <returns></returns>
		public abstract bool PrintPage(IPrintContext ctx, out int nConsumedHeight);

		/// <summary>
		/// Property specifying the part of the output page that the painter is allowed to use
		/// </summary>
		public Rectangle TextAreaRect
		{
			get
			{
				return _textAreaRect;
			}
			set
			{
				_textAreaRect = value;
			}
		}
	}
	#endregion
}
