/*
 * Keeps a two-way map between handles of compiled library projects and handles of source library
 * projects loaded alongside them. GetSourceLibraryProjectHandleOrAskForLoad returns a known source
 * handle, or, after a yes/no prompt and a file dialog, opens a read-only project, compares display
 * names with the compiled one and records the pair. The lookup methods return the handle passed in
 * when no pair exists. Source projects held in the map are closed when their pair is replaced, and
 * also when the primary project switches, which clears both maps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Service containing the information about loaded other versions of currently open libs.
	/// </summary>
	[TypeGuid("{FEEE7212-A8C4-48D1-994D-4BEB7C4E4768}")]
	[SystemInterface("PELTELOR.ElreVia.LibManObject.IReloadedSourceLibraries")]
	internal class ReloadedSourceLibraries : IReloadedSourceLibraries, ISystemInstanceRequiresInitialization
	{
        private Dictionary<int, int> _compiledToSource = new Dictionary<int, int>();
        private Dictionary<int, int> _sourceToCompiled = new Dictionary<int, int>();
		
        public ReloadedSourceLibraries()
		{
		}

		#region ISystemInstanceRequiresInitialization Members

		/// <summary>
		/// Subscribes only once all system instances exist; the constructor does no setup.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
		}

		#endregion

        /// <summary>
        /// Two projects match when their display names are equal, ignoring case. Any exception
        /// during the lookup counts as a mismatch.
        /// </summary>
        public bool  CheckLibraryCompatibility(int projectHandle1, int projectHandle2)
        {
            try
            {
                string s1 = Common.GetDisplayName(projectHandle1);
                string s2 = Common.GetDisplayName(projectHandle2);
                return string.Equals(s1, s2, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			Clear();
		}
		
		internal void Clear()
		{
			// The keys of _sourceToCompiled are source handles, so only loaded source projects are
			// closed. Close failures are ignored so that both maps are still cleared.
			foreach(int k in _sourceToCompiled.Keys)
			{
				try
				{
					IProject prj = APEnvironment.Engine.Projects.GetProjectByHandle(k);
					if(prj != null)
						prj.Close();
				}
				catch {}
			}
			
			_compiledToSource.Clear();
			_sourceToCompiled.Clear();
		}

		public void PutSourceLibrary(int nCompiledProjectHandle, int nSourceProjectHandle)
		{
		    // Replacing a pair closes the previously recorded source project and drops both
		    // directions of the old mapping before the new pair is stored.
		    if (_compiledToSource.ContainsKey(nCompiledProjectHandle))
		    {
                try
                {
                    IProject prj = APEnvironment.Engine.Projects.GetProjectByHandle(_compiledToSource[nCompiledProjectHandle]);
                    if (prj != null)
                        prj.Close();

                    _sourceToCompiled.Remove(_compiledToSource[nCompiledProjectHandle]);
                    _compiledToSource.Remove(nCompiledProjectHandle);
                }
                catch {}		
		    }

            _compiledToSource[nCompiledProjectHandle] = nSourceProjectHandle;
            _sourceToCompiled[nSourceProjectHandle] = nCompiledProjectHandle;
		}


		public bool HasSourceLibrary(int nCompiledProjectHandle)
		{
            return _compiledToSource.ContainsKey(nCompiledProjectHandle);			
		}
		
		
		/// <summary>
		/// With no recorded source, the input comes back unchanged; for example, 7 with no entry
		/// returns 7.
		/// </summary>
		public int GetSourceLibraryProjectHandle(int nCompiledProjectHandle)
		{
            if (this._compiledToSource.ContainsKey(nCompiledProjectHandle))
                return this._compiledToSource[nCompiledProjectHandle];
            else
                return nCompiledProjectHandle;
		}
		
		
		/// <summary>
		/// Accepts either kind of handle. A source handle maps to its compiled handle; any other
		/// handle is returned as is.
		/// </summary>
		public int GetCompiledLibraryProjectHandle(int nSourceOrCompiledProjectHandle)
		{
			if(_sourceToCompiled.ContainsKey(nSourceOrCompiledProjectHandle))
                return _sourceToCompiled[nSourceOrCompiledProjectHandle];
			else
				return nSourceOrCompiledProjectHandle;
		}

		public int GetSourceLibraryProjectHandleOrAskForLoad(int compiledProjectHandle)
		{
			// Stays -1 when the user declines the prompt, cancels the dialog, or loads a project
			// that does not match.
			int nSourceProjectHandle = -1;
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(compiledProjectHandle);
			Debug.Assert(project != null);
			if(HasSourceLibrary(project.Handle))
			{
				nSourceProjectHandle = GetSourceLibraryProjectHandle(project.Handle);
			}
			else if(APEnvironment.MessageService.Prompt(string.Format(Strings.PromptLoadSourceForCompiledLibrary, project.Id), PromptChoice.YesNo, PromptResult.Yes, "PromptLoadSourceForCompiledLibrary", project.Id) == PromptResult.Yes)
			{
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.DefaultExt = "library";
				dialog.Filter = Strings.LoadSourceLibrary_Filter;
				dialog.Title = Strings.LoadSourceLibrary_Title;
				
				Guid guid = new Guid("{F393F341-518B-4b85-8025-52D3A46B5FAD}");
				// The fixed Guid is the key under which FileDialogHelper stores and restores this
				// dialog's state.
				FileDialogHelper.RestoreState(dialog, guid);						
				if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
                    try
                    {
                        IProject prjSource = APEnvironment.Engine.Projects.OpenProject(dialog.FileName, new Guid[] { ProjectAttributes.ReadOnly });
                        Debug.Assert(prjSource != null);
                        prjSource.Id = "Reloaded:" + project.Id;
                        if (CheckLibraryCompatibility(prjSource.Handle, project.Handle))
                        {
                            PutSourceLibrary(project.Handle, prjSource.Handle);
                            nSourceProjectHandle = GetSourceLibraryProjectHandle(project.Handle);                            
                        }
                        else
                        {
                            // error message
                            APEnvironment.MessageService.Error(string.Format(Strings.SourceLibraryMismatch, project.Id), "SourceLibraryMismatch", project.Id);
                            try
                            {
                                prjSource.Close();
                            }
                            catch { }
                            prjSource = null;
                            nSourceProjectHandle = -1;                                
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures while opening or checking are shown as an error message and not
                        // passed on to the caller.
                        APEnvironment.MessageService.Error(e.Message, "OpenOnlineEditorViewError");
                    }
				}				
			}
			return nSourceProjectHandle;
		}
	}
}
