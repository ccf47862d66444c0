using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>
    /// Each code region should be protected by this.
    /// </summary>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// using (SaveCritical.Xaction())
    /// {
    ///     // code here
    /// }
    /// ]]>
    /// </code>
    /// </example>
    internal sealed class SaveCritical : IDisposable
    {
        /// <summary>
        /// Gets a number of objects that are opened.
        /// </summary>
        public static int XactionCounter { get; private set; }

        public static int EnterLeaveCounter { get; private set; }

        private SaveCritical( )
        {
            XactionCounter++;
        }

        /// <summary>
        /// Creates a save code region.
        /// </summary>
        /// <returns>The new save code region.</returns>
        public static SaveCritical Xaction()
        {
            return new SaveCritical();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            XactionCounter = Math.Max(XactionCounter - 1, 0);
        }

        public static void Enter()
        {
            EnterLeaveCounter++;
        }

        public static void Leave()
        {
            // Do not throw an exception
            EnterLeaveCounter = Math.Max(EnterLeaveCounter - 1, 0);
        }
    }
}
