/*
 * Opens an external file object's referenced file with the handler Windows associates with it, and
 * supplies per-object icons for that file. Create checks view permission and resolves the file
 * reference to a path. It then asks the user to confirm, launches the path through ShellExecute
 * and passes the return code to HandleOpenExternalFileError. GetSmallIcon and GetLargeIcon share
 * GetIcon, which asks the shell for the icon of the referenced path. GetIcon falls back to the
 * fixed resource icons whenever the reference or the lookup fails.
 */
#region Usings

using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.External;
using System.IO;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.PInvoke;
using System.Drawing;

#endregion

namespace PELTELOR.ElreVia.ExternalFileObject
{   
	[TypeGuidAttribute("{05BF6522-82CA-4331-95A5-EA41C8BAFF8F}")] 
	public class ExternalFileEditorViewFactory : IExternalEditorViewFactory, IEditorViewFactory, IHasDynamicIcons
	{		
		#region IEditorFactory Members

		/// <summary>
		/// Uses ANSI marshalling; GetIcon passes the referenced path here and must release the
		/// returned icon handle itself.
		/// </summary>
		[DllImport("Shell32.dll", EntryPoint = "SHGetFileInfo", CharSet = CharSet.Ansi)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		private static extern IntPtr SHGetFileInfo(String pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

		public void Create(IMetaObjectStub mos)
		{
			if (mos == null)
				throw new ArgumentNullException("mos");
			// A non-null exception means the object may not be viewed, so its message is shown and
			// nothing is opened.
			Exception cRes = APEnvironment.Engine.CheckObjectAccess(mos.ProjectHandle, mos.ObjectGuid, ObjectPermissionKind.View);
			if (cRes != null)
			{
				APEnvironment.MessageService.Error(cRes.Message, "CheckObjectAccess");
				return;
			}
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			Debug.Assert(mo != null);

			IExternalFileObject externalFileObject = (IExternalFileObject)mo.Object;
			Debug.Assert(externalFileObject != null);
			IFileReference fileRef = externalFileObject.FileReference;
			
			if (fileRef != null)
			{
				string strPathToOpen;
				string strAdditionalInfo = string.Empty;
				// Embedded files open their edit path; when it differs from the absolute path, the
				// prompt gets an extra line naming only the absolute file's name.
				if(fileRef.Embedded)
				{
					strPathToOpen = fileRef.GetEditPath();
					string strAbsPath = fileRef.GetAbsolutePath(false);
					strAdditionalInfo = (strPathToOpen != strAbsPath) ? string.Format(Strings.OpenExternalFile_AdditionalInfo, Path.GetFileName(strAbsPath)) + System.Environment.NewLine : string.Empty;
				}
				else
				{
					// A null result from GetAbsolutePath(true) is reported as code 2, file not
					// found, through the same handler a failed ShellExecute uses, and no prompt
					// appears.
					if(fileRef.GetAbsolutePath(true) != null)
						strPathToOpen = fileRef.GetAbsolutePath(false);
					else
					{
						HandleOpenExternalFileError(2); //2==>File not found
						return;
					}
				}

				// The prompt defaults to No, so the file is launched only after an explicit Yes.
				PromptResult pr = APEnvironment.MessageService.Prompt(string.Format(Strings.OpenExternalFile_Prompt, mo.Name, strPathToOpen, strAdditionalInfo), PromptChoice.YesNo, PromptResult.No, "OpenExternalFile_Prompt");
				if(PromptResult.Yes == pr)
				{
					// A null verb opens the file with its default handler; ShellExecute returns a
					// value above 32 on success.
					int nResult = Shell32.ShellExecute(APEnvironment.FrameForm.Handle, null, strPathToOpen, null, null, (int)Shell32.ShowCommands.SW_SHOWNORMAL);
					HandleOpenExternalFileError(nResult);
				}
			}
			// This check runs after the branch above, but it fires only when there is no file
			// reference at all, and it names the object by its stub name.
			if(fileRef == null)
			{
				string strMsg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ReferencedFileNotExisting"), mos.Name);
				APEnvironment.MessageService.Error(strMsg, "ReferencedFileNotExisting");
			}
		}

		private void HandleOpenExternalFileError(int nResult)
		{
			// Any value above 32 shows nothing. Every value up to 32, including negatives and
			// codes missing from the switch such as 1, shows at least the generic message.
			if (nResult <= 32)
			{
				// Show error messages
				string strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UnknownShellExecuteError");
				// int 0 defined as "Out of Memory" in MSDN ShellExecute function
				switch (nResult)
				{
					case 0: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OutOfMemory"); break;
					case 2: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ERROR_FILE_NOT_FOUND"); break;
					case 3: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ERROR_PATH_NOT_FOUND"); break;
					case 11: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ERROR_BAD_FORMAT"); break;
					case 5: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SE_ERR_ACCESSDENIED"); break;
					case 27: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SE_ERR_ASSOCINCOMPLETE"); break;
					case 30: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SE_ERR_DDEBUSY"); break;
					case 29: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SE_ERR_DDEFAIL"); break;
					case 28: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SE_ERR_DDETIMEOUT"); break;
					case 32: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SE_ERR_DLLNOTFOUND"); break;
					case 31: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SE_ERR_NOASSOC"); break;
					case 8: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SE_ERR_OOM"); break;
					case 26: strMsg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SE_ERR_SHARE"); break;
				}
				APEnvironment.MessageService.Error(strMsg, "ShellExecuteError");
			}
		}

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Only external file objects that embed nothing are accepted; a null array and an
			// empty array both count as embedding nothing.
			return typeof(IExternalFileObject).IsAssignableFrom(objectType) && ((embeddedObjectTypes == null) || (embeddedObjectTypes.Length == 0));
		}

		public Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ExternalFileObject.Resources.ExternalFileLarge.ico"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ViewFactory_Description"); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ViewFactory_Name"); }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ExternalFileObject.Resources.ExternalFileSmall.ico"); }
		}
		#endregion

		#region IHasDynamicIcons Members

		public Icon GetSmallIcon(IMetaObjectStub mos)
		{
			return GetIcon(mos, false);
		}

		public Icon GetLargeIcon(IMetaObjectStub mos)
		{
			return GetIcon(mos, true);
		}

		/// <summary>
		/// Any exception, such as a failed cast or a throwing path lookup, falls back to the static
		/// LargeIcon or SmallIcon.
		/// </summary>
		private Icon GetIcon(IMetaObjectStub mos, bool bLarge)
		{
			if (mos == null)
				throw new ArgumentNullException("mos");

			try
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);				
				Debug.Assert(mo != null);

				IExternalFileObject externalFileObject = (IExternalFileObject)mo.Object;
				SHFILEINFO shinfo = new SHFILEINFO();
				// UseFileAttributes makes the shell choose the icon from the path's extension
				// without opening the file, so a missing file still gets its type's icon.
				uint uiFlags = (uint)(SHGFI.Icon | SHGFI.UseFileAttributes);
				uiFlags |= (uint)(bLarge ? SHGFI.LargeIcon : SHGFI.SmallIcon);

				IFileReference fileRef;

				IExternalFileObject2 externalFileObject2 = externalFileObject as IExternalFileObject2;
				// Objects implementing IExternalFileObject2 report failure through the out
				// exception. A null reference or any reported error gives the fallback icon.
				if (externalFileObject2 != null)
				{
					Exception e;
					fileRef = externalFileObject2.TryGetFileReference(out e);
					if (fileRef == null || e != null)
					{
						return bLarge ? LargeIcon : SmallIcon;
					}
				}
				else
				{
					fileRef = externalFileObject.FileReference;
				}

				Debug.Assert(fileRef != null);

				SHGetFileInfo(fileRef.GetAbsolutePath(false), 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), uiFlags);
				if (shinfo.hIcon == IntPtr.Zero)
				{
					return bLarge ? LargeIcon : SmallIcon;
				}
				else
				{
					// Icon.FromHandle does not own the handle, so the icon is cloned before the
					// shell's handle is destroyed and the returned icon keeps its own copy.
					Icon outIcon = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
					User32.DestroyIcon(shinfo.hIcon);

					return outIcon;
				}
			}
			catch
			{
				return bLarge ? LargeIcon : SmallIcon;
			}
		}
		#endregion

	}
}
