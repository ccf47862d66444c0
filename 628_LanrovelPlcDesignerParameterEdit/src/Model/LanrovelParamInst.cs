#region Usings

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;

#endregion

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model
{
    internal class LanrovelParamInst
    {
        #region Public Members

        /// <summary>
        /// Joined as "name:type" to find the declaration in text with tabs and spaces removed, so
        /// both must be spelled exactly as in the declaration.
        /// </summary>
        public string VariableName { get; set; }
        public string OriginalTypeName { get; set; }

        /// <summary>
        /// Holds "-1" when unset. Parse turns a decimal value that fits a ushort into "16#XXXX"
        /// (for example "4096" becomes "16#1000") and keeps any other text as given.
        /// </summary>
        public string BaseIndex { get; set; }
        /// <summary>
        /// Null after construction and "-1" after a Parse without this item;
        /// IsBaseIndexOffsetInstance treats both as unset.
        /// </summary>
        public string BaseIndexOffset { get; set; }
        /// <summary>
        /// Shared by both index items: whichever of BaseIndex and BaseIndexOffset Parse handles
        /// last decides it, and Parse does not reset it. CreatePragmaValue reads it only when
        /// writing BaseIndex.
        /// </summary>
        public bool OriginalIndexWasHex { get; set; }

        public string InstName { get; set; }
        #endregion

        #region Private Members

        private const string ITEM_NAME_BaseIndex = "BASEINDEX";
        private const string ITEM_NAME_BaseIndexOffset = "BASEINDEXOFFSET";
        private const string ITEM_INSTNAME = "INSTNAME";
        /// <summary>
        /// Guid and name of the object that declares the variable. WriteNewPragma and DeletePragma
        /// use objectGuid to reopen the object, and orgName appears only in the error message.
        /// </summary>
        private readonly Guid objectGuid;
        private string orgName;

        #endregion
        #region Public methods

        /// <summary>
        /// BaseIndexOffset starts as null rather than "-1", so an instance that has not been parsed
        /// is not an offset instance.
        /// </summary>
        public LanrovelParamInst(Guid objectGuid, string objectOrgName, string variableName, string originalTypeName)
        {
            BaseIndex = "-1";
            BaseIndexOffset = null;

            this.objectGuid = objectGuid;
            orgName = objectOrgName;
            VariableName = variableName;
            OriginalTypeName = originalTypeName;
        }

        /// <summary>
        /// Merge LanrovelParamInst descriptions from declaration part of pou to list.
        /// </summary>
        /// <param name="langModelUtil"> Editor Utilities </param>
        /// <param name="preCompileContext"> Precompile Context </param>
        /// <param name="list">  List of paraminstances which will searched too </param>
        /// <param name="guidApp"> Guid of current Application </param>
        /// <param name="mosDutPou"> Object reference of PLC-DUT or PLC-POU (implements IMetaObjectStub)</param>
        public static void GetLanrovelParamInstFromFromPouVariables(ILanguageModelUtilities2 langModelUtil,
            IPreCompileContext preCompileContext, List<LanrovelParamInst> list, Guid guidApp, IMetaObjectStub mosDutPou)
        {
            // Found instances are appended to the list; entries already in it are not checked for
            // duplicates.
            if (list == null)
            {
                return;
            }

            // The signature guid comes from looking up the object's name in a context built for
            // this application and object.
            var context = langModelUtil.PreCompileUtils.CreateContext(guidApp, mosDutPou.ObjectGuid);
            Guid guidSign = langModelUtil.PreCompileUtils.GetDeclaringSignature(context, mosDutPou.Name);

            var sign = preCompileContext.GetSignature(guidSign);
            // When no signature is available, the method returns and leaves the list unchanged.
            if (sign == null)
            {
                return;
            }

            foreach (IVariable variable in sign.All)
            {
                foreach (var attributes in variable.Attributes)
                {
                    // The raw attribute string is matched by ordinal substring, while the value is
                    // then fetched by the exact attribute name. The break after this block yields
                    // at most one instance per variable.
                    if (attributes.IndexOf("LanrovelParamInst", StringComparison.Ordinal) != -1)
                    {
                        var instance = new LanrovelParamInst(sign.ObjectGuid, sign.OrgName, variable.OrgName,
                            variable.OriginalType.ToString());
                        if (instance.Parse(variable.GetAttributeValue("LanrovelParamInst")))
                        {
                            if (instance.IsBaseIndexOffsetInstance())
                            {
                                list.Add(instance);
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the items of an attribute value such as BaseIndexOffset="5", InstName="Axis1" into
        /// the properties and always returns true; unknown item names are ignored.
        /// </summary>
        public bool Parse(string pragmaAttribute)
        {
            BaseIndex = "-1";
            BaseIndexOffset = "-1";
            InstName = null;

            var values = NameValuePair.SplitAttributeValues(pragmaAttribute);
            foreach (var nameValuePair in values)
            {
                // remove '"' quotes arround
                var value2 = NameValuePair.RemoveStringMarks(nameValuePair.Value);
                // In this switch, continue just moves on to the next pair, just as break would.
                switch (nameValuePair.Name.ToUpper())
                {
                    case ITEM_NAME_BaseIndex:
                        value2 = value2.Trim(' ');
                        // A value already in 16# notation is kept verbatim and marked as hex.
                        if (value2.StartsWith("16#"))
                        {
                            OriginalIndexWasHex = true;
                            BaseIndex = value2;
                        }
                        else
                        {
                            OriginalIndexWasHex = false;
                            ushort value3;
                            // For example, "4096" becomes "16#1000". "70000", "-5" or a constant
                            // name fail the ushort parse and are stored exactly as written.
                            BaseIndex = ushort.TryParse(value2, out value3)
                                ? string.Format("16#{0:X4}", value3)
                                : value2;
                        }
                        break;
                    case ITEM_NAME_BaseIndexOffset:
                        value2 = value2.Trim(' ');
                        // The offset is stored verbatim in both branches; only the hex flag
                        // differs.
                        if (value2.StartsWith("16#"))
                        {
                            OriginalIndexWasHex = true;
                            BaseIndexOffset = value2;
                        }
                        else
                        {
                            OriginalIndexWasHex = false;
                            BaseIndexOffset = value2;
                        }
                        break;
                    case ITEM_INSTNAME:
                        // InstName is not trimmed, unlike the two index items.
                        InstName = value2;
                        break;
                    default:
                        continue;
                }
            }

            return true;
        }

        internal bool WriteNewParamInstPragma(IMetaObject moGvlPou, string variableName, string variableTypeName)
        {
            ITextVarDeclObject txdeclObj = null;
            var txtdeclObjModified = "";
            IMetaObject metaobjModify = null;

            // A GVL interface is tried first and then a POU interface; any other object kind
            // leaves txdeclObj null.
            var gvltest = (moGvlPou.Object as IGVLObject);
            if ((gvltest != null) && (gvltest.Interface is ITextVarDeclObject))
            {
                txdeclObj = gvltest.Interface as ITextVarDeclObject;
            }
            else
            {
                var poutest = (moGvlPou.Object as IPOUObject);
                if ((poutest != null) && (poutest.Interface is ITextVarDeclObject))
                {
                    txdeclObj = poutest.Interface as ITextVarDeclObject;
                }
            }

            if (txdeclObj == null)
            {
                return false;
            }

            var variable = variableName + ":" + variableTypeName;
            // Splitting on '\n' keeps any '\r' at the line ends. The rebuilt text adds '\n' after
            // every element, the last one included.
            var lines = txdeclObj.TextDocument.Text.Split('\n');
            var i = 0;

            foreach (var textLine in lines)
            {
                // Removing tabs and spaces lets "Speed : INT" and "Speed:INT" both match
                // "Speed:INT".
                var line1 = textLine.Replace('\t', ' ').Replace(" ", "");
                var index = 0;
                while (true)
                {
                    index = line1.IndexOf(variable, index, StringComparison.Ordinal);
                    if (index != -1)
                    {
                        // An occurrence inside a comment is skipped, and the same line is searched
                        // again after it.
                        if (Helper.CheckIfInCommentOfTextLine(line1, index))
                        {
                            index += variable.Length;
                            continue;
                        }
                        int j;
                        // On the first real match, the i lines before the declaration are copied
                        // unchanged.
                        for (j = 0; j < i; j++)
                        {
                            txtdeclObjModified = txtdeclObjModified + lines[j] + '\n';
                        }
                        var variablePosi = textLine.IndexOf(variableName, StringComparison.Ordinal);
                        var tabs = "";
                        for (var k = 0; k < variablePosi; k++)
                        {
                            if ((textLine[k] == ' ') || (textLine[k] == '\t'))
                            {
                                tabs += textLine[k];
                            }
                        }
                        txtdeclObjModified = txtdeclObjModified + tabs + "{attribute 'LanrovelParamInst' := '" +
                                             CreatePragmaValue() + "' }" + '\n';
                        for (; j < lines.Length; j++)
                        {
                            txtdeclObjModified = txtdeclObjModified + lines[j] + '\n';
                        }
                    }

                    break;
                }
                // Non-empty text means the insertion is done and scanning stops; otherwise the
                // line counter moves on.
                if (!String.IsNullOrEmpty(txtdeclObjModified))
                {
                    break;
                }
                i++;
            }

            var success = true;
            try
            {
                // No uncommented declaration was found; finally still runs but has no object to
                // store.
                if (String.IsNullOrEmpty(txtdeclObjModified))
                {
                    return false;
                }

                // The edit goes into a writable copy fetched by guid; the read object passed in is
                // not changed.
                metaobjModify = APEnvironment.ObjectMgr.GetObjectToModify(moGvlPou.ProjectHandle,
                    moGvlPou.ObjectGuid);
                if (metaobjModify.Object is IPOUObject)
                {
                    (((IPOUObject) metaobjModify.Object).Interface as ITextVarDeclObject).TextDocument.Text =
                        txtdeclObjModified;
                }
                else if (metaobjModify.Object is IGVLObject)
                {
                    (((IGVLObject) metaobjModify.Object).Interface as ITextVarDeclObject).TextDocument.Text =
                        txtdeclObjModified;
                }
            }
            catch
            {
                success = false;
            }
            finally
            {
                // Whenever the writable copy is open for modification, it is stored and the method
                // reports true, even after a caught exception.
                if ((metaobjModify != null) && (metaobjModify.IsToModify))
                {
                    APEnvironment.ObjectMgr.SetObject(metaobjModify, true);
                    success = true;
                }
            }
            return success;
        }

        internal void WriteNewPragma()
        {
            var attributeVal = CreatePragmaValue();
            IMetaObject moModified = null;
            // Objects are always looked up in the primary project.
            var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            try
            {
                var moTemp = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                if (moTemp == null)
                {
                    APEnvironment.Engine.MessageService.Error(string.Format(ResourcesEditor.ErrorPOUNotExist, orgName));
                    return;
                }

                ITextVarDeclObject txdeclObj = null;

                var gvltest = (moTemp.Object as IGVLObject);
                if ((gvltest != null) && (gvltest.Interface is ITextVarDeclObject))
                {
                    txdeclObj = gvltest.Interface as ITextVarDeclObject;
                }
                else
                {
                    var poutest = (moTemp.Object as IPOUObject);
                    if ((poutest != null) && (poutest.Interface is ITextVarDeclObject))
                    {
                        txdeclObj = poutest.Interface as ITextVarDeclObject;
                    }
                    else
                    {
                        return;
                    }
                }

                // A fresh signature is read so the attribute value matches the text as it is
                // stored now, not as it was when this instance was built.
                var signature = APEnvironment.LanguageModelMgr
                    .GetPrecompileContext(Helper.GetApplicationGuid(moTemp.ProjectHandle, moTemp.ObjectGuid))
                    .GetSignature(moTemp.ObjectGuid);
                if (signature == null)
                {
                    System.Windows.Forms.MessageBox.Show("ToDo: Variable existiert nicht mehr");
                }
                else
                {
                    string attributeValue = null;
                    // Only the first variable whose OrgName equals VariableName is considered.
                    foreach (var aktVariable in signature.All)
                    {
                        if (aktVariable.OrgName != VariableName)
                        {
                            continue;
                        }
                        attributeValue = aktVariable.GetAttributeValue("LanrovelParamInst");
                        break;
                    }
                    if (String.IsNullOrEmpty(attributeValue))
                    {
                        WriteNewParamInstPragma(moTemp, VariableName, OriginalTypeName);
                        return;
                    }
                    if (txdeclObj != null)
                    {
                        var test = txdeclObj.TextDocument.Text;
                        var pos = 0;
                        while (true)
                        {
                            var offset = test.IndexOf(attributeValue, pos, StringComparison.Ordinal);
                            if (offset == -1)
                            {
                                break;
                            }
                            if (!CheckIfVariableIsMatching(test.Substring(offset), attributeValue, VariableName,
                                OriginalTypeName))
                            {
                                // This hit belongs to another variable, so the search resumes
                                // after it.
                                pos = offset + attributeValue.Length;
                                if (pos > test.Length)
                                {
                                    break;
                                }
                                continue;
                            }

                            // Only the value text is replaced; the attribute wrapper and its
                            // quotes stay. For example, BaseIndexOffset="5" becomes
                            // BaseIndexOffset="7" when the offset was changed to 7.
                            var newerString = test.Remove(offset, attributeValue.Length);
                            newerString = newerString.Insert(offset, attributeVal);
                            moModified = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
                            if (moModified.Object is IPOUObject)
                            {
                                (((IPOUObject) moModified.Object).Interface as ITextVarDeclObject).TextDocument.Text =
                                    newerString;
                            }
                            else if (moModified.Object is IGVLObject)
                            {
                                (((IGVLObject) moModified.Object).Interface as ITextVarDeclObject).TextDocument.Text =
                                    newerString;
                            }
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // The object is stored only if a writable copy was taken, which happens only after
                // a confirmed match.
                if ((moModified != null) && (moModified.IsToModify))
                {
                    APEnvironment.ObjectMgr.SetObject(moModified, true);
                }
            }
        }

        public bool DeletePragma(IMetaObject moModified)
        {
            IMetaObject moModified2 = null;
            var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            var e = true;
            try
            {
                // Without a caller-supplied object, the declaring object is reopened for reading
                // by objectGuid.
                var moTemp = (moModified == null)
                    ? APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid)
                    : moModified;
                if (moTemp == null)
                {
                    // A missing object counts as nothing left to delete.
                    return true;
                }

                ITextVarDeclObject txdeclObj = null;

                var gvltest = (moTemp.Object as IGVLObject);
                if ((gvltest != null) && (gvltest.Interface is ITextVarDeclObject))
                {
                    txdeclObj = gvltest.Interface as ITextVarDeclObject;
                }
                else
                {
                    var poutest = (moTemp.Object as IPOUObject);
                    if ((poutest != null) && (poutest.Interface is ITextVarDeclObject))
                    {
                        txdeclObj = poutest.Interface as ITextVarDeclObject;
                    }
                    else
                    {
                        return false;
                    }
                }

                var signature = APEnvironment.LanguageModelMgr
                    .GetPrecompileContext(Helper.GetApplicationGuid(moTemp.ProjectHandle, moTemp.ObjectGuid))
                    .GetSignature(moTemp.ObjectGuid);
                if (signature == null)
                {
                    // A missing signature is treated as nothing to delete, so the method reports
                    // true.
                    return true;
                }

                string attributeValue = null;
                foreach (var allVariables in signature.All)
                {
                    if (allVariables.OrgName != VariableName)
                    {
                        continue;
                    }
                    attributeValue = allVariables.GetAttributeValue("LanrovelParamInst");
                    break;
                }
                if (string.IsNullOrEmpty(attributeValue))
                {
                    return true;
                }
                if (txdeclObj != null)
                {
                    var test = txdeclObj.TextDocument.Text;
                    var pos = 0;
                    while (true)
                    {
                        var index = test.IndexOf(attributeValue, pos, StringComparison.Ordinal);
                        if (index == -1)
                        {
                            break;
                        }

                        if (!CheckIfVariableIsMatching(test.Substring(index), attributeValue, VariableName,
                            OriginalTypeName))
                        {
                            pos = index + attributeValue.Length;
                            if (pos > test.Length)
                            {
                                break;
                            }
                            continue;
                        }

                        var indexToDelete = index;
                        while (indexToDelete > 0)
                        {
                            indexToDelete--;
                            if (test[indexToDelete] == '\n')
                            {
                                indexToDelete++;
                                break;
                            }
                        }

                        var j = test.IndexOf("\n", index + attributeValue.Length + 1, StringComparison.Ordinal);
                        var lengthToDelete = 0;
                        if (j != -1)
                        {
                            lengthToDelete = j - indexToDelete + 1;
                        }
                        else
                        {
                            lengthToDelete = test.Length - indexToDelete;
                        }
                        var newerString = test.Remove(indexToDelete, lengthToDelete);
                        // A caller-supplied object is edited directly; otherwise a writable copy
                        // is fetched.
                        moModified2 = moModified ?? APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
                        if (moModified2.Object is IPOUObject)
                        {
                            (((IPOUObject) moModified2.Object).Interface as ITextVarDeclObject).TextDocument.Text =
                                newerString;
                        }
                        else if (moModified2.Object is IGVLObject)
                        {
                            (((IGVLObject) moModified2.Object).Interface as ITextVarDeclObject).TextDocument.Text =
                                newerString;
                        }
                        break;
                    }
                }
            }
            catch
            {
                e = false;
            }
            finally
            {
                // Only a copy taken here is stored; a caller's object is left for the caller to
                // store.
                if ((moModified == null) && (moModified2 != null) && (moModified2.IsToModify))
                {
                    APEnvironment.ObjectMgr.SetObject(moModified2, true);
                }
            }
            return e;
        }

        /// <summary>
        /// BaseIndex takes precedence, so at most one index item is written, and BaseIndex is
        /// written only if Helper.ConvertStringValue accepts it as a Word. For example, BaseIndex
        /// "-1", BaseIndexOffset "5" and InstName "Axis1" give BaseIndexOffset="5",
        /// InstName="Axis1". With no index item, the result starts with ", InstName=", and it is
        /// empty when nothing is set.
        /// </summary>
        public string CreatePragmaValue()
        {
            var attributeValue = "";
            if ((BaseIndex != null) && (BaseIndex != "-1"))
            {
                object newVal;
                string errormessage;
                if (Helper.ConvertStringValue(TypeClass.Word, BaseIndex, out newVal, out errormessage))
                {
                    string newValueAsString = "";
                    // The hex flag chooses between 16# with four uppercase hex digits and the
                    // converted value's default text.
                    if (OriginalIndexWasHex)
                    {
                        newValueAsString = string.Format("16#{0:X4}", newVal);
                    }
                    else
                    {
                        newValueAsString = newVal.ToString();
                    }
                    attributeValue += "BaseIndex=\"" + newValueAsString + "\"";
                }
            }
            else
            {
                if ((BaseIndexOffset != null) && (BaseIndexOffset != "-1"))
                {
                    attributeValue += "BaseIndexOffset=\"" + BaseIndexOffset + "\"";
                }
            }

            // InstName is appended after any index item with a leading comma separator.
            if (!string.IsNullOrEmpty(InstName))
            {
                attributeValue += ", InstName=\"" + InstName + "\"";
            }
            return attributeValue;
        }

        private static bool CheckIfVariableIsMatching(string text, string attrValue, string variableName,
            string originalTypeName)
        {
            var searchStr = variableName + ":" + originalTypeName;

            var test = text.Split('\n');
            for (var i = 1; i < test.Length; i++)
            {
                var line1 = test[i].Replace('\t', ' ').Replace(" ", "");
                var index = 0;
                while (true)
                {
                    index = line1.IndexOf(searchStr, index, StringComparison.Ordinal);
                    if (index != -1)
                    {
                        if (Helper.CheckIfInCommentOfTextLine(line1, index))
                        {
                            index += searchStr.Length;
                            continue;
                        }
                        return true;
                    }
                    break;
                }
                // If we found the actual pragma. The variable declaration stored there must match,
                // otherwise we found some other pragma in a row later on, so there can't be a match
                if (test[i].IndexOf(attrValue, StringComparison.Ordinal) != -1)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when an offset was actually set; null from the constructor and "-1" from Parse
        /// both mean no offset.
        /// </summary>
        public bool IsBaseIndexOffsetInstance()
        {
            if (BaseIndexOffset == null)
            {
                return false;
            }
            return BaseIndexOffset != "-1";
        }

        #endregion
    }
}
