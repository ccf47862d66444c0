using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Current version of storage.
    /// <para>Version 3.3: Since 3.3</para>
    /// </summary>
    [TypeGuid("{9DB18249-9FCF-4264-A9DE-410A659A36B3}")]
    [StorageVersion("3.4.3.0")]
    public class TextListPropertiesObject : GenericObject2, ITextListObjectProperty4
    {
        /// <summary>
        /// Get type guid of text list properties objects.
        /// </summary>
        public static Guid TypeGuid
        {
            // Read from the class attribute, so it changes together with the TypeGuid attribute.
            get
            {
                TypeGuidAttribute[] a = (TypeGuidAttribute[])typeof(TextListPropertiesObject).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                // Guid.Empty only when the attribute is missing.
                return (a == null || a.Length == 0) ? Guid.Empty : a[0].Guid;
            }
        }

        #region Constructors

        /// <summary>
        /// Creates a new instance of the TextListPropertiesObject class.
        /// </summary>
        public TextListPropertiesObject()
        {
        }
        #endregion

        #region DownloadForVisu
        /// <summary>
        /// Default value of <see cref="ITextListObjectProperty2"/>.<see cref="ITextListObjectProperty2.DownloadForVisu"/>.
        /// </summary>
		public const bool DownloadForVisuDefault = true;

        /// <summary>
        /// Versions that have no stored value use the field initializer, which is true.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("DownloadForVisu")]
		[StorageVersion("3.4.3.0")]
        private bool _bDownloadForVisu = DownloadForVisuDefault;

		/// <summary>
		/// A value indicating whether the appropriate <see cref="ITextListObject"/> can be downloaded for visualization target.
		/// <para>Version 3.3: Since 3.3</para>
		/// </summary>
		public bool DownloadForVisu
		{
			get { return _bDownloadForVisu; }
            // Only code in this assembly can set it through the property; others use
            // SetDownloadForVisu.
            internal set{ _bDownloadForVisu = value; }
		}

        /// <summary>
        /// Set the value of the <see cref="DownloadForVisu"/> property.
        /// <para>Version 3.3: Since 3.3</para>
        /// </summary>
        /// <param name="bDownloadForVisu">Value specifying whether it can be downloaded for visualization.</param>
        public void SetDownloadForVisu(bool bDownloadForVisu)
        {
            // Same effect as the internal setter, but callable from outside this assembly.
            _bDownloadForVisu = bDownloadForVisu;
        }
        #endregion

        #region Internal
        /// <summary>
        /// Default value of <see cref="ITextListObjectProperty2"/>.<see cref="ITextListObjectProperty2.Internal"/>.
        /// </summary>
        public const bool InternalDefault = false;

        /// <summary>
        /// Duplicated only within the same project, unlike the deep-copied download flags.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.InSameProject)]
        [DefaultSerialization("Internal")]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(false)]
        private bool _bInternal = InternalDefault;

        /// <summary>
        /// A value indicating whether the appropriate <see cref="ITextListObject"/> is internal to the library manager and should not be shown to the user.
        /// <para>Version 3.3: Since 3.3</para>
        /// </summary>
        public bool Internal
        {
            get { return _bInternal; }
            set { _bInternal = value; }
        }
        #endregion

        #region ITextListProperty4 Members

        /// <summary>
        /// A value indicating whether the appropriate <see cref="ITextListObject"/> can be downloaded for the application i.e. when this is a 
        /// library.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("DownloadForApplication")]
        [StorageVersion("4.3.0.0")]
        [StorageDefaultValue(false)]
        private bool _bDownloadForApplication = false;
        public bool DownloadForApplication
        {
            get
            {
                return _bDownloadForApplication;
            }
            set
            {
                _bDownloadForApplication = value;
            }
        }

        #endregion
    }
}
