/*
 * Describes a post-install step, read from a manifest element, that opens a project file belonging
 * to a component. GetDataText and Execute both look the stored FileItemId up in the owning
 * component: the first to show the file name, the second to open the installed file through the
 * engine's command manager.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement{internal class OpenProjectPostInstallAction:IOpenProjectPostInstallAction,IPostInstallAction,IHasAssociatedOnlineHelpTopic
{
/// <summary>
/// Command identifier passed to ExecuteCommand with the file path as its only argument.
/// </summary>
private static readonly Guid GUID_FILEOPENCOMMAND=new Guid("{9D09E965-6254-46fd-9C21-B27FD2E97B52}");
private Component _component;
private int? _nFileItemId;
internal OpenProjectPostInstallAction(XmlElement element,Component component)
{
if(element==null)
throw new ArgumentNullException("element");
if(component==null)
throw new ArgumentNullException("component");
this._component=component;
XmlHelper.CheckAllowedElementsNoAttributes(element,"FileItemId","Annotation");
// Only FileItemId and Annotation children are accepted, and a missing or non-integer FileItemId
// fails here, so a new instance holds an id until the setter clears it.
this._nFileItemId=new int?(XmlHelper.GetRequiredIntElement(element,"FileItemId"));
}
public int? FileItemId
{
get
{return this._nFileItemId;}
set
{this._nFileItemId=value;}
}
public PostInstallActionKind Kind
{
get
{return PostInstallActionKind.OpenProject;}
}
public string GetKindText()
{
return Properties.Resources.OpenProjectAction;
}
public string GetDataText()
{
FileItem fileItem=null;
if(this._component!=null)
if(this._nFileItemId.HasValue)
fileItem=this._component.FindFileItem(this._nFileItemId.Value);
if(fileItem!=null)
return LongPath.GetFileName(fileItem.Path.ArchivePath);
else
return this._nFileItemId.ToString();
}
public ExecutionMode ExecutionMode
{
get
{return ExecutionMode.AfterCheckdevice;}
}
public void Execute(IPackageInstallationContext context)
{
FileItem fileItem=null;
if(this._component!=null)
if(this._nFileItemId.HasValue)
fileItem=this._component.FindFileItem(this._nFileItemId.Value);
if(fileItem!=null)
{
String file=fileItem.GetTargetPath(context);
// A missing target file, or a command manager without ICommandManager2, makes the action do
// nothing, while an unresolved item is an error.
if(!String.IsNullOrEmpty(file)&&LongPathFile.Exists(file))
if(APEnvironment.Engine.CommandManager is ICommandManager2)
((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(OpenProjectPostInstallAction.GUID_FILEOPENCOMMAND,new string[]{file});
}
else
throw new XmlSchemaException(String.Format(Properties.Resources.UnresolvedFileItemReference,(this._nFileItemId.HasValue?this._nFileItemId.Value.ToString():String.Empty)));
}
public string GetOnlineHelpKeyword()
{
return null;
}		public string GetOnlineHelpUrl()
{
return "ELREVIA_Package_Designer.chm::/PD_OpenProject.htm";
}
}}
