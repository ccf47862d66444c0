/*
 * Helpers for online values. They turn Unix-epoch counts into UTC DateTime values and choose type
 * names for conversion functions. They also rescale values when a conversion moves between
 * second-based and millisecond-based date/time types. Another helper builds a
 * project.device.expression path for monitoring. The static constructor sets TICKS_1_1_1970 before
 * any of these members can run.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.AP;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    internal static class Utilities
    {
        static Utilities()
        {
            // Stores the tick count of the Unix epoch in UTC. A DateTime tick is 100 ns, so one
            // millisecond is 10000 ticks.
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TICKS_1_1_1970 = dt.Ticks;
        }


        internal static DateTime ConvertFromMillisecondsSince1_1_1970(object value)
        {
            // For example, value 1500 becomes 15,000,000 ticks after the epoch, which is the epoch
            // plus 1.5 seconds.
            return new DateTime(Convert.ToInt64(value) * 10000
                + TICKS_1_1_1970, DateTimeKind.Utc);
        }

        internal static DateTime ConvertFromSecondsSince1_1_1970(object value)
        {
            // Seconds are scaled to milliseconds and then reuse the millisecond path: 2 becomes
            // 2000.
            return ConvertFromMillisecondsSince1_1_1970(Convert.ToInt64(value) * 1000);
        }

        /// <summary>
        /// T_DATETIME maps to "DT" and T_TOD maps to "TOD". Every other class uses its enum name as
        /// written, so T_UNKNOWN gives "T_UNKNOWN".
        /// </summary>
        internal static string GetTypeNameForConversionFunction(TypeClass typeClass)
        {
            string type = null;
            switch (typeClass)
            {
                case TypeClass.T_DATETIME:
                    type = "DT";
                    break;
                case TypeClass.T_TOD:
                    type = "TOD";
                    break;
                default:
                    type = typeClass.ToString();
                    break;
            }
            return type;
        }

        /// <summary>
        /// Scaling happens only for an IConversionExpression whose From and To types both have a
        /// date/time base and whose bases differ. In every other case the input object is returned
        /// as it is. When scaling happens, the result is a boxed long.
        /// </summary>
        internal static object ApplyConversionFactor(IExpression expression, object value)
        {
            Operator op = Operator.None;
            long factor = 1;
            if (expression is IConversionExpression)
            {
                IConversionExpression cExpr = expression as IConversionExpression;

                DateTimeBase fromDTBase = GetDateTimeBase(cExpr.From);
                DateTimeBase toDTBase = GetDateTimeBase(cExpr.To);

                if (fromDTBase != DateTimeBase.NotAvailable &&
                    toDTBase != DateTimeBase.NotAvailable &&
                    fromDTBase != toDTBase)
                {
                    if ((DateTimeBase.Seconds == fromDTBase) && 
                        (DateTimeBase.Milliseconds == toDTBase))
                    {
                        op = Operator.Mul;
                        factor = 1000; // 1000 milliseconds per seconds
                    }
                    else
                    {
                        // Both bases are known and differ, so this branch means milliseconds to
                        // seconds.
                        op = Operator.Div;
                        factor = 1000; // 1000 milliseconds per seconds
                    }
                }

                if (op != Operator.None)
                {
                    long val = Convert.ToInt64(value);

                    switch (op)
                    {
                        case Operator.Mul:
                             val = val * factor;
                            break;
                        case Operator.Div:
                            // val / factor is already integer division and truncates toward zero,
                            // so 2500 ms becomes 2 s.
                            val = Convert.ToInt64(val / factor);
                            break;
                        default:
                            break;
                    }
                    return val;
                }
            }
            return value;
        }

        private static DateTimeBase GetDateTimeBase(TypeClass typeClass)
        {
            DateTimeBase dtBase = DateTimeBase.NotAvailable;

            // DATE and DATETIME count seconds, while TIME and TOD count milliseconds. Any other
            // type class has no base.
            switch (typeClass)
            {
                case TypeClass.T_DATE:
                case TypeClass.T_DATETIME:
                    dtBase = DateTimeBase.Seconds;
                    break;
                case TypeClass.T_TIME:
                case TypeClass.T_TOD:
                    dtBase = DateTimeBase.Milliseconds;
                    break;
            }

            return dtBase;
        }

        /// <summary>
        /// The device name is the object's own name, and the project name comes from the root
        /// reached by following ParentObjectGuid. For example, the result is "Proj.Dev.x". If any
        /// lookup throws, the bare stExpression is returned.
        /// </summary>
        internal static string GetCombinedMonitoringPath(int nProjectHandle, Guid guidObject, string stExpression)
        {
            string combinedPath = stExpression;
            try
            {
                //--------------------------------------------------- 
                // determine project name and parent device name
                IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
                string devName = meta.Name;
                while (meta.ParentObjectGuid != Guid.Empty)
                {
                    meta = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, meta.ParentObjectGuid);
                }
                string projName = meta.Name;
                combinedPath = String.Format("{0}.{1}.{2}", projName, devName, stExpression);
            }
            catch
            {
            }
            return combinedPath;
        }


        private enum DateTimeBase
        {
            NotAvailable,
            Seconds,
            Milliseconds
        }

        /// <summary>
        /// Assigned only in the static constructor; it holds the epoch offset used by the
        /// millisecond conversion.
        /// </summary>
        private static readonly long TICKS_1_1_1970;
    }
}
