/*
 * Moves the text lists of a project between project objects and files. The batch export walks
 * every object of the primary project and writes each text list or text list container, while
 * Import reads files back into one given object. Both directions get one file per text list from
 * GetTextListPath, so a container maps to one file per implementation. Export failures are caught
 * and written to debug output, whereas import failures become messages in the caller's problem
 * list. A separate static holder keeps a file or directory override string until it is reset.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.TextList
{
    static class ImportExportCommon
    {
        /// <summary>
        /// Runs the export as a batch command that takes no arguments. It exports every object in
        /// the primary project whose stub type is a text list or a text list container, in the
        /// order the object manager returns them. An exception in one object's export is swallowed
        /// inside Export, so the remaining objects are still written.
        /// </summary>
        public static void ExecuteExportBatch(string[] arguments, string[] BatchCommand, bool bXml, Encoding encoding)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            // Any argument at all is rejected, and the exception reports the count received
            // against the expected count of zero.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // A null result means there is nothing to export, and the method returns without
            // error.
            Guid[] globalTextListGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            if (globalTextListGuids != null)
            {
                foreach (Guid objectGuid in globalTextListGuids)
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    // The type test uses the stub, so only matching objects are loaded for
                    // reading.
                    if (typeof(ITextListObject).IsAssignableFrom(stub.ObjectType) || typeof(ITextListObjectContainer).IsAssignableFrom(stub.ObjectType))
                        Export(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid), nProjectHandle, bXml, encoding);
                }
            }
        }

        /// <summary>
        /// Loads file contents into an object that is already open. A container imports one file
        /// per implementation, named after that implementation's text list name, while a plain
        /// object uses its own name. Failures are not thrown but are added to alProblems by
        /// DoImport.
        /// </summary>
        public static void Import(IMetaObject metaObject, int nProjectHandle, Guid objectGuid, bool bXml, TextListFileType fileType, ArrayList alProblems)
        {
            ITextListObjectContainer objectContainer = metaObject.Object as ITextListObjectContainer;
            if (objectContainer != null)
            {
                foreach (ITextListObjectImplementation tla in objectContainer.TextListObjectImplementations)
                {
                    string stTextListPath = GetTextListPath(metaObject, tla.TextListName, nProjectHandle, bXml);
                    DoImport(stTextListPath, tla.TextListObject, bXml, fileType, alProblems);
                }
            }
            else
            {
                string stTextListPath = GetTextListPath(metaObject, metaObject.Name, nProjectHandle, bXml);
                DoImport(stTextListPath, metaObject.Object as ITextListObject, bXml, fileType, alProblems);
            }
        }

        /// <summary>
        /// Mirrors Import for writing. Any exception is caught and only written to debug output, so
        /// the batch caller never learns that an object failed.
        /// </summary>
        private static void Export(IMetaObject metaObject, int nProjectHandle, bool bXml, Encoding encoding)
        {
            try
            {
                string stTextListPath;
                ITextListObjectContainer objectContainer = metaObject.Object as ITextListObjectContainer;
                if (objectContainer != null)
                {
                    foreach (ITextListObjectImplementation tla in objectContainer.TextListObjectImplementations)
                    {
                        stTextListPath = GetTextListPath(metaObject, tla.TextListName, nProjectHandle, bXml);
                        // Enumeration text lists are not written directly: a copy produced by
                        // GenerateCompatibleCopy is dumped instead, and every other implementation
                        // is dumped as it is.
                        TextListEnumerationTextListObject enumerationTextListObject = (tla != null ? tla.TextListObject : null) as TextListEnumerationTextListObject;
                        if (enumerationTextListObject != null)
                            DoExport(stTextListPath, enumerationTextListObject.GenerateCompatibleCopy(), bXml, encoding);
                        else
                            DoExport(stTextListPath, tla.TextListObject, bXml, encoding);
                    }
                }
                else
                {
                    stTextListPath = GetTextListPath(metaObject, metaObject.Name, nProjectHandle, bXml);
                    DoExport(stTextListPath, metaObject.Object as ITextListObject, bXml, encoding);
                }
            }
            catch (Exception x)
            {
                System.Diagnostics.Debug.WriteLine(x.ToString());
            }
        }

        /// <summary>
        /// Writes one text list to a file with the given encoding, overwriting any existing file
        /// because of FileMode.Create. A null text list writes nothing and creates no file.
        /// </summary>
        private static void DoExport(string stTextListPath, ITextListObject textlist, bool bXml, Encoding encoding)
        {
            if (textlist != null)
            {
                Stream stream = new AuthFileStream(stTextListPath, FileMode.Create, FileAccess.Write) as Stream;
                StreamWriter sw = new StreamWriter(stream, encoding);

                // Chooses the format: XML through an XmlTextWriter, the ';'-separated overload
                // when the object supports ITextListObject4, otherwise the plain text dump.
                if (bXml)
                {
                    System.Xml.XmlTextWriter textWriter = new System.Xml.XmlTextWriter(sw);
                    textlist.Dump(textWriter);
                }
                else if (textlist is ITextListObject4)
                {
                    ((ITextListObject4)textlist).Dump(sw, ';');
                }
                else
                {
                    textlist.Dump(sw);
                }

                // The writer is flushed before the stream so that text still buffered in the
                // StreamWriter reaches the stream before it is closed.
                sw.Flush();
                stream.Flush();
                sw.Close();
                stream.Close();
            }
        }

        /// <summary>
        /// Reads the whole file as one string and passes it to the text list's own Import together
        /// with the file type. A missing file or a parse error ends in the catch, and only its
        /// message is kept.
        /// </summary>
        private static void DoImport(string stTextListPath, ITextListObject textlist, bool bXml, TextListFileType fileType, ArrayList alProblems)
        {
            try
            {
                if (textlist != null)
                {
                    using (AuthFileStream stream = new AuthFileStream(stTextListPath, FileMode.Open, FileAccess.Read))
                    {
                        StreamReader sr = new StreamReader(stream);
                        string stText = sr.ReadToEnd();

                        textlist.Import(stText, fileType);

                        sr.Close();
                    }
                }
            }
            catch (Exception x)
            {
                // The problem is recorded instead of thrown, so a container keeps importing its
                // other implementations.
                alProblems.Add(x.Message);
            }
        }

        /// <summary>
        /// Builds the file name and resolves it through Utilities.GetGlobalTextListFilePath. XML
        /// names are just the list name, but text names get the parent object's name as a prefix
        /// when there is a parent. For a list "Colors" under a parent "App": "Colors.xml" for XML
        /// and "App.Colors.txt" for text.
        /// </summary>
        private static string GetTextListPath(IMetaObject mo, string stTextListName, int nProjectHandle, bool bXml)
        {
            string stResult;
            if (bXml)
                stResult = stTextListName + ".xml";
            else
            {
                stResult = stTextListName + ".txt";
                if (mo.ParentObjectGuid != Guid.Empty)
                    stResult = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mo.ParentObjectGuid).Name + "." + stResult;
            }
            return Utilities.GetGlobalTextListFilePath(stResult, false);
        }
    }

    /// <summary>
    /// Holds an override for the file or directory used by import and export operations.
    /// </summary>
    public static class OverrideImportExportFileDirAccess
    {
        /// <summary>
        /// Empty string means no override is active, and ResetOverrideFileOrDir returns the holder
        /// to this state.
        /// </summary>
        private static string _sFileOrDir = String.Empty;

        /// <summary>
        /// Set read / write wanted file or directory override full qualified path before import or export operation will be executed.
        /// </summary>
        /// <param name="sFileOrDir">Full qualified path to file or directory.</param>
        public static void SetOverrideFileOrDir(string sFileOrDir)
        {
            _sFileOrDir = sFileOrDir;
        }

        /// <summary>
        /// Reset overridden file or directory after import or export operations.
        /// </summary>
        public static void ResetOverrideFileOrDir()
        {
            _sFileOrDir = String.Empty;
        }

        /// <summary>
        /// Exposes the current override inside the assembly. The value stays whatever was last set
        /// until it is reset, because it is shared static state.
        /// </summary>
        internal static string OverrideFileOrDir
        {
            get { return _sFileOrDir; }
        }
    }
}
