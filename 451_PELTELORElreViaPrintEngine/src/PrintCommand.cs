/*
 * Defines four standard commands in the print category. They print the editor view in front,
 * document chosen project objects, edit page setup through a workspace editor, and preview the
 * editor view in front. Each takes its name and description from resource strings, uses the name
 * as its tooltip and is hidden in context menus. ExecuteBatch rejects a null array, any argument
 * and a missing frame before it shows any UI. Printing and documenting read the stored page and
 * printer settings, let the user confirm the printer and store the result before printing; preview
 * reads the same settings without that dialog.
 */
using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PrintEngine;
using PELTELOR.ElreVia.WorkspaceEditor;
using PELTELOR.ElreVia.WorkspaceObject;

using System.Drawing.Printing;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.PrintEngine
{
	[TypeGuid("{7D2665C9-3F4A-4df1-A514-899FB70DF440}")]
	[AssociatedOnlineHelpTopic( "elrevia.chm::/_fenvavel_cmd_print.htm" )]
	[AssociatedOnlineHelpTopic( "elrevia.chm::/Print.htm" )]
	[AssociatedOnlineHelpTopic( "core.PrintEngine.Print.chm::/Print....htm" )]
	public class PrintCommand : IStandardCommand
	{
		#region IStandardCommand Members
		/// <summary>
		/// No batch arguments are produced, which matches ExecuteBatch: it throws when given even
		/// one argument.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Returns false for a context menu and true otherwise, so the command is offered only
		/// outside context menus.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		/// <summary>
		/// The large icon slot reuses the small icon.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PrintCommandDescription");
			}
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PrintCommandName");
			}
		}

		/// <summary>
		/// Only a frame and some editor view in front are required. Whether the view is printable
		/// is checked later, in ExecuteBatch.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null;
			}
		}

		/// <summary>
		/// The checks run in a fixed order: null array, then argument count, then frame. Only after
		/// all three pass does any dialog appear, because the rest needs the frame window as owner.
		/// </summary>
		public void ExecuteBatch( string[] arguments )
		{
			if ( arguments == null )
			{
				throw new ArgumentNullException( "arguments" );
			}
			if ( arguments.Length != 0 )
			{
				// The command path, the actual count and the expected count of zero are passed.
				// For example, one argument gives (BatchCommand, 1, 0).
				throw new BatchTooManyArgumentsException( this.BatchCommand, arguments.Length, 0 );
			}
			if ( APEnvironment.Engine.Frame == null )
			{
				throw new BatchInteractiveException( this.BatchCommand );
			}

			System.Drawing.Printing.PageSettings pageSettings;
			System.Drawing.Printing.PrinterSettings printerSettings;
			// The print dialog starts from the printer settings read here, and the page settings
			// go to the document unchanged.
			OptionsHelper.GetPageAndPrinterSettings( out pageSettings, out printerSettings );

			PrintDialog dlgPrint = new PrintDialog();
			dlgPrint.AllowPrintToFile = true;
			// Unlike the document command, selection is allowed here, and a Selection print range
			// becomes the document's selection flag.
			dlgPrint.AllowSelection = true;
			dlgPrint.AllowSomePages = false;
			dlgPrint.PrinterSettings = printerSettings;
			if ( dlgPrint.ShowDialog( APEnvironment.FrameForm ) == DialogResult.OK )
			{
				// Settings are stored only on OK. Cancel leaves the stored settings untouched and
				// prints nothing.
				OptionsHelper.SetPageAndPrinterSettings( pageSettings, dlgPrint.PrinterSettings );

				// The printable check runs after the dialog, so a view that is neither IPrintable
				// nor IPrintableEx still shows the dialog and stores settings before the error
				// appears.
				if (APEnvironment.Engine.Frame.EditorViewInFront is IPrintable || APEnvironment.Engine.Frame.EditorViewInFront is IPrintableEx)
				{
					// Printing the selection is passed through as a flag: it is true only when the
					// dialog's print range is Selection. Pages come from the stored page settings,
					// as in the preview.
					using ( SingleEditorPrintDocument document = new SingleEditorPrintDocument( APEnvironment.Engine.Frame.EditorViewInFront,
																								dlgPrint.PrinterSettings.PrintRange == PrintRange.Selection,
																								PrintType.Printer,
																								false,
																								pageSettings,
																								dlgPrint.PrinterSettings ) )
					{
						// The using block disposes the document even if Print throws. There is no
						// catch here, so such an exception reaches the caller of ExecuteBatch.
						document.Print();
	}
				}
				else
				{
					string message;
					// This resource string is reported under the same key as its resource name.
					message = APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "CannotPrintThisEditorView" );
					APEnvironment.MessageService.Error( message, "CannotPrintThisEditorView" );
				}
			}
		}

		public void AddedToUI()
		{ }

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon( this.GetType(), "PELTELOR.ElreVia.PrintEngine.Resources.PrintSmall.ico" );
			}
		}

		public void RemovedFromUI()
		{ }

		public Guid Category
		{
			get
			{
				return PrintCommandsCategory.TypeGuid;
			}
		}

		public string[] BatchCommand
		{
			get
			{
				return s_aCommand;
			}
		}
		#endregion

		/// <summary>
		/// This is the batch command path. All four commands in this file share the first word
		/// "print" and differ in the second.
		/// </summary>
		private static readonly string[] s_aCommand = new string[] { "print", "print" };
	}

	[TypeGuid("{06AF8574-32BA-4ef2-A9FA-DA024E0A9311}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_document_project.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Document.htm")]
	[AssociatedOnlineHelpTopic("core.PrintEngine.Print.chm::/Document....htm")]
	public class DocumentCommand : IStandardCommand
	{
		#region IStandardCommand Members
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		public bool IsVisible( bool bContextMenu )
		{
			return !bContextMenu;
		}

		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "DocumentCommandDescription" );
			}
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "DocumentCommandName" );
			}
		}

		/// <summary>
		/// Only a primary project is required. The frame is checked separately in ExecuteBatch.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return APEnvironment.Engine.Projects.PrimaryProject != null;
			}
		}

		public void ExecuteBatch( string[] arguments )
		{
			if ( arguments == null )
			{
				throw new ArgumentNullException( "arguments" );
			}
			if ( arguments.Length != 0 )
			{
				throw new BatchTooManyArgumentsException( this.BatchCommand, arguments.Length, 0 );
			}
			if ( APEnvironment.Engine.Frame == null )
			{
				throw new BatchInteractiveException( this.BatchCommand );
			}

			// The object selection dialog comes first. Cancelling it returns before any settings
			// are read or the print dialog appears.
			DocumentProjectDialog dlgDocumentProject = new DocumentProjectDialog();
			if ( dlgDocumentProject.ShowDialog( APEnvironment.FrameForm ) != DialogResult.OK )
			{
				return;
			}

			System.Drawing.Printing.PageSettings pageSettings;
			System.Drawing.Printing.PrinterSettings printerSettings;
			OptionsHelper.GetPageAndPrinterSettings( out pageSettings, out printerSettings );

			PrintDialog dlgPrint = new PrintDialog();
			dlgPrint.AllowPrintToFile = true;
			// Neither a selection nor a page range can be chosen here; the user picks only the
			// printer and print-to-file.
			dlgPrint.AllowSelection = false;
			dlgPrint.AllowSomePages = false;
			dlgPrint.PrinterSettings = printerSettings;
			if ( dlgPrint.ShowDialog( APEnvironment.FrameForm ) != DialogResult.OK )
			{
				return;
			}

			OptionsHelper.SetPageAndPrinterSettings( pageSettings, dlgPrint.PrinterSettings );
			// even when do not print to printer (or at all) a use printer settings for the 
			// page width (A4 or Letter), because we do not have (or do not want)another
			// setting for this

			IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			try
			{
				// The object GUIDs, title page flag and table of contents flag all come from the
				// project dialog's choices.
				using(DocumentProjectPrintDocument document = new DocumentProjectPrintDocument( dlgDocumentProject.SelectedObjects, 
																				  dlgDocumentProject.TitlePage, 
																				  dlgDocumentProject.Toc,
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

		public void AddedToUI()
		{ }

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon( this.GetType(), "PELTELOR.ElreVia.PrintEngine.Resources.PrintSmall.ico" );
			}
		}

		public void RemovedFromUI()
		{ }

		public Guid Category
		{
			get
			{
				return PrintCommandsCategory.TypeGuid;
			}
		}

		public string[] BatchCommand
		{
			get
			{
				return s_aCommand;
			}
		}
		#endregion

		/// <summary>
		/// The batch path pairs "print" with "document".
		/// </summary>
		private static readonly string[] s_aCommand = new string[] { "print", "document" };
	}

	[TypeGuid("{85E0C017-3844-4550-9668-09CC4BAF5611}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_page_setup.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Page_Setup.htm")]
	[AssociatedOnlineHelpTopic("core.PrintEngine.Print.chm::/Page_Setup....htm")]
	public class PageSetupCommand : IStandardCommand
	{
		#region Static members
		/// <summary>
		/// Workspace object
		/// </summary>
		private static readonly Guid GUID_WORKSPACEOBJECT = new Guid( "{6470A90F-B7CB-43ac-9AE5-94B2338B4573}" );

		/// <summary>
		/// Page Setup editor
		/// </summary>
		private static readonly Guid GUID_PAGESETUPEDITOR = new Guid( "{0C30F12B-D458-4d81-9934-FF6943CC8F14}" );
		#endregion

		#region IStandardCommand Members
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		public bool IsVisible( bool bContextMenu )
		{
			return !bContextMenu;
		}

		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "PageSetupCommandDescription" );
			}
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "PageSetupCommandName" );
			}
		}

		public bool Enabled
		{
			get
			{
				// Enabled only while a primary project exists, which ExecuteBatch then reads
				// without checking again.
				return APEnvironment.Engine.Projects.PrimaryProject != null;
			}
		}

		public void ExecuteBatch( string[] arguments )
		{
			if ( arguments == null )
			{
				throw new ArgumentNullException( "arguments" );
			}
			if ( arguments.Length != 0 )
			{
				throw new BatchTooManyArgumentsException( this.BatchCommand, arguments.Length, 0 );
			}
			if ( APEnvironment.Engine.Frame == null )
			{
				throw new BatchInteractiveException( this.BatchCommand );
			}

			// This repeats the Enabled condition, and the assert is checked only in debug builds.
			Debug.Assert( APEnvironment.Engine.Projects.PrimaryProject != null );
			int project = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			// The workspace editor is bound to the project's workspace object, reloaded, and then
			// opened on the page setup editor. This happens before it is registered with the
			// editor manager and shown.
			IWorkspaceEditor workspaceEditor = APEnvironment.CreateWorkspaceEditor();
			workspaceEditor.Editor.SetObject( project, PageSetupCommand.GUID_WORKSPACEOBJECT );
			workspaceEditor.Editor.Reload();
			workspaceEditor.InitializeSelection( PageSetupCommand.GUID_PAGESETUPEDITOR );

			APEnvironment.Engine.EditorManager.AddEditor( (IEditor)workspaceEditor );

			DialogResult result = workspaceEditor.Form.ShowDialog( APEnvironment.FrameForm );
			// SaveEditor is called on every path, with true only for OK, so Cancel passes false.
			APEnvironment.Engine.EditorManager.SaveEditor( (IEditor)workspaceEditor, result == DialogResult.OK );

			// The editor is closed after saving, whatever result the dialog returned.
			APEnvironment.Engine.EditorManager.CloseEditor( (IEditor)workspaceEditor );
	}

		public void AddedToUI()
		{ }

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon( this.GetType(), "PELTELOR.ElreVia.PrintEngine.Resources.PageSetupSmall.ico" );
			}
		}

		public void RemovedFromUI()
		{ }

		public Guid Category
		{
			get
			{
				return PrintCommandsCategory.TypeGuid;
			}
		}

		public string[] BatchCommand
		{
			get
			{
				return s_aCommand;
			}
		}
		#endregion

		private static readonly string[] s_aCommand = new string[] { "print", "pagesetup" };
	}

	[TypeGuid("{4DAE020B-79A4-4CDE-AF3D-0FD1D276E887}")]
	public class PrintPreviewCommand : IStandardCommand
	{
		#region IStandardCommand Members
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		public bool IsVisible( bool bContextMenu )
		{
			return !bContextMenu;
		}

		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "PrintPreviewCommandDescription" );
			}
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "PrintPreviewCommandName" );
			}
		}

		/// <summary>
		/// The same condition as printing: a frame and an editor view in front.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null;
			}
		}

		public void ExecuteBatch( string[] arguments )
		{
			if ( arguments == null )
			{
				throw new ArgumentNullException( "arguments" );
			}
			if ( arguments.Length != 0 )
			{
				throw new BatchTooManyArgumentsException( this.BatchCommand, arguments.Length, 0 );
			}
			if ( APEnvironment.Engine.Frame == null )
			{
				throw new BatchInteractiveException( this.BatchCommand );
			}

			// Here the printable check runs before any dialog, so a view that cannot print only
			// produces the error message.
			if (APEnvironment.Engine.Frame.EditorViewInFront is IPrintable || APEnvironment.Engine.Frame.EditorViewInFront is IPrintableEx)
			{
				OurPrintPreviewDialog dialog = new OurPrintPreviewDialog();
				// Progress belongs to the preview dialog, and the finally block finishes it even
				// if building the document throws.
				IProgressCallback progressCallback = dialog.StartLengthyOperation();
				try
				{
					PageSettings pageSettings;
					PrinterSettings printerSettings;
					OptionsHelper.GetPageAndPrinterSettings( out pageSettings, out printerSettings );

					// The selection flag is false, so the whole view is previewed. The stored
					// settings are used as they are, with PrintType.Printer as in the print
					// command.
					SingleEditorPrintDocument document = new SingleEditorPrintDocument( APEnvironment.Engine.Frame.EditorViewInFront,
																						false,
																						PrintType.Printer,
																						false,
																						pageSettings,
																						printerSettings );
					dialog.Document = document;
					// ShowDialog blocks until the preview closes, and only then is the document
					// disposed.
					dialog.ShowDialog( APEnvironment.FrameForm );
					document.Dispose();
				}
				catch( Exception ex )
				{
					APEnvironment.MessageService.Error( ex.Message, "PrintPreviewError", ex );
				}
				finally
				{
					if ( progressCallback != null )
					{
						progressCallback.Finish();
					}
				}
			}
			else
			{
				string message;
				message = APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "CannotPrintThisEditorView" );
				APEnvironment.MessageService.Error( message, "CannotPrintThisEditorView" );
			}
		}

		public void AddedToUI()
		{ }

		public Icon SmallIcon
		{
			get
			{
				// No icon is supplied, so LargeIcon also returns null.
				return null;
			}
		}

		public void RemovedFromUI()
		{ }

		public Guid Category
		{
			get
			{
				return PrintCommandsCategory.TypeGuid;
			}
		}

		public string[] BatchCommand
		{
			get
			{
				return s_aCommand;
			}
		}
		#endregion

		/// <summary>
		/// The batch path pairs "print" with "printpreview".
		/// </summary>
		private static readonly string[] s_aCommand = new string[] { "print", "printpreview" };
	}
}
