/*
 * Two write actions that serialize repository texts to a file stream through LoadSaveHelper.
 */
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class WritePersistantTextsAction : AbstractWriteFileAction
    {
        private RepositoryContent _content;

        public WritePersistantTextsAction(string stFile, RepositoryContent content) : base(stFile)
        {
            this._content = content;
        }

        public override void WriteToFile(System.IO.Stream stream)
        {
            // PersistantTexts is read when the file is written, not when the action is built.
            LoadSaveHelper.SaveObject(this._content.PersistantTexts, stream);
        }
    }

    public class WritePersistantTextListObjectAction : AbstractWriteFileAction
    {
        private PersistantTextListObject _content;

        public WritePersistantTextListObjectAction(string stFile, PersistantTextListObject content) : base(stFile)
        {
            this._content = content;
        }

        public override void WriteToFile(System.IO.Stream stream)
        {
            LoadSaveHelper.SaveObject(this._content, stream);
        }
    }
}
