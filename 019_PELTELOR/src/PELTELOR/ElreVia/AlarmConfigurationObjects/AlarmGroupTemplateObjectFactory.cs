/*
 * Describes how AlarmGroupTemplateObject instances are made: it reports the template namespace, a
 * localised name and description, a base name and an icon. Create builds a new object on every
 * call. Its namespace Guid and its parent rule match those of AlarmGroupTemplateObject, so the
 * parents the factory offers are the ones the object itself accepts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Factory to create instances of AlarmGroupTemplateObject.
	/// </summary>
	[TypeGuid("{416A1302-2C9E-40A2-8B9E-6A1D5ADDB6E8}")]
    internal sealed class AlarmGroupTemplateObjectFactory : AlarmConfigurationTemplateObjectFactory, IObjectFactory
    {
        /// <see cref="IObjectFactory.Namespace"/>
        public Guid Namespace
        {
            get { return Guids.ALARM_GROUP_TEMPLATE_NAMESPACE; }
        }

        /// <see cref="IObjectFactory.Name"/>
        public string Name
        {
            get { return Strings.AlarmGroupTemplateObjectName; }
        }

        /// <see cref="IObjectFactory.Description"/>
        public string Description
        {
            get { return Strings.AlarmGroupTemplateObjectDescription; }
        }
        /// <see cref="IObjectFactory.SmallIcon"/>
        public override Icon SmallIcon
        {
            // Passes this type and the full resource path to the engine's resource manager on
            // every read; the string must match the embedded icon's resource name exactly.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmGroupTemplateSmall.ico"); }
        }

        /// <see cref="IObjectFactory.ObjectBaseName"/>
        public string ObjectBaseName
        {
            get { return "AlarmGroupTemplate"; }
        }

        /// <see cref="IObjectFactory.Create"/>
        public override IObject Create()
        {
            return new AlarmGroupTemplateObject();
        }

        /// <see cref="IObjectFactory.ObjectType"/>
        public Type ObjectType
        {
            get { return typeof(AlarmGroupTemplateObject); }
        }
      
        /// <see cref="IObjectFactory.AcceptsParentObject(IObject)"/>
        public override bool AcceptsParentObject(IObject parentObject)
        {
            // Accepts a null parent or any application object and refuses every other parent.
            return parentObject == null || parentObject is ApplicationObject.IApplicationObject;
        }

        public override Control WizardPage
        {
            // Returns the _wizard control inherited from the base factory, unchanged.
            get { return _wizard; }
        }
    }
}
