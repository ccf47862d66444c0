/*
 * A single, fixed IRebranding that maps one old company name to one new company name.
 */
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.LibManObject
{
    [SuppressMessage(category: "Style", checkId: "IDE1006:Naming Styles", Justification = "Class name cannot begin with a digit")]
    public class _3SToElreviaRebranding : IRebranding
    {
        /// <summary>
        /// The private constructor means Instance is the only object of this class.
        /// </summary>
        private _3SToElreviaRebranding() { }

        internal static _3SToElreviaRebranding Instance { get; } = new _3SToElreviaRebranding();

        public string OldCompanyName => "PELTELOR - Smart Software Solutions GmbH";

        public string NewCompanyName => "ELREVIA";
    }
}
