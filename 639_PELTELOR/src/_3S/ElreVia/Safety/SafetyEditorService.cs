namespace _3S.ElreVia.Safety
{
	using System;
	using PELTELOR.ElreVia.Safety.VarDecl;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Controls.Collections;
	using _3S.ElreVia.Safety.Application;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety.LogicalIO;
	using PELTELOR.ElreVia.Safety.POU;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety;
    using _3S.ElreVia.Safety.VarDecl;
	using PELTELOR.ElreVia.Safety;

	using _3S.ElreVia;
	using _3S.ElreVia.AutoDeclare;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Automation.DeviceEditor;
	using PELTELOR.ElreVia.Command;
	using PELTELOR.ElreVia.Core.ComponentModel;
	using PELTELOR.ElreVia.ComponentModelCommon;
	using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Engineering;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.InputAssistant;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.MessageStore;
	using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.Core.Project;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.Core.UndoManagement;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Online;
	using _3S.ElreVia.CrossReferenceView;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.LicenseManagementObject;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.OnlineControl;
	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.OnlineUICommon;
    using PELTELOR.ElreVia.OptionStorage;
    using PELTELOR.ElreVia.OptionStorageExtensionMethods;
	using PELTELOR.ElreVia.PlcLogicObject;
	using PELTELOR.ElreVia.NetworkVariablesObject;
	using PELTELOR.ElreVia.DeviceIdentification;
    using PELTELOR.ElreVia.MessageService;
    using PELTELOR.ElreVia.MessageStoreWin;
    using PELTELOR.ElreVia.MessageStoreUtilities;
    using PELTELOR.ElreVia.SafetyChecker;
    using PELTELOR.ElreVia.Utilities.Controls;
    using APEnvironment = _3S.ElreVia.SafetyEditor.APEnvironment;

	#region class SafetyAutoDeclareService

	[TypeGuid("{1511FE07-A874-4377-9ADC-E4179EB2FEC6}")]
	public class SafetyAutoDeclareService : ISafetyAutoDeclareService, PELTELOR.ElreVia.AutoDeclare.IAutoDeclareService
	{
		
		#region IAutoDeclareService Members
		
		/// <summary>
		/// autodeclaration
		/// </summary>
		///<threadsafety static="true" instance="true"/>
		///<requirementdescription id="AutoDeclareSystemService.Invoke.KAA1" name="not relevant"></requirementdescription>
		///<requirementdescription id="IAutoDeclareService.Invoke.KAG2" name="Use AutoDeclaration if current view is an SafetyPOUEditor or ISafetyGVLEditor."></requirementdescription>
		///<requirementdescription id="IAutoDeclareService.Invoke.KAC1" name="Take language model from compilation context."></requirementdescription>
        ///<requirementdescription id="IAutoDeclareService.Invoke.KAL1" name="Variables of the LogicalIO component lists can be autodeclared too"></requirementdescription>

        public string Invoke(ISafetyPOUEditorExtension pouEditorExt, bool bInvokedByCommand, string stPreselectedType, string stExpression)
		{
			// Without an editor there is nothing to declare into, so the expression is returned
			// unchanged. The same applies to every early return below.
			if (pouEditorExt == null)
			{
				return stExpression;
			}

			// check if editor of type SafetyPOUEditor
            ISafetyPOUEditor poue = null;
            ISafetyDeclarationEditor isde = null;
            bool bInImplementation = false;
            if (pouEditorExt is ISafetyPOUEditor)
            {
                poue = (ISafetyPOUEditor)pouEditorExt;
                if (poue.InterfaceEditorView is ISafetyDeclarationEditor)
                {
                    isde = (ISafetyDeclarationEditor)poue.InterfaceEditorView;
                }
                if (poue.ImplementationActive)
                {
                    bInImplementation = true;
                }
            }
            else if (pouEditorExt is ISafetyGVLEditor)
            {
                if (((ISafetyGVLEditor)pouEditorExt).InterfaceEditorView is ISafetyDeclarationEditor)
                {
                    isde = (ISafetyDeclarationEditor)((ISafetyGVLEditor)pouEditorExt).InterfaceEditorView;
                }
            }
            else
            {
                return stExpression;
            }

            if (isde == null)
			{
				return stExpression;
			}

			string stPreselectedType_local;
			
			if (stPreselectedType == null)
			{
                stPreselectedType_local = SafetyTypes.stBOOL;
			}
			else
			{
				stPreselectedType_local = stPreselectedType;
			}
			
			// When run as a command, the selection decides what gets declared. If the selection
			// yields nothing, execution falls through to the plain expression at the end.
			if (bInvokedByCommand)
			{
				if(!bInImplementation)
				{
					// edit or implementation point doesn't have the focus => AutoDeclare() only for declaration variables
					SelectedTreeTableViewNodeCollection treeTableViewNodeCollection = isde.SelectedNodes as SelectedTreeTableViewNodeCollection;
					// Only the first selected node whose index lies inside Entries is declared,
					// because the loop returns on the first hit.
					if(treeTableViewNodeCollection != null && treeTableViewNodeCollection.Count > 0)
					{
						//am besten nur mit 0. Element
						for(int nNode = 0; nNode < treeTableViewNodeCollection.Count; nNode++)
						{
							if(isde.Entries != null
								&& isde.Entries.Length > treeTableViewNodeCollection[nNode].Index)
							{
								ISafetyDeclarationTableEntry vdte = isde.Entries[treeTableViewNodeCollection[nNode].Index];
								return AutoDeclare(isde, vdte.Name, stPreselectedType_local, bInvokedByCommand);
							}
						}
					}
				}
				else
				{
					// edit point has the focus => AutoDeclare() only for the selected text
					if(poue.ImplementationEditorView is ISafetyNWLEditor)
					{
						string stSelText = ((ISafetyNWLEditor)poue.ImplementationEditorView).TextOfSelectedElement;
						if (!string.IsNullOrEmpty(stSelText))
						{
							return AutoDeclare(isde, stSelText, stPreselectedType_local, bInvokedByCommand);
						}
					}
					else
					{
						return stExpression;
					}
				}
			}
			
			if (!string.IsNullOrEmpty(stExpression))
			{
				return AutoDeclare(isde, stExpression, stPreselectedType_local, bInvokedByCommand);
			}
			else
			{
				return stExpression;
			}
		}

		/// <summary>
		/// This overload does nothing.
		/// </summary>
		public void Invoke(int nProjectHandle, Guid objectGuid, String stContent, bool bInvokedByCommand, string stPreselectedType)
		{
		}
		
		/// <summary>
		/// AutoDeclareLogicEditor
		/// </summary>
		/// <param name="stVarName">name of variable to be declared</param>
		/// <param name="stPreselectedType">default type of variable</param>
		/// <param name="bCalledByCommand">true only called by Edit > Autodeclare command</param>
		/// <returns>official name of variable</returns>
        ///<threadsafety static="false" instance="false"/>
        ///<requirementdescription id="IAutoDeclareService.Invoke.S5" name="Autodeclaration is supported for additional access variables."></requirementdescription>
        ///<requirementdescription id="IAutoDeclareService.Invoke.S9" name="Variables that are found in device application object are autodeclared as additional access variables."></requirementdescription>
        ///<requirementdescription id="IAutoDeclareService.Invoke.KAK1" name="Autodeclaration is supported if an instance is named in the expression."></requirementdescription>
        ///<requirementdescription id="IAutoDeclareService.Invoke.KAC2" name="Autodeclaration is supported for variables of the application to be autodeclared in safety tasks."></requirementdescription>
        ///<requirementdescription id="IAutoDeclareService.Invoke.KAP1" name="Autodeclaration is supported for parameters of variables with resources: .ENABLE"></requirementdescription>
        ///<requirementdescription id="IAutoDeclareService.Invoke.KAL2" name="Variables of the LogicalIO component lists can be autodeclared too"></requirementdescription>
        private string AutoDeclare(ISafetyDeclarationEditor isde, string stVarName, string stPreselectedType, bool bCalledByCommand)
		{
			ISafetyDeclarationTableEntry[] entries = isde.Entries;
			
			SafetyPOUEditor pouEditor = null;

            //check and find out in which precondition we are
            if (isde.Editor != null && isde.Editor is SafetyVarDeclEditor
                && ((SafetyVarDeclEditor)isde.Editor).OwnerEditor != null
                && ((SafetyVarDeclEditor)isde.Editor).OwnerEditor is SafetyPOUEditor)
            {//we have an edit point
                pouEditor = ((SafetyVarDeclEditor)isde.Editor).OwnerEditor as SafetyPOUEditor;
            }

            IObject pou_obj = isde.GetObjectToRead().Object;

            string retVarName = stVarName.Trim();
			
			if (retVarName.Length == 0)
			{
				return retVarName;
			}
			
			// check name
			ILanguageModelManager lmmgr = APEnvironment.LanguageModelMgr;
			// Only the first token is inspected. Literals, keywords and operators can never be
			// declared, so the trimmed text is returned unchanged.
			IScanner scanner = lmmgr.CreateScanner(retVarName, false, false, false, false);
			IToken token;
			scanner.GetNext(out token);
			if (token.Type == TokenType.Literal || token.Type == TokenType.Keyword || token.Type == TokenType.Operator)
			{
				return retVarName;
			}

			//is autodeclare expression of the form name.element or Instance.name
			int pos = retVarName.IndexOf('.');
			// pos > 0 excludes a leading dot, so ".x" is treated as a plain name rather than a
			// component access.
			bool bCompoExpr = pos > 0;
            string instanceName = retVarName;  //that is the expression until the first '.'
            string compoName = retVarName;     //that is the name after the first '.'
            string origName = retVarName;      //the original name as given (it can be different inn Case!)
            bool bIsCompo = false;
            
            //for _x1.var like compo bIsCompo==true 
            bool bIsCompoLike = false;
            string getCompo = retVarName;
            //a compo like expression was resolved to an instance and its compo
            bool bCompoLikeFound = false;

            if(bCompoExpr)
            {//we have something with '.' -> register the instance or device name
                instanceName = retVarName.Substring(0, pos);
                // A trailing dot, as in "a.", leaves no component name, so nothing is declared.
                if (retVarName.Length <= (instanceName.Length + 1))
                {
                    return retVarName;
                }

                compoName = retVarName.Substring(pos + 1);
                int dotPos = compoName.IndexOf('.');
                // A second dot is required for the "compo-like" forms. For example, in "A.A.B" the
                // compoName "A.B" starts with "A.", so getCompo becomes "B".
                if(dotPos > 0)
                {
                    if (compoName.StartsWith(instanceName + "."))
                    {
                        bIsCompoLike = true;
                        getCompo = compoName.Substring(dotPos + 1);
                    }
                    else if (instanceName.StartsWith("_") && compoName.StartsWith("x" + instanceName + "."))
                    {//_x1.RMG1.START -> insteadof x1 is _x1, and in get compo  RMG1.START is behind _x1
                        // For "_x1.x_x1.B" the instance is taken as "x_x1" and getCompo becomes
                        // "B".
                        instanceName = "x" + instanceName; //because the real instance is x1 instead of _x1
                        bIsCompoLike = true;
                        getCompo = compoName.Substring(dotPos + 1);
                    }
                }
            }

            //1. try to find the VAR_EXTERNAL by looking at the declaration -> an existing variable name is supposed to have priority over instances 
            for (int i = 0; i < entries.Length; i++)
            {//mustn't be VAR_EXTERNAL but name must be the same
                if(instanceName.Trim().ToLowerInvariant() == entries[i].Name.Trim().ToLowerInvariant()
                    && ScopeBase2.VAR_EXTERNAL != new SafetyScope2(entries[i].Scope).BaseScope)
                {//name found, we have an instance perhaps, but must be instance of device app -> compiler says "{0} is not an instance!" 
                    // FindParentSafetyAppObject is dereferenced here without a null check, unlike
                    // in FindVariableInOwnMappingObjects.
                    if(!bCompoExpr || (bCompoExpr && IsComponentPartOfInstance(ObjectsCommon.FindParentSafetyAppObject(pou_obj).MetaObject.ObjectGuid,
                        pou_obj.MetaObject.ObjectGuid,instanceName, compoName)))                     
                    {
                        bIsCompo = true;
                        origName = entries[i].Name;  // in case of lower case vs upper case use the declared name
                    }
                }
                else if(ScopeBase2.VAR_EXTERNAL == new SafetyScope2(entries[i].Scope).BaseScope        
                    && compoName.Trim().ToLowerInvariant() == entries[i].Name.Trim().ToLowerInvariant())
                {//maybe we have a name that is always expressed by instName.Compo -> e.g. CAM.PITCH
                    bIsCompo = true;
                    origName = entries[i].Name;
                    // Clearing bCompoExpr makes the returned name just the declared component
                    // variable, without the instance prefix that would otherwise be appended at
                    // the end.
                    bCompoExpr = false; //we don't want to insert this variable
                }               
                else if(instanceName.Trim().ToLowerInvariant() == entries[i].Name.Trim().ToLowerInvariant()
                    && ScopeBase2.VAR_EXTERNAL == new SafetyScope2(entries[i].Scope).BaseScope)
                {//we have an existing instance variable and try to get a compo out of it, e.g _x1.RMF1.RearAxDisable -> _x1 exists and RMF1.RearAxDisable means compo of _x1
                    if(bIsCompoLike)
                    {
                        if (IsComponentPartOfInstance(ObjectsCommon.FindParentSafetyAppObject(pou_obj).MetaObject.ObjectGuid,
                                                        pou_obj.MetaObject.ObjectGuid, instanceName, getCompo))
                                                       
                        {
                            bIsCompo = true;
                            origName = entries[i].Name;  // in case of lower case vs upper case use the declared name
                            bCompoLikeFound = true;
                        }
                    }
                    else if(bCompoExpr)
                    {
                        if (IsComponentPartOfInstance(ObjectsCommon.FindParentSafetyAppObject(pou_obj).MetaObject.ObjectGuid,
                                                           pou_obj.MetaObject.ObjectGuid, instanceName, compoName))
                        {
                            bIsCompo = true;
                            origName = retVarName;
                            // origName already holds the full expression, so clearing bCompoExpr
                            // prevents the tail from being appended a second time.
                            bCompoExpr = false;
                        }
                    }
                }

                //normally autodeclaration should not be called if we already detected it but it could happen in case of lower/upper letter mixing
                if(bIsCompo && bCalledByCommand)
                {//if called by command we open the declaration dialog to allow to adjust settings
                    ISafetyDeclarationTableEntry ote = entries[i];
                    SafetyDeclDialog dlg = new SafetyDeclDialog(ote.Scope, ote.Name, ote.Type, ote.InitialValue, ote.Comment, pou_obj, isde);
                    if (dlg.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
                    {
                        // Cancelling keeps the existing declaration unchanged and returns the
                        // resolved name.
                        return origName;
                    }
                    ISafetyDeclarationTableEntry otel = new SafetyDeclarationTableEntry(dlg.VarScope, dlg.VarName, dlg.VarType, dlg.InitialValue, dlg.VarComment, ote.OutCommented);
                    isde.ReplaceEntry(i, otel, false, false);
                    origName = dlg.VarName;
                    break;
                }
            }

            //2. didn't find it we check if we have to insert VAR_EXTERNAL if it is an instance or device
            bool bExternalAllowed = SafetyInstances.CheckerService.SomeExternalDeclarationsAllowed(isde.CodeClass);
            if(!bIsCompo && bExternalAllowed) 
            {//was not in declaration part as variable -> try to find it in our app object
                string trueInstName = string.Empty;
                string type = string.Empty;
                if (FindVariableInOwnMappingObjects(pou_obj, compoName, out trueInstName, out type))
                {
                    // Inserting at entries.Length appends the new row. That length is a snapshot
                    // taken before any insert, so at most one insert happens per call, because
                    // each step is guarded by !bIsCompo.
                    isde.InsertEntry(entries.Length, new SafetyDeclarationTableEntry(new SafetyScope2(ScopeBase2.VAR_EXTERNAL).ToString(),
                        trueInstName, type, string.Empty, string.Empty, false), false, false);
                    origName = trueInstName;
                    bIsCompo = true; //default behavior instance or variable
                    bCompoExpr = false; //default behavior instance or variable
                }
            }

            //3. try to use the pre-compiler to find ioList or (folder) instance compo, instance device compo or instance app compo            
            if (!bIsCompo && bExternalAllowed)
            {//wasn't an external IO variable, so we have to check if its some io list or if its a compo of an instance of a folder
                Guid appGuid = ObjectsCommon.FindParentSafetyAppObject(pou_obj).MetaObject.ObjectGuid;
                IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
                if (pcc != null)
                {
                    IPrecompileScope pcs = pcc.CreatePrecompileScope(appGuid);
                    if (pcs != null)
                    {
                        IVariable vardecl; ISignature sig; IPrecompileScope pcs2;
                        // Step 3 looks up the part after the first dot. For a name without a dot,
                        // compoName is the whole name.
                        bool bFound = pcs.FindDeclaration(compoName, out vardecl, out sig, out pcs2);
                        if (bFound && vardecl != null && sig != null && Operator.VARIABLE == (Operator)sig.POUType)
                        {   //FindDeclaration founds IO lists, compo instances, and compo variables
                            ScopeExt2 scopeext = ScopeExt2.NORMAL;
                            if(vardecl.HasFlag(VarFlag.CONSTANT))
                            {
                                scopeext = ScopeExt2.CONSTANT;
                            }

                            if(pouEditor != null)
                            {//disable reopening of namespace editor in case of auto insert at callbackendonmodified()
                                // This flag is set before the insert so that the modified callback
                                // does not reopen the namespace editor.
                                pouEditor.ChangeByAutoDeclare = true;
                            }

                            string type = vardecl.Type.ToString();
                            //we need the textual type name until the first point (inner variables will be not relevant)
                            if (vardecl.Type is IUserdefType2)
                            {
                                IExpression exp = ((IUserdefType2)vardecl.Type).NameExpression;
                                // For a qualified user type such as N.M.T, the loop follows the
                                // right side of each component access to reach the last part, T.
                                while (exp is ICompoAccessExpression)
                                {
                                    type = ((ICompoAccessExpression)exp).Right.ToString();
                                    exp = ((ICompoAccessExpression)exp).Right;
                                }
                            }
                            SafetyScope2 vScope = new SafetyScope2(ScopeBase2.VAR_EXTERNAL, scopeext);
                            isde.InsertEntry(entries.Length, new SafetyDeclarationTableEntry(vScope.ToString(), vardecl.OrgName, type, string.Empty, string.Empty, false), false, false);
                            origName = vardecl.OrgName;
                            bIsCompo = true; //default behavior instance or variable
                            bCompoExpr = false; //default behavior instance or variable
                        }
                    }
                }
            }

            //4. try to use the pre-compiler to find ioList or (folder) instance - if we already have detected a compo element before -> complicated case 
            if (!bIsCompo && bExternalAllowed)
            {//wasn't an external IO variable, so we have to check if its some io list or if its a compo of an instance of a folder
                Guid appGuid = ObjectsCommon.FindParentSafetyAppObject(pou_obj).MetaObject.ObjectGuid;
                IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
                if (pcc != null)
                {
                    IPrecompileScope pcs = pcc.CreatePrecompileScope(appGuid);
                    if (pcs != null)
                    {
                        IVariable vardecl; ISignature sig; IPrecompileScope pcs2;
                        // Step 4 looks up the part before the first dot instead, that is, the
                        // instance itself.
                        bool bFound = pcs.FindDeclaration(instanceName, out vardecl, out sig, out pcs2);
                        if (bFound && vardecl != null && sig != null && Operator.VARIABLE == (Operator)sig.POUType)
                        {   //FindDeclaration founds IO lists, compo instances, and compo variables
                            ScopeExt2 scopeext = ScopeExt2.NORMAL;
                            if (vardecl.HasFlag(VarFlag.CONSTANT))
                            {
                                scopeext = ScopeExt2.CONSTANT;
                            }

                            if (pouEditor != null)
                            {//disable reopening of namespace editor in case of auto insert at callbackendonmodified()
                                pouEditor.ChangeByAutoDeclare = true;
                            }

                            string type = vardecl.Type.ToString();
                            //we need the textual type name until the first point (inner variables will be not relevant)
                            if (vardecl.Type is IUserdefType2)
                            {
                                IExpression exp = ((IUserdefType2)vardecl.Type).NameExpression;
                                while (exp is ICompoAccessExpression)
                                {
                                    type = ((ICompoAccessExpression)exp).Right.ToString();
                                    exp = ((ICompoAccessExpression)exp).Right;
                                }
                            }
                            SafetyScope2 vScope = new SafetyScope2(ScopeBase2.VAR_EXTERNAL, scopeext);                           
                            if(bIsCompoLike)
                            {//need to check last iqualified name plus corresponding compo
                                if(IsComponentPartOfInstance(ObjectsCommon.FindParentSafetyAppObject(pou_obj).MetaObject.ObjectGuid,
                                    pou_obj.MetaObject.ObjectGuid, instanceName, getCompo))
                                {
                                    bIsCompo = true;
                                    isde.InsertEntry(entries.Length, new SafetyDeclarationTableEntry(vScope.ToString(), vardecl.OrgName, type, string.Empty, string.Empty, false), false, false);
                                    // Only the instance is returned here. The component is
                                    // appended at the end because bCompoLikeFound is set.
                                    origName = instanceName;
                                    bCompoLikeFound = true; //because we add instance first and append the compo afterwards
                                }
                            }
                            else
                            {//simple compo name found, so we must have found an instance -> add compo at end
                                isde.InsertEntry(entries.Length, new SafetyDeclarationTableEntry(vScope.ToString(), vardecl.OrgName, type, string.Empty, string.Empty, false), false, false);
                                origName = retVarName;
                                bIsCompo = true; //default behavior instance or variable
                                bCompoExpr = false; //default behavior instance or variable
                            }
                        }
                    }
                }
            }

            //if we have had some insert action we don't try the other cases
            if (!bIsCompo && bCompoExpr)
            {//5. fall back mechanisms before opening the dialog
             //-> we found earlier a compo but no instance... maybe the instance makes difficulties in finding and perhaps instance and element are included in the name
                for (int i = 0; i < entries.Length; i++)
                {//must be VAR_EXTERNAL and name must be the same
                    if (instanceName.Trim().ToLowerInvariant() == entries[i].Name.Trim().ToLowerInvariant()
                        && ScopeBase2.VAR_EXTERNAL == new SafetyScope2(entries[i].Scope).BaseScope)
                    {//name found, we have an instance perhaps, but must be instance of device -> compiler says "{0} is not an instance!" 
                        if (IsComponentPartOfInstance(ObjectsCommon.FindParentSafetyAppObject(pou_obj).MetaObject.ObjectGuid,
                            pou_obj.MetaObject.ObjectGuid, instanceName, compoName))
                        {
                            bIsCompo = true;
                            origName = entries[i].Name;  // in case of lower case vs upper case use the declared name
                        }
                    }
                }
            }

            if(!bIsCompo)
            {//6. open variable-declaration dialog for the accessed variable
                // Step 6 is the fallback. The dialog is offered with the instance name, a plain
                // VAR scope, the preselected type (BOOL if none was given) and its default value.
                SafetyDeclDialog dlg = new SafetyDeclDialog(new SafetyScope2(ScopeBase2.VAR).ToString(), instanceName, 
                    stPreselectedType, SafetyTypes.GetDefaultValue(stPreselectedType), string.Empty, 
                    pou_obj, isde);
                if (dlg.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
                {
                    return origName;
                }
                string stType = dlg.VarType;
                
                if(pouEditor != null)
                {//disable reopening of namespace editor in case of auto insert at callbackendonmodified()
                    pouEditor.ChangeByAutoDeclare = true;
                }
                
                isde.InsertEntry(entries.Length, new SafetyDeclarationTableEntry(dlg.VarScope, dlg.VarName, stType, dlg.InitialValue,
                                dlg.VarComment, false), false, false);
                origName = dlg.VarName;
            }

            //return autodeclaration expression
            if(bCompoExpr)
            {
                if(bIsCompoLike && bCompoLikeFound)
                {//return instance.compo
                    origName = origName + "." + getCompo;
                }
                else
                {//insert return name as it was
                    // pos is still the index of the first dot, so the whole tail, including the
                    // dot, is appended.
                    origName += retVarName.Substring(pos);
                }
            }
            
            return origName;
        }

        /// <summary>
        /// Checks if a particular compo name is part of an instance in working (!) applications app object,
        /// </summary>
        /// <param name="appGuid">guid of app object that declared the instance</param>
        /// <param name="objectGuid">app object, where this instance is available</param>
        /// <param name="stInstanceName">name of instance</param>
        /// <param name="stCompoName">name of compo to find</param>
        /// <returns>true if exists, false otherwise</returns>
        private bool IsComponentPartOfInstance(Guid appGuid, Guid objectGuid, string stInstanceName, string stCompoName)
        {
            // Any exception from the compiler lookup is treated as "not a component" and returns
            // false.
            try
            {//application is in designtime so we can use compiler
                IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
                if (pcc != null)
                {
                    IIdentifierInfo[] ids = pcc.FindSubelements(objectGuid, stInstanceName, FindSubelementsFlags.VARIABLE, out bool bIsInstNotFound);
                    if (!bIsInstNotFound)
                    {
                        foreach(IIdentifierInfo currIId in ids)
                        {
                            // The component name is compared case-sensitively here, unlike the
                            // declaration matching above.
                            if (currIId.Name == stCompoName)
                            {
                                return true;
                            }
                        }
                    }
                }
            } 
            catch
            {
            }
            return false;            
        }

        /// <summary>
        /// Searches the mapping variables of all logical I/O lists under the parent application,
        /// ignoring case. It returns the first match, giving its declared spelling and its type. If
        /// nothing matches, both outputs are empty strings.
        /// </summary>
        private bool FindVariableInOwnMappingObjects(IObject pouObj, string name, out string trueName, out string type)
        {
            trueName = string.Empty; type = string.Empty;

            SafetyApplicationObject appObj = ObjectsCommon.FindParentSafetyAppObject(pouObj);
            if (appObj != null)
            {
                List<Guid> ioListGuids = SafetyApplicationObject.IoLMHelper.CollectChildLogicalIOObjects(APEnvironment.ObjectMgr.GetMetaObjectStub(appObj.MetaObject.ProjectHandle, appObj.MetaObject.ObjectGuid));
                foreach (Guid currGuid in ioListGuids)
                {
                    SafetyMappingAuxObject smao = appObj.GetSafetyMappingObject(currGuid) as SafetyMappingAuxObject;
                    if (smao != null)
                    {
                        foreach (ISafetyLogicalIOMappingEntry currEntry in smao.Mapping)
                        {
                            if (currEntry.MappingVariable.ToLowerInvariant() == name.ToLowerInvariant())
                            {//we found one -> return original name
                                trueName = currEntry.MappingVariable;
                                type = currEntry.MappingType;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
		
		#endregion IAutoDeclareService Members
		
		#region vestigials

		/// <summary>
		/// Forwards a view to the editor-based Invoke with no expression. A non-command call
		/// therefore only declares something through the selection path and otherwise returns null.
		/// </summary>
		public void	Invoke(PELTELOR.ElreVia.Core.Views.IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType)
		{
                if (editorView is ISafetyPOUEditorExtension)
                {
                    Invoke((ISafetyPOUEditorExtension)editorView, bInvokedByCommand, stPreselectedType, null);
                }
		}
		#endregion vestigials

		#region constructor

		public SafetyAutoDeclareService()
		{
		}

		#endregion constructor
	}

	#endregion class SafetyAutoDeclareService

	#region class TreeTableViewPositionHelper

    public static class TreeTableViewPositionHelper
	{

		public static long CombinePosition(short sPositionOffset, short sPositionTab, short sPositionLine, short sPositionColumn)
		{
			// Each of the four shorts fills one 16-bit field: offset in bits 48-63, tab in 32-47,
			// line in 16-31, column in 0-15. Widening a negative short to long sign-extends it, so
			// every shifted field is masked to stop the sign bits from overwriting the higher
			// fields. Example: offset 1, tab 2, line 3, column 4 gives 0x0001000200030004.
			long lOffset = ((long)sPositionOffset << 48) & unchecked((long)0xffff000000000000); 
			long lTab = ((long)sPositionTab << 32) & 0x0000ffff00000000;
			long lLine = ((long)sPositionLine << 16) & 0x00000000ffff0000;
			// The column is cast to ushort rather than widened directly, because a negative column
			// would otherwise sign-extend and set all 48 upper bits, wiping out the other three
			// fields. With column -1 it adds only 0xFFFF.
			long lReturn = lOffset | lTab | lLine | (ushort) sPositionColumn;
            return lReturn;
		}

		/// <summary>
		/// This is the inverse of CombinePosition. Each cast to short keeps only the low 16 bits of
		/// the shifted value, so no masking is needed, and negative fields come back negative. For
		/// example, 0x0001000200030004 splits into 1, 2, 3, 4.
		/// </summary>
		public static void SplitPosition(long lPosition, out short sPositionOffset, out short sPositionTab, out short sPositionLine, out short sPositionColumn)
		{
            sPositionOffset = (short)(lPosition >> 48);
            sPositionTab = (short)(lPosition >> 32);
            sPositionLine = (short)(lPosition >> 16);
            sPositionColumn = (short)lPosition;
		}

	}

	#endregion class TreeTableViewPositionHelper

	#region class SafetyTreeTableComparer

    /// <summary>
    /// Compares the old entries of a table with the current nodes by entry Id, walking both lists
    /// in order. It sets Changed, Inserted and DeletedBefore/DeletedAfter line flags on the current
    /// nodes. Both lists are expected in display order, and each Id is expected to be unique within
    /// each list.
    /// </summary>
    public class SafetyTreeTableComparer
	{
        private List<ISafetyTableEntry> _oldEntries;
        private List<ISafetyTableNode> _currentNodes;

        public SafetyTreeTableComparer(List<ISafetyTableEntry> oldEntries, List<ISafetyTableNode> currentNodes)
        {
            _oldEntries = oldEntries;
            _currentNodes = currentNodes;
        }

        /// <summary>
        /// Returns true only if no difference was found. Both cursors only ever move forward, so
        /// entries that were moved are reported as deleted and inserted rather than as reordered.
        /// With no current nodes, nothing is flagged and the method returns true, even if old
        /// entries exist.
        /// </summary>
        public bool Compare()
        {
            bool bIsDiffFree = true;

            int no = 0;     // Index of element in oldEntryCollection
            int nDeleted = 0;           
            for (int nn = 0; nn < _currentNodes.Count; )
            {
                ISafetyTableNode actNode = _currentNodes[nn];
                ISafetyTableEntry actEntry = _currentNodes[nn].Entry;
                
                // Once the old list is exhausted, every remaining node counts as inserted. This
                // path clears bIsDiffFree, so a table that only has rows appended after the old
                // ones returns false.
                if (no >= _oldEntries.Count)
                {
                    // End oldEntries -> element must be new
                    bIsDiffFree = false;
                    actNode.LineFlags.Inserted = true;
                    actNode.SetFlags(false, true);
                    nn += 1;    // Jump to next entry
                    continue;
                }
                if (actEntry.Id == _oldEntries[no].Id)
                {
                    // ids match

                    // Reset all flags before setting new flags
                    actNode.ResetAllFlags();

                    // Comparison of OutCommented property
                    if (actEntry.OutCommented != _oldEntries[no].OutCommented)
                    {
                        bIsDiffFree = false;
                        actNode.LineFlags.Changed = true;
                        actNode.SetFlags(true, false);
                    }

                    // Comparison of row elements
                    StringWithCompareFlags[] actElements = actNode.GetColumnContentsToCompare();
                    string[] actEntryElements = actEntry.GetColumnContents();
                    string[] oldEntryElements = _oldEntries[no].GetColumnContents();
                    // Column-by-column comparison assumes all three arrays have the same length.
                    // This is checked only in debug builds; in a release build a shorter old array
                    // makes the indexer throw.
                    Debug.Assert(actElements.Length == actEntryElements.Length);
                    Debug.Assert(actEntryElements.Length == oldEntryElements.Length);
                    for (int nAct = 0; nAct < actEntryElements.Length; nAct++)
                    {
                        // Changed entry elements
                        if (actEntryElements[nAct] != oldEntryElements[nAct])
                        {
                            bIsDiffFree = false;
                            actNode.LineFlags.Changed = true;
                            actElements[nAct].Changed = true;
                        }
                    }

                    // Deleted entries in entryCollection before this element
                    if (nDeleted > 0)
                    {
                        actNode.LineFlags.DeletedBefore = nDeleted;
                        nDeleted = 0;
                    }

                    ++nn;
                    ++no;
                }
                else
                {
                    // Node has different ID to the old CollectionEntry

                    // Check if entry exists in older collection version (for determining which versionNode* is deleted)
                    bIsDiffFree = false;

                    // Search for matching id
                    int B;
                    for (B = no; B < _oldEntries.Count; ++B)
                    {
                        if (_oldEntries[B].Id == actEntry.Id)
                        {
                            break;
                        }
                    }
                    if (B < _oldEntries.Count)
                    {
                        // Entry found in older collection
                        // Entries of older version before it were deleted
                        nDeleted = B - no;
                        no = B;
                    }
                    else
                    {
                        // no match
                        actNode.LineFlags.DeletedBefore = nDeleted;

                        // Now check next CurNode to not missing him !!
                        int n1;
                        // The current node's Id is unknown in the rest of the old list. This scan
                        // looks ahead for the old entry at the cursor: if it appears later in the
                        // current list, the nodes before it are new rows. The index no is still
                        // valid here, because the no >= Count case exited earlier.
                        for (n1 = nn; n1 < _currentNodes.Count; ++n1)
                        {
                            if (_oldEntries[no].Id == _currentNodes[n1].Entry.Id)
                            {
                                break;
                            }
                        }
                        // When the old entry is found later, nn moves up to n1 and no stays put.
                        // The next pass then matches that node against the same old entry.
                        if (n1 < _currentNodes.Count)
                        {
                            // Old entry found later -> elements before were inserted
                            for (; nn < n1; ++nn)
                            {
                                _currentNodes[nn].SetFlags(false, true);
                                _currentNodes[nn].LineFlags.Changed = false;
                                _currentNodes[nn].LineFlags.Inserted = true;
                                _currentNodes[nn].LineFlags.DeletedAfter = 0;
                            }
                        }
                        else
                        {
                            // Sets the flags
                            actNode.SetFlags(true, false);
                            actNode.LineFlags.Changed = true;
                            actNode.LineFlags.Inserted = false;
                            actNode.LineFlags.DeletedAfter = 0;
                            
                            ++nn;
                            ++no;
                        }
                    }
                }
            }

            // Mark entries after the last node as deleted if the old entries have remaining ones
            if (no < _oldEntries.Count && _currentNodes.Count > 0)
            {
                bIsDiffFree = false;
                _currentNodes[_currentNodes.Count - 1].LineFlags.DeletedAfter = _oldEntries.Count - no;
            }
            return bIsDiffFree;
        }
    }

    #endregion class SafetyTreeTableComparer
}
