/*
 * Settings read by the S3Storage constructor; Bucket must not be null, and a non-empty Queue
 * enables the SQS-refreshed object-list cache.
 */
namespace Deployment.Storage.S3;

public class S3StorageConfiguration
{
	/// <summary>
	/// The clients use default credentials only when both AccessKey and SecretKey are null.
	/// </summary>
	public string AccessKey { get; set; }
	public string SecretKey { get; set; }
	public string Bucket { get; set; }
	public string Queue { get; set; }
	public string Region { get; set; }
	public bool CreateIfNotExisting { get; set; }
	public bool DeleteOnDispose { get; set; }
	public string ServiceUrl { get; set; }
}
