namespace Iodd
{
    using System;

    public class DocumentInfoT : ElementT
    {
        public const string ConstDocumentInfo = "DocumentInfo";
        public const string ConstVersion = "version";
        public const string ConstReleaseDate = "releaseDate";
        public const string ConstCopyright = "copyright";

        public DocumentInfoT(ElementT parentElement) : base(parentElement) { }

        #region Properties
        /// <summary>
        /// Falls back to DocumentInfo when no element name is held.
        /// </summary>
        public override string ElementName
        {
            get
            {
                return (_elementName ?? ConstDocumentInfo);
            }
        }

        /// <summary>
        /// Version text is neither compared nor parsed.
        /// </summary>
        public string Version
        {
            get { return this.GetAttributeValue(ConstVersion); }
            set { this.AddAttribute(ConstVersion, value); }
        }

        /// <summary>
        /// The release date is kept as raw text and never parsed as a date, so any format passes
        /// through unchanged.
        /// </summary>
        public string ReleaseDate
        {
            get { return this.GetAttributeValue(ConstReleaseDate); }
            set { this.AddAttribute(ConstReleaseDate, value); }
        }

        public string Copyright
        {
            get { return this.GetAttributeValue(ConstCopyright); }
            set { this.AddAttribute(ConstCopyright, value); }
        }
        #endregion
    }
}
