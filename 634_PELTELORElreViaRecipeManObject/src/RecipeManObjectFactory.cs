using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
   /// <summary>
   /// Abstract class for variable   names
   /// </summary>
   public abstract class VariableNames
   {
      // Recipe definitions
      /// <summary>
      /// Variable name of the recipe definition array
      /// </summary>
      public const string DefinitionArray = "g__RecipeDefinitions";
      /// <summary>
      /// Variable name of the recipe interface
      /// </summary>
      public const string DefinitionInterfaceArray = "g__IRecipeDefs";

      // Recipes
      /// <summary>
      /// Variable name of the recipe vlaue array
      /// </summary>
      public const string RecipeDataArray = "g__RecipeDefs";
      /// <summary>
      /// Variable name of the recipe name member
      /// </summary>
      public const string RecipeDefinitionNameVar = "_stName";

      /// <summary>
      /// Variable name of the recipe description
      /// </summary>
      public const string RecipeDescription = "_recDesc";
      /// <summary>
      /// Variable name of the recipe description (internal)
      /// </summary>
      public const string RecipeDescriptionInternal = "_internalRecDesc";
      /// <summary>
      /// Member name of the recipe description pointer to data
      /// </summary>
      public const string RecipeDescriptionDataPtr = "data.pData";
      /// <summary>
      /// Member name of the recipe description count of data
      /// </summary>
      public const string RecipeDescriptionDataCount = "data.iDataCount";
      /// <summary>
      /// Member name of the recipe description pointer to description data
      /// </summary>
      public const string RecipeDescriptionDescDataPtr = "descData.pData";
      /// <summary>
      /// Member name of the recipe description count of description data
      /// </summary>
      public const string RecipeDescriptionDescDataCount = "descData.iCount";


      // PersistencyHelper
      /// <summary>
      /// Variable name of the recipe helper instance
      /// </summary>
      public const string PersistencyHelperInstance = "g__RecipePersistencyHelper";
      /// <summary>
      /// Variable name of the temp instance of the RecipePersistencyHelperInterface - used for PLC variable query
      /// </summary>
      public const string PersistencyHelperTempInterface = "g__tempPersistencyHelperInterface";
      /// <summary>
      /// Member name of a pointer to the persistency helper instance
      /// </summary>
      public const string PersistencyPointerMember = "_ppersistencyHelper";


      // RecipeManager
      /// <summary>
      /// Variable name of the recipe manager instance
      /// </summary>
      public const string RecipeManagerInst = "g__RecipeManager__inst";
      /// <summary>
      /// Variable name of the recipe factory instance.
      /// </summary>
      public const string RecipeFactoryInst = "g__RecipeFactory__inst";

      /// <summary>
      /// Variable name of  the recipe manager
      /// </summary>
      public const string RecipeManager = "g_RecipeManager";
      /// <summary>
      /// Variable name of the recipe factory
      /// </summary>
      public const string RecipeFactory = "g_RecipeFactory";
      /// <summary>
      /// Variable name of  the visualization commands to call recipe actions
      /// </summary>
      public const string VisuRecipeCommands = "g_VisuRecipeCommands";
      /// <summary>
      /// Variable name of a recipe variable value
      /// </summary>
      public const string RecipeVariableValue = "value";
      /// <summary>
      /// Variable name of an array of recipe value decriptions
      /// </summary>
      public const string RecipeVariableDescriptions = "g__RecipeVariableDescriptions";
      /// <summary>
      /// Variable name of  the visualization commands to call recipe actions
      /// </summary>
      public const string RecipeManCommands = "g_RecipeManCommands";
   }


    /// <summary>
    /// Factory registered with the object organizer under this type GUID. It builds RecipeManObject
    /// instances and supplies the icons, names, description and wizard page that the add dialogs
    /// show.
    /// </summary>
    [TypeGuidAttribute("{E0FF89FC-3462-44FD-9A21-620B3680F5E6}")]
   public class RecipeManObjectFactory : IObjectFactory
   {
      /// <summary>
      /// One wizard page per factory instance. ObjectNameControl hands out its NameControl, so the
      /// name editor and the wizard page share state.
      /// </summary>
      private RecipeManConfigWizardPage _wizard = new RecipeManConfigWizardPage();

      #region IObjectFactory members
      /// <summary>
      /// The recipe manager was created in a device. 
      /// </summary>
      /// <param name="nProjectHandle">Project handle.</param>
      /// <param name="guidObject">The guid of the new object.</param>
      public void ObjectCreated(int nProjectHandle, Guid guidObject)
      {
          // Starts true so the recipe library is still inserted when the parent check below throws
          // or the parent is not an application.
          bool insertIfRequired = true;
         // if the recipe manager is inserted below an application, modify the object settings.
         try
         {
            // Needs the new object's stub first, because the parent is reached only through its
            // ParentObjectGuid.
            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObject.ParentObjectGuid);
            // Below an application the recipes are not kept in the PLC, and the library is not
            // inserted.
            if (typeof(ApplicationObject.IDeviceApplication).IsAssignableFrom(metaParent.ObjectType))
            {
                // Cleared before the object is modified, so a later exception still leaves the
                // library insertion skipped.
                insertIfRequired = false;
                // set different settings in the plc
                PELTELOR.ElreVia.Core.Objects.IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
                // Only objects implementing IRecipeManObject3 have the RecipesInPlc setting. For
                // other objects the modified copy is written back unchanged.
                IRecipeManObject3 obj3 = mo.Object as IRecipeManObject3;
                if (obj3 != null)
                {
                    obj3.RecipesInPlc = false;
                }
                // The object taken with GetObjectToModify must be written back with SetObject, or
                // the change to RecipesInPlc is not stored.
                APEnvironment.ObjectMgr.SetObject(mo, true, this);
            }
         }
         catch 
         {}

         // Any exception in the parent check is swallowed. Creation then continues as if the
         // object were not below an application.
         if (insertIfRequired)
         {
             // Reached when the parent is not an application or the parent check failed.
             Common.TryToInsertRecipeLibrary(nProjectHandle, guidObject);
         }
      }
      /// <summary>
      /// Gets a control containing standard controls for name and comment editing of an object. 
      /// </summary>
      public System.Windows.Forms.Control ObjectNameControl 
      {
         get
         {
            // Returns the name control hosted by the same wizard page that WizardPage returns.
            return _wizard.NameControl;
         }
      }
      /// <summary>
      /// Gets a large icon for an object which is displayed in the add dialogs of the object organizer.
      /// </summary>
      public System.Drawing.Icon LargeIcon
      {
         get
         {
            // The resource name must match the embedded icon exactly, and the icon is looked up in
            // this factory's assembly.
            return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.RecipeManObject.Resources.RecipeManLarge.ico");
         }
      }
      /// <summary>
      /// Gets a descriptive string which can describe the function of an object. 
	   /// This string is dispayed in the details area of the object organizer when the object type is selected.
      /// </summary>
      public string Description
      {
         get
         {
            return Strings.RecipeManObject_Description;
         }
      }
      /// <summary>
      /// Returns the guid of the object being created. 
      /// If Guid.Empty is supplied here, the IObject interface must return a guid in the ObjectGuid
      /// </summary>
      public Guid Namespace
      {
         get
         {
            // Empty, so the object itself has to supply its guid through ObjectGuid.
            return Guid.Empty;
         }
      }
      /// <summary>
      /// Has to create a new, default initialized instance of the corresponding object. 
      /// The return object has to herit the IObject interface. Barch arguments are supplied in an array of
      /// strings similar to the main argument array.
      /// </summary>
      /// <param name="stBatchArguments">String array containing batch arguments.</param>
      /// <returns>New object.</returns>
      public PELTELOR.ElreVia.Core.Objects.IObject Create(string[] stBatchArguments)
      {
         // Batch arguments are ignored; both Create overloads return the same default object.
         return new RecipeManObject();
      }
      /// <summary>
      /// Has to create a new, default initialized instance of the corresponding object. 
      /// The return object has to inherit the IObject interface.
      /// </summary>
      /// <returns>New recipe manager object.</returns>
      public PELTELOR.ElreVia.Core.Objects.IObject Create()
      {
         return new RecipeManObject();
      }
      /// <summary>
      /// Has to return the name the object gets in the object organizer by default. 
      /// When an object from multiple objects has to be created, ELREVIA is going to 
      /// aend indices to the base name.
      /// </summary>
      public string ObjectBaseName
      {
         get
         {
            // Base name for new objects; the host appends indices when several are created.
            return "RecipeManager";
         }
      }
      /// <summary>
      /// Has to return the type of the object created by Create().
      /// </summary>
      public Type ObjectType
      {
         get
         {
            return typeof(RecipeManObject);
         }
      }
      /// <summary>
      /// Return the name of the corresponding object. This name appears in the add dialogs of the object organizer.
      /// </summary>
      public string Name
      {
         get
         {
            return Strings.RecipeManObject_Name;
         }
      }
      /// <summary>
      /// Returns a list of types that may be contained in this object. Returns null, since the object never contains other 'real' objects but only members.
      /// </summary>
      public Type[] EmbeddedObjectTypes
      {
         get
         {
            // Null rather than an empty array, since the object holds only members and no embedded
            // objects.
            return null;
         }
      }
      /// <summary>
      /// Gets a small icon for an object which is displayed in the object organizer and editors.
      /// </summary>
      public System.Drawing.Icon SmallIcon
      {
         get 
		 {   
		   // Same lookup as LargeIcon, with the small icon resource.
		   return APEnvironment.Engine.ResourceManager.GetIcon (this.GetType(), "PELTELOR.ElreVia.RecipeManObject.Resources.RecipeManSmall.ico");
         }
      }
      /// <summary>
      /// Gets the configuration wizard page.
      /// </summary>
      public Control WizardPage
      {
         get
         {
            return _wizard;
         }
      }
      /// <summary>
      /// Tells ELREVIA whether a recipe manager object is allowed to be inserted below a certain other object.
      /// </summary>
      /// <param name="parentObject">Object or guid of object that is supposed to be a parent.</param>
      /// <returns>true, if recipe manager object can be inserted, false otherwise.</returns>
      public bool AcceptsParentObject(IObject parentObject)
      {
         // The false argument is passed unchanged to Common.AcceptsParentObjectRecipeMan. That
         // method decides which parents are allowed.
         return Common.AcceptsParentObjectRecipeMan( parentObject, false );
      }
      #endregion
   }
   }
