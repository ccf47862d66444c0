using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// AlarmConfigurationObjectFactory
	/// </summary>
	/// <reqpirement type="functional">
	///		<id>TQ-2_ALSystem-4.2.1-001</id>
	///		<description>Alarm configuration</description>
	/// </reqpirement>
	/// <remarks>
	///		<ul>
	///			<li>identified as item Wq_ALSystem_17</li>
	///		</ul>
	/// </remarks>
	[TypeGuid("{9648A4D4-B4EA-4911-BF8B-CB330FFEE21B}")]
    public sealed class AlarmConfigurationObjectFactory : PELTELOR.ElreVia.Core.Objects.IObjectFactory
	{
		#region Object
		/// <summary>
		/// One wizard page is created per factory and reused for every creation, unlike the alarm
		/// class factory, which builds a new page on every read.
		/// </summary>
		private AlarmConfigurationWizardPage _wizard = new AlarmConfigurationWizardPage();
		#endregion

		#region IObjectFactory Members
		/// <summary>
		/// Namespace
		/// </summary>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public Guid Namespace
		{
			get { return NAMESPACE; }
		}
		/// <summary>
		/// Fixed namespace guid; objects already stored are tied to this value, so it must not
		/// change.
		/// </summary>
		internal static readonly Guid NAMESPACE = new Guid("{2E66F9E3-1EF0-4B98-A7DB-BE9ADEA29D4C}");

		/// <summary>
		/// Name
		/// </summary>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public string Name
		{
			get { return Strings.AlarmConfigurationObjectName; }
		}

		/// <summary>
		/// Description
		/// </summary>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public string Description
		{
			get { return Strings.AlarmConfigurationObjectDescription; }
		}

		/// <summary>
		/// SmallIcon
		/// </summary>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmConfigurationSmall.ico"); }
		}

		/// <summary>
		/// LargeIcon
		/// </summary>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public Icon LargeIcon
		{
			// The same icon serves as the small and the large icon.
			get { return SmallIcon; }
		}

		/// <summary>
		/// WizardPage
		/// </summary>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
        public System.Windows.Forms.Control WizardPage
		{
			get { return _wizard; }
		}

		/// <summary>
		/// ObjectNameControl.
		/// </summary>
		/// <value>The object name control.</value>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
        public System.Windows.Forms.Control ObjectNameControl
		{
			get { return _wizard.ObjectNameControl; }
		}

		/// <summary>
		/// ObjectBaseName
		/// </summary>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public string ObjectBaseName
		{
			// Fixed base name used to build the names of new objects.
			get { return "Alarm Configuration"; }
		}

		/// <summary>
		/// Creates this instance.
		/// </summary>
		/// <returns>instance of AlarmConfigurationObject</returns>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public IObject Create()
		{
			return new AlarmConfigurationObject();
		}

		/// <summary>
		/// Is called by the object manager only! After object is created either by drag & drop or by absolute path.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="guidObject">The GUID object.</param>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		/// <summary>
		/// Creates this instance batch.
		/// </summary>
		/// <returns>instance of AlarmConfigurationObject</returns>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public IObject Create(string[] stBatchArguments)
		{
			// Batch arguments are ignored; a batch creation gives the same object as an
			// interactive one.
			return Create();
		}

		/// <summary>
		/// ObjectType
		/// </summary>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public Type ObjectType
		{
			get { return typeof(AlarmConfigurationObject); }
		}

		/// <summary>
		/// EmbeddedObjectTypes
		/// </summary>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public Type[] EmbeddedObjectTypes
		{
			// Null signals that no embedded object types are declared.
			get { return null; }
		}

		/// <summary>
		/// Accepts all objects, excepts objects that are encapsulated by other objects.
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <returns>
		///   <c>true</c>
		/// </returns>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.2.6-001</id>
		///		<description>Alarm hierarchy</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public bool AcceptsParentObject(IObject parentObject)
		{
			// Which parents are accepted is decided entirely by AlarmConfigurationCommon.
			return AlarmConfigurationCommon.AcceptsParentObject(parentObject);
		}
		#endregion
	}
}
