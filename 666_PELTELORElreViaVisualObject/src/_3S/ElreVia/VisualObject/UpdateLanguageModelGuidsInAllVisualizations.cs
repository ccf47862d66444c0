/*
 * Rebuilds the language model entries of every visualization object in the primary project and
 * commits each object back. ExecuteBatch takes each object for modification, removes the language
 * model registered for it and asks its LanguageModelEntries to update. The object is always passed
 * back through SetObject, even after a failure. Failures are collected per object under its full
 * name and reported together in one error message once the progress display has finished.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	#region Using directives
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Text;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.AP;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Engine;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualObject.CodeGeneration;
	#endregion

	/// <summary>
	/// Command to resync the language model entries between visualization code and the CodeRef property
	/// </summary>
	[TypeGuidAttribute("{372C6DF1-9777-495F-A2B4-80C2A0F53351}")]
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class UpdateLanguageModelGuidsInAllVisualizations : IStandardCommand
	{
		#region ICommand implementation

		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public void AddedToUI()
		{
			// NOP
		}

		public void RemovedFromUI()
		{
			// NOP
		}
		#endregion

		#region IStandardCommand Implementation

		public Guid Category 
		{
			get { return new Guid("{A1E02DE2-F18A-4EA4-B2DC-56537264BC62}"); }
		}

		public string Name 
		{
			get { return "TODO: Reset and update languagemodelguids"; }
		}

		public string Description 
		{
			get{ return this.Name; }
		}

		public string ToolTipText 
		{
			get{ return this.Description; }
		}

		public System.Drawing.Icon SmallIcon 
		{
			get { return null; }
		}

		public System.Drawing.Icon LargeIcon 
		{
			get { return null; }
		}
		
		public bool Enabled 
		{
			// IsVisible(true) is always false, so the command is enabled exactly when a primary
			// project is open.
			get { return IsVisible(true) || IsVisible(false); }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu &&
				   ((IProject)APEnvironment.Engine.Projects.PrimaryProject != null);
		}

		/// <summary>@CDP:list of strings: Batchcommand: updatelmguids</summary>
		/// <remarks>@ssm</remarks>
		public string[] BatchCommand 
		{
			get { return new string[] { "internal", "updatelmguids" }; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			IMetaObjectStub[] visualizations = GetAllVisualizationStubs();

			Dictionary<string, string> dictErrors = new Dictionary<string, string>();

			IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();

			try
			{
				progress.NextTask("Updating Visus", 
					              visualizations.Length,
					              "Visualizations");

				foreach (IMetaObjectStub vis in visualizations)
				{
					progress.TaskProgress(vis.Name);

					IMetaObject visuMObj = null;
					try
					{
						visuMObj = APEnvironment.ObjectMgr.GetObjectToModify(vis.ProjectHandle, vis.ObjectGuid);

						// The old language model is removed before the entries update. The cast
						// below throws for an object that is not a VisualObject, and that
						// exception is recorded like any other.
						LanguageModelUtils.RemoveLanguageModelOfObject(visuMObj.ProjectHandle, visuMObj.ObjectGuid);

						VisualObject visu = (VisualObject)visuMObj.Object;

						if (visu.LanguageModelEntries != null)
						{
							visu.LanguageModelEntries.Update();
						}
					}
					catch (Exception e)
					{
						dictErrors.Add(APEnvironment.ObjectMgr.GetFullName(vis.ProjectHandle, vis.ObjectGuid),
							           e.Message);
					}
					finally
					{
						// Runs whether or not the update succeeded, so every object obtained for
						// modification is passed back to SetObject.
						if (visuMObj != null)
							APEnvironment.ObjectMgr.SetObject(visuMObj, true, null);
					}
				}
			}
			finally
			{
				progress.Finish();
			}

			if (dictErrors.Count > 0)
			{
				StringBuilder stbErrors = new StringBuilder();
				stbErrors.AppendLine("The following errors occured:");
				stbErrors.Append(Environment.NewLine);
				int count = 0;
				foreach (var kvp in dictErrors)
				{
					// Each message is cut to 120 characters plus " <...>" before line breaks are
					// replaced, so a 200-character message becomes 126 characters, and each CRLF
					// inside the first 120 counts as two of them.
					string shortError = kvp.Value;
					if (shortError.Length > 120)
						shortError = shortError.Substring(0, 120) + " <...>";

					shortError = shortError.Replace("\r\n", " ");

					// Each entry puts the object name on one line and the tab-indented message on
					// the next.
					stbErrors.AppendLine(String.Format("• {0}:{1}\t{2}", kvp.Key, Environment.NewLine, shortError));
					count++;

					// Stops after ten entries and appends the <...> marker; with exactly ten
					// errors the marker still appears.
					if (count == 10)
					{
						stbErrors.Append("<...>");
						stbErrors.Append(Environment.NewLine);
						break;
					}
				}
				stbErrors.Append(Environment.NewLine);

				APEnvironment.MessageService.Error(stbErrors.ToString(),
					                               "VisualObject_UpdateLMGuids_Error");
			}
		}

		IMetaObjectStub[] GetAllVisualizationStubs()
		{
			int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(projHandle);
			List<IMetaObjectStub> objectList = new List<IMetaObjectStub>();

			foreach (Guid guid in guids)
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, guid);

				// Same selection as the dump command: VisualObject or any subclass.
				if (typeof(VisualObject).IsAssignableFrom(stub.ObjectType))
					objectList.Add(stub);
			}

			return objectList.ToArray();
		}

		#endregion
	}
}
