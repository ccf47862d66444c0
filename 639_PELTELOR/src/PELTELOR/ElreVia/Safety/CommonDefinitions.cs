// Written from their callers: what the safety declaration editors and POUs share: the compile attribute that gives a
// POU instance's position (type and name), the declaration editor that has the focus, and the command category of
// the safety declaration commands.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Safety.VarDecl;

namespace PELTELOR.ElreVia.Safety
{
    internal static class CommonDefinitions
    {
        /// <summary>The attribute whose value is "POUType,ObjectName" of a safety POU.</summary>
        internal const string ATTRIBUTE_OBJECT_INSTANCE_POSITION = "object_instance_position";
    }

    internal static class CommonVarDecl
    {
        /// <summary>The declaration editor that holds the focused control of the active window, or null.</summary>
        internal static SafetyVarDeclEditor FocusedVarDeclEditor
        {
            get
            {
                Form form = Form.ActiveForm;
                Control control = form != null ? form.ActiveControl : null;
                while (control is ContainerControl && ((ContainerControl)control).ActiveControl != null)
                    control = ((ContainerControl)control).ActiveControl;
                for (; control != null; control = control.Parent)
                {
                    if (control is SafetyVarDeclEditor)
                        return (SafetyVarDeclEditor)control;
                }
                return null;
            }
        }
    }

    /// <summary>The command category of the safety declaration commands.</summary>
    [TypeGuid("{5B0E8C3D-2F6A-4C71-9E84-7A1D3B6F0C25}")]
    [StorageVersion("3.4.4.70")]
    public class SafeDeclCategory : ICommandCategory
    {
        public string Text { get { return StringsSafety.SafetyDeclCommandCategory_Name; } }

        public string Description { get { return StringsSafety.SafetyDeclCommandCategory_Description; } }

        public static Guid TypeGuid
        {
            get { return ((TypeGuidAttribute)typeof(SafeDeclCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }
    }
}
