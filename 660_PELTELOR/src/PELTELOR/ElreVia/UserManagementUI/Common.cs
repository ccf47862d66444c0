using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Engine;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Defines common properties in user management user interfaces
	/// </summary>
	public abstract class Common
	{
        // GUID of the project information object
        private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

        // Retrieve title, version, and company and build display name, i.e. "<title>, <version.ToString()> (<company>)"
        /// <summary>
        /// Retrieves the project subject considering the projects title, version and company.
        /// </summary>
        /// <param name="project">
        /// The project
        /// </param>
        /// <remarks>
        ///	Returns a formatted string containing the projects title for a nonsavecase
        /// </remarks>
        public static string GetPasswordManagerSubjectForProject(IProject project)
        {
            string title;
            string versionstring;
            string company;
            // Only the formatted string is used here; the out values are discarded.
            var subject = GetDisplayNameForProject(project, out title, out versionstring, out company);
            // Non-null only when the project info object holds a title, a version and a company.
            if (subject != null)
                return subject;
            // if no info object exists: there is no metadata available, i.e. we use the display name of the project
            return Path.GetFileNameWithoutExtension(project.Path);
        }

        /// <summary>
        /// Checks if subject matches to topmost project
        /// </summary>
        /// <param name="subjectToCheck">subject string to be checked</param>
        /// <returns>
        ///	True if subject matches to topmost project otherwise false
        /// </returns>
        public static bool IsProjectSubjectMatching(string subjectToCheck)
        {
            string title;
            string versionstring;
            string company;
            // A null primary project, or one missing any of the three values, leaves at least one
            // of them null, so the result is false.
            GetDisplayNameForProject(APEnvironment.Engine.Projects.PrimaryProject, out title, out versionstring, out company);

            if (title == null || versionstring == null || company == null)
                return false;

            if (subjectToCheck.StartsWith(title + ",") && 
                subjectToCheck.EndsWith("(" + company + ")") && 
                !subjectToCheck.Contains(versionstring)) // to exclude 'topmost' row as subject
            {
                return true;
            }

            return false;
        }

        // returns a string starting with "<title>" (or null if title not found)
        // and sets "title", "version", "company"
        private static string GetDisplayNameForProject(IProject project, out string title, out string versionstring, out string company)
        {
            title = null;
            versionstring = null;
            company = null;

            if (project == null)
                return null;

            if (!APEnvironment.ObjectMgr.ExistsObject(project.Handle, GUID_PROJECTINFOOBJECT))
            {
                return null;
            }
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, GUID_PROJECTINFOOBJECT);
            System.Diagnostics.Debug.Assert(metaObject != null);
            // A project object that is not an IProjectInfoObject is treated like a missing one,
            // and all out values stay null.
            var prjInfo = metaObject.Object as IProjectInfoObject;
            if (prjInfo == null)
            {
                return null;
            }
            title = prjInfo.GetValue("Title") as string;
            var version = prjInfo.GetValue("Version") as IVersion;
            company = prjInfo.GetValue("Company") as string;

            // The version text comes from ToVersion().ToString(); both the formatted subject and
            // the match check use this same text.
            versionstring = version != null ? version.ToVersion().ToString() : null;

            // Title and company may already be set when this returns null. Callers that use the
            // out values must check each one themselves.
            if (title == null || version == null || company == null)
            {
                return null;
            }

            return string.Format("{0}, {1} ({2})", title, versionstring, company);
        }
    }
}
