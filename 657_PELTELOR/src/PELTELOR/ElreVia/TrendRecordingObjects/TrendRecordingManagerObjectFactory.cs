/*
 * Describes the trend recording manager as a creatable object type: it supplies a wizard page, a
 * display name and description, icons and a base name, and builds new TrendRecordingManagerObject
 * instances. AcceptsParentObject decides where one may be placed. The parent must be an
 * application object, it must not already have a trend recording manager child, and trend
 * recording must not be disabled for it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	// -------------------- *** TrendRecordingManagerObjectFactory *** --------------------

	[TypeGuid("{34AD0A92-5D7A-49E3-B702-9FBCDE8DCCD5}")]
	internal sealed class TrendRecordingManagerObjectFactory : IObjectFactory
	{
			
		internal static readonly Guid	NAMESPACE							= new Guid("{5A25F644-DAC9-4147-8E04-6FAB156976BD}");
				
		#region IIObjectFactory Members
		
		/// <summary>
		/// One wizard page instance serves both WizardPage and ObjectNameControl, so the name
		/// control handed out is the text box on that same page.
		/// </summary>
		TrendRecordingManagerWizardPage		_wizard = new TrendRecordingManagerWizardPage();
		
		public Control WizardPage
		{
			get
			{
				return _wizard;
			}
		}

		public Control ObjectNameControl
		{
			get
			{
				return _wizard.ObjectNameControl;
			}
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		public IObject Create()
		{
			return new TrendRecordingManagerObject();
		}

		/// <summary>
		/// Batch arguments are ignored; the result matches Create().
		/// </summary>
		public IObject Create(string[] stBatchArguments)
		{
			return new TrendRecordingManagerObject();
		}

		public Type[] EmbeddedObjectTypes
		{
			get
			{
				// No embedded types are declared, and callers get null rather than an empty array.
				return null;
			}
		}

		public Guid Namespace
		{
			get
			{
				return NAMESPACE;
			}
		}

		public string Name
		{
			get
			{
				return Strings.TrendRecordingManagerObjectName; 				
			}
		}

		public string Description
		{
			get
			{
                return Strings.TrendRecordingManagerObjectDescription;
			}
		}
		
		public Icon SmallIcon
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TrendRecordingObjects.Resources.TrendRecordingManagerSmall.ico");
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TrendRecordingObjects.Resources.TrendRecordingManagerLarge.ico");
			}
		}

		public string ObjectBaseName
		{
			get
			{
				return "Trend Recording Manager";
			}
		}

		public Type ObjectType
		{
			get
			{
				return typeof(TrendRecordingManagerObject);
			}
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			// Each check runs only if the earlier ones passed, so the child count is never queried
			// for a parent that is not an application. For example, an application that already
			// has one manager child gives a count of 1, so it is rejected.
			bool bAccepted = parentObject is IApplicationObject;

			// Only one TrendRecordingManagerObject node is allowed below the parent.
			if(bAccepted)
			{
			  int nCountTrendRecordingManagerNodes = APEnvironment.ObjectMgrUtilities.GetChildObjectCount(parentObject, typeof(ITrendRecordingManagerObject));
			  bAccepted = nCountTrendRecordingManagerNodes == 0;
			}

			// No trend recording where it is disabled for the parent.
			if (bAccepted)
			{
				bAccepted = !Utilities.IsTrendRecordingDisabled(parentObject);
			}

			return bAccepted;
		}

		#endregion
		
	}

}
