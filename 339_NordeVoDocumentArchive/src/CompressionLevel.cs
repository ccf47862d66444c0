namespace NordeVo.DocumentArchive
{
 /// <summary>
 /// Defines possible of compression to be used during archive creation.
 /// </summary>
 public enum CompressionLevel
 {
     /// <summary>
     /// High compression level
     /// </summary>
     High,

     /// <summary>
     /// Normal compression level
     /// </summary>
     Normal,

     /// <summary>
     /// Low compression level
     /// </summary>
     Low,

     /// <summary>
     /// Doe not use any compression
     /// </summary>
     None,
 }
}
