using System;
using System.IO;
using System.Net;

namespace PELTELOR.ElreVia.PackageManagementUI
{
    /// <summary>
    /// Downloads a package update from the address its update information gives and installs it
    /// through the installation wizard.
    /// </summary>
    internal class DownloadManager
    {
        private static readonly DownloadManager s_instance = new DownloadManager();

        public static DownloadManager Instance()
        {
            return s_instance;
        }

        /// <summary>
        /// Reads the package in pieces into the temporary folder, reporting the progress to the dialog,
        /// which may cancel between two pieces. A finished download is handed to the installation
        /// wizard (which checks the package's signatures), then the dialog closes.
        /// </summary>
        public void Download(Uri url, ProgressDialog dialog)
        {
            string stPackageFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(url.LocalPath));
            try
            {
                using (WebResponse response = WebRequest.Create(url).GetResponse())
                using (Stream source = response.GetResponseStream())
                using (FileStream target = File.Create(stPackageFile))
                {
                    byte[] buffer = new byte[81920];
                    int nRead, nTotal = 0;
                    while (!dialog.Canceled && (nRead = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        target.Write(buffer, 0, nRead);
                        nTotal += nRead;
                        dialog.UpdateProgress(nTotal, (int)Math.Max(response.ContentLength, nTotal));
                    }
                }
            }
            catch (Exception err) when (err is WebException || err is IOException)
            {
                APEnvironment.Engine.MessageService.Error(err.Message);
                dialog.Cancel();
            }
            if (dialog.Canceled)
            {
                File.Delete(stPackageFile);
                return;
            }

            IPackage package;
            using (Stream stream = File.OpenRead(stPackageFile))
                package = APEnvironment.PackageEngine.LoadCompressedPackage(stream);
            new PackageUIService().ShowInstallationWizard(dialog, APEnvironment.PackageEngine.CreateContext(package), stPackageFile);
            dialog.Close();
        }
    }
}
