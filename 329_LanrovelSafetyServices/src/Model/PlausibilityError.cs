/*
 * Holds one broken plausibility rule as a message plus a list of detail lines and renders both as
 * a single text.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// A broken plausibility rule: its message and the details that tell which values broke it.
    /// </summary>
    public class PlausibilityError
    {
        public PlausibilityError(string message)
        {
            Message = message;
            // Details starts empty, so ToString returns only the message until a detail is added.
            Details = new List<string>();
        }

        public string Message { get; private set; }

        public IList<string> Details { get; private set; }

        public void AddDetail(string detail)
        {
            Details.Add(detail);
        }

        /// <summary>
        /// Adds each detail in order through AddDetail; a null sequence throws when the foreach
        /// starts.
        /// </summary>
        public void AddDetails(IEnumerable<string> details)
        {
            foreach (var detail in details)
            {
                AddDetail(detail);
            }
        }

        /// <summary>
        /// Example: message "M" with details "a" and "b" gives "M", newline, "a", newline, "b".
        /// </summary>
        public override string ToString() => Details.Count == 0 ? Message : Message + Environment.NewLine + string.Join(Environment.NewLine, Details);
    }
}
