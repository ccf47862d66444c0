/*
 * Gathers text lists from meta objects into a dictionary keyed by name and keeps the union of
 * their languages for import and export. Lists come either from given stubs or from all text-list
 * and container stubs in the primary project, and standalone lists are handled before lists inside
 * containers. In export mode objects are fetched for reading and every row is flagged Changed; in
 * import mode they are fetched for modification, and later languages are pushed into each
 * collected list. Names are dotted qualified paths or plain object names, and with plain names a
 * repeated name keeps the first object and logs a warning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    internal class TextListObjectCollector
    {
        private readonly bool _bExport;
        private readonly bool _bQualifiedPath;

        private IMetaObjectStub[] _mosTextLists;
        private IMetaObjectStub[] _mosTextListContainers;

        /// <summary>
        /// Values are the owning meta objects; FinishImport writes these back after an import.
        /// </summary>
        private readonly Dictionary<string, IMetaObject> _textListsContainingMetaObjects = new Dictionary<string, IMetaObject>();
        public Dictionary<string, IMetaObject> TextListsContainingMetaObjects => _textListsContainingMetaObjects;

        /// <summary>
        /// Union of languages in first-seen order; this order becomes the export column order.
        /// </summary>
        private readonly List<string> _allLanguages = new List<string>();
        public List<string> AllLanguages => _allLanguages;

        public TextListObjectCollector(bool bExport, bool bQualifiedPath)
        {
            _bExport = bExport;
            _bQualifiedPath = bQualifiedPath;
        }

        /// <summary>
        /// Each stub is classified by object type: a text-list type takes precedence over a
        /// container type, and stubs of neither type are dropped.
        /// </summary>
        public void SetTextListObjects(IEnumerable<IMetaObjectStub> mosTextListsIn)
        {
            var lstMosTextList = new List<IMetaObjectStub>();
            var lstMosTextListContainer = new List<IMetaObjectStub>();

            foreach (var mos in mosTextListsIn)
            {
                if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
                {
                    lstMosTextList.Add(mos);
                    continue;
                }

                if (typeof(ITextListObjectContainer).IsAssignableFrom(mos.ObjectType))
                {
                    lstMosTextListContainer.Add(mos);
                }
            }

            this._mosTextLists = lstMosTextList.ToArray();
            this._mosTextListContainers = lstMosTextListContainer.ToArray();

            HandleTextListObject();
            HandleTextListObjectContainers();
        }

        public void CollectTextListObjects()
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            this._mosTextLists = ObjectUtilities.GetAllTextListStubs(nProjectHandle);
            _mosTextListContainers = ObjectUtilities.GetAllTextListObjectContainerStubs(nProjectHandle);

            HandleTextListObject();
            HandleTextListObjectContainers();
        }

        public void AddAdditionalLanguages(IEnumerable<string> additionalLanguages)
        {
            // Does nothing in export mode.
            if (!_bExport)
            {
                AddLanguages(additionalLanguages);
            }
            if (!_bExport)
            {
                AddLanguagesToTextLists();
            }
        }

        /// <summary>
        /// A null sequence is ignored, and repeats are skipped while order is kept. Example:
        /// existing "de" plus "en","de" gives "de","en".
        /// </summary>
        public void AddLanguages(IEnumerable<string> languages)
        {
            if (languages == null)
            {
                return;
            }

            foreach (var stLanguage in languages)
            {
                if (!_allLanguages.Contains(stLanguage))
                {
                    _allLanguages.Add(stLanguage);
                }
            }
        }

        /// <summary>
        /// Only in import mode: each retrievable list receives the whole language union through
        /// Utilities.AddNewLanguages.
        /// </summary>
        public void AddLanguagesToTextLists()
        {
            if (!_bExport)
            {
                foreach (KeyValuePair<string, IMetaObject> kvp in TextListsContainingMetaObjects)
                {
                    var textlist = kvp.Value.RetrieveTextListObject(kvp.Key);
                    if (textlist != null)
                    {
                        Utilities.AddNewLanguages(textlist, _allLanguages);
                    }
                }
            }
        }

        private void HandleTextListObject()
        {
            // first handle text lists with metaobjects
            foreach (var mos in this._mosTextLists)
            {
                IMetaObject mo = GetMetaObject(mos);
                if (mo != null)
                {
                    TextListObject textlist = (TextListObject)mo.Object;
                    HandleTextListObject(textlist, mos, mo);
                }
            }
        }

        private void HandleTextListObjectContainers()
        {
            foreach (var mos in _mosTextListContainers)
            {
                IMetaObject mo = GetMetaObject(mos);
                if (mo != null)
                {
                    var itle = mo.Object as ITextListObjectContainer;
                    // Objects that are not containers are skipped.
                    if (!(mo.Object is ITextListObjectContainer))
                    {
                        continue;
                    }
                    foreach (ITextListObjectImplementation tloi in itle.TextListObjectImplementations)
                    {
                        TextListObject textlist = (TextListObject)tloi.TextListObject;
                        HandleTextListObject(textlist, mos, mo);
                    }
                }
            }
        }

        /// <summary>
        /// Registers one list under its name, flags its rows for export and merges its languages
        /// into the union.
        /// </summary>
        private void HandleTextListObject(TextListObject textlist, IMetaObjectStub mos, IMetaObject mo)
        {
            string stTextListName;
            var nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (_bQualifiedPath)
            {
                stTextListName = Utilities.GetDottedQualifiedPath(mos.ProjectHandle, mos.ObjectGuid);
            }
            else
            {
                stTextListName = mo.Name;
            }

            // With qualified paths a repeated key replaces the earlier entry. With plain names the
            // first entry wins, and a later one is rejected before its rows are flagged or its
            // languages added.
            if (TextListsContainingMetaObjects.ContainsKey(stTextListName) && !_bQualifiedPath)
            {
                APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(Strings.TextListIsNotQualified, nProjectHandle, mo.ObjectGuid, -1, Severity.Warning));
                return;
            }
            TextListsContainingMetaObjects[stTextListName] = mo;
            SetChangedForExport(textlist);
            AddLanguages(textlist.Languages.Cast<string>());
        }

        /// <summary>
        /// Set changed for exporting the text list content
        /// </summary>
        private void SetChangedForExport(ITextListObject textlist)
        {
            // In export mode every row is marked Changed.
            if (_bExport)
            {
                for (int nCounter = 0; nCounter < textlist.Count; nCounter++)
                {
                    ((TextListRow)textlist.GetTextListRowAt(nCounter)).Changed = true;
                }
            }
        }

        /// <summary>
        /// Export fetches objects for reading only; import fetches them for modification, which
        /// FinishImport later returns through SetObject.
        /// </summary>
        private IMetaObject GetMetaObject(IMetaObjectStub mos)
        {
            IMetaObject mo;
            if (_bExport)
            {
                mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            }
            else
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
            }
            return mo;
        }
    }
}
