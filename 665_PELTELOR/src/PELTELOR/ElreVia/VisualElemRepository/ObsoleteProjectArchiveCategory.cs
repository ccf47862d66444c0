/*
 * Archive category for whole repository sources. It offers no items when saving and is not
 * selected by default, but it can still save a source folder named by an id and extract one.
 * Extraction prompts before replacing a source with the same name, removes it, unzips into its
 * folder or into the archived path, and registers the result. After every item has been extracted,
 * FinishArchiveItems moves the sources into the order numbers stored in their ids. ArchiveId packs
 * repository name, path, internal flag and order number into one escaped, '|'-separated string and
 * parses such a string back.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{676094E5-7793-40e2-B152-23D7405508BB}")]
    public class ObsoleteProjectArchiveCategory : IProjectArchiveCategory
    {
        public string Name { get { return Strings.ArchiveRepos_Name; } }
        public string Description { get { return Strings.ArchiveRepos_Description; } }
        public bool SelectByDefault { get { return false; } }

        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            // The list is always empty, so this category only takes part when items already exist
            // in an archive.
            return new string[] { };
        }

        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            ArchiveId id = new ArchiveId(stArchiveItemId);
            return id.RepositoryName;
        }

        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            ArchiveId id = new ArchiveId(stArchiveItemId);

            // The folder zipped is the path stored in the id, not the root of any currently
            // registered source.
            byte[] byContent = ArchiveCategoryUtils.CreateZippedFolderStructure(id.RepositoryPath);
            stream.Write(byContent, 0, byContent.Length);
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            ArchiveId id = new ArchiveId(stArchiveItemId);
            IRepositorySource existingSource = ArchiveCategoryUtils.GetSourceByName(id.RepositoryName);
            if (existingSource != null)
            {
                // Unlike the profile helpers, this prompt passes a formatted message naming the
                // repository.
                PromptOverwriteResult result = notifyHandler.PromptOverwrite(id.RepositoryName, string.Format(Strings.ArchiveRepos_OverwritingExistingRepository, id.RepositoryName));
                switch (result)
                {
                    case PromptOverwriteResult.No:
                        return false;
                    case PromptOverwriteResult.Cancel:
                        // Extraction of archive item was cancelled by user.
                        return true;
                }
                // The existing source is unregistered before its folder is refilled, so the source
                // is added again from scratch below.
                APEnvironment.VisualElementRepository.Sources.RemoveRepositorySource(existingSource, true);
            }

            // The root of an existing source takes precedence over the archived path, so the
            // repository comes back in the folder it used on this machine.
            string stExistingPath = id.RepositoryPath;
            if (existingSource!=null)
            {
                stExistingPath = existingSource.RootFolder;
            }
            ArchiveCategoryUtils.ExtractZippedFolderStructure(stExistingPath, stream);
            // The source is registered with the name and internal flag from the id; its order is
            // set later in FinishArchiveItems.
            InsertExtractedRepository(id, stExistingPath);
            return true;
        }

        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
            DoOrderRepositories(stArchiveItemIds);
        }

        private void InsertExtractedRepository(ArchiveId id, string stPath)
        {
            APEnvironment.VisualElementRepository.Sources.AddRepositorySource(id.RepositoryName, stPath, id.Internal);
        }

        private void DoOrderRepositories(string[] stArchiveItemIds)
        {
            // Every id is parsed first, so one malformed id throws before any source is moved.
            ArchiveId[] ids = new ArchiveId[stArchiveItemIds.Length];
            for (int i = 0; i < stArchiveItemIds.Length; ++i)
            {
                ids[i] = new ArchiveId(stArchiveItemIds[i]);
            }
            // Ascending order number, so the sources are moved in ascending order: ids with orders
            // 3, 1 and 2 are processed as 1, 2, 3.
            Array.Sort(ids, ArchiveIdSortAscending);

            foreach (ArchiveId id in ids)
            {
                IRepositorySource source = ArchiveCategoryUtils.GetSourceByName(id.RepositoryName);
                // Ids whose repository name is not registered, for example after a failed
                // extraction, are skipped.
                if (source != null)
                {
                    APEnvironment.VisualElementRepository.Sources.MoveRepositorySource(source, id.OrdnerNumber);
                }
            }
        }

        private int ArchiveIdSortAscending(ArchiveId id1, ArchiveId id2)
        {
            Debug.Assert(id1 != null && id2 != null);
            // For example, orders 2 and 5 give -3, so the id with order 2 sorts first.
            return id1.OrdnerNumber - id2.OrdnerNumber;
        }

        #region Inner Class

        internal class ArchiveId
        {
            /// <summary>
            /// Parsing constructor: a null id throws ArgumentNullException, fewer than four fields
            /// throw ArgumentException, and a non-boolean third field or non-integer fourth field
            /// throws FormatException from Parse.
            /// </summary>
            public ArchiveId(string stId)
            {
                if (stId == null)
                {
                    throw new ArgumentNullException(@"stId");
                }
                _stId = stId;
                if (Parse() == false)
                {
                    throw new ArgumentException(@"stId");
                }
            }

            /// <summary>
            /// Building constructor: name and path must not be null, and Fill derives the id string
            /// from the four values.
            /// </summary>
            public ArchiveId(string stReposName, string stReposPath, bool bInternal, int iOrder)
            {
                if (stReposName == null)
                {
                    throw new ArgumentNullException(@"stReposName");
                }
                if (stReposPath == null)
                {
                    throw new ArgumentNullException(@"stReposPath");
                }
                _stReposPath = stReposPath;
                _stReposName = stReposName;
                _bInternal = bInternal;
                _iOrder = iOrder;

                Fill();
            }

            public string ArchiveItemId { get { return _stId; } }

            public string RepositoryName { get { return _stReposName; } }
            public string RepositoryPath { get { return _stReposPath; } }
            public bool Internal { get { return _bInternal; } }
            public int OrdnerNumber { get { return _iOrder; } }

            /// <summary>
            /// Each field is escaped for '|' so that the separator stays unambiguous, and the
            /// fields are joined in the order name, path, internal flag, order number. The joined
            /// string then has path characters escaped before it becomes the item id.
            /// </summary>
            private void Fill()
            {
                StringBuilder sb = new StringBuilder();
                char[] chesc = new char[] { '|' };
                sb.Append(EscapeHelper.Escape(_stReposName, chesc));
                sb.Append('|');
                sb.Append(EscapeHelper.Escape(_stReposPath, chesc));
                sb.Append('|');
                sb.Append(EscapeHelper.Escape(_bInternal.ToString(), chesc));
                sb.Append('|');
                sb.Append(EscapeHelper.Escape(_iOrder.ToString(), chesc));
                _stId = EscapeHelper.EscapePathChars(sb.ToString());
            }

            private bool Parse()
            {
                // The whole id is unescaped before splitting, which reverses the final
                // path-character escaping done in Fill.
                string[] ar = EscapeHelper.Unescape(_stId).Split('|');
                // Fields beyond the fourth are ignored; fewer than four makes the constructor
                // throw.
                if (ar.Length < 4)
                {
                    return false;
                }
                _stReposName = ar[0];
                _stReposPath = ar[1];
                // Boolean.Parse accepts the "True" or "False" text written by Fill, ignoring case.
                _bInternal = Boolean.Parse(ar[2]);
                _iOrder = int.Parse(ar[3]);

                return true;
            }

            #region Fields

            /// <summary>
            /// For a parsed id this holds the string passed in; for a built id it is filled in by
            /// Fill.
            /// </summary>
            private string _stId;

            // Eindeutiger Name des Repository
            private string _stReposName;

            // Ordnerszeichenreihe des Repository
            private string _stReposPath;

            // Ordnungsnummer des Repository
            private int _iOrder;

            // Gibt an, ob das Repository ein internes ist
            private bool _bInternal;

            #endregion
        }

        #endregion
    }
}
