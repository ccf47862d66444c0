/*
 * Immutable message carrying a text, a severity, a project handle and a library manager object
 * GUID; LaunchLibraryDownloadDelegate passes the handle and GUID on to open the download dialog.
 * Position, offset and length are constants that do not depend on the constructor arguments.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManEditor
{
   internal class LibraryDownloadMessage : PELTELOR.ElreVia.Core.Messages.IMessage
   {
      internal LibraryDownloadMessage(string stText, Severity eSeverity, int iProjectHandle, Guid gdLibManObject)
      {
         Text = stText;
         Severity = eSeverity;
         ProjectHandle = iProjectHandle;
         ObjectGuid = gdLibManObject;
      }

      public int ProjectHandle { get; private set; }

      public Guid ObjectGuid { get; private set; }

      public long Position
      {
         get { return -1; }
      }

      public short PositionOffset
      {
         get { return 0; }
      }

      public short Length
      {
         get { return 0; }
      }

      public string Text { get; private set; }

      public Severity Severity { get; private set; }
   }
}
