/*
 * Renders a text list into an in-memory stream under a fixed file name. FileContent picks UTF-16
 * or the system default encoding from the options. The list dumps itself with a ';' separator when
 * it implements ITextListObject4, and with its plain Dump otherwise. The stream is then flushed
 * and rewound so the caller reads it from the start.
 */
using System.Diagnostics;
using System.IO;

using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.Core;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmGroup.SyncDownload
{
  internal sealed class TextListFile
  {
    private readonly ITextListObject _textList;
    private readonly string _stFileName;

    internal TextListFile(string stFilename, ITextListObject textList)
    {
      Debug.Assert(textList != null, "textList != null");
      Debug.Assert(!string.IsNullOrEmpty(stFilename), "!string.IsNullOrEmpty(stFilename)");

      _stFileName = stFilename;
      _textList = textList;
    }

    internal Stream FileContent()
    {
      Stream s = new ChunkedMemoryStream();
      System.Text.Encoding encoding = OptionsHelper.UseUnicodeStrings ? System.Text.Encoding.Unicode : System.Text.Encoding.Default;
      // The writer is flushed but not disposed, because disposing a StreamWriter also closes the
      // stream that is returned.
      StreamWriter writer = new StreamWriter(s, encoding);
      ITextListObject4 textList4 = _textList as ITextListObject4;
      if (null != textList4)
      {
        textList4.Dump(writer, ';');
      }
      else
      {
        _textList.Dump(writer);
      }
      writer.Flush();
      s.Flush();
      s.Seek(0, SeekOrigin.Begin);
      return s;
    }

    internal string FileName
    {
      get { return _stFileName; }
    }
  }
}
