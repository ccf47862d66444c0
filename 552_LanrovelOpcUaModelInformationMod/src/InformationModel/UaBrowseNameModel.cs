/*
 * A qualified browse name made of a name, a namespace index and a namespace URI. Equality compares
 * all three values. UaNodeModel uses this Equals to pair instance children with type children.
 */
namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaBrowseNameModel : UaItemModel
    {
        public string Name { get; set; }
        public int NamespaceIndex { get; set; }
        public string NamespaceUri { get; set; }

        public override bool Equals(object obj)
        {
            var compare = obj as UaBrowseNameModel;
            if (compare == null)
            {
                return false;
            }

            if (Name != compare.Name)
            {
                return false;
            }

            if (NamespaceIndex != compare.NamespaceIndex)
            {
                return false;
            }

            if (NamespaceUri != compare.NamespaceUri)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// NamespaceIndex is left out of the hash. This is still consistent, because Equals also
        /// requires equal Name and NamespaceUri, so equal objects hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var result = 0;
            if (Name != null)
            {
                result ^= Name.GetHashCode();
            }

            if (NamespaceUri != null)
            {
                result ^= NamespaceUri.GetHashCode();
            }

            return result;
        }
    }
}
