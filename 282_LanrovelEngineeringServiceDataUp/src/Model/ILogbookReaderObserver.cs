/*
 * Callbacks during a logbook read: a state with text and image, progress against a maximum, and
 * each item read.
 */
using System.Drawing;

namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.Model
{
    public interface ILogbookReaderObserver
    {
        void OnStateChanged(LogbookReaderState state, string text, Image stateImage);
        void OnProgressChanged(int maximum, int progressValue);
        void OnItemRead(ILogbookItem logbookItem);
    }
}
