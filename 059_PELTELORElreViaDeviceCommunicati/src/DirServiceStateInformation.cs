using System.Linq;

using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  /// <summary>
  /// Information for a directory service get information operation.
  /// The interface guarantees to be in wait state long enough to access the info here after a return from the interface to exec the request.
  /// </summary>
  internal class DirServiceStateInformation
  {
    /// <summary>
    /// A single object carries the service and its result between the caller issuing the request
    /// and the code reading the answer.
    /// </summary>
    IDirectoryFunctionService _dirService;
    IDirInfo[] _infos;

    /// <summary>
    /// Initialize a new instance of <see cref="DirServiceStateInformation"/>.
    /// </summary>
    /// <param name="dirService">The directory service the request should be passed to.</param>
    public DirServiceStateInformation(IDirectoryFunctionService dirService)
    {
      _dirService = dirService;
    }

    /// <summary>
    /// Get the <see cref="IDirectoryFunctionService"/> instance this request is done with.
    /// </summary>
    public IDirectoryFunctionService DirService 
    {
      get { return _dirService; } 
    }
    /// <summary>
    /// The result of the request (if any).
    /// </summary>
    public IDirInfo[] Infos 
    {
      get { return _infos;} 
      // Stays null until the request stores its result.
      set { _infos = value;} 
    }
  }
}
