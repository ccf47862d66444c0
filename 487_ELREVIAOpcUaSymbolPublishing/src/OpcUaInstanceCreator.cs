/*
 * Adds a new symbol mapped to a function block that matches a given OPC UA information model node.
 * AddInstance locates the application owning the symbol publishing object, searches that
 * application and its libraries for mapped function blocks for the node, and, if any are found,
 * lets the user pick one and name the instance in a dialog. The chosen block and name become a new
 * symbol, applied through an AddNewSymbolAction that ExecuteUndoableAction records as one undo
 * step when an undo manager is given.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaInformationModelRepository;
using System;
using PELTELOR.ElreVia.POUObject;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;
using ELREVIA.OpcUaSymbolPublishing.Application.MapToNewInstance;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
using PELTELOR.ElreVia.Core;
using ELREVIA.OpcUaSymbolPublishing.UI.Actions;

namespace ELREVIA.OpcUaSymbolPublishing
{
    [TypeGuid("33333333-5dd5-4b0c-9417-371710d24aff")]
    public class OpcUaInstanceCreator : IOpcUaInstanceCreator
    {
        [ExcludeFromCodeCoverage]
        public void AddInstance(IWin32Window owner, int iProjectHandle, Guid gdOpcUaSymbolPublishingObject, IUndoManager undoManager, IOpcUaInformationModelIdentification informationModelId, string stNodeId)
        {
            var appObj = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, gdOpcUaSymbolPublishingObject, typeof(IApplicationObject));

            var symbolSearchingService = SymbolSearchingService.Instance;
            var results = symbolSearchingService.SearchMappedFunctionBlocksInApplicationAndLibraries(appObj.ObjectGuid, informationModelId, stNodeId);

            var objMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdOpcUaSymbolPublishingObject);
            // A missing or non-matching object ends the call silently, without a message, unlike
            // the empty search result below.
            if (objMetaObject == null)
            {
                return;
            }

            var symbolPublishingObj = objMetaObject.Object as OpcUaSymbolPublishingObject;
            if (symbolPublishingObj == null)
            {
                return;
            }

            if (results.Any())
            {
                var instanceNameUniquenessAssurer = new OpcUaInstanceNameUniquenessAssurer(symbolPublishingObj);
                // Only an OK result continues; cancelling creates no symbol and records no undo
                // step.
                if (DialogResult.OK == MapToNewInstanceDialog.ShowDialogAndStoreState(owner, instanceNameUniquenessAssurer, results, out MappedFunctionBlockSearchResult selectedInstruction, out string newInstanceName))
                {
                    var symbolService = SymbolService.Instance;
                    var newSymbol = symbolService.CreateMappedToNewSymbol(newInstanceName, selectedInstruction, symbolPublishingObj.SymbolRepository);

                    var addNewSymbolAction = new AddNewSymbolAction(iProjectHandle, gdOpcUaSymbolPublishingObject, newSymbol);
                    ExecuteUndoableAction(undoManager, addNewSymbolAction);
                }
            }
            else
            {
                // An empty search result is reported through the message service instead of
                // opening an empty dialog.
                APEnvironment.MessageService.Error(Strings.NoMappedFunctionBlocksFound_Error, nameof(Strings.NoMappedFunctionBlocksFound_Error));
            }
        }

        /// <summary>
        /// Without an undo manager, the action is applied directly with Redo and cannot be undone.
        /// Otherwise Redo runs inside a compound action and is recorded with AddAction only after
        /// it returns, so an action whose Redo throws is not recorded; the finally block closes the
        /// compound action in every case, keeping begin and end calls paired.
        /// </summary>
        private void ExecuteUndoableAction(IUndoManager undoManager, IUndoableAction undoableAction)
        {
            if (undoManager == null)
            {
                undoableAction.Redo();
            }
            else
            {
                try
                {
                    undoManager.BeginCompoundAction(string.Empty);
                    undoableAction.Redo();
                    undoManager.AddAction(undoableAction);
                }
                finally
                {
                    undoManager.EndCompoundAction();
                }
            }
        }
    }
}
