/*
 * Adds an extension method that hands the StorageBuilder a provider named "S3", using
 * S3StorageConfiguration and a factory creating S3Storage.
 */
namespace Deployment.Storage.S3
{
    public static class StorageBuilderExtensions
    {
        public static StorageBuilder UseS3(this StorageBuilder storageBuilder)
        {
            return storageBuilder.Use<S3StorageConfiguration>("S3", (config, fs, logger) =>
            {
                // The factory passes its configuration, fs and logger arguments straight to the
                // S3Storage constructor.
                return new S3Storage(config, fs, logger);
            });
        }
    }
}
