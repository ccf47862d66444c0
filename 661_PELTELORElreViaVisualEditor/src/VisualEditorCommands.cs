/*
 * Defines three visual-editor commands, each tied to the command framework by a TypeGuid, filed
 * under VisualEditorCommandCategory and reachable as the batch commands "visual setobjectguids",
 * "visual updatelanguagemodel" and "visual stresstest". The first two also implement
 * IVisualObjectCommand: their ExecuteBatch hands the command itself to
 * VisualCommandHelper.ExecuteForAllVisualObjects, along with the per-object Execute and the
 * LenghtyOperation, LenghtyOperationTitle and RefreshLanguageModelOnly flags. The third works on
 * the editor currently open within a compound, filling it with generated elements and timing both
 * the generation and the save. None of the three is shown in context menus.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Writes the owning visual object's ObjectGuid into each element of that object's
    /// VisualElemList.
    /// </summary>
    [TypeGuid("{B26C72B9-1AA8-4882-A43B-CAE565BB58DB}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class SetObjectGuidsInElement : IStandardCommand, IVisualObjectCommand
    {                
        public string[] CreateBatchArguments()
        {
            return new string[]{};
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Shown only outside context menus, and only while the project has visualizations.
            return !bContextMenu && VisualCommandHelper.ProjectHasVisualizations;
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string Description
        {
            get { return "TODO: Set guid of visualobject in all elements"; }
        }

        public string Name
        {
            get { return "TODO: Set Visualobject-Guid"; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        private static readonly string[] BATCH_COMMAND = new[] { "visual", "setobjectguids" };

        public void ExecuteBatch(string[] arguments)
        {
            // The arguments are ignored; CreateBatchArguments supplies an empty array.
            VisualCommandHelper.ExecuteForAllVisualObjects(this);
        }

        public void AddedToUI()
        {            
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public void RemovedFromUI()
        {         
        }

        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public void Execute(IVisualObject obj)
        {
            // An object with an empty element list is left unchanged. The cast to IObject throws
            // InvalidCastException if the visual object does not also implement IObject.
            for (int i = 0; i < obj.VisualElemList.Count; i++)
            {
                obj.VisualElemList[i].OwningObjectGuid = ((IObject)obj).MetaObject.ObjectGuid;
            }
        }

        /// <summary>
        /// Marked as a short operation with no progress title and as not limited to a
        /// language-model refresh.
        /// </summary>
        public bool LenghtyOperation { get { return false; } }
        public string LenghtyOperationTitle { get { return string.Empty; }}
        public bool RefreshLanguageModelOnly { get { return false; } }
    }

    /// <summary>
    /// The per-object Execute has an empty body, so what separates this command from
    /// SetObjectGuidsInElement is the lengthy-operation flag, its title and
    /// RefreshLanguageModelOnly being true.
    /// </summary>
    [TypeGuid("{643CF6B6-2BC2-4B14-A68A-8A8D88DFE414}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class UpdateLanguageModelCommand : IStandardCommand, IVisualObjectCommand
    {
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && VisualCommandHelper.ProjectHasVisualizations;
        }

        public Icon LargeIcon
        {
            // Reuses SmallIcon, which returns null, so this also yields null.
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return "TODO: Execute Updatelanguagemodel in all Visualobjects"; }
        }

        public string Name
        {
            get { return "TODO: Update Languagemodel"; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        private static readonly string[] BATCH_COMMAND = new[] { "visual", "updatelanguagemodel" };
       
        public void ExecuteBatch(string[] arguments)
        {
            VisualCommandHelper.ExecuteForAllVisualObjects(this);
        }

        public void AddedToUI() { }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public void RemovedFromUI() { }

        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public void Execute(IVisualObject obj) { }

        public bool LenghtyOperation { get { return true; } }

        /// <summary>
        /// The progress title is looked up in the resources of the Strings type under the key
        /// "Updating_Visualizations".
        /// </summary>
        public string LenghtyOperationTitle { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Updating_Visualizations"); } }

        public bool RefreshLanguageModelOnly { get { return true; }}

    }

    /// <summary>
    /// Test-only command that adds 1000 elements to the open visualization and reports how long
    /// generation and saving took.
    /// </summary>
    [TypeGuid("{1456DAA8-D2C9-4B3D-96C6-5AAE44216C4B}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class VisuStressCommand : IStandardCommand
    {
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // ExecuteBatch dereferences this editor, so the command is offered only while one is
            // open.
            return !bContextMenu && VisualCommandHelper.CurrentOpenVisualEditorWithinCompound != null;
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string Description
        {
            get { return "Command to add a visualization with 1000 elements, for tests only"; }
        }

        public string Name
        {
            get { return "TODO: Visualization stress"; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        private static readonly string[] BATCH_COMMAND = new[] { "visual", "stresstest" };

        public void ExecuteBatch(string[] arguments)
        {
            // TickCount counts milliseconds; later differences are divided by 1000 to give
            // seconds.
            long startTicks = Environment.TickCount;
            string[] availableElementList = VisualCommandHelper.GetAvailableElements();

            int test = 1000;
            for (int i = 0; i < test; i++)
            {
                // The modulo cycles through the available element names; with 3 names, i = 4 picks
                // index 1. An empty list makes the modulo throw DivideByZeroException.
                VisualCommandHelper.AddVisualElement(availableElementList[i % availableElementList.Length]);
            }
            long afterGenerateTicks = Environment.TickCount;
            // The save runs after all elements are added, so its time is measured separately from
            // generation.
            VisualCommandHelper.CurrentOpenVisualEditorWithinCompound.Save(true);
            // A difference of 2500 ticks is reported as 2.5 s; both the generation and the save
            // durations appear in one information message.
            APEnvironment.MessageService.Information("Duration of Visustress (s): " + (((float)afterGenerateTicks - (float)startTicks) / 1000) + "\n" + "Duration of Save: " + (((float)Environment.TickCount - (float)afterGenerateTicks) / 1000), "VisualEditor_VisuStress_Info");
        }

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
    }
}
