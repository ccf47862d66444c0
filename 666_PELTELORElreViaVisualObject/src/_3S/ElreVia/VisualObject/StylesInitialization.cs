/*
 * Extracts the default style images, packed as a zip resource in the assembly, into a fresh
 * temporary folder and records a key for each file written. The work runs on a background thread
 * started once all system instances are available. GetDefaultImages and TemporaryDirectory join
 * that thread first, so they see the full list. When the engine exits, the thread is joined and
 * the folder deleted, with errors ignored. The constructor allows a single instance, reachable
 * through Singleton.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class StylesDefaultImage
    {
        private string _key;
        private string _path;

        internal StylesDefaultImage(string key, string path)
        {
            Debug.Assert(key != null, "key != null");
            Debug.Assert(path != null, "path != null");
            _key = key;
            _path = path;
        }

        internal string Key
        {
            get { return _key; }
        }

        internal string Path
        {
            get { return _path; }
        }
    }


    /// <summary>
    /// Initialization of visualization styles.
    /// 
    /// Currently takes care of initializing the directory containing default images for visualization styles.
    /// </summary>
    /// <exclude />
    [TypeGuid("{3F8A2307-91FE-4EA8-8A4D-3661F9E1EAD3}")]
    [SystemInterface("PELTELOR.ElreVia.VisualObject.StylesInitialization")]
    public class StylesInitialization : ISystemInstanceRequiresInitialization
    {
        private static StylesInitialization s_Singleton;

        private List<StylesDefaultImage> _defaultImages = new List<StylesDefaultImage>();
        private String _stylesTempDir;

        private System.Threading.Thread _extractionThread;

        /// <summary>Constructor</summary>
        public StylesInitialization()
        {
            // A second construction throws, so Singleton always refers to the first instance.
            if (s_Singleton != null)
            {
                throw new InvalidOperationException("There must be only one instance of StylesInitialization");
            }
            s_Singleton = this;
        }

        #region ISystemInstanceRequiresInitialization Members

        ///<summary>Called when all instances of Engine, ObjectStorage and VisualElementRepository are available. </summary>
        public void OnAllSystemInstancesAvailable()
        {
            ((IEngine3)APEnvironment.Engine).Exiting += OnExiting;

            ExtractImages();
        }

        #endregion

        internal static StylesInitialization Singleton
        {
            get { return s_Singleton; }
        }

        /// <summary>
        /// Blocks until extraction has finished. Before OnAllSystemInstancesAvailable has run there
        /// is no thread, and the list is empty.
        /// </summary>
        internal IEnumerable<StylesDefaultImage> GetDefaultImages()
        {
            if (_extractionThread != null)
            {
                _extractionThread.Join();
            }
            return _defaultImages;
        }

        internal String TemporaryDirectory
        {
            get
            {
                if (_extractionThread != null)
                {
                    _extractionThread.Join();
                }
                return _stylesTempDir;
            }
        }

        #region Private methods

        private void ExtractImages()
        {
            // A new Guid in the folder name gives each run its own folder, which OnExiting deletes
            // as a whole.
            _stylesTempDir = ((IEngine8)APEnvironment.Engine).TemporaryFileService.GetTempFolder("VisuStyleDefaultImages_"+Guid.NewGuid().ToString());
            _extractionThread = new System.Threading.Thread(ExtractStyleDefaultImages);
            _extractionThread.Start(_stylesTempDir);
        }

        private void OnExiting()
        {
            try
            {
                if (_extractionThread != null)
                {
                    _extractionThread.Join();
                }
                // The thread is joined first so that no file is still being written when the
                // folder is removed recursively.
                Directory.Delete(_stylesTempDir, true);
            }
            catch
            {
                // don't care if temporary files cannot be deleted
            }
        }

        /// <summary>
        /// Runs on the extraction thread, with the folder passed in as an object. Each zip entry is
        /// written to the folder under its entry name and keyed by its file name without extension,
        /// so "Ok.png" gets the key "Ok". An IOException skips only that entry, and the entry is
        /// not listed.
        /// </summary>
        private void ExtractStyleDefaultImages(object df)
        {
            String directory = (String)df;
            const String resourceName = "PELTELOR.ElreVia.VisualObject.Resources.StyleDefaultImages.StyleDefaultImages.zip";
            using(System.IO.Stream stm = typeof(StylesHelper).Assembly.GetManifestResourceStream(resourceName))
            {
                ZipFile zip = new ZipFile(stm);
                foreach (ZipEntry entry in zip)
                {
                    Stream istm = zip.GetInputStream(entry);
                    string toFile = Path.Combine(directory, entry.Name);

                    try
                    {
                        using (AuthFileStream ostm = AuthFile.Open(toFile, FileMode.Create))
                        {
                            Utilities.CopyStream(istm, ostm);
                        }
                        _defaultImages.Add(new StylesDefaultImage(Path.GetFileNameWithoutExtension(entry.Name),
                            toFile));                        
                    }
                    catch (IOException e)
                    {
                        Debug.WriteLine("Writing default style image " + entry.Name + " failed: " + e.Message);
                    }
                }
                zip.Close();
            }
        }

        #endregion
    }
}
