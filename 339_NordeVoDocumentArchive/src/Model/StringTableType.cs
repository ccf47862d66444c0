namespace NordeVo.DocumentArchive.Model
{
 /// <summary>
 /// Defines string table types that are supported by NordeVo archives.
 /// </summary>
 public enum StringTableType
 {
     /// <summary>
     /// The standard string table.
     /// </summary>
     Standard,

     /// <summary>
     /// A string table holding simple text.
     /// </summary>
     SimpleTxt,

     /// <summary>
     /// A string table holding short text.
     /// </summary>
     ShortTxt,
 }
}
