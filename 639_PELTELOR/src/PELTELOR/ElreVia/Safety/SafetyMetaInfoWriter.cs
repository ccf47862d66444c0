using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.Safety
{
  internal class SafetyMetaInfoWriter : SafetyCodeSectionWriter
  {
    #region Variables
    private IObjectMetaInfo _objMetaInfo;
    private SafetyStringTableWriter _metaStringTable;
    #endregion

    internal SafetyMetaInfoWriter(SafetyCodeWriter scw, IObjectMetaInfo objMetaInfo, SafetyStringTableWriter metaStringTable)
      : base(scw)
    {
      _objMetaInfo    = objMetaInfo;
      _metaStringTable= metaStringTable;
    }

    /// <summary>
    /// Every string written here must already be in the meta string table, or GetStringRef throws.
    /// Keep the order of the writes, since it is the layout of the section.
    /// </summary>
    public override void WriteSection()
    {
      //Start Meta-Section
      _scw.StartSection(0x01000000);  

      //Overall-Content-Length
      _scw.PrepareOverallLength(); 

      //Write name of object
      _scw.WriteInt32(_metaStringTable.GetStringRef(_objMetaInfo.ObjectName));

      //Write properties of object
      _scw.WriteInt32(_objMetaInfo.ObjectProperties);

      //Calculate CRC
      _scw.PrepareContentCrc();

      //Write version of object
      _scw.WriteInt32(_metaStringTable.GetStringRef(_objMetaInfo.ObjectVersionString));

      //Write file comment of object
      _scw.WriteInt32(_metaStringTable.GetStringRef(_objMetaInfo.ObjectComment));

      //Write metadata format of object
      _scw.WriteInt32(_metaStringTable.GetStringRef(_objMetaInfo.FormatDisplay));
      
      //End Meta-Section
      _scw.EndSection();
    }
  }
}
