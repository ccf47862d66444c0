/*
 * Reacts to edits of a table element's data array property and keeps the element's column tree and
 * stored array information in step with the declared array variable. PropertyChanged compares the
 * previous and the new value to decide whether the array was set, cleared, replaced or selected
 * again. It asks before a replacement, then has TreeBuilder build or remove the column tree under
 * the "Columns" member, and any rejected or failed change writes the old value back into the ref
 * argument. The other public methods evaluate the declared variable again through
 * DataVariableEvaluator to detect changed declarations, rebuild the tree or rewrite the
 * m_DataArray* members. Every evaluation runs in a VisualizationContext built from the owning
 * object's guid and a project handle.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem.Table.Exceptions;
using PELTELOR.ElreVia.VisualElem.Table.Merge;
using PELTELOR.ElreVia.VisualElem.Table.TableModel;

namespace PELTELOR.ElreVia.VisualElem.Table.ComplexPropertyChangeListener
{
    /// <summary>
    /// Listens to the data array complex property.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{7CC6AC06-A9C0-4224-AA73-90DF22A85D18}")]
    internal sealed class DataArrayComplexPropertyChangeListener
        : IComplexPropertyChangeListener
        , ITableElementDataArrayUpdater
        , IArrayInfoUpdater
    {
        #region IComplexPropertyChangeListener Member

        /// <summary>
        /// Returns true only when the column tree under "Columns" was rebuilt or removed. When a
        /// change is rejected or fails, it writes the previous declaration back into currentValue,
        /// so the caller shows the old value again. The previous value is the stored member value
        /// found through the complete path of the property view node, and every comparison below
        /// uses it.
        /// </summary>
        public bool PropertyChanged(
            IVisualElemMemberProvider visualElemMemberProvider,
            System.Guid guidOwningObject,
            IPropertyViewNode propertyViewNode,
            ITypeNode typeNode,
            long lTypeNodeId,
            ITypeNodeTree typeNodeTree,
            ref object currentValue)
        {
            // Declared outside the try block because every catch handler restores currentValue
            // from it; it stays empty when no string value was stored.
            string previousValue = string.Empty;
            bool bNewChildren = false;

            try
            {
                bool bRowChangesOnly = false;
                bool bSameDataVarSelected = false;

                #region Retrieve visualization context
                // Throws InvalidOperationException, which none of the catch handlers below covers,
                // when no primary project is open.
                VisualizationContext context =
                    CreateVisualizationContext(guidOwningObject);
                #endregion

                #region Retrieve the previous value for the data array symbol.

                string completePath =
                    visualElemMemberProvider.GetCompletePath(propertyViewNode);
                // Only a string member value counts as a previous declaration; a missing member, a
                // null value or any other type leaves previousValue empty.
                IVisualElemMember provided =
                    visualElemMemberProvider.GetVisualElemMember(
                        lTypeNodeId, completePath, true, null);
                if ((null != provided) &&
                    (null != provided.Value) &&
                    (provided.Value is string))
                {
                    previousValue = (string)(provided.Value);
                }
                #endregion

                bool bDataArrayVarChanged = false;
                // Nodes carrying the CreateArrayInfo attribute only refresh the m_DataArray*
                // members from the edited text and never touch the tree. The method returns false
                // on both paths, including for an empty or non-string value.
                if (typeNode.Attributes.HasAttribute("CreateArrayInfo"))
                {
                    string editedString = currentValue as string;
                    if (string.IsNullOrEmpty(editedString))
                    {
                        return false;
                    }

                    UpdateArrayVarInfo(visualElemMemberProvider, editedString, context);
                    return false;
                }

                // The branches are tested in order. Any non-null value replaces an empty previous
                // value, so an empty new string over an empty old one also lands here and later
                // reaches RemoveTree. A null currentValue matches no branch, and nothing changes.
                if (null != currentValue && string.Empty.Equals(previousValue))
                {
                    // We want to overwrite standard value 
                    // with a data array declaration.
                    bDataArrayVarChanged = true;
                }
                else if (null != currentValue &&
                    currentValue is string &&
                        0 == (((string)currentValue).Length) &&
                    !currentValue.Equals(previousValue))
                {
                    // The user deleted a previously set data array declaration.
                    bDataArrayVarChanged = true;
                }
                else if (null != currentValue &&
                    !currentValue.Equals(previousValue))
                {
                    // The user replaced a previously set data array declaration
                    // with a different one.
                    string stMessageFormatString = null;
                    // The variable name comes from the string itself or, for an enumeration info
                    // value, from its Name; any other value type leaves it null before evaluation.
                    string stDataArrayVarName = currentValue as string;

                    ITextListEnumerationInfo textListEnumerationInfo = currentValue as ITextListEnumerationInfo;
                    if (null != textListEnumerationInfo)
                    {
                        stDataArrayVarName = textListEnumerationInfo.Name;
                    }
                    // The replacement is checked before the user is asked. When evaluation fails,
                    // the out parameter supplies a format string that receives the variable name
                    // for the error message, and the edit is reverted.
                    ITableModel tableModel =
                        DataVariableEvaluator.Instance.Evaluate(stDataArrayVarName,
                            context, out stMessageFormatString);
                    if (null == tableModel)
                    {
                        string message;
                        message = message = string.Format(stMessageFormatString, stDataArrayVarName);
                        APEnvironment.MessageService.Error(message);
                        currentValue = previousValue;
                    }
                    else
                    {
                        // The default answer is No, so only an explicit Yes lets the replacement
                        // through; No restores the previous declaration.
                        PromptResult pr = APEnvironment.MessageService.Prompt(
                            Strings.ChangeArrayVariable_Message,
                            PELTELOR.ElreVia.Core.PromptChoice.YesNo,
                            PELTELOR.ElreVia.Core.PromptResult.No);
                        if (pr == PromptResult.Yes)
                        {
                            bDataArrayVarChanged = true;
                        }
                        else
                        {
                            currentValue = previousValue;
                        }
                    }
                }
                else if (null != currentValue && currentValue.Equals(previousValue))
                {
                    // The user selected the same data array declaration again.
                    bSameDataVarSelected = true;
                    // Selecting the same variable again still rebuilds the tree but passes both
                    // flags to TreeBuilder. HasOnlyRowChanged also reports true when the
                    // declaration no longer evaluates.
                    bDataArrayVarChanged = true;

                    bRowChangesOnly =
                        HasOnlyRowChanged(visualElemMemberProvider, context, currentValue);
                }

                // The value of the "Columns" member is the root type node whose children
                // TreeBuilder replaces or removes.
                if (bDataArrayVarChanged)
                {
                    // Find a pointer to the tree to be modified
                    // and call the TypeNodeBuilder that handles
                    // changes of his type.
                    IVisualElemMember columnRoot =
                        visualElemMemberProvider.GetVisualElemMember("Columns", true, null);

                    // A non-empty string on a basic type node builds the tree from that text, and
                    // enumeration info builds it from its Name. In both cases a false result from
                    // BuildTree rejects the value and restores the previous one.
                    if (typeNode is IBasicTypeNode &&
                        null != currentValue &&
                        currentValue is string &&
                        0 < (currentValue as string).Length)
                    {
                        if (TreeBuilder.Instance.BuildTree(currentValue as string,
                            (ITypeNode)columnRoot.Value, context,
                            visualElemMemberProvider, typeNodeTree,
                            bRowChangesOnly, bSameDataVarSelected))
                        {
                            bNewChildren = true;
                        }
                        else
                        {
                            currentValue = previousValue;
                        }
                    }
                    else if (currentValue is ITextListEnumerationInfo)
                    {
                        if (TreeBuilder.Instance.BuildTree((currentValue as ITextListEnumerationInfo).Name,
                            (ITypeNode)columnRoot.Value, context,
                            visualElemMemberProvider, typeNodeTree,
                            bRowChangesOnly, bSameDataVarSelected))
                        {
                            bNewChildren = true;
                        }
                        else
                        {
                            currentValue = previousValue;
                        }
                    }
                    else
                    {
                        // Reached for a deleted declaration or for a value that is neither a
                        // non-empty string on a basic node nor enumeration info; removing the tree
                        // still counts as new children.
                        TreeBuilder.Instance.RemoveTree((ITypeNode)columnRoot.Value);
                        bNewChildren = true;
                    }
                }
            }
            catch (InvalidArrayDimensionsException)
            {
                // Each handler below shows one error message and reverts currentValue.
                // bNewChildren stays false here because it is set only after BuildTree or
                // RemoveTree returns.
                string message = Strings.InvalidArrayDimensions_Message;
                APEnvironment.MessageService.Error(message);
                currentValue = previousValue;
            }
            catch (ReverseArrayBoundsException rae)
            {
                // The message is filled with the lower and upper bound carried by the exception.
                string message = string.Format(Strings.ReverseArrayBoundsException_Message,
                    rae.GetLowerBound(), rae.GetUpperBound());
                APEnvironment.MessageService.Error(message);
                currentValue = previousValue;
            }
            catch (UnknownUserDefinedTypeException utue)
            {
                string message = string.Format(Strings.UnknownUserDefinedTypeException_Message,
                    utue.TypeName);
                APEnvironment.MessageService.Error(message);
                currentValue = previousValue;
            }
            catch (UnsupportedBaseTypeException ubte)
            {
                string message = string.Format(Strings.UnsupportedBaseTypeException_Message,
                    ubte.TypeName);
                APEnvironment.MessageService.Error(message);
                currentValue = previousValue;
            }
            catch (ArrayBoundsException ae)
            {
                APEnvironment.MessageService.Error(ae.Reason.Message);
                currentValue = previousValue;
            }

            return bNewChildren;
        }

        /// <summary>
        /// Evaluates the declaration and, only for an array with a single column type, writes its
        /// name, element type, first and last row index and type string into the m_DataArray*
        /// members. Returns false and leaves the members unchanged when evaluation fails or the
        /// array has more than one column type.
        /// </summary>
        private bool UpdateArrayVarInfo(IVisualElemMemberProvider visualElemMemberProvider,
            string currentValue, VisualizationContext context)
        {
            ITableModel tableModel =
                DataVariableEvaluator.Instance.Evaluate(currentValue, context);
            if (null == tableModel)
            {
                return false;
            }

            DataVariableInformation dataVariableInformation = new DataVariableInformation(tableModel);
            dataVariableInformation.DataArrayType =
                DataVariableEvaluator.Instance.GetVariableDeclarationInfo(currentValue, context);
            if (null != dataVariableInformation &&
                dataVariableInformation.ColumnTypes.Length == 1)
            {
                IVisualElemMember member;
                // Each member is requested with the value it is about to receive and, when the
                // provider returns one, is assigned that value.
                member = visualElemMemberProvider.GetVisualElemMember(
                    "m_DataArrayVarName", true, currentValue);
                if (null != member)
                {
                    member.Value = currentValue;
                }
                member = visualElemMemberProvider.GetVisualElemMember(
                          "m_DataArrayType.dwVarType", true, (int)dataVariableInformation.ColumnTypes[0]);
                if (null != member)
                {
                    member.Value = (int)dataVariableInformation.ColumnTypes[0];
                }
                member = visualElemMemberProvider.GetVisualElemMember(
                    "m_DataArrayType.iStartIndex", true, dataVariableInformation.FirstRowIndex);
                if (null != member)
                {
                    member.Value = dataVariableInformation.FirstRowIndex;
                }
                // The end index is FirstRowIndex + RowCount - 1: a first row index of 1 with 10
                // rows gives 10, and a first row index of 0 with 5 rows gives 4.
                member = visualElemMemberProvider.GetVisualElemMember(
                    "m_DataArrayType.iEndIndex", true,
                        (dataVariableInformation.RowCount + dataVariableInformation.FirstRowIndex - 1));
                if (null != member)
                {
                    member.Value = dataVariableInformation.RowCount + dataVariableInformation.FirstRowIndex - 1;
                }
                member = visualElemMemberProvider.GetVisualElemMember(
                    "m_DataArrayTypeAsString", true, dataVariableInformation.DataArrayType);
                if (null != member)
                {
                    member.Value = dataVariableInformation.DataArrayType;
                }

                return true;
            }

            return false;
        }

        #region Text edit operations

        /// <summary>
        /// Forwards a text edit of the declaration to TreeBuilder, together with the current
        /// declaration text and the "Columns" root node. Only a basic type node supplies that text;
        /// otherwise it stays empty, and a non-string node value gives null.
        /// </summary>
        public void Replace(
            int nPositionOffset,
            int nLength,
            string stReplacement,
            IVisualElemMemberProvider visualElemMemberProvider,
            System.Guid guidOwningObject,
            ITypeNode typeNode,
            long lTypeNodeId,
            ITypeNodeTree typeNodeTree)
        {
            // Build visualization context
            VisualizationContext context = CreateVisualizationContext(guidOwningObject);

            ITypeNode columnRoot =
                (ITypeNode)(visualElemMemberProvider.GetVisualElemMember(
                    "Columns", true, null).Value);
            string arrayDeclaration = string.Empty;
            if (typeNode is IBasicTypeNode)
            {
                arrayDeclaration = ((IBasicTypeNode)typeNode).Value as string;
            }

            // Perform the replace operation on in the actual type node tree
            TreeBuilder.Instance.Replace(arrayDeclaration,
                nPositionOffset, nLength, stReplacement, columnRoot, context,
                visualElemMemberProvider);
        }
        #endregion
        #endregion

        #region ITableElementDataArrayUpdater Members

        /// <summary>
        /// Name of the member whose value, when it is a DataVariableInformation, holds the array
        /// information stored with the element. HasArrayDeclarationChanged and HasOnlyRowChanged
        /// compare fresh evaluations against it.
        /// </summary>
        internal static readonly string ARRAY_TYPE_MEMBER = @"m_DataArrayType";

        /// <summary>
        /// Returns true when the declaration in the DataArray member now evaluates to a different
        /// type string or to different array bounds than the stored information. A missing
        /// declaration, a non-generic element, missing stored information or a failed evaluation
        /// each give false.
        /// </summary>
        public bool HasArrayDeclarationChanged(IVisualElem visualElem,
            System.Guid guidOwningObject)
        {
            bool hasArrayDeclarationChanged = false;

            VisualizationContext context = CreateVisualizationContext(guidOwningObject);

            string arrayDeclaration = GetDataArray(visualElem);
            if (!string.IsNullOrEmpty(arrayDeclaration) && visualElem is GenericVisualElem)
            {
                IVisualElemMember member = ((GenericVisualElem)visualElem).GetVisualElemMember(
                    ARRAY_TYPE_MEMBER,
                    false, null);

                if (null != member && null != member.Value && member.Value is DataVariableInformation)
                {
                    DataVariableInformation ValueFromVisualization =
                        (DataVariableInformation)member.Value;

                    ITableModel parsedModel =
                        DataVariableEvaluator.Instance.Evaluate(
                            arrayDeclaration, context);
                    if (null != parsedModel)
                    {
                        DataVariableInformation valuefromGlobalVarList =
                            new DataVariableInformation(parsedModel);
                        valuefromGlobalVarList.DataArrayType =
                            DataVariableEvaluator.Instance.GetVariableDeclarationInfo(
                            arrayDeclaration, context);

                        bool bIndexBoundsDiffer =
                            !valuefromGlobalVarList.ArrayBounds.Equals(
                                              ValueFromVisualization.ArrayBounds);
                        // The type strings are compared ignoring case, so a difference in letter
                        // case alone is not a change; any difference in bounds is.
                        hasArrayDeclarationChanged =
                            !valuefromGlobalVarList.DataArrayType.Equals(
                                              ValueFromVisualization.DataArrayType,
                                              System.StringComparison.OrdinalIgnoreCase)
                          | bIndexBoundsDiffer;
                    }
                }
            }

            return hasArrayDeclarationChanged;
        }

        /// <summary>
        /// Rebuilds the column tree of a generic element from its DataArray declaration as if the
        /// same variable were selected again. The element serves as member provider and its
        /// DescriptionTree as the tree. Does nothing for an empty declaration or for another
        /// element type.
        /// </summary>
        public void UpdateDataArray(IVisualElem visualElem,
            System.Guid guidOwningObject)
        {
            string arrayDeclaration = GetDataArray(visualElem);
            if ((!string.IsNullOrEmpty(arrayDeclaration)) && visualElem is GenericVisualElem)
            {
                GenericVisualElem genericVisualElem = (GenericVisualElem)visualElem;
                VisualizationContext context = CreateVisualizationContext(guidOwningObject);

                bool bSameDataVarSelected = true;
                bool bRowChangesOnly =
                    HasOnlyRowChanged(genericVisualElem, context, arrayDeclaration);

                IVisualElemMember columnRoot = genericVisualElem.GetVisualElemMember(
                    "Columns", true, null);

                TreeBuilder.Instance.BuildTree(arrayDeclaration,
                    (ITypeNode)columnRoot.Value, context,
                    genericVisualElem, genericVisualElem.DescriptionTree,
                    bRowChangesOnly, bSameDataVarSelected);
            }
        }
        /// <summary>
        /// Reads the stored end index and evaluates the stored variable name again with the given
        /// project handle. Returns false whenever the name, an int end index, a successful
        /// evaluation or a single column type is missing.
        /// </summary>
        public bool IsToUpdateForWrongBorders(IVisualElemMemberProvider visualElemMemberProvider, int projectHandle, System.Guid objectGuid)
        {
            string stParsedVarName = RetrieveArrayVarFromProvider(visualElemMemberProvider);
            if (null == stParsedVarName)
            {
                return false;
            }

            IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(
                "m_DataArrayType.iEndIndex", false, null);
            if (null == member || !(member.Value is int))
            {
                return false;
            }

            VisualizationContext context = CreateVisualizationContext(objectGuid, projectHandle);

            ITableModel tableModel = DataVariableEvaluator.Instance.Evaluate(stParsedVarName, context);
            if (null == tableModel)
            {
                return false;
            }

            DataVariableInformation dataVarInformation = new DataVariableInformation(tableModel);
            dataVarInformation.DataArrayType =
                DataVariableEvaluator.Instance.GetVariableDeclarationInfo(stParsedVarName, context);

            if (null == dataVarInformation || dataVarInformation.ColumnTypes.Length != 1)
            {
                return false;
            }

            int iVariableArrayEndIndex = (int)member.Value;
            // True only when the first row index is nonzero and the stored end index equals
            // RowCount - FirstRowIndex - 1. With a first row index of 1 and 10 rows that value is
            // 8, while UpdateArrayVarInfo would store 10. With a first row index of 0 both
            // formulas give RowCount - 1, and the first check excludes that case.
            return ((dataVarInformation.FirstRowIndex != 0)
                && (iVariableArrayEndIndex
                     == (dataVarInformation.RowCount - dataVarInformation.FirstRowIndex - 1)));
        }

        #endregion

        #region IArrayInfoUpdater

        /// <summary>
        /// Refreshes the m_DataArray* members from the stored variable name, using the given
        /// project handle rather than the primary project; returns false when no name is stored.
        /// </summary>
        public bool UpdateArrayVarInfo(IVisualElemMemberProvider visualElemMemberProvider,
            int projectHandle, System.Guid objectGuid)
        {
            string stParsedVarName = RetrieveArrayVarFromProvider(visualElemMemberProvider);
            if (null == stParsedVarName)
            {
                return false;
            }

            return UpdateArrayVarInfo(visualElemMemberProvider, stParsedVarName,
                CreateVisualizationContext(objectGuid, projectHandle));
        }


        /// <summary>
        /// A null provider throws. A missing member or a non-string value yields null, which
        /// callers treat as no array variable.
        /// </summary>
        private string RetrieveArrayVarFromProvider(IVisualElemMemberProvider visualElemMemberProvider)
        {
            if (null == visualElemMemberProvider)
            {
                throw new System.ArgumentNullException("visualElemMemberProvider");
            }

            IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(
                "m_DataArrayVarName", false, null);
            if (null == member)
            {
                return null;
            }

            return member.Value as string;
        }

        #endregion

        #region internal helpers
        /// <summary>
        /// Returns null when the DataArray member is missing or its value is not a string.
        /// </summary>
        private string GetDataArray(IVisualElem visualElem)
        {
            string arrayDeclaration = null;
            IVisualElemMember member = visualElem.GetVisualElemMember("DataArray");
            if (null != member && member.Value is string)
            {
                arrayDeclaration = (string)(member.Value);
            }

            return arrayDeclaration;
        }

        /// <summary>
        /// Returns true when the value no longer evaluates to a table model. Otherwise it builds
        /// fresh information and lets that object compare itself with the stored information, which
        /// is null when the member is missing or holds another type.
        /// </summary>
        private bool HasOnlyRowChanged(
            IVisualElemMemberProvider visualElemMemberProvider,
            VisualizationContext context,
            object currentValue)
        {
            IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(
                        ARRAY_TYPE_MEMBER,
                        false, null);
            DataVariableInformation info = null;
            if (null != member && null != member.Value && member.Value is DataVariableInformation)
            {
                info = (DataVariableInformation)member.Value;
            }

            ITableModel model =
                DataVariableEvaluator.Instance.Evaluate(
                    currentValue as string, context);

            if(null == model)
            {
                return true;
            }

            DataVariableInformation model2=
                new DataVariableInformation(model);
            model2.DataArrayType =
                DataVariableEvaluator.Instance.GetVariableDeclarationInfo(
                              currentValue as string, context);

            return model2.HasOnlyRowChanged(info);
        }

        /// <summary>
        /// Create a visualization context with the project handle retrieved from the engine.
        /// This should be used within the browsing, not within project change-, close-, etc-handler methods.
        /// </summary>
        /// <param name="gdOwningVisualization">The unique visual element id.</param>
        /// <returns>The visualization context for the argument visualization.</returns>
        /// <exception cref="System.InvalidOperationException">If no primary project is available an exception is
        /// thrown, since then the project handle of the project manager is useless.</exception>
        internal static VisualizationContext CreateVisualizationContext(System.Guid gdOwningVisualization)
        {
            if (null == APEnvironment.Engine.Projects.PrimaryProject)
            {
                throw new System.InvalidOperationException("A primary project is necessary");
            }
            return CreateVisualizationContext(gdOwningVisualization, APEnvironment.Engine.Projects.PrimaryProject.Handle);
        }

        /// <summary>
        /// Uses the meta object stub when the object exists in that project. Otherwise it builds a
        /// context from the handle, with the owning guid in the second and fourth positions and an
        /// empty guid between them.
        /// </summary>
        internal static VisualizationContext CreateVisualizationContext(System.Guid gdOwningVisualization, int projectHandle)
        {
            IMetaObjectStub metaObj = GetVisualizationMetaObjectStub(projectHandle, gdOwningVisualization);
            if (null != metaObj)
            {
                return new VisualizationContext(metaObj);
            }
            else
            {
                return new VisualizationContext(projectHandle, gdOwningVisualization, System.Guid.Empty, gdOwningVisualization);
            }
        }

        /// <summary>
        /// Checks that the object exists first, so GetMetaObjectStub is called only for objects in
        /// that project; otherwise returns null.
        /// </summary>
        private static IMetaObjectStub GetVisualizationMetaObjectStub(int iProjectHandle, System.Guid gdVisualization)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdVisualization))
            {
                return APEnvironment.ObjectMgr.GetMetaObjectStub(
                    iProjectHandle, gdVisualization);
            }
            return null;
        }
        #endregion
    }
}
