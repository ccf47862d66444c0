/*
 * Loads the curve-to-view mapping and the image list from XML files in the configuration folder,
 * each on first access, and keeps them for later reads. The mapping comes from Shapes.xml and the
 * images from Images.xml, both parsed by ProcessXml; the configuration path is also read once and
 * cached. No loading happens in the constructor, so a missing or bad file only shows up when the
 * matching property is first read.
 */
namespace Lanrovel.Motion.Implementations.View
{
    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Implementations.View.Entities;
    using System.IO;
    using Lanrovel.Motion.Implementations.View.HelperClasses;

    internal class SupportedCurveInformation
    {
        #region Private Members

        /// <summary>
        /// Null until CurveViewMapDataSet is first read; after that the same instance is returned
        /// on every read.
        /// </summary>
        private ViewMapDataSet _curveMapping;
        /// <summary>
        /// Null until Images is first read, then reused.
        /// </summary>
        private ImageList _imageList;
        private string _path;

        #endregion

        #region Public Properties

        /// <summary>
        /// This Property will give the curve mappiong information.
        /// </summary>
        public ViewMapDataSet CurveViewMapDataSet
        {
            get
            {
                // A null result from CreateMap leaves the field null, so the file would be read
                // again on the next access.
                if (this._curveMapping == null)
                {
                    var xmlFilePath = Path.Combine(Environment.ConfigurationFolderPath, "Shapes.xml");
                    this._curveMapping = ProcessXml.CreateMap(xmlFilePath);
                }
                return this._curveMapping;
            }
        }

        /// <summary>
        /// gives the information of images, pattern mapping with <see cref="CurveViewMapDataSet"/>
        /// </summary>
        public ImageList Images
        {
            get
            {
                if (this._imageList == null)
                {
                    var xmlFilePath = Path.Combine(Environment.ConfigurationFolderPath, "Images.xml");
                    this._imageList = ProcessXml.CreateImageList(xmlFilePath);
                }
                return this._imageList;
            }
        }

        /// <summary>
        /// This property returns the XML configuration File Path.
        /// </summary>
        public string ConfigurationPath
        {
            // Reads the configuration folder once; later changes to
            // Environment.ConfigurationFolderPath are not seen here.
            get { return this._path ?? (this._path = Environment.ConfigurationFolderPath); }
        }

        #endregion

        #region ctor

        public SupportedCurveInformation()
        {
        }

        #endregion
    }
}
