/*
 * Decides whether a license number appears on a warning list or a blocking list. Both lists come
 * from a password-protected zip in an installed package and are accepted only when signed with RSA
 * by one of the public keys from another package. Each public query goes through
 * AreLicenseFilesValid, which on first need fills the cached list data, keys and expected version
 * through ExtractDataFromPackages and SetLicenseFileData. It then checks versions and signatures
 * before the list text is searched. The fields persist across calls, so the list data stays loaded
 * once both lists are present.
 */
namespace Lanrovel.Engineering.EasyLicense.Implementations;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Strings;
using Xceed.FileSystem;
using Xceed.Zip;
using File = System.IO.File;

public class LicenseVerifier
{
    private const string EngToolsEnvPackages = "EngineeringToolsEnvironment";
    private const string version = "Version";
    private const string signature = "Signature";
    /// <summary>
    /// Keys are only appended, never cleared, so each rerun of ExtractDataFromPackages adds the
    /// found key texts again. An empty list makes every signature check fail.
    /// </summary>
    private readonly List<string> publicSignKeys = new List<string>();
    /// <summary>
    /// Set by SetLicenseFileData from a zip entry whose name lacks "Warning", and null until an
    /// extraction finds one.
    /// </summary>
    private LicenseFileDetails? blockingListFileData;
    private const string lanrovelLicenseWOWNode = @"SOFTWARE\WOW6432Node\Lanrovel\Licenses";
    private const string LicenseNumber = "LicenseNumber";
    private LicenseFileDetails? warningListFileData;
    private static IModuleRepository moduleRepository => SystemManager.GetService<IModuleRepository>();
    /// <summary>
    /// Version of the zip module as recorded in the package manifest; both list files must carry
    /// exactly this version in their root attribute.
    /// </summary>
    private Version versionOfLicenseFileFromPackageDict = new();

    /// <summary>
    /// An empty argument falls back to the number stored in the registry. With no number, or when
    /// the lists fail validation, the answer is false, so no warning is reported.
    /// </summary>
    internal bool IsInvalidLicenseTypeWarning(string licenseNumber)
    {
        if (string.IsNullOrEmpty(licenseNumber))
        {
            licenseNumber = GetLicenseNumber();
        }

        if (string.IsNullOrEmpty(licenseNumber))
        {
            return false;
        }

        if (!AreLicenseFilesValid())
        {
            return false;
        }

        // Contains is a plain substring search over the raw inner XML, so "1234" also matches
        // inside "41234" or inside markup text.
        return warningListFileData!.Content!.Contains(licenseNumber);
    }

    internal bool IsInvalidLicenseTypeBlocking(string licenseNumber)
    {
        if (string.IsNullOrEmpty(licenseNumber))
        {
            licenseNumber = GetLicenseNumber();
        }

        if (string.IsNullOrEmpty(licenseNumber))
        {
            return false;
        }

        if (!AreLicenseFilesValid())
        {
            return false;
        }

        return blockingListFileData!.Content!.Contains(licenseNumber);
    }

    /// <summary>
    /// Extraction is retried only while one of the lists is missing. Once both are loaded, later
    /// calls reuse them and only rerun the version and signature checks.
    /// </summary>
    internal bool AreLicenseFilesValid()
    {
        if (warningListFileData is null || blockingListFileData is null)
        {
            ExtractDataFromPackages();
        }

        if (warningListFileData is null || blockingListFileData is null)
        {
            return false;
        }

        // The two lists must share one version: warning 2.1 with blocking 2.1 goes on to the
        // signature checks, while 2.1 with 2.2 fails here.
        if (warningListFileData.Version != blockingListFileData.Version)
        {
            return false;
        }

        var isWarningFileValid =
            IsLicenseFileValid(warningListFileData, versionOfLicenseFileFromPackageDict, publicSignKeys);
        var isBlockingFileValid =
            IsLicenseFileValid(blockingListFileData, versionOfLicenseFileFromPackageDict, publicSignKeys);
        return isWarningFileValid && isBlockingFileValid;
    }

    internal bool IsLicenseValid(string licenseNumber)
    {
        if (!AreLicenseFilesValid())
        {
            return false;
        }

        // Unlike the warning and blocking checks, there is no registry fallback here. The number
        // counts as valid only when the lists verify and it does not occur in the blocking text.
        return blockingListFileData is not null && !blockingListFileData.Content!.Contains(licenseNumber);
    }

    /// <summary>
    /// Scans the manifests whose Content equals the tools-environment marker and uses their
    /// PackageContent property to decide what each supplies: public key files or the zipped license
    /// lists.
    /// </summary>
    private void ExtractDataFromPackages()
    {
        foreach (var packageManifest in moduleRepository.GetInstalledPackagesDictionary(true).PackageManifests
                     .Where(packageManifest => packageManifest.Content == EngToolsEnvPackages).ToList())
        {
            // A manifest contributes nothing if it has no properties dictionary, no PackageContent
            // entry, or any PackageContent value other than the two handled below.
            if (packageManifest is
                {
                    Properties: { } properties
                }
                && properties.TryGetValue("PackageContent", out var packageContent))
            {
                switch (packageContent)
                {
                    case "PublicKeys":
                    {
                        foreach (PackageModule publicKeyFile in packageManifest.Modules.Where(module =>
                                     module.Name.Contains("PublicKeys")))
                        {
                            var publicKeyFileInfo = moduleRepository.GetModuleFile(packageManifest, publicKeyFile.Name);
                            if (publicKeyFileInfo is null || !publicKeyFileInfo.Exists)
                            {
                                // A missing key file ends the whole scan, so manifests not yet
                                // visited are not read in this call and the list fields may stay
                                // null.
                                return;
                            }

                            publicSignKeys.Add(GetPublicSignKey(publicKeyFileInfo));
                        }

                        break;
                    }
                    case "LicenseBlockingList":
                    {
                        var module = packageManifest.GetModule("LicenseNumbers.zip");
                        var file = moduleRepository.GetModuleFile(packageManifest, module.Name);
                         if (file is null || !file.Exists)
                         {
                             return;
                         }

                         // The module version is stored before the zip is read and becomes the
                         // version each list file must match in IsLicenseFileValid.
                         versionOfLicenseFileFromPackageDict = module.Version;
                         SetLicenseFileData(file);
                         break;
                    }
                }
            }
        }
    }

    private static bool IsLicenseFileValid(LicenseFileDetails fileData, Version versionOfLicenseFileFromPackageDict,
        List<string> publicSignKeys)
    {
        // Version equality compares each component, so 2.1 and 2.1.0 count as different.
        if (fileData.Version != versionOfLicenseFileFromPackageDict)
        {
            return false;
        }

        return IsSignatureValid(CalculateHashValue(fileData.Content!), fileData.Signature!, publicSignKeys,
            fileData.Content!);
    }

    private static string GetPublicSignKey(FileInfo publicKeyFile)
    {
        return File.ReadAllText(publicKeyFile.FullName).Trim();
    }

    /// <summary>
    /// Each zip entry is parsed as XML. Entries whose root lacks the Version or Signature attribute
    /// are skipped, and a later entry of the same kind overwrites an earlier one.
    /// </summary>
    private void SetLicenseFileData(FileInfo? licenseZipFile)
    {
        var zip = new ZipArchive(new DiskFile(licenseZipFile!.FullName))
        {
            DefaultDecryptionPassword = Text.LicenseZipDecrypPwd
        };

        try
        {
            // Iterate over all files in the zip, including subfolders.
            foreach (AbstractFile file in zip.GetFiles(true))
            {
                using var stream = file.OpenRead();
                // The entry is copied into memory and rewound to position 0 so XmlDocument.Load
                // reads from the start.
                var losd = new MemoryStream();
                stream.CopyTo(losd);
                losd.Position = 0;
                var xml = new XmlDocument();
                xml.Load(losd);

                var xmlDocumentElement = xml.DocumentElement;
                if (xmlDocumentElement is not { } || !xmlDocumentElement.HasAttribute(version) ||
                    !xmlDocumentElement.HasAttribute(signature)) continue;

                // new Version throws on text such as "abc", and the catch below turns that into a
                // new Exception.
                var verOfLicenseFile = new Version(xmlDocumentElement.GetAttribute(version));
                var signatureValue = xmlDocumentElement.GetAttribute(signature);
                // InnerXml keeps the child markup as text. This exact string is both hashed for
                // the signature check and searched for license numbers.
                var licenseNumbers = xmlDocumentElement.InnerXml;

                var licenseFileDetails = new LicenseFileDetails
                {
                    Content = licenseNumbers,
                    Name = file.Name,
                    Signature = signatureValue,
                    Version = verOfLicenseFile,
                };
                // The name test is case-sensitive: "Warnings.xml" goes to the warning list, while
                // "warnings.xml" or any other name goes to the blocking list.
                if (licenseFileDetails.Name.Contains("Warning"))
                {
                    warningListFileData = licenseFileDetails;
                }
                else
                {
                    blockingListFileData = licenseFileDetails;
                }
            }
        }
        catch (Exception ex)
        {
            // The rethrown Exception carries only the message text, not the original type, stack
            // trace or inner exception.
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns the SHA-256 digest of the content's UTF-8 bytes; ComputeHash also fills Hash, which
    /// is what is returned.
    /// </summary>
    private static byte[] CalculateHashValue(string signatureContent)
    {
        using var sha256 = SHA256.Create();
        sha256.Initialize();
        sha256.ComputeHash(Encoding.UTF8.GetBytes(signatureContent));
        return sha256.Hash!;
    }

    private static bool IsSignatureValid(byte[] hashValue, string signatureValue, List<string> publicSignKeys,
        string signatureContent)
    {
        var result = false;
        if (string.IsNullOrEmpty(signatureContent) || string.IsNullOrEmpty(signatureValue))
        {
            return false;
        }

        // Convert.FromBase64String throws FormatException on text that is not valid Base64, and
        // nothing in this class catches it.
        var signature = Convert.FromBase64String(signatureValue);

        var rsaCryptoService = new RSACryptoServiceProvider();
        // The Where filter is evaluated lazily for each key, so iteration stops trying keys after
        // the first successful verification.
        foreach (var publicSignKey in publicSignKeys.Where(_ => !result))
        {
            rsaCryptoService.FromXmlString(publicSignKey);
            // VerifyData hashes its input with SHA-1, so the signature must cover the SHA-1 digest
            // of the SHA-256 digest rather than the content itself.
            if (rsaCryptoService.VerifyData(hashValue, SHA1.Create(), signature))
            {
                result = true;
            }
        }

        return result;
    }

    private string? GetLicenseNumber()
    {
        return RegistryReader
            .GetValueFromLocalMachine(lanrovelLicenseWOWNode, LicenseNumber, true)?.ToString();
    }
}

/// <summary>
/// Holds one parsed list file: the entry name, the root Version attribute, the root inner XML as
/// Content, and the Base64 signature text.
/// </summary>
internal class LicenseFileDetails
{
    public string? Name { get; set; }
    public Version? Version { get; set; }
    public string? Content { get; set; }
    public string? Signature { get; set; }
}
