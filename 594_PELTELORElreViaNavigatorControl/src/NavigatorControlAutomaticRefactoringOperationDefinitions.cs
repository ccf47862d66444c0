/*
 * Plugs the navigator into the refactoring configuration. It defines no contexts or operations of
 * its own and offers one pairing: the rename-object operation within the navigator context.
 * AutoRenameObjectEnabled lets navigator code ask the refactoring service whether that pairing is
 * currently switched on.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NavigatorControl
{
    [TypeGuid("{6792203A-646E-45E7-9317-C6A5024A2E00}")]
    public class NavigatorControlAutomaticRefactoringOperationDefinitions : IAutomaticRefactoringOperationDefiner
    {
        #region IAutomaticRefactoringOperationDefiner

        /// <summary>
        /// An iterator with only yield break, so callers get an empty sequence rather than null.
        /// </summary>
        public IEnumerable<KeyValuePair<Guid, String>> DefinedContexts
        {
            get
            {
                yield break;
            }
        }

        public IEnumerable<KeyValuePair<Guid, String>> DefinedOperations
        {
            get
            {
                yield break;
            }
        }

        public IEnumerable<KeyValuePair<Guid, Guid>> AvailableOperations
        {
            get
            {
                yield return new KeyValuePair<Guid, Guid>(ConfigContext_Navigator, ConfigDesc_RenameObject);
            }
        }

        #endregion IAutomaticRefactoringOperationDefiner


        internal static readonly Guid ConfigContext_Navigator = new Guid("{5146F6D9-6EE8-4406-B2EF-E0096E431E34}");
        internal static readonly Guid ConfigDesc_RenameObject = new Guid("{0BBE53AD-89AE-479A-8D87-804E90B5F3C0}");

        /// <summary>
        /// The lookups are deferred to first use. Lazy caches its result, so a null obtained while
        /// no refactoring service exists stays null afterwards.
        /// </summary>
        private static readonly Lazy<IAutomaticRefactoringOperationContext> s_context = new Lazy<IAutomaticRefactoringOperationContext>(() => APEnvironment.RefactoringServiceOrNull?.Configuration.ContextByGuid(ConfigContext_Navigator));
        private static readonly Lazy<IAutomaticRefactoringOperationInfo> s_renameObject = new Lazy<IAutomaticRefactoringOperationInfo>(() => APEnvironment.RefactoringServiceOrNull?.Configuration.OperationByGuid(ConfigDesc_RenameObject));

        internal static bool AutoRenameObjectEnabled
        {
            // Comparing with true turns a missing service, which makes the nullable result null,
            // into false.
            get { return APEnvironment.RefactoringServiceOrNull?.Configuration.IsEnabled(s_context?.Value, s_renameObject?.Value) == true; }
        }
    }
}
