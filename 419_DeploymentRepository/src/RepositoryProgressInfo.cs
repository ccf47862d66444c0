using System.Diagnostics;
using System.Threading;

namespace Deployment.Repository
{
    /// <summary>
    /// Describes progress information of repository methods
    /// </summary>
    [DebuggerDisplay("Sequence={Sequence} Received={Received} Total={Total} Unit={Unit}")]
    public class RepositoryProgressInfo
    {
        /// <summary>
        /// This counter is shared by all instances on all threads. Interlocked keeps each number
        /// unique. After int.MaxValue it wraps to int.MinValue.
        /// </summary>
        private static int s_sequence;

        /// <summary>
        /// Constructor.
        /// </summary>
        public RepositoryProgressInfo(long received, long? total, RepositoryProgressUnit unit)
        {
            // The sequence number is taken at construction, so it orders reports by when they were
            // created, not by when they were delivered.
            Sequence = Interlocked.Increment(ref s_sequence);
            Received = received;
            Total = total;
            Unit = unit;
        }

        /// <summary>
        /// A globally unique number that increases with every created update instance.
        /// </summary>
        public int Sequence { get; }

        /// <summary>
        /// The number of bytes / files that have already been transferred.
        /// </summary>
        public long Received { get; }

        /// <summary>
        /// The total number of bytes / files that have to be transferred until the operation is completed,
        /// or <c>null</c> if this value is not know. The value may also be reported as <c>null</c> when
        /// the remote side does not provide content length information.
        /// </summary>
        public long? Total { get; }

        /// <summary>
        /// Unit of <see cref="Received"/> and <see cref="Total"/>.
        /// </summary>
        public RepositoryProgressUnit Unit { get; }
    }
}
