/*
 * Adds a navigator context-menu command that imports PLCopen XML objects from a user-chosen file
 * into the application that owns the selected object. CreateBatchArguments shows a file dialog and
 * returns the chosen path, or an empty array on cancel. ExecuteBatch passes that path, the primary
 * project handle and the application's GUID to ImportXml. ImportXml keeps only the objects that
 * accept that parent, adds their descendants through Flatten, and hands the list to the import
 * service while a lengthy-operation callback shows progress and receives messages through the
 * reporter.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AlleTro.Errortext_Handling
{
	[TypeGuid("{0E72E395-253F-494F-8A37-BFA658C24785}")]
	public class ImportCommand  : AbstractMachineModuleTemplateCommand
	{
		private static readonly IMessageCategory MESSAGE_CATEGORY = new PLCopenXMLExportMessageCategory();

		internal static readonly Guid ImportServiceGuid = new Guid("{6A91E8FB-0A23-4085-93D7-2079ACC8DF8A}");

		public override string[] CreateBatchArguments()
		{
			FileInfo projectFileInfo = new FileInfo(APEnvironment.Engine.Projects.PrimaryProject.Path);
			String[] importBatchArguments;
			OpenFileDialog openFileDialog = new OpenFileDialog();

			openFileDialog.InitialDirectory = projectFileInfo.DirectoryName;
			openFileDialog.Filter =
				"xml files (*.xml)|*.xml|All files (*.*)|*.*";
			openFileDialog.FilterIndex = 1;
			openFileDialog.RestoreDirectory = true;

			// A cancelled dialog yields an empty array, which ExecuteBatch treats as nothing to do
			// rather than as an error.
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				importBatchArguments = new string[] { openFileDialog.FileName };
			}
			else
			{
				importBatchArguments = new string[0];
			}
			return importBatchArguments;


		}

		public override string Description
		{
			get { return global::AlleTro.Properties.Resources.ImportErrorTextDescription; }
		}

		public override bool Enabled
		{
			// Unlike IsVisible, this does not require a context menu, so the enabled state is the
			// same wherever the command is queried.
			get { return base.Enabled && IsValidImportPosition() && APEnvironment.Engine.Frame.ActiveView is _3S.ElreVia.NavigatorControl.INavigatorControl; }
		}
		public override void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments == null");
			}
			// Zero arguments is the cancel case from CreateBatchArguments, and more than one path
			// is rejected.
			if (arguments.Length == 0)
			{
				return;
			}
			if (arguments.Length != 1)
			{
				throw new InvalidOperationException("arguments.Length != 1");
			}
			var stPath = arguments[0];
			var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // The import parent is the application found from the selection, not the selected
            // folder itself.
            var application = AlleTroHelper.GetApplication(AlleTroHelper.GetSelectedObject());

			ImportXml(stPath, projectHandle, application.ObjectGuid);

			return;
		}

		public override bool IsVisible(bool bContextMenu)
		{
			return bContextMenu && base.Enabled && IsValidImportPosition() && APEnvironment.Engine.Frame.ActiveView is _3S.ElreVia.NavigatorControl.INavigatorControl;
		}

		public override string Name
		{
			get { return global::AlleTro.Properties.Resources.ImportErrorTextName; }
		}

		public override System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}
		public override System.Drawing.Icon SmallIcon
		{
			get { return global::AlleTro.Properties.Resources.Import; }
		}

		public override string ToolTipText
		{
			get { return Description; }
		}

		private bool IsValidImportPosition()
		{
			//  Only show for the machine module sources folder
			var metaObjectStub = AlleTroHelper.GetSelectedObject();
			if (metaObjectStub == null)
			{
				return false;
			}
			ISVNode svNode = AlleTroHelper.GetSVNode(metaObjectStub.ObjectGuid, metaObjectStub.ProjectHandle);
			return svNode.IsFolder && svNode.Name == RefactoringConstants.A70_MACHINE_MODULE_SOURCES;
		}

		internal static void ImportXml(string stPath, int nProjectHandle, Guid parentObject)
		{
			using (FileStream fileStream = new AuthFileStream(stPath, FileMode.Open, FileAccess.Read))
			{
				IPLCopenXMLImportService importService = APEnvironment.CreatePLCopenXMLImportService();
				IPLCopenXMLFile xmlFile = importService.Open(fileStream);
				IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
				try
				{
					callback.Abortable = true;
					// The progress total is the number of top-level objects in the file, while the
					// reporter advances it once for each object it reports on.
					callback.NextTask(global::AlleTro.Properties.Resources.ImportingObjects_Task, xmlFile.Objects.Length, global::AlleTro.Properties.Resources.ImportingObjects_Unit);
					PLCopenXMLImportReporter reporter = new PLCopenXMLImportReporter(callback);
					ICollection<IPLCopenXMLImportObject> importObjects = FilterForParents(xmlFile.Objects, nProjectHandle, parentObject, reporter);
					// Throwing here still runs the finally block, so the progress callback is
					// finished before the exception leaves the method.
					if (importObjects.Count == 0)
					{
						throw new Exception(global::AlleTro.Properties.Resources.NoImportableObjects);
					}
					// The newer service interface is preferred when available; otherwise the older
					// overload is called, which lacks the extra boolean argument.
					IPLCopenXMLImportService2 importService2 = importService as IPLCopenXMLImportService2;
					if (importService2 != null)
					{
						importService2.Import(nProjectHandle, parentObject, xmlFile, Flatten(importObjects), false, true, reporter);
					}
					else
					{
						importService.Import(nProjectHandle, parentObject, xmlFile, Flatten(importObjects), false, reporter);
					}
				}
				catch (OperationCanceledException)
				{
				}
				finally
				{
					callback.Finish();
				}
			}
		}

		private static ICollection<IPLCopenXMLImportObject> FilterForParents(IPLCopenXMLImportObject[] objects, int nParentProject, Guid parentGuid, IPLCopenXMLImportReporter reporter)
		{
			IObject parent = null;
			// An empty GUID leaves parent null, and each object decides through
			// AcceptsParentObject whether a null parent is acceptable.
			if (parentGuid != Guid.Empty)
			{
				parent = APEnvironment.ObjectMgr.GetObjectToRead(nParentProject, parentGuid).Object;
			}

			List<IPLCopenXMLImportObject> acceptedObjects = new List<IPLCopenXMLImportObject>(objects.Length);
			foreach (IPLCopenXMLImportObject importObject in objects)
			{
				if (importObject.AcceptsParentObject(parent))
				{
					acceptedObjects.Add(importObject);
				}
				else if (importObject.Type != PLCopenXMLObjectType.ProjectInformation)
				{
					reporter.ReportError(string.Format(global::AlleTro.Properties.Resources.ObjectInvalidOrNotAcceptedByParent, importObject.Name));
					reporter.ReportSkipped(importObject.Name);
				}
			}
			return acceptedObjects;
		}

		private static IEnumerable<IPLCopenXMLImportObject> Flatten(IEnumerable<IPLCopenXMLImportObject> objects)
		{
			if (objects == null)
			{
				yield break;
			}
			// Yields in depth-first pre-order: for A with children B and D, where B has child C,
			// the order is A, B, C, D. Children are taken from accepted parents without being
			// filtered themselves.
			foreach (IPLCopenXMLImportObject importObject in objects)
			{
				yield return importObject;
				foreach (IPLCopenXMLImportObject child in Flatten(importObject.Children))
				{
					yield return child;
				}
			}
		}
	}
}
