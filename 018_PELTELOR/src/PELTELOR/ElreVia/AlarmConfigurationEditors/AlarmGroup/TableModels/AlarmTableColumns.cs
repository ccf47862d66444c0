/*
 * Maps alarm properties to table column indices and back for the alarm group table. The six
 * leading columns have fixed indices. Message columns start at COLIDX_MESSAGE and repeat
 * _iCountMessageColumns times, followed by delay, variable name, the latch variables and a block
 * of properties from ConfirmationVariable1 to SetpointSup2. Every computed index depends on the
 * two counts set by Initialize, so Initialize should run before any lookup if the layout differs
 * from the defaults of one message column and two latch variables.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
  [TypeGuid("{FDCE1223-B984-4551-AD46-105D30116832}")]
  internal sealed class AlarmTableColumns : IAlarmColumnLookup, IAlarmColumnLookup2
  {
    internal const int COLIDX_ID = 0;
    internal const int COLIDX_OBSERVATION_TYPE = 1;
    internal const int COLIDX_DETAILS = 2;
    internal const int COLIDX_DEACTIVATION = 3;
    internal const int COLIDX_ALARM_CLASS = 4;
    /// <summary>
    /// COLIDX_MESSAGE is also the first of the message columns; further message columns take the
    /// indices after it.
    /// </summary>
    internal const int COLIDX_MESSAGE = 5;

    #region IAlarmColumnLookup Members

    public int GetColumnIndex(AlarmProperty prop)
    {
      int iIndex = (int)COLIDX_ID;
      switch (prop)
      {
        case AlarmProperty.PropertyId:
          iIndex = COLIDX_ID;
          break;

        case AlarmProperty.ObservationType:
          iIndex = COLIDX_OBSERVATION_TYPE;
          break;

        case AlarmProperty.Details:
          iIndex = COLIDX_DETAILS;
          break;

        case AlarmProperty.Deactivation:
          iIndex = COLIDX_DEACTIVATION;
          break;

        case AlarmProperty.AlarmClass:
          iIndex = COLIDX_ALARM_CLASS;
          break;

        case AlarmProperty.Message:
          iIndex = COLIDX_MESSAGE;
          break;

        case AlarmProperty.Delay:
          // Delay follows the last message column: with three message columns it is 5 + 3 = 8.
          iIndex = COLIDX_MESSAGE + _iCountMessageColumns;
          break;

        case AlarmProperty.VariableName:
          iIndex = COLIDX_MESSAGE + _iCountMessageColumns + 1;
          break;

        case AlarmProperty.LatchVariable1:
          iIndex = COLIDX_MESSAGE + _iCountMessageColumns + 2; 
          break;

        case AlarmProperty.LatchVariable2:
          iIndex = COLIDX_MESSAGE + _iCountMessageColumns + 3;
          break;

        case AlarmProperty.LatchVariable3:
          // With the default two latch variables this gives 5 + 1 + 1 + 2 = 9.
          iIndex = COLIDX_MESSAGE + _iCountMessageColumns + 1 + _iCountLatchVariables;
          break;

        default:
          // Relies on ConfirmationVariable1 through SetpointSup2 having consecutive enum values.
          // Each maps four places after the last message column plus its offset, so
          // ConfirmationVariable1 with one message column is 5 + 1 + 4 = 10. Any other property
          // gives -1.
          if ((int)AlarmProperty.ConfirmationVariable1 <= (int)prop && (int)prop <= (int)AlarmProperty.SetpointSup2)
          {
            iIndex = COLIDX_MESSAGE + _iCountMessageColumns + 4 + (int)prop - (int)AlarmProperty.ConfirmationVariable1;
          }
          else
          {
            iIndex = -1;
          }
          break;
      }

      return iIndex;
    }

    public AlarmProperty GetProperty(int iColumnIndex)
    {
      // Column indices that match no case below, such as extra message columns or the confirmation
      // block, return UserDefined.
      AlarmProperty prop  = AlarmProperty.UserDefined;

      switch (iColumnIndex)
      {
        case COLIDX_ID:
          prop = AlarmProperty.PropertyId;
          break;

        case COLIDX_OBSERVATION_TYPE:
          prop = AlarmProperty.ObservationType;
          break;

        case COLIDX_DETAILS:
          prop = AlarmProperty.Details;
          break;

        case COLIDX_DEACTIVATION:
          prop = AlarmProperty.Deactivation;
          break;

        case COLIDX_ALARM_CLASS:
          prop = AlarmProperty.AlarmClass;
          break;

        case COLIDX_MESSAGE:
          prop = AlarmProperty.Message;
          break;
        
        default:
          int iDelayIdx = COLIDX_MESSAGE + _iCountMessageColumns;
          int iVariableNameIdx = COLIDX_MESSAGE + _iCountMessageColumns + 1;
          int iLatchVariable1Idx = COLIDX_MESSAGE + _iCountMessageColumns + 2;
          int iLatchVariable2Idx = COLIDX_MESSAGE + _iCountMessageColumns + 3;
          // The checks below run in this order, so if two of these computed indices are equal, the
          // earlier branch decides the property.
          int iLatchVariable3Idx = COLIDX_MESSAGE + _iCountMessageColumns + 1 + _iCountLatchVariables;

          if (iColumnIndex == iDelayIdx)
          {
            prop = AlarmProperty.Delay;
          }
          else if (iColumnIndex == iLatchVariable1Idx)
          {
            prop = AlarmProperty.LatchVariable1;
          }
          else if (iColumnIndex == iLatchVariable2Idx)
          {
            prop = AlarmProperty.LatchVariable2;
          }
          else if (iColumnIndex == iLatchVariable3Idx)
          {
            prop = AlarmProperty.LatchVariable3;
          }
          else if (iColumnIndex == iVariableNameIdx)
          {
            prop = AlarmProperty.VariableName;
          }
          break;
      }

      return prop; 
    }
    #endregion

    #region IAlarmColumnLookup2 Members

    /// <summary>
    /// Only stores the counts; every index is recomputed from them on each call, so nothing cached
    /// needs refreshing.
    /// </summary>
    public void Initialize(int iCountMessageColumns, int iCountLatchVariables)
    {
      _iCountMessageColumns = iCountMessageColumns;
      _iCountLatchVariables = iCountLatchVariables;
    }

    public int CountMessageColumns
    {
      get { return _iCountMessageColumns; }
    }

    public int CountLatchVariables
    {
      get { return _iCountLatchVariables; }
    }

    public bool IsLatchVariable(int iColumnIndex, out int iWhichLatchVariable)
    {
      iWhichLatchVariable = -1;
      bool bRet = false;
      int iLatchVariable1Idx = COLIDX_MESSAGE + _iCountMessageColumns + 2;
      int iLatchVariable3Idx = COLIDX_MESSAGE + _iCountMessageColumns + 1 + _iCountLatchVariables;
      // The range is inclusive at both ends. With the defaults it covers columns 8 and 9, which
      // report latch variables 1 and 2.
      if (iLatchVariable1Idx <= iColumnIndex && iColumnIndex <= iLatchVariable3Idx)
      {
        bRet = true;
        iWhichLatchVariable = 1 + iColumnIndex - iLatchVariable1Idx;
      }
      return bRet;
    }

    public bool IsMessageColumn(int iColumnIndex, out int iWhichMessage)
    {
      iWhichMessage = -1;
      bool bRet = false;
      int iMessageIndex = COLIDX_MESSAGE;
      // The upper bound is exclusive: with three message columns, columns 5, 6 and 7 qualify, and
      // column 6 reports message 2, counting from 1.
      if (iMessageIndex <= iColumnIndex && iColumnIndex < iMessageIndex + _iCountMessageColumns)
      {
        bRet = true;
        iWhichMessage = 1 + iColumnIndex - iMessageIndex;
      }
      return bRet;
    }
    #endregion

    /// <summary>
    /// Read by every index calculation in this class and changed only through Initialize.
    /// </summary>
    private int _iCountMessageColumns = 1;
    private int _iCountLatchVariables = 2;
  }
}
