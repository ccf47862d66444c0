// ProfileNotAvailableException is in no part: written from its raiser (the repository, when a source holds no profile
// or extension of the asked name).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>The source holds no profile (or extension) of the name; the message names it.</summary>
    public class ProfileNotAvailableException : VisualElementRepositoryException
    {
        public ProfileNotAvailableException(string stProfileName, IRepositorySource source)
        {
            _stParameter = stProfileName;
        }

        public override string Message
        {
            get { return Strings.SelectedProfileNotAvailable + ": " + _stParameter; }
        }
    }
}
