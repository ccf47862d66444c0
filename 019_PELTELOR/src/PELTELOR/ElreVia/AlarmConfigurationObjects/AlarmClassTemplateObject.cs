using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Properties;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Interface of the <see cref="AlarmClassTemplateObject"/>.
	/// </summary>
	// The contract IAlarmClassTemplateObject is 116's (the same members); this copy is not built twice.

	/// <summary>
	/// This class stores the data for the object "alarm class template".
	/// </summary>
	[TypeGuid("{85FA078B-3B6C-4016-982D-58D2D168FE81}")]
    [StorageVersionAttribute("3.5.4.0")]
	sealed class AlarmClassTemplateObject : AbstractAlarmClassObject, IAlarmClassTemplateObject
	{
		/// <summary>
		/// Create an instance of the alarm class, based on this template.
		/// </summary>
		/// <returns>Instance of an <see cref="AlarmClassObject"/>.</returns>
		public IAlarmClassObject CreateAlarmClass()
		{
			// The new class starts from its own constructor, so it subscribes to signature
			// changes, and then takes over the template's settings through the base copy.
			AlarmClassObject alarmClassObject = new AlarmClassObject();
			Copy(this, alarmClassObject);
			return alarmClassObject;
		}

		/// <summary>
		/// Determines whether the tpye of the given object is acceptable for the target object as parent object.
		/// </summary>
		/// <param name="parentObject">Parent object to check.</param>
		/// <returns>True, if the given <paramref name="parentObject"/>'s type is acceptable, false otherwise.</returns>
		public override bool AcceptsParentObject(IObject parentObject)
		{
			// Only root objects at the moment:
			return parentObject == null;
		}

		/// <summary>
		/// Namespace guid getter
		/// </summary>
		public override Guid Namespace
		{
			// The template uses its own namespace, separate from the alarm class namespace, so
			// templates and classes are kept apart.
			get { return Guids.ALARM_CLASS_TEMPLATE_NAMESPACE; }
		}
	}

	/// <summary>
	/// Factory for the <see cref="AlarmClassTemplateObject"/>.
	/// </summary>
	[TypeGuid("{BC64F040-8EF0-4ECF-87C3-C136B2A2F637}")]
	sealed class AlarmClassTemplateObjectFactory : AlarmConfigurationTemplateObjectFactory, IObjectFactory
	{
		#region ObjectFactory members

		/// <summary>
		/// Namespace guid getter.
		/// </summary>
		public Guid Namespace
		{
			// This must match the Namespace of AlarmClassTemplateObject, or the factory and the
			// objects it creates would be filed under different namespaces.
			get { return Guids.ALARM_CLASS_TEMPLATE_NAMESPACE; }
		}

		/// <summary>
		/// Name getter
		/// </summary>
		public String Name
		{
			get { return Strings.AlarmClassTemplateObjectName; }
		}

		/// <summary>
		/// Description getter
		/// </summary>
		public String Description
		{
			get { return Strings.AlarmClassTemplateObjectDescription; }
		}

		/// <summary>
		/// Small icon getter.
		/// </summary>
		public override Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmClassTemplateSmall.ico"); 
			}
		}

		/// <summary>
		/// Base name getter
		/// </summary>
		public String ObjectBaseName
		{
			// Base name used when naming newly created template objects.
			get { return "AlarmClassTemplate"; }
		}

		/// <summary>
		/// Create function
		/// </summary>
		/// <returns>New object</returns>
		public override IObject Create()
		{
			// Returns a bare template. Settings are copied only when an alarm class is derived
			// from it with CreateAlarmClass.
			return new AlarmClassTemplateObject();
		}

		/// <summary>
		/// Type getter.
		/// </summary>
		public Type ObjectType
		{
			get
			{
				return typeof(AlarmClassTemplateObject);
			}
		}

		/// <summary>
		/// Determines whether the tpye of the given object is acceptable for 
		/// the target object as parent object.
		/// </summary>
		/// <param name="parentObject">Parent object to check.</param>
		/// <returns>
		/// True, if the given <paramref name="parentObject"/>'s type is acceptable, false otherwise.
		/// </returns>
		public override bool AcceptsParentObject(IObject parentObject)
		{
			// Only root objects at the moment:
			return parentObject == null;
		}

		#endregion // ObjectFactory members
	}
}
