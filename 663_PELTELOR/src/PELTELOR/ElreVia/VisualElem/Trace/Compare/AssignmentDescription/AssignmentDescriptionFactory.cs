/*
 * Hands out assignment descriptions that tell a diff node which part of a trace packet its value
 * belongs to. A description names either a variable by its index or an axis chosen by two flags
 * and an index. One shared factory instance is created lazily, and its methods only wrap the
 * constructors.
 */
using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription.Implementations;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription
{
    #region class AssignmentDescriptionFactory

    internal sealed class AssignmentDescriptionFactory
    {
        #region construction

        /// <summary>
        /// Creates the instance on the first read and returns that same object on every later read;
        /// the private constructor keeps other code from creating more.
        /// </summary>
        internal static AssignmentDescriptionFactory Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new AssignmentDescriptionFactory();
                }
                return s_Instance;
            }
        }

        private AssignmentDescriptionFactory()
        { }

        private static AssignmentDescriptionFactory s_Instance = null;

        #endregion construction

        #region factory methods

        /// <summary>
        /// The index is stored unchecked, and ColorEditableDiffNode later uses it directly as a
        /// position in the packet's variable list.
        /// </summary>
        internal ITraceMgrVariableAssignmentDescription CreateTraceMgrVariableAssignmentDescription(int iIndex)
        {
            return new TraceMgrVariableAssignmentDescription(iIndex);
        }

        internal IAxisSettingsAssignmentDescription CreateAxisSettingsAssignmentDescription(bool bTimeAxis, bool bYAxisCommon, int iAdditionalAxis)
        {
            return new AxisSettingsAssignmentDescription(bTimeAxis, bYAxisCommon, iAdditionalAxis);
        }
        #endregion factory methods
    }

    #endregion class AssignmentDescriptionFactory

}
