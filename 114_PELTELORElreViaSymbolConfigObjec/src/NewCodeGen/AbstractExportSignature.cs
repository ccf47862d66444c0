/*
 * Generic base for exported signatures that own members. It keeps variable members and property
 * members in two separate lists. Executable members come from an overridable list that is empty
 * unless a subclass overrides it. All three are offered together as one sequence and as one total
 * count. The self-referencing type parameters let each concrete signature type fix its own member,
 * property and executable types.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    [DebuggerStepThrough]
    internal abstract class AbstractExportSignature<TVariable, TPropertyVariable, TExecutableMember, TSignature>
            : ExportElement
            where TVariable : AbstractExportMember<TVariable, TPropertyVariable, TExecutableMember, TSignature>
            where TPropertyVariable : TVariable
            where TExecutableMember : TVariable
            where TSignature : AbstractExportSignature<TVariable, TPropertyVariable, TExecutableMember, TSignature>
    {
        /// <summary>
        /// denotes that no exported executable members exist
        /// </summary>
        internal static readonly TExecutableMember[] NO_EXECUTABLE_MEMBERS = new TExecutableMember[0];

        /// <summary>
        /// Derives the instance base name by prefixing the element name, so "Motor" becomes
        /// "T_Motor"; the base constructor then asks the model to make it unique.
        /// </summary>
        internal AbstractExportSignature(SymbolConfigDataModel model, string name, CommentAndAttributeInfo commentsAndAttributes)
            : this(model, name, commentsAndAttributes, "T_" + name)
        {
        }

        internal AbstractExportSignature(SymbolConfigDataModel model, string name, CommentAndAttributeInfo commentsAndAttributes,
            string instanceBaseName)
            : base(model, name, commentsAndAttributes, instanceBaseName)
        {
        }

        internal IEnumerable<TVariable> ExportedMembers
        {
            get
            {
                // Yields the variables first, then the properties, then the executables, so the
                // order of ExportedMembers follows these three lists.
                return
                    ((IEnumerable<TVariable>)this.ExportedVars)
                    .ConcatNullable(this.ExportedProps)
                    .ConcatNullable(this.ExportedExecutables);
            }
        }

        internal readonly LList<TVariable> ExportedVars = new LList<TVariable>();
        internal readonly LList<TPropertyVariable> ExportedProps = new LList<TPropertyVariable>();
        /// <summary>
        /// The shared empty array is returned unless a subclass overrides this, so the base class
        /// never reports executable members.
        /// </summary>
        internal virtual IList<TExecutableMember> ExportedExecutables { get { return NO_EXECUTABLE_MEMBERS; } }

        internal int ExportedMemberCount
        {
            get
            {
                // checked makes a sum beyond int.MaxValue throw OverflowException instead of
                // wrapping to a negative count; the total adds the same three lists that
                // ExportedMembers joins.
                return checked(
                    this.ExportedVars.Count
                    + this.ExportedProps.Count
                    + this.ExportedExecutables.Count);
            }
        }
    }
}
