using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.VisualStyles.Resources;


namespace PELTELOR.ElreVia.VisualStyles
{
    //-------------------------------------------------------------------------------
    internal static class InstallationHelper
    {
        //-------------------------------------------------------------------------------
        public static bool InstallStylesFromFiles(IWin32Window owner, IRepositorySource repository, 
            out IEnumerable<IVisualizationStyleIdentification> installedStyleIdents,
			out IEnumerable<IRepositorySource> installedRepos)
        {
			Guid PersistenceId = new Guid("{5B3338B5-78FA-4336-A434-50B55C2FC418}");

			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Multiselect = true;
			ofd.SupportMultiDottedExtensions = true;
			ofd.DefaultExt = "visustyle.xml";
			ofd.Title = Strings.InstallStylesDialogTitle;
			ofd.Filter = Strings.InstallStylesDialogFilter;
			FileDialogHelper.RestoreState(ofd, PersistenceId);

			List<IVisualizationStyleIdentification> idents = new List<IVisualizationStyleIdentification>();
			List<IRepositorySource> repos = new List<IRepositorySource>();
			if (ofd.ShowDialog(owner) == DialogResult.OK)
			{
				FileDialogHelper.StoreState(ofd, PersistenceId);
				StringBuilder messages = new StringBuilder();
				try
				{
					Control ctlOwner = owner as Control;
					if (ctlOwner != null)
						ctlOwner.Cursor = Cursors.WaitCursor;

					foreach (string stStyleFile in ofd.FileNames)
					{
						try
						{
                            idents.Add(Repository.Singleton.InstallVisualizationStyle(repository, stStyleFile).Identification);
							repos.Add(repository);
						}
						catch (Exception ex)
						{
							messages.AppendLine(string.Format("{0}: {1}", stStyleFile, ex.Message));
						}
					}
				}
				finally
				{
					Control ctlOwner = owner as Control;
					if (ctlOwner != null)
						ctlOwner.Cursor = Cursors.Default;
				}
				if (messages.Length > 0)
					APEnvironment.MessageService.Error(Utilities.LimitNumberOfLines(messages), "VisualStyles_InstallFromFiles_Error");
			}

			installedStyleIdents = idents;
			installedRepos = repos;

			return idents.Count > 0;
		}
        //-------------------------------------------------------------------------------
    }
    //-------------------------------------------------------------------------------
}
