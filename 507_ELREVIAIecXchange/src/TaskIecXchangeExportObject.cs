using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using System;
using System.Xml;
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Export object of a "Task object"
    /// </summary>
    internal class TaskIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        private readonly ITaskObject _taskObject;

        /// <summary>
        /// Create only one instance
        /// </summary>
        private static readonly IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);

        /// <summary>
        /// One token recycled again and again
        /// </summary>
        private static IToken s_token = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskIecXchangeExportObject" /> class.
        /// </summary>
        /// <param name="parent">The parent export object.</param>
        /// <param name="node">The correlating export tool tree node</param>
        /// <param name="taskObject">The task object.</param>
        internal TaskIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, ITaskObject taskObject)
            : base(parent, node)
        {
            _taskObject = taskObject;
        }

        /// <summary>
        /// Gets the <see cref="IecXchangeObjectType">type</see> of this IecXchange export object.
        /// </summary>
        /// <value>The type of this export object.</value>
        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.TaskConfiguration;
            }
        }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            HasBeenExported = true;
            if (!MarkedForExport)
            {
                return;
            }

            // Every task is written as a StandardTask. Only the attributes below vary by task
            // kind.
            XElement taskElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Task",
                new XAttribute(IecXchangeNamespaces.NS_XSI + "type", "StandardTask"),
                new XAttribute("name", _taskObject.Name)
                );
            elem.Add(taskElem);

            // add task type
            if (_taskObject.KindOf == KindOfTask.Event || _taskObject.KindOf == KindOfTask.ExternalEvent)
            {
                if (!string.IsNullOrEmpty(_taskObject.Event))
                {
                    taskElem.SetAttributeValue("single", _taskObject.Event);
                }
            }
            else if (_taskObject.KindOf == KindOfTask.Cyclic)
            {
                if (!string.IsNullOrEmpty(_taskObject.Interval))
                {
                    // An interval that cannot be parsed yields 0 µs, which is written as "0".
                    uint uintervalUs = GetIntervalUs(_taskObject.Interval, _taskObject.IntervalUnit);
                    TimeSpan ts = new TimeSpan(uintervalUs * 10L); // one tick is 100 ns -> 1000 ns per µs -> 10 ticks per µs
                    // e.g. "T#10ms" gives 10000 µs, 100000 ticks and TotalMilliseconds 10, written
                    // as "10".
                    taskElem.SetAttributeValue("interval", ts.TotalMilliseconds.ToString());
                }
            }

            // add task priority
            if (!string.IsNullOrEmpty(_taskObject.Priority)
                && int.TryParse(_taskObject.Priority, out int iPriority))
            {
                taskElem.SetAttributeValue("priority", XmlConvert.ToString(iPriority));
            }
        }

        /// <summary>
        /// A duration literal is tried first and its unit field is ignored. A plain integer is then
        /// read in the given unit, and any unit other than "µs" or "ms" gives 0. e.g. "T#20ms"
        /// gives 20000, "50" with "ms" gives 50000, "500" with "µs" gives 500.
        /// </summary>
        private static uint GetIntervalUs(string stIntervalIn, string stIntervalUnit)
        {
            uint uiDurationMs;
            if (ScanDuration(stIntervalIn, out uiDurationMs))
            {
                // uiDurationMs is always in ms
                return uiDurationMs * 1000;
            }

            uint uiDword;
            if (ScanDWORD(stIntervalIn, out uiDword))
            {
                if (stIntervalUnit == "µs")
                {
                    // uiDword is already in µs
                    return uiDword;
                }

                if (stIntervalUnit == "ms")
                {
                    // uiDword is in ms
                    return uiDword * 1000;
                }
            }

            // Failure
            return 0;
        }

        private static bool ScanDuration(string st, out uint uiDuration)
        {
            uiDuration = 0;

            s_scanner.Initialize(st);
            // The whole string must be a single duration token. Trailing text makes the scan fail.
            if (s_scanner.GetNext(out s_token) == TokenType.Duration)
            {
                s_scanner.GetDuration(s_token, out uiDuration, out bool warning);
                if (warning)
                {
                    // Overflow
                    return false;
                }

                // Is rest tolerated?
                if (s_scanner.GetNext(out s_token) != TokenType.EOF)
                {
                    // No, but we need it.
                    return false;
                }

                // Yes! Ok!
                return true;
            }

            return false;
        }

        private static bool ScanDWORD(string st, out uint ui)
        {
            // ui stays 0 whenever the method returns false.
            ui = 0;

            s_scanner.Initialize(st);
            if (s_scanner.GetNext(out s_token) == TokenType.Integer)
            {
                // The integer is read as a ulong and narrowed to uint only after the range check.
                s_scanner.GetInteger(s_token, out ulong uiDWORD, out bool warning, out Operator oper, out bool err);
                if (warning || err)
                {
                    // Overflow or Unknown Error
                    return false;
                }

                if (uiDWORD > uint.MaxValue || uiDWORD < uint.MinValue)
                {
                    // Overflow
                    return false;
                }

                // Is rest tolerated?
                if (s_scanner.GetNext(out s_token) != TokenType.EOF)
                {
                    // No, but we need it.
                    return false;
                }

                // Yes! Ok!
                ui = (uint)uiDWORD;
                return true;
            }

            return false;
        }
    }
}
