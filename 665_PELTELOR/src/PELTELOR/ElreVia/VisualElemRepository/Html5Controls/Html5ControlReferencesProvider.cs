/*
 * Reads and writes the Html5Control references of the primary project through the project options
 * exposed by OptionsHelper. Both methods accept only the primary project's handle, and that check
 * is the handle's only use.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    [TypeGuid("{2C30DE12-23CD-40C9-B2AF-E754068016B3}")]
    public class Html5ControlReferencesProvider : IHtml5ControlReferencesProvider
    {
        public IHtml5ControlReferences LoadFromProject(int projectHandle)
        {
            CheckProjectPreconditions(projectHandle, "LoadFromProject");

            return OptionsHelper.Html5ControlReferences;
        }

        public void SaveToProject(int projectHandle, IHtml5ControlReferences references)
        {
            CheckProjectPreconditions(projectHandle, "SaveToProject");

            // The assignment runs inside a ProjectOptionsModifyHelper scope, which is disposed
            // even if the assignment throws.
            using (new ProjectOptionsModifyHelper())
            {
                OptionsHelper.Html5ControlReferences = references;
            }
        }

        private void CheckProjectPreconditions(int projectHandle, string caller)
        {
            // No primary project gives InvalidOperationException, and any other handle gives
            // ArgumentException; both messages name the calling method.
            if (APEnvironment.Engine.Projects.PrimaryProject == null) { throw new InvalidOperationException("Html5ControlReferencesProvider." + caller + " is only supported when there is a primary project"); }
            if (projectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle) { throw new ArgumentException("Html5ControlReferencesProvider." + caller + " is only supported for the primary project", "projectHandle"); }
        }
    }
}
