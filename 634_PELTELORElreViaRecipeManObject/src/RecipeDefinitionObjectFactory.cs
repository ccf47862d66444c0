/*
 * Describes recipe definition objects to the object-creation framework: display name, description,
 * icons loaded from embedded resources, base name, namespace, object type and the wizard page
 * shown while creating one. Create builds an empty RecipeDefinitionObject. Once the framework
 * reports the new object, ObjectCreated tries to add the recipe library to its project. Each
 * factory holds one wizard page instance, which also supplies the name control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
    [TypeGuid("{9A012DC5-D96A-468E-B79B-735DAE2DBD47}")]
    public class RecipeDefinitionObjectFactory : IObjectFactory
    {
        #region IObjectFactory Members

        /// <summary>
        /// Runs after the object exists in the project, so the library insertion can use both the
        /// project handle and the object's guid.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            #region DeclarativeCodeBlock

            Common.TryToInsertRecipeLibrary(nProjectHandle, guidObject);

            #endregion
        }

        /// <summary>
        /// Comes from the same wizard instance that WizardPage returns, so the name entry and the
        /// page stay in step.
        /// </summary>
        public Control ObjectNameControl
        {
            get { return _wizard.NameControl; }
        }

        public Icon LargeIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                                                                    "PELTELOR.ElreVia.RecipeManObject.Resources.RecipeDefinitionLarge.ico");
            }
        }

        public string Description
        {
            get { return Strings.RecipeDefinitionObject_Description; }
        }

        public Guid Namespace
        {
            get { return RecipeDefinitionObject.GUID_POUNAMESPACE; }
        }

        /// <summary>
        /// Batch arguments are ignored; the result is the same as the parameterless Create.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        public IObject Create()
        {
            return new RecipeDefinitionObject();
        }

        public string ObjectBaseName
        {
            get { return "Recipes"; }
        }

        public Type ObjectType
        {
            get { return typeof(RecipeDefinitionObject); }
        }

        public string Name
        {
            get { return Strings.RecipeDefinitionObject_Name; }
        }

        /// <summary>
        /// Null means that no embedded object types are declared.
        /// </summary>
        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                                                                    "PELTELOR.ElreVia.RecipeManObject.Resources.RecipeDefinitionSmall.ico");
            }
        }

        public Control WizardPage
        {
            get { return _wizard; }
        }

        /// <summary>
        /// The parent check is handed to the shared recipe-definition rule with its flag set to
        /// false.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObjectRecipeDef(parentObject, false);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Created with the factory and reused for every creation this factory serves.
        /// </summary>
        RecipeDefinitionConfigWizardPage _wizard = new RecipeDefinitionConfigWizardPage();

        #endregion
    }
}
