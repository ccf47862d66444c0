/*
 * Exports an external file object, writing its file details as an XML comment and a warning, or as
 * an ExternalFileObject element. The flag bNotImplementedYet chooses the path: CanBeExported and
 * Export both read it. Export first tries to write the comment when the file's absolute path
 * resolves. It then either reports the warning or builds the element, depending on the flag.
 */
using System;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ExternalFileObject;

namespace ELREVIA.IecXchange
{
    internal class ExternalFileIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        private readonly IExternalFileObject _extFilObject;

        /// <summary>
        /// Starts true. While it stays true, CanBeExported returns false and Export writes only the
        /// comment and a warning, never the structured element.
        /// </summary>
        internal bool bNotImplementedYet = true;

        internal ExternalFileIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IExternalFileObject extFilObject)
            : base(parent, node)
        {
            _extFilObject = extFilObject;
        }

        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.ExternalFile;
            }
        }


        /// <summary>
        /// The reason is filled in on both outcomes, even when the method returns true.
        /// </summary>
        internal override bool CanBeExported(out string reason)
        {
            reason = string.Format(Resources.ExportWarning_NotSupportedByNorm, "ExternalFileObjects", Name);
            return !bNotImplementedYet;
        }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            HasBeenExported = true;

            if (!MarkedForExport)
            {
                return;
            }

            // Any exception thrown while reading the file reference or its data is caught, and the
            // comment is simply left out; the warning or element below is still produced.
            try
            {
                // The comment is written only when the absolute path resolves with the true
                // argument; the path text itself is taken with false.
                if (_extFilObject.FileReference.GetAbsolutePath(true) != null)
                {
                    string FileEmbedded = _extFilObject.FileReference.Embedded.ToString();
                    string FileLastModification = _extFilObject.FileReference.LastModification.ToString();
                    string FileAbsolutePath = _extFilObject.FileReference.GetAbsolutePath(false).ToString();
                    // BitConverter.ToString gives dash-separated hex pairs, so bytes 0x1A and 0x2B
                    // become "1A-2B".
                    string FileBytecode = BitConverter.ToString(_extFilObject.FileReference.GetPhysicalData()); //convert byte[] to hexadecimal single string

                    elem.Add(new XComment("ExternalFileObject cannot be written to IEC61131-10 ===" +
                        Environment.NewLine +
                        "Embedded: " + FileEmbedded +
                        Environment.NewLine +
                        "LastModification: " + FileLastModification +
                        Environment.NewLine +
                        "FilePathAbsolute: " + FileAbsolutePath +
                        Environment.NewLine +
                        "ByteData: " + FileBytecode));
                }
            }
            catch { }

            // Reports the same message that CanBeExported gives as its reason.
            if (bNotImplementedYet == true)
            {
                reporter.ReportWarning(ProjectHandle, ObjectGuid, string.Format(Resources.ExportWarning_NotSupportedByNorm, "ExternalFileObjects", Name));
            }
            else
            {
                // Outside the try block, so here an exception while reading the file reference
                // propagates to the caller.
                XElement localElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "ExternalFileObject",
                    new XAttribute("embedded", _extFilObject.FileReference.Embedded),
                    new XAttribute("lastModification", _extFilObject.FileReference.LastModification),
                    new XElement(IecXchangeNamespaces.NS_DEFAULT + "FilePathAbsolute", _extFilObject.FileReference.GetAbsolutePath(false)),
                    new XElement(IecXchangeNamespaces.NS_DEFAULT + "ByteData", BitConverter.ToString(_extFilObject.FileReference.GetPhysicalData())) //convert byte[] to hexadecimal single string
                    );

                elem.Add(localElem);
            }
        }
    }
}
