/*
 * Exception with no parameters whose message is always the NoEditInternalRepository resource
 * string.
 */
namespace ELREVIA.OpcUaInformationModelRepository
{
    public class OpcUaInformationModelRepositoryNoEditInternalException : OpcUaInformationModelRepositoryException
    {
        public OpcUaInformationModelRepositoryNoEditInternalException() : base(Resources.Strings.NoEditInternalRepository) { }
    }
}
