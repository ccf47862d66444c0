/*
 * Builds the column objects for alarm group export, either directly from a column kind, a message
 * number and language, or a detail index, or by decoding a header token. The factory has a private
 * constructor and is reached only through the lazily created Instance. A token is decoded in
 * stages. It is first matched against the enum member names, then against the Details and Message
 * prefixes followed by a number or language suffix. A token that matches none of these becomes an
 * undefined column holding the raw text, so decoding never returns null.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.ExportColumns;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
  internal sealed class ExportColumnFactory
  {
    private static ExportColumnFactory s_Instance = null;
    /// <summary>
    /// Created on first read and reused afterwards; the private constructor makes this the only way
    /// to get the factory.
    /// </summary>
    internal static ExportColumnFactory Instance
    {
      get
      {
        if (s_Instance == null)
        {
          s_Instance = new ExportColumnFactory();
        }
        return s_Instance;
      }
    }

    private ExportColumnFactory()
    {
    }

    internal IExportColumn CreateInstance(EExportColumns eExportColumn)
    {
      return new SimpleExportColumn(eExportColumn);

    }

    internal IExportColumn CreateInstance(int iWhichMessage, string stLanguage)
    {
      return new MessageExportColumn(iWhichMessage, stLanguage);
    }

    internal IExportColumn CreateInstance(int iIndexOfDetailColumn)
    {
      return new DetailsSectionExportColumn(iIndexOfDetailColumn);
    }

    internal IExportColumn CreateInstance(string stHeaderToken, int iCountColumnsDetailSection)
    {
      // Stays null until some stage recognizes the token, and each later stage runs only while it
      // is still null.
      IExportColumn column = null;

      // *** decode simple columns
      try
      {
        // Enum.Parse throws ArgumentException for text that is no member name, such as Details2 or
        // Message3_en, which sends the token on to the prefix checks; an exact Details token
        // parses here and becomes a simple column.
        EExportColumns eColumnToken = (EExportColumns)Enum.Parse(typeof(EExportColumns), stHeaderToken);
        if (eColumnToken == EExportColumns.Message)
          column = new MessageExportColumn(1, "");
        else
        {
          column = new SimpleExportColumn(eColumnToken);
          // decode indexed vars
          if ((int)eColumnToken >= (int)EExportColumns.Message2 && (int)eColumnToken <= (int)EExportColumns.Message10)
          {
            // Message2..Message10 map to message columns 2..10, e.g. Message4 gives 2 + 2 =
            // message 4, because message 1 is the plain Message column.
            column = new MessageExportColumn(2 + (int)eColumnToken - (int)EExportColumns.Message2, "");
          }
        }
      }
      catch (System.ArgumentException)
      {
        // column is not a simple column
      }

      if (column == null)
      {
        string stDetailsPrefix = EExportColumns.Details.ToString();
        string stMessagePrefix = EExportColumns.Message.ToString();
        // *** decode details sections ***
        if (stHeaderToken.StartsWith(stDetailsPrefix))
        {
          // The rest after the prefix must be a 1-based index no larger than
          // iCountColumnsDetailSection: Details2 with 3 detail columns gives detail 2, while
          // Details0 or Details4 stays undecoded.
          string stIdxOfDetail = stHeaderToken.Substring(stDetailsPrefix.Length);
          int iIndexOfDetail = 0;
          if (int.TryParse(stIdxOfDetail, out iIndexOfDetail))
          {
            if (1 <= iIndexOfDetail && iIndexOfDetail <= iCountColumnsDetailSection)
            {
              column = new DetailsSectionExportColumn(iIndexOfDetail);
            }
          }

        }

        else if (stHeaderToken.StartsWith(stMessagePrefix))
        {
          string stIdxOfMessage = stHeaderToken.Substring(stMessagePrefix.Length);
          int iIndexOfMessage = -1;
          // is it a neutral message?
          if (string.Empty.Equals(stIdxOfMessage))
          {
            column = new MessageExportColumn(1, "");
          }
          // is it a standard message?
          else if (int.TryParse(stIdxOfMessage, out iIndexOfMessage))
          {
            column = new MessageExportColumn(iIndexOfMessage, "");
          }
          // is it a neutral message?
          else if (stIdxOfMessage.StartsWith("_"))
          {
            // A suffix such as _de gives message 1 in language de.
            string stLang = stIdxOfMessage.Substring(1);
            column = new MessageExportColumn(1, stLang);
          }
          //is it a standard message?
          else
          {
            // The suffix must split into exactly number_language, so 3_en gives message 3 in en;
            // extra underscores or a non-numeric first part leave the column undecoded.
            string[] rg = stIdxOfMessage.Split(new char[] { '_' });
            if (rg != null && 2 == rg.Length && int.TryParse(rg[0], out iIndexOfMessage))
            {
              column = new MessageExportColumn(iIndexOfMessage, rg[1]);
            }
          }
        }
      }

      if (column == null)
      {
        // An unrecognized token keeps its text in a placeholder column instead of failing.
        column = new UndefinedExportColumn(stHeaderToken);
      }

      return column;
    }

  }
}
