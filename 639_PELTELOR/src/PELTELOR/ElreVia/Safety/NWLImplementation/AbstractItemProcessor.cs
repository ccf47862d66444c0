using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation 
{
    /// <summary>
    /// An implementation in form of a base class or <see cref="IItemProcessor" /> and <see cref="IItemProcessor2" />,
    /// which provides empty default implementations.
    /// </summary>
    internal abstract class AbstractItemProcessor : IItemProcessor2
    {
        #region IItemProcessor and IItemProcessor2 implementation

        /// <summary>
        /// <para>
        /// Implementation of <c>Process</c> provides only a marker.  Further implementation should override this
        /// method, but never call it which could implode to a stack overflow (as implementation of ProcessSnippet
        /// indirectly calls this method by default).
        /// </para>
        /// <para>
        /// The reason, why this method is not finally designed as abstract, is that an IItemProcessor can have to
        /// implement only one of the methods of IItemProcessor in future.
        /// </para>
        /// </summary>
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Parameters called be accepted also as null pointers" )]
        public abstract void Process( INWLItem inwlItem );

        /// <summary>
        /// The default never finishes, so traversal runs over every item unless a subclass
        /// overrides this.
        /// </summary>
        public virtual bool Finished
        {
            get { return false; }
        }

        /// <summary>
        /// Implementation calls <c>Process</c> to provide backward compatibility.
        /// </summary>
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Parameters called be accepted also as null pointers" )]
        public virtual void ProcessSnippet(ISTSnippet snippet)
        {
            // Subclasses that override Process must not call it back through ProcessSnippet. That
            // would recurse without end.
            Process( snippet );
        }
        #endregion // IItemProcessor and IItemProcessor2 implementation
    } // class AbstractItemProcessor
} // namespace
