/*
 * Limits node holding a low limit, a high limit and an optional step as raw strings in its
 * attribute map. Nothing here parses them or checks that the low limit is below the high one.
 */
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument.Parameters
{
    public class LimitsElement : ElementBase
    {
        internal const string ElementLimits = "Limits";
        private const string AttributeLowLimit = "LowLimit";
        private const string AttributeHighLimit = "HighLimit";
        private const string AttributeStep = "Step";

        /// <summary>
        /// Step is not set by this constructor, so it reads null until assigned.
        /// </summary>
        internal LimitsElement(string lowLimit, string highLimit)
            : base(ElementLimits)
        {
            LowLimit = lowLimit;
            HighLimit = highLimit;
        }

        internal LimitsElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementLimits, propertyList)
        {
        }

        public string LowLimit
        {
            get
            {
                // Null when the attribute is absent.
                return GetProperty(AttributeLowLimit);
            }
            private set
            {
                SetProperty(AttributeLowLimit, value);
            }
        }

        public string HighLimit
        {
            get
            {
                return GetProperty(AttributeHighLimit);
            }
            private set
            {
                SetProperty(AttributeHighLimit, value);
            }
        }

        /// <summary>
        /// The only public setter among the three, so Step can be added after construction.
        /// </summary>
        public string Step
        {
            get
            {
                return GetProperty(AttributeStep);
            }
            set
            {
                SetProperty(AttributeStep, value);
            }
        }
    }
}
