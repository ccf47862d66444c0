using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
	#region class AlarmGroupTemplateObjectEditorView
	/// <summary>
	/// Reuses the whole alarm group editor and differs only in its icon.
	/// </summary>
	[TypeGuid("{992984D5-75E9-4B2C-829D-C615F2141C64}")]
	sealed class AlarmGroupTemplateObjectEditorView : AlarmGroupObjectEditorView
	{
		public override Icon SmallIcon
		{
			get { return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupTemplateSmall"); }
		}
	}
	#endregion

	#region class AlarmGroupTemplateObjectViewFactory
	/// <summary>
	/// Implements a view factory for AlarmGroup template.
	/// </summary>
	[TypeGuid("{2D92F200-82BF-4DA3-A5CF-DF6B2C2673D6}")]
	sealed class AlarmGroupTemplateObjectViewFactory : IModelessEditorViewFactory
	{
		#region IModelessEditorViewFactory Members

		/// <summary>
		/// Creates an instance of the AlarmGroup editor view.
		/// </summary>
		/// <returns>A reference to the editor view.</returns>
		public IEditorView Create()
		{
			// Templates get the derived view so they show the template icon.
			return new AlarmGroupTemplateObjectEditorView();
		}

		/// <summary>
		/// Determines whether it creates a regular alarm group or a template.
		/// </summary>
		/// <param name="objectType">The object type by which this method must decide.</param>
		/// <param name="embeddedObjectTypes">Ignored.</param>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Any template type is accepted; the alarm group factory turns these away, so each
			// type reaches one factory only.
			return typeof (PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmGroupTemplateObject).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.LargeIcon">IEditorViewFactory.LargeIcon</see>
		/// </summary>
		public Icon LargeIcon { get { return SmallIcon; } }

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.Description">IEditorViewFactory.Description</see>
		/// </summary>
		public string Description { get { return Strings.AlarmGroupTemplateObjectEditor_Description; } }
		
		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.Name">IEditorViewFactory.Name</see>
		/// </summary>
		public string Name { get { return Strings.AlarmGroupTemplateObject_Name; } }
		
		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Core.Views.IEditorViewFactory.SmallIcon">IEditorViewFactory.SmallIcon</see>
		/// </summary>
		public Icon SmallIcon { get { return AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmGroupTemplateSmall"); } }
		#endregion
	}
	#endregion
}
