using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.RecipeManObject
{
   /// <summary>
   /// IRecipeManagerStorageSettings implementation.
   /// </summary>
   [TypeGuidAttribute("{9AF4BEA6-FC90-45e0-8FD7-EB50506B56DA}")]
   [StorageVersion("3.3.0.0")]
   public class RecipeManagerStorageSettings : GenericObject2, IRecipeManagerStorageSettings6
   {
      //----------- Properties  ----------
      private RecipeManagerStorageType _storageType = RecipeManagerStorageType.Textual; //By default file transfer type is selected
      /// <summary>
      /// Not serialized directly. The value is stored through LoadTypeSerializable as a uint.
      /// </summary>
      private RecipeManagerLoadType    _loadType    = RecipeManagerLoadType.ExactVariableList;
      /// <summary>
      /// Not serialized directly. The value is stored through WriteTypeSerializable as a uint.
      /// </summary>
      private RecipeManagerWriteType   _writeType   = RecipeManagerWriteType.LimitVariablesToMinMax;
      /// <summary>
      /// Storage names such as "FileExtension" are the persisted keys. Renaming them breaks loading
      /// of saved projects.
      /// </summary>
      [DefaultSerializationAttribute("FileExtension")]
      [StorageVersion("3.3.0.0")]
      [DefaultDuplication(DuplicationMethod.Copy)]
      private string _stExtension;
      [DefaultSerializationAttribute("FilePath")]
      [StorageVersion("3.3.0.0")]
      [DefaultDuplication(DuplicationMethod.Copy)]
      private string _stPath;
      [DefaultSerializationAttribute("TokenSeparator")]
      [StorageVersion("3.3.0.0")]
      [DefaultDuplication(DuplicationMethod.Copy)]
      private string _stSeparator;
      [DefaultSerializationAttribute("ColumnList")]
      [StorageVersion("3.3.0.0")]
      [DefaultDuplication(DuplicationMethod.Copy)]
      private string _stColumns;
      [DefaultSerializationAttribute("CompareRecipes")]
      [StorageVersion("3.5.14.0")]
      [StorageDefaultValue(false)]
      [DefaultDuplication(DuplicationMethod.Copy)]
      private bool _bCompareRecipes;
      /// <summary>
      /// Default true in both the initializer and StorageDefaultValue, so new objects and older
      /// data without this key agree.
      /// </summary>
      [DefaultSerializationAttribute("AutoSaveRecipes")]
      [StorageVersion("3.3.0.20")]
      [StorageDefaultValue(true)]
      [DefaultDuplication(DuplicationMethod.Copy)]
      private bool _bAutoSaveRecipes = true; // implicitly
      [DefaultSerializationAttribute("OverwriteOnDownload")]
      [StorageVersion("4.0.0.0")]
      [DefaultDuplication(DuplicationMethod.Copy)]
      [StorageDefaultValue(true)]
      private bool _bOverwriteOnDownload = true;
      //----------- Constructors --------
      public RecipeManagerStorageSettings()
      {
      }

      #region Constructor RecipeManagerStorageSettings(IRecipeManObject obj)
      /// <summary>
      /// Values are taken first from the target settings of obj. OEM customization entries then
      /// override them one by one.
      /// </summary>
      public RecipeManagerStorageSettings(IRecipeManObject obj)
      {
         // The parameter name passed is the interface name, not "obj".
         if (obj == null)
         {
            throw new ArgumentNullException("IRecipeManObject");
         }
         RecipeManagerTargetsettings ts = new RecipeManagerTargetsettings(obj);

         // Cast through int, so the two storage type enums must keep matching numeric values.
         this._storageType = (RecipeManagerStorageType)((int)ts.StorageType);
         this._stExtension = ts.FileExtension;
         this._stPath = ts.FilePath;
         this._stSeparator = ts.TokenSeparator;
         this._stColumns = ts.ColumnList;
         this._bAutoSaveRecipes = ts.AutoSaveRecipes;
         // now check if there is special settings in the OEM file

         PELTELOR.ElreVia.Core.IOEMCustomization oemCustomization = APEnvironment.Engine.OEMCustomization;
         // Each OEM key overrides only its own setting. Settings whose key is missing keep the
         // target setting value.
         if (oemCustomization.HasValue("RecipeManager", "StorageType"))
         {
            // The OEM integer is cast without a range check, so a value with no enum member is
            // stored as is.
            _storageType = (RecipeManagerStorageType)oemCustomization.GetIntValue("RecipeManager", "StorageType");
         }
         if (oemCustomization.HasValue("RecipeManager", "FileExtension"))
         {
            _stExtension = oemCustomization.GetStringValue("RecipeManager", "FileExtension");
         }
         if (oemCustomization.HasValue("RecipeManager", "FilePath"))
         {
            _stPath = oemCustomization.GetStringValue("RecipeManager", "FilePath");
         }
         if (oemCustomization.HasValue("RecipeManager", "TokenSeparator"))
         {
            _stSeparator = oemCustomization.GetStringValue("RecipeManager", "TokenSeparator");
         }
         if (oemCustomization.HasValue("RecipeManager", "ColumnList"))
         {
            _stColumns = oemCustomization.GetStringValue("RecipeManager", "ColumnList");
         }
         if (oemCustomization.HasValue("RecipeManager", "AutoSaveRecipes"))
         {
            _bAutoSaveRecipes = oemCustomization.GetBoolValue("RecipeManager", "AutoSaveRecipes");
         }
      }
      #endregion
      // its the interface that defines what data should be stored!!
      // and not a serializable object defining member variables serialized
      #region Interface IRecipeManagerStorageSettings4

      [DefaultSerializationAttribute("StorageType")]
      [StorageVersion("3.3.0.0")]
      [DefaultDuplication(DuplicationMethod.Copy)]
      public uint StorageTypeSerializable
      {
         // Serialized form of StorageType. It shares the _storageType field with the StorageType
         // property.
         get { return (uint)_storageType; }
         set { _storageType = (RecipeManagerStorageType)value;}
      }
      
      /// <summary>
      /// Gets the storage type.
      /// </summary>
      public RecipeManagerStorageType StorageType
      {
         get { return _storageType; }
         set { _storageType = value; }
      }

      /// <summary>
      /// Gets the file extension.
      /// </summary>
      public string FileExtension
      {
         get { return _stExtension; }
         set { _stExtension = value; }
      }
      /// <summary>
      /// Gets the file directory.
      /// </summary>
      public string FilePath
      {
         get { return _stPath; }
         set { _stPath = value; }
      }
      /// <summary>
      /// Gets the token separator.
      /// </summary>
      public string TokenSeparator
      {
         get { return _stSeparator; }
         set { _stSeparator = value; }
      }
      /// <summary>
      /// Gets the column list; "1" is returned if the storage type is Binary.
      /// </summary>
      public string ColumnList
      {
          // With Binary storage, "1" is always returned, whatever was set. The stored value
          // stays in place and comes back when the storage type changes.
          get { return (this.StorageType == RecipeManagerStorageType.Binary ? "1" : _stColumns); }
          set { _stColumns = value; }
      }
      /// <summary>
      /// Gets the auto save flag. If true, the recipes are stored automatically, when a recipe is changed.
      /// </summary>
      public bool AutoSaveRecipes
      {
         get { return _bAutoSaveRecipes; }
         set { _bAutoSaveRecipes = value; }
      }

      /// <summary>
      /// Gets when the recipes shoud be loaded into the download tool.
      /// </summary>
      public RecipeManagerLoadType LoadType
      {
         get { return this._loadType; }
         set { _loadType = value; }
      }

      /// <summary>
      /// Gets the write-type.
      /// </summary>
      public RecipeManagerWriteType WriteType
      {
         get { return this._writeType; }
         set { this._writeType = value; }
      }
      #endregion

      #region IRecipeManagerStorageSettings2 Member

      /// <summary>
      /// Gets the compare recipe flag. If true, only recipes which differs will be downloaded/transfered.
      /// </summary>
      public bool CompareRecipes
      {
          get { return this._bCompareRecipes; }
          set { this._bCompareRecipes = value; }
      }

      /// <summary>
      /// Gets the overwrite on download flag. It there are files with the same name in the device, overwrite them.
      /// </summary>
      public bool OverwriteOnDownload
      {
          get { return this._bOverwriteOnDownload;  }
          set { this._bOverwriteOnDownload = value; }
      }

      #endregion

      #region IRecipeManagerStorageSettings5

      /// <summary>
      /// Serializing variable for LoadType
      /// </summary>
      [DefaultSerializationAttribute("LoadType")]
      [StorageVersion("3.5.10.0")]
      [StorageDefaultValue(0u)]
      [DefaultDuplication(DuplicationMethod.Copy)]
      public uint LoadTypeSerializable
      {
          get { return (uint)_loadType; }
          set { _loadType = (RecipeManagerLoadType)value; }
      }

      #endregion

      #region IRecipeManagerStorageSettings6

      /// <summary>
      /// Serializing variable for WriteType
      /// </summary>
      [DefaultSerializationAttribute("WriteType")]
      [StorageVersion("3.5.12.0")]
      [StorageDefaultValue(0u)]
      [DefaultDuplication(DuplicationMethod.Copy)]
      public uint WriteTypeSerializable
      {
          get { return (uint)_writeType; }
          set { _writeType = (RecipeManagerWriteType)value; }
      }

      #endregion
   }
}
