using System;


namespace Lanrovel.StrategyLibrary.Device8400.Logbook
{
    /// <summary>Stores the informations about a single trace item.</summary>
    public struct TraceItem
    {
        /// <summary>Stores the index of the logbook item.</summary>
        public ushort LogIndex { get; set; }
        /// <summary>Stores the value of the logbook item.</summary>
        public ushort LogValue { get; set; }
        /// <summary>Stores the type of the logbook item.</summary>
        public TraceType TraceType { get; set; }
        /// <summary>Stores the code of the logbook item.</summary>
        public int Code { get; set; }
        /// <summary>Stores the subcode of the logbook item.</summary>
        public int SubCode { get; set; }
        /// <summary>Stores the running number of the logbook item.</summary>
        public int Number { get; set; }

        public static bool operator == (TraceItem item1, TraceItem item2)
        {
            // Both items are boxed here, and the call ends in ValueType.Equals, which compares all
            // six fields, so two items match only when every field matches.
            return object.Equals(item1, item2);
        }

        public static bool operator !=(TraceItem item1, TraceItem item2)
        {
            return !object.Equals(item1, item2);
        }

        public override bool Equals(object obj)
        {
            // ValueType.Equals returns false for null or for an object that is not a TraceItem.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // ValueType.GetHashCode stays consistent with the field-wise Equals above.
            return base.GetHashCode();
        }
    }
}
