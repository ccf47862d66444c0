/*
 * Chooses the encoding for an application's textlist file download: it returns false when the
 * primary project has no visual manager for the application, otherwise true with Unicode, UTF-8 or
 * the default encoding, picked from visualization options and project settings.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Core;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// implementation of ITextListFileDownloadProvider interface that provides the preferred
	/// encoding for the textlist file of an application with a visualization.
	/// </summary>
    [TypeGuid("{ED6B8187-4B2A-46AF-9B7D-880E41895707}")]
    public class TextListFileDownloadProvider : ITextListFileDownloadProvider
	{
        #region ITextListFileDownloadProvider Member
        public bool HasPreferredEncodingForApplication(Guid appGuid, out Encoding encoding)
        {
            // The out parameter must be assigned before the early false return, so it starts as
            // the default encoding.
            encoding = Encoding.Default;
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");
            if (Utilities.FindAccordingVisualManager(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid)
                == null)
                return false;

            // The Unicode strings option outranks the UTF-8 project setting; the default encoding
            // applies only when neither is set.
            if (VisualOptionsWatcher.Singleton.UseUnicodeStrings)
                encoding = System.Text.Encoding.Unicode;
            else if (APEnvironment.CreateVisualProjectSettings().UseUtf8Encoding)
                encoding = System.Text.Encoding.UTF8;
            else
                encoding = Encoding.Default;

            return true;
        }
        #endregion
    }
}
