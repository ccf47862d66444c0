/*
 * Reads identity details of an executable file: its signing certificate when one can be extracted,
 * plus product name, product version and company from the file's version resource. These are
 * returned together as a DefaultExecutableInformation.
 */
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;

namespace InstallerCustomization;

public class ExecutableHandlerProvider : PELTELOR.ELREVIA.Installer.Customization.IExecutableHandlerProvider
{
    public PELTELOR.ELREVIA.Installer.Customization.IExecutableInformation GetExecutableInformation(string pathToExecutable)
    {
        try
        {
            X509Certificate certificate = null;
            // An unsigned file or an unreadable signature leaves certificate null without stopping
            // the version lookup.
            try
            {
                certificate = X509Certificate.CreateFromSignedFile(pathToExecutable);
            }
            catch
            {
            }

            var versionInfo = FileVersionInfo.GetVersionInfo(pathToExecutable);

            return new PELTELOR.ELREVIA.Installer.Customization.DefaultExecutableInformation
            {
                Certificate = certificate,
                Name = versionInfo.ProductName,
                Version = versionInfo.ProductVersion,
                Company = versionInfo.CompanyName
            };
        }
        catch
        {
        }

        // Any failure while reading version info yields null rather than an exception.
        return null;
    }

    public string Identifier => "PLC Designer";
}
