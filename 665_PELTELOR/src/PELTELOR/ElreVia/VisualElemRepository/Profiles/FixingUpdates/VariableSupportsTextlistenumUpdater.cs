/*
 * Converts the DataArray of Table elements from a plain expression string to a text list
 * enumeration when the "VisuElemsWinControls" library is upgraded across version 3.5.13.0.
 * SetProfiles records the old and new library versions, and IsToUpdate selects objects that cross
 * that version upward and contain a Table. Update precompiles each DataArray expression and
 * replaces it only when the expression is an array whose enum base type carries the
 * "textlistenumeration" attribute.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    sealed class VariableSupportsTextlistenumUpdater : IOneTimeProfileSwitchUpdater
    {
        private Version _VersionLibOld;
        private Version _VersionLibNew;

        public int Ordinal
        {
            get { return 4500; }
        }

        public void EndCheckForUpdate()
        {
        }

        public bool IsToUpdate(IVisualObject vo)
        {
            // Unless SetProfiles found the library in both profiles, no object is updated.
            if (_VersionLibNew == null || _VersionLibOld == null)
            {
                return false;
            }
            var newTextProperties = new Version(3, 5, 13, 0);

            IVisualElemList list = vo.VisualElemList;
            if (list != null && _VersionLibOld < newTextProperties && _VersionLibNew >= newTextProperties)
            {
                IFlatVisualElementList flatVisuElemList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisuElemList.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in flatVisuElemList)
                {
                    if (elem.ElementName.Equals("Table"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the first library titled "VisuElemsWinControls" from each profile. A null profile,
        /// or a missing library, leaves the field at its previous value.
        /// </summary>
        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            if (oldProfile != null)
            {
                foreach (SingleLibraryInformation lib in oldProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (lib.Title.Equals("VisuElemsWinControls"))
                    {
                        _VersionLibOld = lib.Version;
                        break;
                    }
                }
            }
            if (newProfile != null)
            {
                foreach (SingleLibraryInformation lib in newProfile.ProfileInfo.Libraries._Libraries)
                {
                    if (lib.Title.Equals("VisuElemsWinControls"))
                    {
                        _VersionLibNew = lib.Version;
                        break;
                    }
                }
            }
        }


        public void StartCheckForUpdate(int projectHandle)
        {
        }

        public void Update(IVisualObject vo)
        {
            if (vo != null)
            {
                IFlatVisualElementList flatVisuElemList = APEnvironment.CreateFlatVisualElementWrapper();
                flatVisuElemList.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in flatVisuElemList)
                {
                    if ((elem.DescriptionTree != null) && (elem.DescriptionTree.TypeNodes != null) && (
                        elem.ElementName.Equals("Table")))
                    {
                        foreach (ITypeNode node in elem.DescriptionTree.TypeNodes)
                        {
                            // Only top-level DataArray nodes of basic type are looked at.
                            if (node.Name.Equals("DataArray") && node is IBasicTypeNode)
                            {
                                IBasicTypeNode child = (IBasicTypeNode)node;
                                // Only string values are converted. Once a value has been replaced
                                // by an enumeration info it is no longer a string, so a repeated
                                // Update leaves it alone.
                                if (child.Value is String)
                                {
                                    // precompile the variable used for DataArray
                                    Guid applicationGuid = Utilities.GetApplicationGuid(vo.MetaObject.ProjectHandle,
                                        vo.MetaObject.ObjectGuid);
                                    IPreCompileContext preCtx = APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);

                                    // Without a precompile context for the application, the value
                                    // stays a string.
                                    if (preCtx != null)
                                    {
                                        string expression = child.Value.ToString();
                                        IExpressionInfo expressionInfo =
                                            preCtx.GetExpressionInfo(vo.MetaObject.ObjectGuid, expression);
                                        if (this.IsTextListEnumerationInTable(expressionInfo, preCtx))
                                        {
                                            ITextListEnumerationInfo2 e =
                                                APEnvironment.CreateTextListEnumerationInfo() as
                                                    ITextListEnumerationInfo2;
                                            // The enumeration info keeps the original expression
                                            // text and its resolved type.
                                            e.Initialize(expression, expressionInfo.Type, true);
                                            child.Value = e;
                                        }
                                    }
                                }
                            }
						}
					}
				}
			}
		}
    
        /// <summary>
        /// Checks whether or not an expression is an array of a text list enumeration.
        /// </summary>
        private bool IsTextListEnumerationInTable(IExpressionInfo expInfo, IPreCompileContext pcc)
        {
            bool bIsTextListEnum = false;
            if ((expInfo != null) && (expInfo.Type != null)  && expInfo.Type.Class == TypeClass.Array)
            {
                if (expInfo.Type.Class == TypeClass.Array)
                {
                    IArrayType array = expInfo.Type as IArrayType;
                    if (array != null)
                    {
                        if (array.Base.Class == TypeClass.Enum)
                        {
                            // The scope is created with an empty GUID and asked for the identifier
                            // named by the enum type's string form. Only the first identifier
                            // found has its signature checked for the attribute.
                            IPrecompileScope5 pcs = pcc.CreatePrecompileScope(Guid.Empty) as IPrecompileScope5;
                            if (pcs != null)
                            {
                                IIdentifierInfo[] names = pcs.GetIdentifierInfo(array.Base.ToString());
                                if (names.Length > 0)
                                {
                                    if (names[0].Signature != null)
                                    {
                                        bIsTextListEnum = names[0].Signature.HasAttribute("textlistenumeration");
                                    }
                                }
                            }
                        }
                    }
                }
                return bIsTextListEnum;
            }
            // Expressions that are untyped or are not arrays end here with false.
            return bIsTextListEnum;
        }
    }
}
