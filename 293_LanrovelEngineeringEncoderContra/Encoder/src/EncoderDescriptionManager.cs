/*
 * Collects encoder descriptions from the installed packages of one content type and keeps them for
 * the lifetime of this instance. LoadDescriptionIndex walks each package's modules and opens each
 * LDP file that exists on disk. ReadEncoderDescription turns the file's first encoder main
 * document into a description. The list and a loaded flag are the shared state.
 * EncoderDescriptions shows whatever the list holds at the time of the call, which is empty before
 * the first load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;

namespace Lanrovel.Implementations.Encoder
{
    /// <summary>
    /// Holds the descriptions of the installed encoders: every LDP module of the installed
    /// packages of content "EncoderDescription" whose main document is an encoder document.
    /// </summary>
    [Component]
    internal class EncoderDescriptionManager : IEncoderDescriptionManager
    {
        /// <summary>
        /// Content type handed to the repository, so only packages of that content are searched.
        /// </summary>
        private const string EncoderDescriptionContentType = "EncoderDescription";

        private readonly ITracing tracing;
        /// <summary>
        /// Filled only by LoadDescriptionIndex; entries are never removed.
        /// </summary>
        private readonly List<IEncoderDescription> encoderDescriptions = new List<IEncoderDescription>();
        /// <summary>
        /// Set once the package loop has run to its end, so later loads return at once.
        /// </summary>
        private bool encoderDescriptionsAlreadyLoaded;

        public EncoderDescriptionManager()
        {
            tracing = SystemManager.GetTracing(this);
        }

        public ReadOnlyCollection<IEncoderDescription> EncoderDescriptions
        {
            // Each get builds a new collection over the current list, so a read before
            // LoadDescriptionIndex sees an empty collection.
            get { return new ReadOnlyCollection<IEncoderDescription>(encoderDescriptions); }
        }

        /// <summary>Reads the installed encoder descriptions once; later calls keep them.</summary>
        public void LoadDescriptionIndex()
        {
            tracing.EnterMethod();
            if (encoderDescriptionsAlreadyLoaded)
            {
                tracing.Info("Encoder descriptions already loaded. Further load skipped.");
                tracing.LeaveMethod();
                return;
            }

            var moduleRepositoryAccess = SystemManager.GetService<IModuleRepositoryAccess>();
            var moduleRepository = SystemManager.GetService<IModuleRepository>();
            foreach (PackageManifest package in moduleRepositoryAccess.GetInstalledPackages(EncoderDescriptionContentType))
            {
                foreach (PackageModule module in package.Modules)
                {
                    // Case-insensitive suffix test: "Drive.LDP" is read, while "drive.ldp.bak" is
                    // skipped.
                    if (!module.Name.EndsWith(".ldp", StringComparison.OrdinalIgnoreCase)) continue;

                    FileInfo file = moduleRepository.GetModuleFile(package, module.Name);
                    // A module listed in the manifest but missing on disk is traced and skipped
                    // rather than ending the whole load.
                    if (file == null || !file.Exists)
                    {
                        tracing.Info("LDP file {0} of package {1} not found.", module.Name, package.IdString);
                        continue;
                    }

                    var encoderDescription = ReadEncoderDescription(file);
                    // Null means the file held no encoder document or could not be read; such
                    // files add nothing.
                    if (encoderDescription != null)
                    {
                        encoderDescriptions.Add(encoderDescription);
                    }
                }
            }
            encoderDescriptionsAlreadyLoaded = true;
            // Traces how many descriptions are held after the load.
            tracing.LeaveMethod(encoderDescriptions.Count);
        }

        /// <summary>The first main document that is an encoder document, or null.</summary>
        private IEncoderDescription ReadEncoderDescription(FileInfo file)
        {
            var ldp = new LDP();
            try
            {
                // The loop returns at the first match. For main documents A (not an encoder) and B
                // (an encoder), the description is built from B and later documents are not read.
                ldp.Open(file.FullName, FileAccess.Read);
                foreach (string mainDocumentName in ldp.GetMainDocumentNames())
                {
                    // Asks for the document in the current language; a null LXD is skipped like a
                    // non-encoder one.
                    LXD lxd = ldp.GetLXD(mainDocumentName, new[] { CultureSettings.Language });
                    if (lxd != null && lxd.IsEncoderDocument)
                    {
                        return new EncoderDescription(lxd, file);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure to open or read the file is traced and ends in null, so one bad LDP
                // does not stop the others from loading.
                tracing.Exception("Loading encoder description " + file.FullName + " failed.", ex);
            }
            finally
            {
                // Runs on every path, including the early return with a match and a failed Open.
                ldp.Close();
            }
            return null;
        }
    }
}
