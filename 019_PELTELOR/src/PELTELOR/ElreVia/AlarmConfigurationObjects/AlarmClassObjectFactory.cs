using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// AlarmClassObjectFactory
	/// </summary>
	/// <reqpirement type="functional">
	///		<id>TQ-2_ALSystem-4.2.4-001</id>
	///		<description>Alarm class</description>
	/// </reqpirement>
	/// <remarks>
	///		<ul>
	///			<li>identified as item Wq_ALSystem_17</li>
	///		</ul>
	/// </remarks>
	[TypeGuid("{F479A5CE-C1B3-42c5-8B3A-2248ABFBED0E}")]
	internal class AlarmClassObjectFactory : AlarmConfigurationChildObjectFactory, PELTELOR.ElreVia.Core.Objects.IObjectFactory
	{
		#region IObjectFactory Members
		/// <summary>
		/// Acceptses the parent object.
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <returns>true, if the parent object argument is an AlarmConfigurationObject.</returns>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.2-001</id>
		///		<description>Alarm class identifier</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public override bool AcceptsParentObject(IObject parentObject)
		{
			// A null parent is accepted as well, so an alarm class can also be created without a
			// parent object.
			return AlarmCommon.AcceptsParentObject(parentObject) || parentObject == null;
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
		public override Control WizardPage
		{
			get 
			{
				// A new page is built on every get, and Create and ObjectNameControl use the most
				// recent one; reading WizardPage again discards the user's earlier choices.
				_alarmClassWizardPage = new AlarmClassWizardPage();
				return _alarmClassWizardPage;
			}
		}
		/// <summary>
		/// Stays null until WizardPage has been read, so ObjectNameControl and Create throw if
		/// called before it.
		/// </summary>
		private AlarmClassWizardPage _alarmClassWizardPage;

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
		public override Control ObjectNameControl
		{
			// Depends on WizardPage having been read first.
			get { return _alarmClassWizardPage.ObjectNameControl; }
		}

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
			get { return Guids.ALARM_CLASS_NAMESPACE; }
		}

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
			get { return Strings.AlarmClassObjectName; }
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
			get { return Strings.AlarmClassObjectDescription; }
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
		public override Icon SmallIcon
		{
			// The icon is looked up as an embedded resource by name; renaming the file or the
			// namespace breaks the lookup.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmClassSmall.ico"); }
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
			get { return "AlarmClass"; }
		}

		/// <summary>
		/// Creates this instance.
		/// </summary>
		/// <returns>instance of AlarmClassObject</returns>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.2.4-001</id>
		///		<description>Alarm class</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public override IObject Create()
		{
			AlarmClassObject alarmClassObject;
			// With no template chosen, a plain alarm class with default settings is created;
			// otherwise the template builds it.
			if (null == _alarmClassWizardPage.AlarmClassTemplate)
			{
				alarmClassObject = new AlarmClassObject();
			}
			else
			{
				alarmClassObject = (AlarmClassObject)_alarmClassWizardPage.AlarmClassTemplate.CreateAlarmClass();
			}
			return alarmClassObject;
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
			get { return typeof(AlarmClassObject); }
		}
		#endregion
	}
}
