using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  /// <summary>
  /// The global variable list that gives the application each error list's text reference ID: for
  /// each list a marker line with the list's object guid, then its constant.
  /// </summary>
  internal static class GvlErrorListHelper
  {
    internal const string GvlName = "GVL_LanrovelErrorLists";
    private static readonly Guid GVLObjectTypeGuid = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");
    private const string EmptyDeclaration = "VAR_GLOBAL CONSTANT\nEND_VAR\n";

    private static int ProjectHandle => APEnvironment.Engine.Projects.PrimaryProject.Handle;

    /// <summary>
    /// The error lists' GVL of the primary project; null where there is none.
    /// </summary>
    public static IGVLObject GetGvL()
    {
      foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle))
      {
        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, guid);
        if (stub.Name == GvlName && typeof(IGVLObject).IsAssignableFrom(stub.ObjectType))
        {
          return APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, guid).Object as IGVLObject;
        }
      }
      return null;
    }

    public static bool ExistGvl()
    {
      return GetGvL() != null;
    }

    /// <summary>
    /// Adds the empty GVL below the first application of the primary project.
    /// </summary>
    public static void Create()
    {
      foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle))
      {
        if (typeof(IApplicationObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, guid).ObjectType))
        {
          var gvl = (IGVLObject)ComponentManager.Singleton.CreateInstance(GVLObjectTypeGuid);
          ((ITextVarDeclObject)gvl.Interface).TextDocument.Text = EmptyDeclaration;
          APEnvironment.ObjectMgr.AddObject(ProjectHandle, guid, Guid.NewGuid(), gvl, GvlName, -1);
          return;
        }
      }
    }

    public static bool ExistVariable(IGVLObject gvl, string name)
    {
      return gvl != null && Regex.IsMatch(GetText(gvl), @"^\s*" + Regex.Escape(name) + @"\s*:", RegexOptions.Multiline);
    }

    /// <summary>
    /// Puts the list's marker and constant before the GVL's END_VAR.
    /// </summary>
    public static void InsertVariable(IGVLObject gvl, Guid objectGuid, string name, int textRefId)
    {
      if (gvl == null)
      {
        return;
      }
      string text = GetText(gvl);
      int end = text.LastIndexOf("END_VAR", StringComparison.Ordinal);
      if (end < 0)
      {
        return;
      }
      SetText(gvl, text.Insert(end, "\t// #" + objectGuid + "#\n\t" + name + " : WORD := " + textRefId + ";\n"));
    }

    /// <summary>
    /// Gives the constant of that name the new ID.
    /// </summary>
    public static void ChangeNumber(IGVLObject gvl, string name, int textRefId)
    {
      Replace(gvl, @"^(\s*" + Regex.Escape(name) + @"\s*:\s*WORD\s*:=\s*)\d+", "${1}" + textRefId);
    }

    /// <summary>
    /// Renames the constant that follows the list's marker.
    /// </summary>
    public static void ChangeVariableName(IGVLObject gvl, Guid objectGuid, string name)
    {
      Replace(gvl, @"(#" + objectGuid + @"#[^\n]*\n\s*)[^\s:]+", "${1}" + name.Replace("$", "$$"));
    }

    /// <summary>
    /// Removes the list's marker and constant, as the utilities remove a marked variable.
    /// </summary>
    public static void DeleteVariable(IGVLObject gvl, Guid objectGuid)
    {
      APEnvironment.LanrovelUtilities.Gvl.DeleteGvlVariable(gvl, objectGuid);
    }

    private static void Replace(IGVLObject gvl, string pattern, string replacement)
    {
      if (gvl == null)
      {
        return;
      }
      string text = GetText(gvl);
      string newText = new Regex(pattern, RegexOptions.Multiline).Replace(text, replacement, 1);
      if (newText != text)
      {
        SetText(gvl, newText);
      }
    }

    private static string GetText(IGVLObject gvl)
    {
      return ((ITextVarDeclObject)gvl.Interface).TextDocument.Text;
    }

    private static void SetText(IGVLObject gvl, string text)
    {
      IMetaObject toModify = null;
      try
      {
        toModify = APEnvironment.ObjectMgr.GetObjectToModify(gvl.MetaObject.ProjectHandle, gvl.MetaObject.ObjectGuid);
        ((ITextVarDeclObject)((IGVLObject)toModify.Object).Interface).TextDocument.Text = text;
      }
      finally
      {
        if (toModify != null)
        {
          APEnvironment.ObjectMgr.SetObject(toModify, true, null);
        }
      }
    }
  }
}
