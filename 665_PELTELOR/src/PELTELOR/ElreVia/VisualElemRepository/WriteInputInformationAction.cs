/*
 * Writes the input information of repository content to a file by wrapping it in
 * AllInputsPersistentInfo.
 */
using System;

using PELTELOR.ElreVia.VisualElemRepository;


namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class WriteInputInformationAction : AbstractWriteFileAction
    {
        IVisualElementInputInformation[] _content;

        public WriteInputInformationAction(string stFile, IRepositoryContent content) : base(stFile)
        {
            // The inputs are read once, here, not at write time.
            this._content = content.Inputs;
    }

        public WriteInputInformationAction(string stFile, IVisualElementInputInformation[] inputInformations)
            : base(stFile)
        {
            this._content = inputInformations;
        }

        public override void WriteToFile(System.IO.Stream stream)
        {
            VisualElementInputInformation[] list = new VisualElementInputInformation[this._content.Length];

            // Array.Copy into the concrete array throws InvalidCastException if an element is not
            // a VisualElementInputInformation.
            System.Array.Copy(this._content, list, this._content.Length);
            LoadSaveHelper.SaveObject(new AllInputsPersistentInfo(list), stream);
        }
    }
}
