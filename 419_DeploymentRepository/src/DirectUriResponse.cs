/*
 * Holds a direct download URI and its ETag as a JSON record.
 */
namespace Deployment.Repository
{
    internal class DirectUriResponse
    {
        public string RequestUri { get; set; }
        public string ETag { get; set; }
    }
}
