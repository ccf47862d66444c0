using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.TextList;
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList
{
    /// <summary>
    /// Script wrapper object for a text list (written from its callers, the rows and the row
    /// collection): every read fetches a fresh readable object and every write opens its own
    /// modifyable; the ID maintenance and the import and export run the text list commands.
    /// </summary>
    internal class ScriptTextListObject : IScriptTextListObject
    {
        private readonly IScriptObject _baseObject;
        private readonly ScriptTextListItems _rows;

        internal ScriptTextListObject(IScriptObject baseObject)
        {
            _baseObject = baseObject;
            _rows = new ScriptTextListItems(this);
        }

        internal IScriptTextListRow Wrap(ITextListRow row)
        {
            return new ScriptTextListRow(this, row);
        }

        public bool is_textlist => true;

        public IScriptTextListItemsCollection rows => _rows;

        public void addlanguage(string language)
        {
            using (Modifyable modifyable = this.GetModifyable())
            {
                modifyable.TextList.AddLanguage(language);
                modifyable.Commit();
            }
        }

        public void removelanguage(string language)
        {
            using (Modifyable modifyable = this.GetModifyable())
            {
                modifyable.TextList.RemoveLanguage(language);
                modifyable.Commit();
            }
        }

        public int languagecount()
        {
            return this.GetReadable().Languages.Count;
        }

        public string getlanguage(int index)
        {
            return (string)this.GetReadable().Languages[index];
        }

        public void updatetextids()
        {
            ExecuteCommand(Utilities.UpdateTextIdsCommand, _baseObject.handle.ToString(CultureInfo.InvariantCulture), _baseObject.guid.ToString());
        }

        public void checkids()
        {
            ExecuteCommand(Utilities.CheckTextIdsCommand, _baseObject.guid.ToString());
        }

        public void removeunusedids()
        {
            ExecuteCommand(Utilities.RemoveUnusedTextListItemsCommand, _baseObject.guid.ToString());
        }

        public void importfile(string importfile)
        {
            ImportExport(importfile, string.Empty, ImportExportTypes.Import);
        }

        public void importreplacementfile(string importfile)
        {
            ImportExport(importfile, string.Empty, ImportExportTypes.ImportReplacementFile);
        }

        public void export(string exportfile)
        {
            ImportExport(string.Empty, exportfile, ImportExportTypes.Export);
        }

        public void exportonlydifference(string importfile, string exportfile)
        {
            ImportExport(importfile, exportfile, ImportExportTypes.ExportOnlyDifferences);
        }

        /// <summary>
        /// Runs the import/export command with its batch arguments for this text list: import file,
        /// export file, kind, project handle, object guid.
        /// </summary>
        private void ImportExport(string importfile, string exportfile, ImportExportTypes type)
        {
            ExecuteCommand(Utilities.GeneralImportExportTextListCommand, importfile, exportfile,
                ((uint)type).ToString(CultureInfo.InvariantCulture), _baseObject.handle.ToString(CultureInfo.InvariantCulture), _baseObject.guid.ToString());
        }

        private static void ExecuteCommand(Guid commandGuid, params string[] arguments)
        {
            IStandardCommand command = APEnvironment.Engine.CommandManager.GetCommand(commandGuid) as IStandardCommand;
            if (command == null)
            {
                throw new InvalidOperationException(string.Format(Strings.CommandNotInstalled, commandGuid));
            }
            command.ExecuteBatch(arguments);
        }

        /// <summary>
        /// Pads or trims the row's language texts to the languages of the list.
        /// </summary>
        internal void BalanceTextListRow(ITextListRow row)
        {
            ((TextListObject)this.GetReadable()).BalanceTextListRow(row);
        }

        internal ITextListObject2 GetReadable()
        {
            return (ITextListObject2)APEnvironment.ObjectMgr.GetObjectToRead(_baseObject.handle, _baseObject.guid).Object;
        }

        internal Modifyable GetModifyable()
        {
            return new Modifyable(APEnvironment.ObjectMgr.GetObjectToModify(_baseObject.handle, _baseObject.guid));
        }

        /// <summary>
        /// Holds one text list opened for modification. Commit saves it and Dispose discards it;
        /// after either one, the other does nothing.
        /// </summary>
        internal struct Modifyable : IDisposable
        {
            private IMetaObject _metaObject;

            internal readonly ITextListObject2 TextList;

            internal Modifyable(IMetaObject meta)
            {
                _metaObject = meta;
                this.TextList = meta.Object as ITextListObject2;
            }

            public void Dispose()
            {
                if (_metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(_metaObject, false, null);
                    _metaObject = null;
                }
            }

            internal void Commit()
            {
                if (_metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(_metaObject, true, null);
                    _metaObject = null;
                }
            }
        }
    }
}
