/*
 * Names a file by name, by a known numeric id, or by both; an id of zero means no id.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files
{
    public class FileIdentification
    {
        public FileIdentification(string fileName = "", byte knownFileId = 0)
        {
            FileName = fileName;
            KnownFileId = knownFileId;
        }

        public string FileName { get; }
        public byte KnownFileId { get; }

        public override string ToString()
        {
            var fileIdPart = KnownFileId == 0 ? "" : $"id-{KnownFileId}";
            // Trim drops the joining space when either part is empty, so "a.bin" with id 0 gives
            // "a.bin".
            return (FileName + " " + fileIdPart).Trim();
        }
    }
}
