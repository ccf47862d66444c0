/*
 * Base class for configured programs. It keeps the program's XML element and the customization
 * directory, exposes the title and splash screens, and loads images relative to that directory.
 * Splash screen entries, including their images, are read once in the constructor and keyed by
 * their Mode attribute.
 */
namespace Lanrovel.Engineering.Customization
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Xml.Linq;
    using System.IO;
    using Contracts.Model;

    internal class Program : IProgram
    {
        #region fields

        /// <summary>
        /// The key is the Mode attribute, or an empty string for the default splash screen that has
        /// no Mode.
        /// </summary>
        private readonly Dictionary<string, SplashScreenInfo> splashScreenInfos = new Dictionary<string, SplashScreenInfo>();
        #endregion

        #region construction

        public Program(XElement programElement, DirectoryInfo customizationDirectory)
        {
            ProgramElement = programElement;
            CustomizationDirectory = customizationDirectory;
            InitializeSplashScreenInfos();
        }
        #endregion

        #region IProgram members

        public string Title => ProgramElement.Element("Title")?.Value ?? string.Empty;

        public SplashScreenInfo GetSplashScreenInfo(string mode = null)
        {
            // A null mode selects the default entry, which is stored under the empty key.
            if (mode == null)
            {
                mode = string.Empty;
            }

            SplashScreenInfo splashScreenInfo;
            if (splashScreenInfos.TryGetValue(mode, out splashScreenInfo))
            {
                return splashScreenInfo;
            }

            // Null when no splash screen was configured for that mode.
            return null;
        }
        #endregion

        #region protected

        protected XElement ProgramElement { get; }

        protected DirectoryInfo CustomizationDirectory { get; }
        #endregion

        #region private methods

        protected Image GetImage(string imageFilename)
        {
            // Image names are relative to the customization directory. Path.Combine keeps a rooted
            // second part, so an absolute name replaces that directory.
            if (string.IsNullOrEmpty(imageFilename) || CustomizationDirectory == null)
            {
                return null;
            }

            try
            {
                var image = new FileInfo(Path.Combine(CustomizationDirectory.FullName, imageFilename));
                if (image.Exists)
                {
                    // Any I/O or image-format error yields null instead of an exception, so a bad
                    // file only loses its image.
                    return Image.FromStream(image.OpenRead());
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }

        private void InitializeSplashScreenInfos()
        {
            foreach (var splashScreenFilenameElement in ProgramElement.Elements("SplashScreenFileName"))
            {
                var modeAttribute = splashScreenFilenameElement.Attribute("Mode");
                var filename = splashScreenFilenameElement.Value;
                var image = GetImage(filename);
                var addTitle = false;
                var addTitleInfo = splashScreenFilenameElement.Attribute("AddTitle")?.Value;
                bool addTitleValue;
                // AddTitle defaults to false when it is absent or not a valid boolean.
                if (addTitleInfo != null && bool.TryParse(addTitleInfo, out addTitleValue))
                {
                    addTitle = addTitleValue;
                }

                // Dictionary.Add throws ArgumentException if two SplashScreenFileName elements
                // share a Mode, or if two have none, and that stops construction.
                splashScreenInfos.Add(
                    modeAttribute?.Value ?? string.Empty,
                    new SplashScreenInfo(filename, image, addTitle));
            }
        }
        #endregion
    }
}
