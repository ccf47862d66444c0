using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// Contains extension methods for IMetaObjectStub
    /// </summary>
    public static class MosExtensions
    {
        /// <summary>
        /// GUID_BUILDPROPERTY
        /// </summary>
        private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");

        /// <summary>
        /// Check if object is explicetly excluded from build 
        /// (i.e. IBuildProperty3.ExcludeFromBuildLocal OR IBuildProperty.ExcludeFromBuild is true)
        /// </summary>
        /// <param name="mos">IMetaObjectStub instance that should be checked</param>
        /// <returns>True if excluded from build, otherwise false</returns>
        /// <exception cref="System.ArgumentNullException">If mos is null</exception>
        public static bool IsExplicitlyExcludedFromBuild(this IMetaObjectStub mos)
        {
            if (mos == null)
            {
                throw new ArgumentNullException("mos");
            }

            // Missing build property means not excluded; IBuildProperty3 takes precedence and its
            // local flag is used.
            IBuildProperty tmpBuildProperty = mos.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            IBuildProperty3 tmpBuildProperty3 = tmpBuildProperty as IBuildProperty3;

            if(tmpBuildProperty3 != null)
                return tmpBuildProperty3.ExcludeFromBuildLocal;
            else
                return tmpBuildProperty != null ? tmpBuildProperty.ExcludeFromBuild : false;
        }
    }
}
