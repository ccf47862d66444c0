/*
 * Supplies the properties page factory for application security options. It creates an
 * EncryptionProperties page for application objects and gives the same localized resource string
 * as both name and description, together with the application icon.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using System.Reflection;
using PELTELOR.ElreVia.Core.Commands;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Security.Xml;
using PELTELOR.ElreVia.Core.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.ExtendedGUI.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ApplicationObject
{
	#region Factory

	[TypeGuid("{468DDFBC-F2BA-4BAD-A046-05C5B875329B}")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class EncryptionPropertiesFactory : IPropertiesEditorViewFactory
	{
		#region IPropertiesEditorViewFactory Members

		/// <summary>
		/// Ignores the stub; each call returns a new page.
		/// </summary>
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			return new EncryptionProperties();
		}

		#endregion

		#region IEditorViewFactory Members

		/// <summary>
		/// Accepts ApplicationObject and its subclasses; a null type returns false.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return objectType != null && typeof(ApplicationObject).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// Reuses the small icon, so both sizes show the same image.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"ApplicationSecurityOptions");
			}
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"ApplicationSecurityOptions");
			}
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), @"_3S.ElreVia.ApplicationObject.Resources.ApplicationSmall.ico");
			}
		}

		#endregion
	}

	#endregion
}
