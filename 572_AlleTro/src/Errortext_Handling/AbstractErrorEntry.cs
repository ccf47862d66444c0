using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace AlleTro.Errortext_Handling
{
  /// <summary>
  /// abstract implementation of <see cref="IErrorEntry"/>
  /// </summary>
  [TypeGuid("{80275A26-EB34-4732-BA6C-393A9592511E}")]
  [StorageVersion("2.3.0.1")]
  public abstract class AbstractErrorEntry : GenericObject2, IErrorEntry
  {
    /// <summary>
    /// Column indices for table-editor cells; reaction is column 1 and priority column 2, so the
    /// declaration order here does not match the column order.
    /// </summary>
    private const int _nColumnId       = 0;
    private const int _nColumnPriority = 2;
    private const int _nColumnReaction = 1;
    private const int _nColumnAckNeed  = 3;
    private const int _nColumnMessage  = 4;
    private const int _nColumnValue    = 5;
    private const int _nColumnCategory = 6;

    private uint _nId;

    private uint _nPriority;

    private bool _bAckNeeded;

    private string _stErrorText = string.Empty;

    private uint _nErrDetail;

    private uint _nCategory;

    #region getter/setter IErrorEntry

    /// <SUMMARY>Error number</SUMMARY>
    [DefaultSerialization("id")]
    [StorageVersion("2.3.0.1")]
    [DefaultDuplication(DuplicationMethod.Deep)]
    public uint Id
    {
      get
      {
        return _nId;
      }

      set
      {
        _nId = value;
      }
    }

    /// <SUMMARY>Returns or sets the priority of the error</SUMMARY>
    [DefaultSerialization("Priority")]
    [StorageVersion("2.3.0.1")]
    [DefaultDuplication(DuplicationMethod.Deep)]
    public uint Priority
    {
      get
      {
        return _nPriority;
      }

      set
      {
        _nPriority = value;
      }
    }

    /// <SUMMARY>Returns or sets that acknowledgement is needed</SUMMARY>
    [DefaultSerialization("AckNeeded")]
    [StorageVersion("2.3.0.1")]
    [DefaultDuplication(DuplicationMethod.Deep)]
    public bool AckNeeded
    {
      get
      {
        return _bAckNeeded;
      }

      set
      {
        _bAckNeeded = value;
      }
    }

    /// <SUMMARY>Returns or sets the error text</SUMMARY>
    [DefaultSerialization("ErrorText")]
    [StorageVersion("2.3.0.1")]
    [DefaultDuplication(DuplicationMethod.Deep)]
    public string Message
    {
      get
      {
        return _stErrorText;
      }

      set
      {
        _stErrorText = value;
      }
    }

    /// <SUMMARY>Returns or sets additional error info</SUMMARY>
    [DefaultSerialization("ErrorDetail")]
    [StorageVersion("2.3.0.1")]
    [DefaultDuplication(DuplicationMethod.Deep)]
    public uint Value
    {
      get
      {
        return _nErrDetail;
      }

      set
      {
        _nErrDetail = value;
      }
    }

    /// <SUMMARY>Returns or sets the cause of the error</SUMMARY>
    [DefaultSerialization("Category")]
    [StorageVersion("2.3.0.1")]
    [DefaultDuplication(DuplicationMethod.Deep)]
    public uint Category
    {
      get
      {
        return _nCategory;
      }

      set
      {
        _nCategory = value;
      }
    }

    #endregion

    #region override methods

    /// <summary>
    /// overrider method for the error line as <see langword="string"/>
    /// </summary>
    /// <param name="sb"><see cref="StringBuilder"/></param>
    /// <param name="bLastLine">is the last line</param>
    public virtual void GetImplementation(StringBuilder sb, bool bLastLine)
    {
      string stErrorType       = "L_EATP_ErrorType"; // ErrorType
      string stOutputParameter = RefactoringConstants.WERROR_REACTION;

      // The FAST variant writes a different enum type and output parameter name; Init accepts
      // either parameter name when reading back.
      if (this is ErrorEntry_FAST)
      {
        stErrorType       = "L_EATP_FAST_ErrorType";
        stOutputParameter = RefactoringConstants.WERROR_TYP;
      }

      // The check runs after the type selection but before any text is built, so a null builder
      // throws before work is done.
      if (sb == null)
      {
        throw new ArgumentNullException("sb == null");
      }

      // Example output: "\t(<code> := 5, <reaction> := L_EATP.L_EATP_ErrorType.<enum>, <prio> :=
      // 2, <ack> := True, <text> := 'msg', <detail> := 0, <cat> := 1)". AckNeeded prints as
      // "True"/"False", which bool.TryParse reads back. In the message, "$" and "'" are written
      // as "$$" and "$'".
      var stLine = "\t(" + RefactoringConstants.WERROR_CODE + " := " + Id + ", "
                   + stOutputParameter + " := L_EATP." + stErrorType + "." + GetReactionEnum()
                   + ", "
                   + RefactoringConstants.WERROR_PRIORITY + " := " + Priority   + ", "
                   + RefactoringConstants.WERROR_ACKNEEDED + " := " + AckNeeded + ", "
                   + RefactoringConstants.WERROR_TEXT + " := '" + EscapeMessage(Message) + @"', "
                   + RefactoringConstants.WERROR_DETAIL + " := " + Value        + ", "
                   + RefactoringConstants.WERROR_CATEGORY + " := " + Category   + ")";

      // Every line except the last ends with a comma, as elements of an array initializer.
      if (!bLastLine)
      {
        stLine += ",";
      }

      sb.AppendLine(stLine);
    }

    /// <summary>
    /// reads the error entry from an error line <see langword="string"/>
    /// </summary>
    /// <param name="stLine">string with the errorlinie </param>
    public virtual void Init(string stLine)
    {
      // Only the presence of the code name is checked here; the fields of a malformed line are
      // skipped one by one rather than rejected.
      if (!stLine.Contains(RefactoringConstants.WERROR_CODE))
      {
        throw new InvalidOperationException("No error line.");
      }

      // The message is taken out of the line before splitting on "(" and then on ",", so commas,
      // "(" or ":=" inside it do not cut it apart.
      string stMessage = CutMessage(ref stLine, RefactoringConstants.WERROR_TEXT, RefactoringConstants.WERROR_DETAIL);

      foreach (var stVarValue in stLine.Split(new[] { "(" }, StringSplitOptions.None))
      {
        string[] stValues = stVarValue.Split(new[] { "," }, StringSplitOptions.None);

        for (int i = 0; i < stValues.Length; i++)
        {
          string[] keyValues = stValues[i].Split(new[] { ":=" }, StringSplitOptions.None);

          // Only fragments that hold exactly one ":=" are read; fields that fail to parse keep
          // their previous values.
          if (keyValues.Length == 2)
          {
            uint nReadValue;
            if (keyValues[0].Trim().Equals(RefactoringConstants.WERROR_CODE) && uint.TryParse(keyValues[1].Trim(), out nReadValue))
            {
              Id = nReadValue;
            }
            else if (keyValues[0].Trim().Equals(RefactoringConstants.WERROR_REACTION) || keyValues[0].Trim().Equals(RefactoringConstants.WERROR_TYP))
            {
              // The reaction may appear as "Enum", "Type.Enum" or "L_EATP.Type.Enum"; the last
              // segment is passed on to the reaction setter.
              string[] stTemp    = keyValues[1].Split('.');
              string   stCurrent = String.Empty;
              if (stTemp.Length == 2)
              {
                stCurrent = stTemp[1].Trim();
              }
              else if (stTemp.Length == 3)
              {
                stCurrent = stTemp[2].Trim();
              }
              else
              {
                stCurrent = stTemp[0].Trim();
              }

              // Subclasses parse the name, and an unknown name can throw.
              SetReactionEnum(stCurrent);
            }
            else if (keyValues[0].Trim().Equals(RefactoringConstants.WERROR_PRIORITY) && uint.TryParse(keyValues[1].Replace(",", string.Empty).Trim(), out nReadValue))
            {
              Priority = nReadValue;
            }
            else if (keyValues[0].Trim().Equals(RefactoringConstants.WERROR_ACKNEEDED) && bool.TryParse(keyValues[1].Trim(), out bool bReadValue))
            {
              AckNeeded = bReadValue;
            }
            else if (keyValues[0].Trim().Equals(RefactoringConstants.WERROR_TEXT))
            {
              var stText = keyValues[1];
              // Only used when the message could not be cut out above; its quotes are dropped.
              stText     = stText.Replace("'", string.Empty).Trim();
              Message = stText;
            }
            else if (keyValues[0].Trim().Equals(RefactoringConstants.WERROR_DETAIL) && uint.TryParse(keyValues[1].Replace(",", string.Empty).Trim(), out nReadValue))
            {
              Value = nReadValue;
            }
            else if (keyValues[0].Trim().Equals(RefactoringConstants.WERROR_CATEGORY) && uint.TryParse(keyValues[1].Replace(")", string.Empty), out nReadValue))
            {
              Category = nReadValue;
            }
          }
        }
      }

      if (stMessage != null)
      {
        Message = stMessage;
      }
    }

    /// <summary>
    /// Takes the text between "stKey := '" and "', stNextKey" out of the line and returns it with
    /// "$'" and "$$" read back as "'" and "$"; null when the line does not hold it.
    /// </summary>
    protected static string CutMessage(ref string stLine, string stKey, string stNextKey)
    {
      string stTextKey  = stKey + " := '";
      int    nTextStart = stLine.IndexOf(stTextKey, StringComparison.Ordinal);
      int    nTextEnd   = stLine.LastIndexOf("', " + stNextKey, StringComparison.Ordinal);
      if (nTextStart < 0 || nTextEnd < nTextStart + stTextKey.Length)
      {
        return null;
      }
      string stMessage = stLine.Substring(nTextStart + stTextKey.Length, nTextEnd - nTextStart - stTextKey.Length);
      stLine = stLine.Remove(nTextStart + stTextKey.Length, stMessage.Length);
      return stMessage.Replace("$'", "'").Replace("$$", "$");
    }

    /// <summary>
    /// Writes "$" and "'" of the message as "$$" and "$'", as a string literal needs them.
    /// </summary>
    protected static string EscapeMessage(string stMessage)
    {
      return (stMessage ?? string.Empty).Replace("$", "$$").Replace("'", "$'");
    }


    /// <summary>
    /// abstract method to read the enum
    /// </summary>
    /// <returns>object</returns>
    public abstract object GetReactionEnum();

    /// <summary>
    /// Abstract method for setting the enum with a <see langword="string"/>
    /// </summary>
    /// <param name="stReaction">enum</param>
    public abstract void SetReactionEnum(string stReaction);

    /// <summary>
    /// get method for enum values as <see langword="string"/>[]
    /// </summary>
    /// <returns><see langword="string"/>[]</returns>
    internal abstract string[] GetEnumNames();

    /// <summary>
    /// Supplies the value for a table-editor cell; the Id cell carries an icon, and the reaction
    /// cell is a combo box listing all enum names. Unknown columns return null.
    /// </summary>
    public virtual object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case _nColumnId:
          return new IconLabelTreeTableViewCellData(global::AlleTro.Properties.Resources.Error.ToBitmap(), Id);

        case _nColumnReaction:
          return new EditableComboBoxValue(new List<string>(GetEnumNames()), GetReactionEnum().ToString(), false);

        case _nColumnPriority:
          return Priority;

        case _nColumnAckNeed:
          return AckNeeded;

        case _nColumnMessage:
          return Message;

        case _nColumnValue:
          return Value;

        case _nColumnCategory:
          return Category;
      }

      return null;
    }

    /// <summary>
    /// The value's type must match what GetValue produces for that column, otherwise the cast
    /// throws. The Id cell casts its Label straight to uint, so a label that is not a boxed uint
    /// throws, and a null cell data causes a NullReferenceException.
    /// </summary>
    public virtual void SetValue(int nColumnIndex, object value)
    {
      switch (nColumnIndex)
      {
        case _nColumnId:
          IconLabelTreeTableViewCellData data = value as IconLabelTreeTableViewCellData;
          Id = (uint)data.Label;
          break;

        case _nColumnReaction:
          string stValue = value as string;
          SetReactionEnum(stValue);
          break;

        case _nColumnPriority:
          Priority = (uint)value;
          break;

        case _nColumnAckNeed:
          AckNeeded = (bool)value;
          break;

        case _nColumnMessage:
          Message = (string)value;
          break;

        case _nColumnValue:
          Value = (uint)value;
          break;

        case _nColumnCategory:
          Category = (uint)value;
          break;
      }
    }

    #endregion
  }
}
