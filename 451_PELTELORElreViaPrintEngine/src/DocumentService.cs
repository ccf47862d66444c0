/*
 * Prints or previews a document built from an array of object GUIDs, with an optional title page
 * and table of contents. Both paths read the stored page and printer settings and build a
 * DocumentProjectPrintDocument of PrintType.Document. Document first asks the user to confirm a
 * printer and stores that choice before printing. PreviewDocument shows a preview dialog instead
 * and skips the print dialog and storage step. Any exception is reported through the message
 * service under its own key, and the progress callback is finished in a finally block.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PrintEngine
{
	[TypeGuid( "{688BAB36-A415-4322-9734-AC580C921B73}" )]
	public class DocumentService : IDocumentService2
	{
		#region IDocumentService Members
		/// <summary>
		/// If the print dialog is cancelled, the method returns before a progress operation starts,
		/// so there is nothing to finish on that path.
		/// </summary>
		public void Document( Guid[] guidObjectsToDocument, bool bTitlePage, bool bTableOfContents )
		{
			// copy the page and print settings from the option storage to the windows structure
			PageSettings pageSettings;
			PrinterSettings printerSettings;
			OptionsHelper.GetPageAndPrinterSettings( out pageSettings, out printerSettings );

			PrintDialog dlgPrint = new PrintDialog();
			dlgPrint.AllowPrintToFile = true;
			dlgPrint.AllowSelection = false;
			dlgPrint.AllowSomePages = false;
			dlgPrint.PrinterSettings = printerSettings;
			if ( dlgPrint.ShowDialog( APEnvironment.FrameForm ) != DialogResult.OK )
			{
				return;
			}

			// The settings are written back before printing starts, so the user's printer choice
			// is kept even if printing later throws.
			OptionsHelper.SetPageAndPrinterSettings( pageSettings, dlgPrint.PrinterSettings );

			// The engine's progress callback goes to the document, and the finally block ends it
			// whether printing succeeds or fails.
			IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			try
			{
				using(DocumentProjectPrintDocument document = new DocumentProjectPrintDocument( guidObjectsToDocument,
																								bTitlePage,
																								bTableOfContents,
																								PrintType.Document,
																								progressCallback,
																								false,
																								pageSettings,
																								printerSettings ))
				{
					document.Print();
				}
			}
			catch( Exception ex )
			{
				APEnvironment.MessageService.Error( ex.Message, "DocumentError", ex );
			}
			finally
			{
				if ( progressCallback != null )
				{
					progressCallback.Finish();
				}
			}
		}

		public void PreviewDocument( IWin32Window parentWindow, Guid[] guidObjectsToDocument, bool bTitlePage, bool bTableOfContents )
		{
			OurPrintPreviewDialog previewDlg = new OurPrintPreviewDialog();
			// Progress comes from the preview dialog itself rather than from the engine.
			IProgressCallback progressCallback = previewDlg.StartLengthyOperation();
			try
			{
				// copy the page and print settings from the option storage to the windows structure
				PageSettings pageSettings;
				PrinterSettings printerSettings;
				OptionsHelper.GetPageAndPrinterSettings( out pageSettings, out printerSettings );

				DocumentProjectPrintDocument document = new DocumentProjectPrintDocument( guidObjectsToDocument,
					bTitlePage,
					bTableOfContents,
					PrintType.Document,
					progressCallback,
					false,
					pageSettings,
					printerSettings );
				previewDlg.Document = document;
				previewDlg.ShowDialog( parentWindow );
				// ShowDialog blocks until the preview closes, so the document is disposed only
				// after viewing ends.
				document.Dispose();
			}
			catch( Exception ex )
			{
				APEnvironment.MessageService.Error( ex.Message, "PreviewDocumentError", ex );
			}
			finally
			{
				if ( progressCallback != null )
				{
					progressCallback.Finish();
				}
			}
		}
		#endregion
	}
}
