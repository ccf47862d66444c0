namespace PELTELOR.ElreVia.TextList.SyncDownload
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Diagnostics;
    using System.Reflection;

    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.LanguageModelUtilities;

    /// <summary>
    /// This class is responsible for collecting the text lists for downloading.
    /// </summary>
    internal class TextListDownloadFilesCollector
    {
        private readonly IMetaObjectStub _mosApp;

        private IEnumerable<ITextListFileDownloadProvider> _chachedProvider;

        /// <summary>
        /// Creates an instance of this collector.
        /// </summary>
        /// <param name="mosApp">Application to create the instance.</param>
        internal TextListDownloadFilesCollector(IMetaObjectStub mosApp)
        {
            _mosApp = mosApp;
        }

        /// <summary>
        /// Collects the text list download files.
        /// </summary>
        /// <param name="files">List to collect the files to download. This files are not modified and can be downloaded direct.</param>
        /// <param name="memoryDataFiles">List to collect memory datafiles for downloading. Memory files are created for text lists which must
        /// be voted before download.</param>
        internal void CollectTextListDownloadFiles(List<string> files, List<TextListDownloadBase.MemoryDataFile> memoryDataFiles)
        {
            var dictAssociatedTextListNS = new Dictionary<IMetaObjectStub, string>();

            var textListCollector = new TextListCollector(_mosApp);

            // The collector fills the namespace dictionary while it enumerates, so lookups in this
            // loop see the namespace of each library text list; a text list outside a library gets
            // an empty namespace.
            foreach (var mos in textListCollector.GetAllTextLists(dictAssociatedTextListNS))
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);

                string stNamespace = String.Empty;

                if(dictAssociatedTextListNS.ContainsKey(mos))
                {
                    stNamespace = dictAssociatedTextListNS[mos];
                }

                var tList = mo.Object as ITextListObject;
                if (tList != null)
                {
                    // A plain text list is dumped as it stands, with no row name and no ID
                    // resolution.
                    this.CollectFilesFromTextlist(memoryDataFiles, tList, null, stNamespace);
                    continue;
                }

                // Objects that are neither a text list nor a container are skipped silently.
                var tListContainer = mo.Object as ITextListObjectContainer;
                if (tListContainer != null)
                {
                    this.CollectFilesFromTextListObjectContainer(memoryDataFiles, tListContainer, stNamespace);
                    continue;
                }
            }
        }

        private void CollectFilesFromTextListObjectContainer(List<TextListDownloadBase.MemoryDataFile> memoryDataFiles, ITextListObjectContainer textListObjectContainer, string stNameSpace)
        {



            foreach (var tListImpl in textListObjectContainer.TextListObjectImplementations)
            {
                //clone it because we want to change the values
                var tListClone = tListImpl.TextListObject.Clone() as ITextListObject;
                if (tListClone != null)
                {
                    tListClone.MetaObject = tListImpl.TextListObject.MetaObject.Clone() as IMetaObject;
                    // If the meta object cannot be cloned, this implementation produces no file.
                    if (tListClone.MetaObject != null)
                    {
                        TextListDownloadUtilities.SwitchIdAndDefaultValues(tListClone);
                        this.ParseIDValue(tListClone, tListImpl.TextListName);
                        this.CollectFilesFromTextlist(memoryDataFiles, tListClone, tListImpl.TextListName, stNameSpace);
                    }
                }
            }
        }

        private void CollectFilesFromTextlist(List<TextListDownloadBase.MemoryDataFile> memoryDataFiles, ITextListObject textList, string stTextListName, string stNameSpace)
        {
            Debug.Assert(memoryDataFiles != null, "memoryDataFiles != null");
            Debug.Assert(textList != null, "textList != null");

            var destinationPath = TextListDownloadUtilities.GetTextListPath(textList, stTextListName, stNameSpace);

            Stream stream = null;
            try
            {
                stream = new ChunkedMemoryStream();
                StreamWriter streamWriter = null;

                // Unicode is the default, the compile option UTF8Encoding can switch it to UTF-8,
                // and a download provider can override both. When several providers state an
                // encoding, the last one wins.
                System.Text.Encoding encoding = System.Text.Encoding.Unicode;

                // Get the AC Compile Options to determine, which textencoding should be used.
                var compOption = APEnvironment.LMServiceProvider.ConfigurationService.CompileOptions;
                // The option is read by reflection; a missing property or one that is not bool
                // leaves the encoding unchanged.
                PropertyInfo prop = compOption.GetType().GetProperty("UTF8Encoding", typeof(bool));
                if (prop != null && Convert.ToBoolean(prop.GetValue(compOption)))
                    encoding = System.Text.Encoding.UTF8;

				// Check if the download provider requires a special encoding.
				if (CachedProvider != null)
				{
					foreach (var provider in CachedProvider)
					{
						System.Text.Encoding enc;
						if (provider.HasPreferredEncodingForApplication(_mosApp.ObjectGuid, out enc))
							encoding = enc;
					}
				}

                streamWriter = new StreamWriter(stream, encoding);

                if (textList is ITextListObject4)
                {
                    ((ITextListObject4)textList).Dump(streamWriter, ';');
                }
                else
                {
                    textList.Dump(streamWriter);
                }
                streamWriter.Flush();
                stream.Flush();

                // A ChunkedMemoryStream stays open so it can be copied later; the collector's
                // caller disposes it. The writer is not closed here, because closing it would also
                // close the stream.
                if (!(stream is ChunkedMemoryStream))
                {
                    streamWriter.Close();
                    stream.Close();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }
            if (stream != null)
            {
                memoryDataFiles.Add(new TextListDownloadBase.MemoryDataFile(destinationPath, stream));
            }
        }

        /// <summary>
        /// Parses the IDs of the text list rows and replaces them by their literal values.
        /// </summary>
        /// <param name="textList">text list for parse</param>
        /// <param name="stTextListName">Name of the text list.</param>
        internal void ParseIDValue(ITextListObject textList, string stTextListName)
        {
            ICompileUtilities compileUtilities;
            IScope scope;
            ISignature signature;
            if (!TextListDownloadUtilities.GetCompileUtilities(stTextListName, _mosApp.ObjectGuid, out compileUtilities, out scope, out signature))
            {
                return;
            }

            long id = -1;
            // The last row is the empty row every text list keeps for new entries; it is not resolved.
            for (int i = 0; i < textList.Count - 1; i++)
            {
                var textListRow = textList.GetTextListRowAt(i);

                if (String.IsNullOrEmpty(textListRow.ID))
                {
                    // An empty ID becomes one more than the previous ID. With rows "", "", "10",
                    // "" the IDs become 0, 1, 10, 11.
                    textListRow.ID = (++id).ToString();
                }
                else
                {
                    IEnumerable<IMessage> messages;
                    var expression = compileUtilities.ParseAndTypifyExpression(
                        _mosApp.ObjectGuid, textListRow.ID, signature.Id, out messages) as IExpression5;

                    if (messages != null)
                    {
                        // Do nothing if there are errors, 
                        // the messages are displayed in the TextListComplierMessage Message Window
                        foreach (var untypedMessage in messages)
                        {
                            if (untypedMessage.Severity == Severity.Error ||
                                untypedMessage.Severity == Severity.FatalError)
                            {
                                // On the first error, resolution stops for the whole list and
                                // leaves the remaining rows unchanged.
                                return;
                            }
                        }
                    }

                    id = this.CheckLiteralValue(expression, textListRow, scope, id);
                }
            }
        }

        /// <summary>
        /// Checks the ID for a literal. If the literal could not determined, an incremented 
        /// value from the last one is set.
        /// </summary>
        /// <param name="exp">Expression.</param>
        /// <param name="row">Textlist row.</param>
        /// <param name="scGlobal">Global scope of the application.</param>
        /// <param name="id">Last ID.</param>
        private long CheckLiteralValue(IExpression5 exp, ITextListRow row, IScope scGlobal, long id)
        {
            // Only integer literals replace the ID and become the new running counter. For any
            // other kind of value, the row keeps its text ID and the counter stays where it was.
            var literal = exp.Literal(scGlobal);
            switch (literal.KindOf)
            {
                //allow only integer values
                case KindOfLiteral.SignedLong:
                    {
                        id = literal.SignedLong;
                        row.ID = id.ToString();
                        break;
                    }
                case KindOfLiteral.UnsignedLong:
                    {
                        ulong unsignedLong;
                        unsignedLong = literal.UnsignedLong;
                        // Unsigned values above long.MaxValue wrap to negative numbers in this
                        // cast.
                        id = (long)unsignedLong;
                        row.ID = id.ToString();
                        break;
                    }
            }
            
            return id;
        }

        private IEnumerable<ITextListFileDownloadProvider> CachedProvider
        {
            get
            {
                // The providers are created once per collector and reused for every text list.
                if (_chachedProvider == null)
                {
                    _chachedProvider = APEnvironment.CreateTextListFileDownloadProviders();
                }
                return _chachedProvider;
            }
        }
    }
}
