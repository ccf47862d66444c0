/*
 * Prints a property accessor as its declaration part followed by its implementation part, each
 * produced by a print painter obtained from the matching editor view. AccessorPrintPainter keeps a
 * flag that moves it from the declaration painter to the implementation painter once the former
 * returns false. On the page where that happens it draws a gray separator and recursively
 * continues with the implementation in the remaining space. PrintPainterWrapper adapts an
 * IPrintPainter to IPrintPainterEx, and AccessorTextDocumentProvider returns the text document of
 * an accessor's declaration.
 */
using System;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using _3S.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace _3S.ElreVia.PropertyEditor
{
	/// <summary>
	/// The AccessorPrintPainter class holds two printpainters, one for the declaration
	/// part and one for the implementation part.
	/// </summary>
	internal class AccessorPrintPainter : IPrintPainterEx
	{
		private IPrintPainterEx _interfacePrintPainter;
		private IPrintPainterEx _implementationPrintPainter;
		/// <summary>
		/// Becomes true once the declaration has no more pages or cannot be printed; from then on
		/// every call prints the implementation.
		/// </summary>
		private bool _bInterfacePrinted = false;
		private System.Drawing.Font _font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12);
		
		/// <summary>
		/// constructor of the AccessorPrintPainter
		/// </summary>
		/// <param name="interfaceEditorView">editor view of the declaration part</param>
		/// <param name="implementationEditorView">editor view of the implementation part</param>
		/// <param name="nPosition">beginnging of the text in the editor view</param>
		/// <param name="nLength">length of the text</param>
		public AccessorPrintPainter(IEditorView interfaceEditorView, IEditorView implementationEditorView, long nPosition, int nLength)
		{
			// IPrintable is tested first. A view supporting neither interface leaves the painter
			// null, which PrintPage reports with a text message instead of content. Both parts get
			// the same position and length.
			if(interfaceEditorView is IPrintable)
				_interfacePrintPainter = new PrintPainterWrapper(((IPrintable)interfaceEditorView).CreatePrintPainter(nPosition, nLength));
			else if(interfaceEditorView is IPrintableEx)
				_interfacePrintPainter = ((IPrintableEx)interfaceEditorView).CreatePrintPainter (nPosition, nLength);

			if(implementationEditorView is IPrintable)
				_implementationPrintPainter = new PrintPainterWrapper(((IPrintable)implementationEditorView).CreatePrintPainter(nPosition, nLength));
			else if(implementationEditorView is IPrintableEx)
				_implementationPrintPainter = ((IPrintableEx)implementationEditorView).CreatePrintPainter (nPosition, nLength);
		}

		#region IPrintPainterEx Members

		/// <summary>
		/// Implementation of the IPrintPainterEx interface
		/// </summary>
		public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
		{
			int nConHeight = 0;
			if(_bInterfacePrinted)
			{
                if (_implementationPrintPainter == null)
                {
                    ctx.Graphics.DrawString("Cannot print the implementation part.", _font, System.Drawing.Brushes.Black, ctx.ThisPageRect.Left, ctx.ThisPageRect.Top);
                    // Consumed height is one text line plus one pixel, e.g. a line height of 18.4
                    // gives 18 + 1 = 19.
                    nConsumedHeight = (int) _font.GetHeight(ctx.Graphics) + 1;
                    return false;
                }
				return _implementationPrintPainter.PrintPage(ctx, out nConsumedHeight);
			}
			else
			{
				if(_interfacePrintPainter == null)
				{
					ctx.Graphics.DrawString("Cannot print the declaration part.", _font, System.Drawing.Brushes.Black, ctx.ThisPageRect.Left, ctx.ThisPageRect.Top);
					nConsumedHeight = (int) _font.GetHeight(ctx.Graphics) + 1;
					// Setting the flag here lets the code below go on to the implementation on
					// this same page, under the message.
					_bInterfacePrinted = true;
				}
				else
				{

					// A true result means the declaration still has pages, so this page holds only
					// declaration text.
					if(_interfacePrintPainter.PrintPage(ctx, out nConsumedHeight))
						return true;
					_bInterfacePrinted = true;
				}
			}
			if(_bInterfacePrinted)
			{
				// The separator sits one line height below the printed text, and the next line
				// reserves two line heights plus one. Example: with 300 consumed and a line height
				// of 18.4, the line is drawn at Top + 318.4 and the consumed height becomes 300 +
				// 36 + 1 = 337.
				ctx.Graphics.DrawLine(System.Drawing.Pens.Gray, ctx.ThisPageRect.Left, ctx.ThisPageRect.Top + nConsumedHeight + _font.GetHeight(ctx.Graphics), ctx.ThisPageRect.Right, ctx.ThisPageRect.Top + nConsumedHeight + _font.GetHeight(ctx.Graphics));
				nConsumedHeight = nConsumedHeight + (2 * (int)_font.GetHeight(ctx.Graphics) + 1);
				System.Drawing.Rectangle newRect = ctx.ThisPageRect;
				// ThisPageRect is shrunk on the shared context and not restored, so the recursive
				// call prints below the separator.
				newRect.Y += nConsumedHeight;
				newRect.Height -= nConsumedHeight;
				ctx.ThisPageRect = newRect;
				// The flag is now true, so the recursion takes the implementation branch; its
				// height is added to the height already used on this page.
				bool bResult = PrintPage(ctx, out nConHeight);
				nConsumedHeight = nConsumedHeight + nConHeight;
				return bResult;
			}
			// Every path through the declaration branch either returns or sets the flag, so this
			// point is not reached.
			System.Diagnostics.Debug.Fail("Should never come here.");
			nConsumedHeight = 0;
			return false;
		}
		#endregion
	}


	/// <summary>
	/// Implements the IPrintPainterEx interface with an IPrintPainter
	/// </summary>
	internal class PrintPainterWrapper : IPrintPainterEx
	{
		private IPrintPainter _pp;
		/// <summary>
		/// ctor.
		/// </summary>
		public PrintPainterWrapper(IPrintPainter pp)
		{
			// In AccessorPrintPainter, a view whose IPrintable.CreatePrintPainter returns null
			// makes this constructor throw ArgumentNullException.
			if (pp == null)
				throw new ArgumentNullException ("pp");
			_pp = pp;
		}
		#region IPrintPainterEx Members

		public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
		{
			// Passes the context's current page rectangle, so a rectangle shrunk by
			// AccessorPrintPainter is used.
			return _pp.PrintPage (ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
		}

		#endregion
	}

    internal class AccessorTextDocumentProvider : ITextDocumentProvider
    {
        #region ITextDocumentProvider Members

        /// <summary>
        /// Only an IPropertyAccessorObject whose Interface is an ITextVarDeclObject yields a
        /// document; any other object, including null, throws ArgumentException.
        /// </summary>
        public ITextDocument GetTextDocument(IObject obj)
        {
            IPropertyAccessorObject propAccessor = obj as IPropertyAccessorObject;
            if (propAccessor != null)
            {
                ITextVarDeclObject textVarDeclObject = propAccessor.Interface as ITextVarDeclObject;
                if (textVarDeclObject != null)
                    return textVarDeclObject.TextDocument;
            }

            throw new ArgumentException("Wrong type.");
        }

        #endregion
    }    
}
