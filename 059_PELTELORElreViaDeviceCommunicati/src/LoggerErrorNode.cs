/*
 * Tree table row that shows a status or error message instead of a log entry. The constructor
 * turns a LoggerError kind and optional format arguments into a description framed by "--- " and "
 * ---". The node has no children and cannot be edited. For the columns a log entry would fill, it
 * reports empty or minimum values, so it still sorts alongside real rows.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    class LoggerErrorNode : AbstractLoggerNode, ITreeTableNode
    {
        readonly string _stError;
        readonly LoggerError _eType;

        public LoggerError ErrorType
        {
            get
            {
                return _eType;
            }
        }

        public override string Description
        {
            get
            {
                return _stError;
            }
        }

        public override string ComponentName
        {
            get
            {
                return string.Empty;
            }
        }

        public override DateTime TimeStamp
        {
            get
            {
                return DateTime.MinValue;
            }
        }

        public override uint EntryHandle
        {
            get
            {
                return 0;
            }
        }

        public override string Severity
        {
            get
            {
                // Only an overflow row has severity text; LoggerComparer sorts all other error
                // rows as empty strings.
                switch (_eType)
                {
                    case LoggerError.OVERFLOW:
                        return "Overflow";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// parameter feeds string.Format for the connection, logger-name and log-entry failures;
        /// the other kinds ignore it.
        /// </summary>
        internal LoggerErrorNode(LoggerError eError, params string[] parameter)
        {
            _eType = eError;
            switch (eError)
            {
                case LoggerError.OVERFLOW:
                    _stError = "--- " + Strings.LoggerErr_Overflow + " ---";
                    // Uppercasing happens after the frame is added, but the dashes are unaffected,
                    // so the result is the frame around the uppercased message.
                    _stError = _stError.ToUpperInvariant();
                    break;
                case LoggerError.LOGGING_NOT_SUPPORTED:
                    _stError = "--- " + Strings.LoggerErr_NotSupported + " ---";
                    break;
                case LoggerError.CONNECTION_FAILED:
                    _stError = "--- " + Strings.LoggerErr_ConnectFailed + " ---";
                    // Here the whole framed text is the format string, whereas the log-entries
                    // case below formats only the resource text and frames it afterwards.
                    _stError = string.Format(_stError, parameter);
                    break;
                case LoggerError.GETTING_LOGGERNAMES_FAILED:
                    _stError = "--- " + Strings.LoggerErr_GetLoggerNames + " ---";
                    _stError = string.Format(_stError, parameter);
                    break;
                case LoggerError.DEVICE_DISCONNECTED:
                    _stError = "--- " + Strings.LoggerErr_DeviceDisconnected + " ---";
                    break;
                case LoggerError.GETTING_LOG_ENTRIES_FAILED:
                    _stError = "--- " + string.Format(Strings.LoggerErr_GetLogEntries, parameter) + " ---";
                    break;
                // CUSTOM sets no description through this constructor; the string constructor
                // below supplies custom text instead.
                case LoggerError.CUSTOM:
                    break;
            }
        }

        /// <summary>
        /// Wraps caller text in the same dashes, without formatting, and marks the row as CUSTOM.
        /// </summary>
        internal LoggerErrorNode(string stError)
        {
            _eType = LoggerError.CUSTOM;
            _stError = "--- " + stError + " ---";
        }

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new InvalidOperationException("This node doesn't have any childnodes");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Only the description column carries text. The severity column shows the info icon for an
        /// overflow row and the blank icon otherwise, and indices outside 0 to 3 throw.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case AbstractLoggerNode.COLUMNINDEX_SEVERITY:
                    if (_eType == LoggerError.OVERFLOW)
                    {
                        return new IconLabelTreeTableViewCellData(IMAGE_INFO, "");
                    }
                    return new IconLabelTreeTableViewCellData(IMAGE_EMPTY, "");
                case AbstractLoggerNode.COLUMNINDEX_TIMESTAMP:
                    return "";
                case AbstractLoggerNode.COLUMNINDEX_DESCRIPTION:
                    return _stError;
                case AbstractLoggerNode.COLUMNINDEX_CMPID:
                    return "";
                default:
                    throw new ArgumentException("ColumnIndex is out of range!");
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is not editable");
        }

        /// <summary>
        /// Does nothing, since this node never has children.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }
    }
}
