/*
 * Defines three read-only integer selectors, 0, 1 and 2, on an abstract class whose constructor is
 * protected, so the values serve as named choices rather than as state of an instance.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.VisualObject;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// A helper for getting dialog libraries
    /// </summary>
    internal abstract class DialogSearchType
    {
        /// <summary>
        /// Protected, so the type cannot be created directly and only its static values are used.
        /// </summary>
        protected DialogSearchType() { }

        /// <summary>
        /// Value 0; the other two selectors are 1 and 2.
        /// </summary>
        public static readonly int AllDialogs = 0;
        public static readonly int OnlyNumpadsKeypads = 1;
        public static readonly int AllWithoutNumpadsKeypads = 2;
    }
}
