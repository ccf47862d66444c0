using System.Collections.Generic;
using System.Linq;

using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.ParametersetManager
{
    /// <summary>
    /// Implements the manager class to manage parameterset formatter strategies
    /// </summary>
    public class FormatManager
    {
        /// <summary>
        /// This is the strategy entry in the safety option description whose Implementation names
        /// the formatter to use.
        /// </summary>
        private readonly string StrategyName = "BinaryFormatter";

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatManager"/> class.
        /// </summary>
        public FormatManager(IEnumerable<IFormatter> formatters, IEnumerable<IExportFormatter> exportformatters)
        {
            Formatters = formatters;
            ExportFormatters = exportformatters;
        }

        /// <summary>
        /// Gets or sets Formatters.
        /// </summary>
        public IEnumerable<IFormatter> Formatters { get; set; }

        /// <summary>
        /// Gets or sets export formatters.
        /// </summary>
        public IEnumerable<IExportFormatter> ExportFormatters { get; set; }

        /// <summary>
        /// Gets the formatter based on the strategy type
        /// </summary>
        /// <param name="safetyOptionDescription">Safety option descriptions</param>
        /// <returns>Returns the formatter</returns>
        public virtual IFormatter GetFormatter(ISafetyOptionDescription safetyOptionDescription)
        {
            // Returns null when there are no formatters, no description, or no such strategy. It
            // also returns null when no formatter Name equals the Implementation exactly
            // (case-sensitive). On duplicate names the first match wins.
            if (Formatters != null && safetyOptionDescription != null)
            {
                var strategy = safetyOptionDescription.GetStrategy(StrategyName);
                if (strategy != null)
                {
                    return Formatters.FirstOrDefault(formatter => strategy.Implementation.Equals(formatter.Name, System.StringComparison.Ordinal));
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the export formatter.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns>returns first Formatter or null</returns>
        public virtual IExportFormatter GetExportFormatter(string format)
        {
            if (ExportFormatters == null)
            {
                return null;
            }

            // A null format never matches, so it yields null. Names are compared exactly.
            return ExportFormatters.FirstOrDefault(formatter => format != null && format.Equals(formatter.Name));
        }
    }
}
