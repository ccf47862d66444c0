/*
 * Tells the object framework how to build text list enumeration objects: it supplies their name,
 * namespace, small icon and embedded types, and creates instances either empty or from batch
 * arguments. Where a text list enumeration may be placed follows the same rule as a TextList,
 * through Common.AcceptsParentObject. Description, large icon, base name, name control and wizard
 * page are all null, so this factory offers no extra UI.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Controls;


#pragma warning disable
namespace PELTELOR.ElreVia.TextList
{
    [TypeGuid("{37565764-7926-4CBF-ADD4-69941ADAE133}")]
    public class TextListEnumerationObjectFactory : IObjectFactory
    {
        private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

        #region IObjectFactory Members

        public string Description
        {
            get { return null;}
        }

        public Type[] EmbeddedObjectTypes
        {
            get
            {
                return new Type[] { typeof(System.Collections.ArrayList),
                                    typeof(IVarDeclObject)};
            }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string Name
        {
            get { return Strings.TextListEnumerationObjectName; }
        }

        public Guid Namespace
        {
            get { return TextListEnumerationObject.NamespaceGuid; }
        }

        public string ObjectBaseName
        {
            get { return null; }
        }

        public Control ObjectNameControl
        {
            get { return null; }
        }

        public Type ObjectType
        {
            get { return typeof(TextListEnumerationObject); }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.TextList.Resources.TextListEnumerationSmall.ico");
            }
        }

        public Control WizardPage
        {
            get { return null; }
        }

        /// <summary>
        /// Application and C source component parents give true, PLC logic and other parents false,
        /// and a null parent (global placement in the applications tree) gives true.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject);
        }

        public IObject Create()
        {
            return new TextListEnumerationObject();
        }

        /// <summary>
        /// Only the second batch argument is read; it becomes the declaration text, so the array
        /// needs at least two elements, and a null entry yields empty text.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            TextListEnumerationObject o = new TextListEnumerationObject();
            // The cast below depends on this; the assert only checks it in debug builds.
            System.Diagnostics.Debug.Assert(o.Interface is ITextVarDeclObject);
            ((ITextVarDeclObject)o.Interface).TextDocument.Text =
                stBatchArguments[1] == null ? string.Empty : stBatchArguments[1];
            return o;
        }

        /// <summary>
        /// Nothing needs doing once the object has been added.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        { }

        #endregion
    }
}
#pragma warning restore
