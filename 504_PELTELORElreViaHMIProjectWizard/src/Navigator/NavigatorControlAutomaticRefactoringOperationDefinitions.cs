/*
 * Reports whether automatic object renaming is switched on in the navigator's refactoring
 * configuration. The getter returns false when there is no refactoring service. Otherwise it asks
 * the configuration about the context and the operation that the two lazy fields look up by GUID.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Refactoring;
using System;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
    public class NavigatorControlAutomaticRefactoringOperationDefinitions
    {
        internal static bool AutoRenameObjectEnabled
        {
            get { return APEnvironment.RefactoringServiceOrNull != null ? APEnvironment.RefactoringServiceOrNull.Configuration.IsEnabled(s_context.Value, s_renameObject.Value) : false; }
        }

        #region Refactoring compatibility
        internal static readonly Guid ConfigContext_Navigator = new Guid("{5146F6D9-6EE8-4406-B2EF-E0096E431E34}");
        internal static readonly Guid ConfigDesc_RenameObject = new Guid("{0BBE53AD-89AE-479A-8D87-804E90B5F3C0}");
        /// <summary>
        /// Resolved once, on first read, and then cached, so a null obtained while no refactoring
        /// service existed stays null afterwards.
        /// </summary>
        private static readonly Lazy<IAutomaticRefactoringOperationContext> s_context = new Lazy<IAutomaticRefactoringOperationContext>(() =>
        {
            return APEnvironment.RefactoringServiceOrNull?.Configuration.ContextByGuid(ConfigContext_Navigator);
        });

        private static readonly Lazy<IAutomaticRefactoringOperationInfo> s_renameObject = new Lazy<IAutomaticRefactoringOperationInfo>(() =>
        {
            return APEnvironment.RefactoringServiceOrNull?.Configuration.OperationByGuid(ConfigDesc_RenameObject);
        });
        #endregion
    }
}
