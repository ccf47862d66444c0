/*
 * Tree table row for one device log entry, or for one continuation line of it. A top-level node
 * shows the entry's severity icon, time and component; each further line of the translated text
 * becomes a child node that shows only its description. When the component's name is not yet
 * known, the node listens to NameChanged once, then retranslates its text. It then updates or adds
 * child lines, trims surplus ones, and raises the matching Changed, Inserted and Removed events on
 * the shared model, which also owns the view. Children share the parent's entry, component, model
 * and translator.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    class LoggerOnlineDataNode : AbstractLoggerNode, ITreeTableNode, ILoggerPageDataNode
    {
        #region Attribute

        /// <summary>
        /// Mutable, because TranslateText and SetDescription replace it after construction.
        /// </summary>
        string _stDescription;
        readonly LoggerModelOptimized _model;
        readonly LoggerOnlineDataNode _parent;
        /// <summary>
        /// Filled only by child constructors, which add themselves here, and trimmed by
        /// RemoveOrphandLines.
        /// </summary>
        readonly LList<LoggerOnlineDataNode> _childNodes = new LList<LoggerOnlineDataNode>();

        #endregion Attribute

        #region Constructor

        public LoggerOnlineDataNode(LoggerModelOptimized model,
                                    LoggerOnlineDataNode parentNode,
                                    ILoggerEntries loggerEntry,
                                    ComponentInfo componentInfo,
                                    string stDescription,
                                    ILoggerTextTranslator translator)
        {
            LoggerEntry = loggerEntry;
            this.component = componentInfo;

            // prepare
            _model = model;
            _parent = parentNode;
            if (parentNode != null)
            {
                // Creating a node with a parent is enough to attach it; the constructor itself
                // raises no insert event, so the creator must announce it.
                parentNode._childNodes.Add(this);
            }
            _stDescription = stDescription;

            // The node subscribes only while the component lacks a real name, and the handler
            // unsubscribes on its first call.
            if (!component.IsNameValid)
            {
                component.NameChanged += OnComponentNameChanged;
            }
            this.Translator = translator;
        }

        #endregion Constructor

        #region Property

        internal ILoggerTextTranslator Translator
        {
            get;
            private set;
        }

        public ILoggerEntries LoggerEntry
        {
            get;
        }

        public uint InfoID
        {
            get
            {
                return LoggerEntry.InfoID;
            }
        }

        public override string Severity
        {
            get
            {
                string stSeverity = string.Empty;

                // Gives lowercase words, which LoggerComparer sorts alphabetically; an unlisted
                // severity gives an empty string.
                switch (LoggerEntry.GetSeverity())
                {
                    case LogSeverity.Informations:
                        stSeverity = "information";
                        break;
                    case LogSeverity.Warnings:
                        stSeverity = "warning";
                        break;
                    case LogSeverity.Errors:
                        stSeverity = "error";
                        break;
                    case LogSeverity.Exceptions:
                        stSeverity = "exception";
                        break;
                    case LogSeverity.DebugMessages:
                        stSeverity = "debug";
                        break;
                }

                return stSeverity;
            }
        }

        public override DateTime TimeStamp
        {
            get
            {
                return LoggerEntry.TimeStamp;
            }
        }

        public override string Description
        {
            get
            {
                return _stDescription;
            }
        }

        /// <summary>
        /// A parent's TranslateText uses this to retext an existing child. It raises no event, so
        /// the caller raises Changed.
        /// </summary>
        internal void SetDescription(string stDescription)
        {
            _stDescription = stDescription;
        }

        public override string ComponentName
        {
            get
            {
                return this.component.Name;
            }
        }

        public override uint EntryHandle
        {
            get
            {
                return LoggerEntry.EntryHandle;
            }
        }

        public ComponentInfo component
        {
            get;
        }
        #endregion Property

        #region EventHandler

        private void OnComponentNameChanged(object sender, EventArgs e)
        {
            // Unsubscribing first means one name change retranslates this row only once. The
            // change event uses the row's index from the model's Sentinel with a null parent.
            this.component.NameChanged -= this.OnComponentNameChanged;
            this.TranslateText();
            this._model.RaiseChanged(new TreeTableModelEventArgs(null,
                                                                _model.Sentinel.GetIndex(this),
                                                                this));
        }

        #endregion EventHandler

        #region ITreeTableNode implementation

        public int ChildCount
        {
            get
            {
                return this._childNodes.Count;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        /// <summary>
        /// Only LoggerOnlineDataNode children can match; any other node type gives -1.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            if (node is LoggerOnlineDataNode)
            {
                return this._childNodes.IndexOf(node as LoggerOnlineDataNode);
            }
            return -1;
        }

        /// <summary>
        /// The severity and time helpers return blanks for child rows, and the description column
        /// never returns null. The component column shows a name only on top-level rows, and any
        /// other index throws ArgumentOutOfRangeException.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            string stText = "";

            switch (nColumnIndex)
            {
                case AbstractLoggerNode.COLUMNINDEX_SEVERITY:
                    return this.GetImageForFirstColumn(this.LoggerEntry.GetSeverity());
                case AbstractLoggerNode.COLUMNINDEX_TIMESTAMP:
                    return this.GetTimeStampForSecondColumn(this.LoggerEntry);
                case AbstractLoggerNode.COLUMNINDEX_DESCRIPTION:
                    {
                        if (_stDescription != null)
                        {
                            stText = _stDescription;
                        }
                        return stText;
                    }
                case AbstractLoggerNode.COLUMNINDEX_CMPID:
                    if (_parent == null)
                    {
                        return this.component.Name;
                    }
                    return string.Empty;
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        private object GetImageForFirstColumn(LogSeverity severity)
        {
            Image image;

            // Child rows always get the empty icon, so the severity appears once per entry; an
            // unlisted severity also gets the empty icon.
            if (this._parent == null)
            {
                switch (severity)
                {
                    case LogSeverity.Informations:
                        image = IMAGE_INFO;
                        break;
                    case LogSeverity.Warnings:
                        image = IMAGE_WARNING;
                        break;
                    case LogSeverity.Errors:
                        image = IMAGE_ERROR;
                        break;
                    case LogSeverity.Exceptions:
                        image = IMAGE_EXCEPTION;
                        break;
                    case LogSeverity.DebugMessages:
                        image = IMAGE_DEBUG;
                        break;
                    default:
                        image = IMAGE_EMPTY;
                        break;
                }
            }
            else
            {
                image = IMAGE_EMPTY;
            }

            return new IconLabelTreeTableViewCellData(image, string.Empty);
        }

        private object GetTimeStampForSecondColumn(
            ILoggerEntries loggerEntry)
        {
            string stText = "";

            if (this._parent == null)
            {
                // Fast and Accurate are converted to local time unless the model asks for UTC. The
                // tick formats print the raw TimestampTick with a unit, e.g. 1500 with Microsec
                // gives "1500 us", and any other format leaves the cell empty.
                switch (loggerEntry.TimeFormat)
                {
                    case TimeFormat.Fast:
                    case TimeFormat.Accurate:
                        DateTime dateTime;

                        if (_model.UseUTCTime)
                        {
                            dateTime = loggerEntry.TimeStamp;
                        }
                        else
                        {
                            dateTime = TimeZone.CurrentTimeZone.ToLocalTime(loggerEntry.TimeStamp);
                        }

                        if (loggerEntry.TimeFormat == TimeFormat.Accurate)
                        {
                            DateTimeFormatInfo dateFormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;

                            string stMsPattern = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + "fff";
                            // Puts the decimal separator and milliseconds after the seconds in the
                            // long time pattern, trying ":ss" before ":s". With "HH:mm:ss" and
                            // separator ".", the time pattern becomes "HH:mm:ss.fff". With short
                            // date "dd.MM.yyyy", the full pattern is "dd.MM.yyyy HH:mm:ss.fff".
                            string stTimePattern = Regex.Replace(dateFormatInfo.LongTimePattern, "(:ss|:s)", "$1" + stMsPattern);
                            string stDateTimePattern = dateFormatInfo.ShortDatePattern + " " + stTimePattern;

                            stText = dateTime.ToString(stDateTimePattern);
                        }
                        else
                        {
                            // Passing only a format provider uses the general "G" pattern: short
                            // date plus long time, with no milliseconds.
                            stText = dateTime.ToString(CultureInfo.CurrentCulture.DateTimeFormat);
                        }
                        break;
                    case TimeFormat.Nanosec:
                        stText = string.Format("{0}", loggerEntry.TimestampTick) + " ns";
                        break;
                    case TimeFormat.Microsec:
                        stText = string.Format("{0}", loggerEntry.TimestampTick) + " us";
                        break;
                    case TimeFormat.Millisec:
                        stText = string.Format("{0}", loggerEntry.TimestampTick) + " ms";
                        break;
                }
            }
            return stText;
        }

        public bool HasChildren
        {
            get
            {
                return this._childNodes.Count > 0;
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
                return this._parent;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Swaps the list entries only; no model event is raised here.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            LoggerOnlineDataNode tempNode = this._childNodes[nIndex1];
            this._childNodes[nIndex1] = this._childNodes[nIndex2];
            this._childNodes[nIndex2] = tempNode;
        }

        /// <summary>
        /// Rebuilds this row and its children from the translated text. The first line becomes this
        /// row's description, and line n (counting from 1) maps to child n-1. An existing child is
        /// updated and announced as changed only when its text differs; a missing child is created
        /// and announced as inserted.
        /// </summary>
        private void TranslateText()
        {
            this._stDescription = LoggerModelHelper.GetTranslatedString(this, Translator);

            string[] astLines = _stDescription.Split(new char[] { '\n' });
            if (astLines.Length > 1)
            {
                _stDescription = astLines[0];
                for (int nIndex = 1; nIndex < astLines.Length; nIndex++)
                {
                    // Skipping an empty line still advances nIndex, so later lines keep their
                    // position-based child index.
                    if (!string.IsNullOrEmpty(astLines[nIndex]))
                    {
                        int nChildIndex = nIndex - 1;
                        if (_childNodes.Count > nChildIndex)
                        {
                            LoggerOnlineDataNode childNode = this.GetChild(nChildIndex) as LoggerOnlineDataNode;
                            if (childNode != null && childNode.Description != astLines[nIndex])
                            {
                                childNode.SetDescription(astLines[nIndex]);
                                _model.RaiseChanged(new TreeTableModelEventArgs(this,
                                                                                this.GetIndex(childNode),
                                                                                childNode));
                            }
                        }
                        else
                        {
                            // The constructor appends the new node to _childNodes, so GetIndex can
                            // find it for the insert event.
                            LoggerOnlineDataNode treeNode = new LoggerOnlineDataNode(this._model,
                                                                                    this,
                                                                                    this.LoggerEntry,
                                                                                    this.component,
                                                                                    astLines[nIndex],
                                                                                    this.Translator
                                                                                    );
                            _model.RaiseInserted(new TreeTableModelEventArgs(this,
                                                                            this.GetIndex(treeNode),
                                                                            treeNode));
                        }
                    }
                }
            }

            // Runs even for single-line text, in which case every child is removed.
            RemoveOrphandLines(astLines);
            UpdateTreeTableViewLayout();
        }

        /// <summary>
        /// Removes children from the end until at most lines.Length - 1 remain, raising Removed
        /// with each old index. E.g. with 3 children and 2-line text, lines.Length - 1 is 1, so
        /// index 2 goes, then index 1. Working from the end keeps the remaining indices valid.
        /// </summary>
        private void RemoveOrphandLines(string[] lines)
        {
            while (this._childNodes.Count > (lines.Length - 1))
            {
                int oldChildCount = _childNodes.Count - 1;
                ITreeTableNode oldChild = this.GetChild(oldChildCount);
                this._childNodes.RemoveAt(oldChildCount);
                _model.RaiseRemoved(new TreeTableModelEventArgs(this,
                                                                oldChildCount,
                                                                oldChild));
            }
        }

        private void UpdateTreeTableViewLayout()
        {
            // Once any child exists, the shared view hides tree lines and shows expand buttons;
            // these settings are only set here.
            if (this.ChildCount > 0)
            {
                this._model.View.ShowLines = false;
                this._model.View.ShowPlusMinus = true;
            }
        }

        #endregion ITreeTableNode implementation
    }
}
