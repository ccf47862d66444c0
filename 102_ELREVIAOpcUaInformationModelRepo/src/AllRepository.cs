/*
 * A singleton repository source with a localized display name and no storage behind it: its root
 * folder and every file path are empty, and it reports itself as internal.
 */
using ELREVIA.OpcUaInformationModelRepository.Resources;

namespace ELREVIA.OpcUaInformationModelRepository
{
    internal sealed class AllRepository :  IRepositorySource
    {
        static internal AllRepository Instance { get; } = new AllRepository();

        AllRepository()
        { }

        /// <summary>
        /// The empty setter drops any assigned value, so the name always stays the resource string.
        /// </summary>
        public string Name                          { get { return Strings.AllRepositories_Name; } set { } }
        public string RootFolder                    { get { return string.Empty; } set { } }
        public bool Internal                        { get { return true; } }
        public string GetFilePath(IOpcUaInformationModelIdentification ident) { return string.Empty; }
        public override string ToString() { return Name; }
    }
}
