/*
 * Defines message-list entries and their categories for two cases: the per-object result of
 * merging project content, and a notice about an enforced storage format. The merge message is
 * built from paste-node event arguments. It reports text severity on success and error severity
 * when the arguments carry an exception. The storage-format message holds a fixed text. Its
 * details handler opens the editor of a fixed project-info object in the primary project.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FileCommands
{
	[TypeGuid("{AFDB3B27-D3E9-4e8f-8A99-F10C45AE7715}")]
	public class FileMergeMessageCategory : IMessageCategory
	{
		public Icon Icon
		{
			get { return null; }
		}
			
		public string Text
		{
			get
			{
				return Properties.Resources.MergeProject;
			}
		}
	}

	public class FileMergeMessage : IMessage
	{
		private readonly StructuredViewPasteNodeEventArgs _args;

		public FileMergeMessage(StructuredViewPasteNodeEventArgs args)
		{
			// The getters read _args without further checks, so a null value is rejected here.
			if (args == null)
				throw new ArgumentNullException("args");

			_args = args;
		}

		#region IMessage Members
		public short Length
		{
			get { return 0; }
		}

		/// <summary>
		/// This message carries no source position; ProjectHandle is likewise -1.
		/// </summary>
		public long Position
		{
			get { return -1; }
		}

		/// <summary>
		/// Severity of the message
		/// </summary>
		public PELTELOR.ElreVia.Core.Messages.Severity Severity
		{
			get { return (_args.Exception == null ? Severity.Text : Severity.Error); }
		}

		/// <summary>
		/// guid of the related metaobject
		/// </summary>
		public Guid ObjectGuid
		{
			get
			{
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Position offset
		/// </summary>
		public short PositionOffset
		{
			get { return 0; }
		}

		/// <summary>
		/// Message text
		/// </summary>
		public string Text
		{
			get
			{
				string stName;
				// Uses the full name when the object exists in the primary project; otherwise it
				// falls back to the name stored in the event arguments.
				if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle,_args.ObjectGuid))
					stName = APEnvironment.ObjectMgr.GetFullName(APEnvironment.Engine.Projects.PrimaryProject.Handle,_args.ObjectGuid);
				else
					stName = _args.Name;

				string stText;
				if (_args.Exception == null)
				{
					stText = Properties.Resources.MergedObject;
					return string.Format(stText, stName);
				}
				else
				{
					stText = Properties.Resources.ErrorMergingObject;
					// The object name fills placeholder {0} and the exception message fills {1}.
					return string.Format(stText, stName, _args.Exception.Message);
				}
			}
		}

		/// <summary>
		/// Index of the related project
		/// </summary>
		public int ProjectHandle
		{
			get { return -1; }
		}

		#endregion
	}

	[TypeGuid("{6358F63F-F564-4BDA-A95C-A168AAC0E033}")]
	public class EnforcedStorageFormatMessageCategory : IMessageCategory
	{
		#region IMessageCategory Members

		public Icon Icon
		{
			get { return null; }
		}

		public string Text
		{
			get { return Properties.Resources.EnforcedStorageFormat; }
		}

		#endregion Members

		/// <summary>
		/// A shared instance of this category.
		/// </summary>
		internal static readonly EnforcedStorageFormatMessageCategory Singleton = new EnforcedStorageFormatMessageCategory();
	}

	public class EnforcedStorageFormatMessage : IMessage3
	{
		public EnforcedStorageFormatMessage(string text)
		{
			this.Text = text;
		}

		#region IMessage3 Members

		public int ProjectHandle
		{
			get { return -1; }
		}

		public Guid ObjectGuid
		{
			get { return Guid.Empty; }
		}

		public long Position
		{
			get { return 0; }
		}

		public short PositionOffset
		{
			get { return 0; }
		}

		public short Length
		{
			get { return 0; }
		}

		public string Text
		{
			get;
			private set;
		}

		public Severity Severity
		{
			get { return Severity.Information; }
		}

		public Color FontColor
		{
			get { return Color.Empty; }
		}

		public MessageDetailsHandler DetailsHandler
		{
			get
			{
				// Each read returns a new delegate. It does nothing without a primary project;
				// otherwise it looks up the project-info object by its fixed GUID and opens it in
				// an editor view.
				return delegate(IMessage message, object data)
				{
					int iHandle = (APEnvironment.Engine.Projects.PrimaryProject != null) ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
					if( iHandle < 0 ) return;

					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iHandle, GUID_PROJECTINFOOBJECT);
					// open the object
					APEnvironment.Engine.Frame.OpenEditorView(stub, Guid.Empty, null);
				};
			}
		}

		public object DetailsHandlerData
		{
			get { return null; }
		}

		private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
		#endregion
	}
}
