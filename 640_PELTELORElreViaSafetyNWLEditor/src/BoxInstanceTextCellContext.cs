/*
 * Supplies the input assistant for a text cell that names a box instance, offering a single
 * instance-calls category with the write-access flag cleared. Its two callbacks filter what the
 * category lists. Sub-signatures are rejected. Variables are accepted when no filter type is set,
 * when their type or array element type equals FilteredBoxType, or when a user-defined type's name
 * expression ends in the filter's text. FilteredBoxType is read by the callback each time it runs,
 * so it must be set before the assistant is shown for the filter to apply.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public class BoxInstanceTextCellContext : AbstractTextCellContext
    {
        public BoxInstanceTextCellContext()
            : base ()
           
        {
        
        }

        #region AbstractTextCellContext Overrides

        public override IInputAssistantCategory[] CollectInputAssistantCategories()
        {
            IInputAssistantCategory[] categories = new IInputAssistantCategory[1];

            IInstanceCallsInputAssistantCategory catInstances = APEnvironment.CreateInstanceCallsInputAssistantCategory();
            catInstances.Name = Strings.Instances;
            catInstances.SetFlag(CategoryFlags.WriteAccess, false);

            // Both handlers are bound to this instance, so they see the current value of
            // _filteredBoxType when the category calls them.
            catInstances.CallbackSubSignature = new AcceptSubSignatureEventHandler(OnInputAssistantInstanceCallsAcceptSubSignature);
            catInstances.CallbackVariable = new AcceptVariableEventHandler(OnInputAssistantInstanceCallsAcceptVariable);
            categories[0] = catInstances;
            return categories;
        }
        private bool OnInputAssistantInstanceCallsAcceptSubSignature(IPreCompileContext pcc, ISignature signature, ISignature signSub)
        {
            // Returns false for every sub-signature, whatever the arguments.
            bool bReturn = false;
            return bReturn;
        }

        private bool OnInputAssistantInstanceCallsAcceptVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            // With no filter set, every variable is listed.
            if (_filteredBoxType == null)
            {
                return true;
            }
            
            ICompiledType2 eType = variable.Type as ICompiledType2;

            if (eType != null)
            {
                // For an array, the element type is compared instead of the array itself, so an
                // array of the box type is also accepted.
                if (eType.Class == TypeClass.Array)
                {
                   IArrayType arrayType = eType as IArrayType;
                   eType = arrayType.Base as ICompiledType2;
                }

                if (eType.IsEqual(_filteredBoxType))
                {
                    return true;
                }
                if (eType.Class == TypeClass.Userdef)
                {
                    IUserdefType2 userType = eType as IUserdefType2;

                    if (userType != null)
                    {
                        ICompoAccessExpression cme = userType.NameExpression as ICompoAccessExpression;

                        if (cme != null)
                        {                      
                            // Compares only the right part of the name expression, ignoring case.
                            // For example, a filter whose text is "TON" matches a right part
                            // "ton".
                            if (String.Equals(_filteredBoxType.ToString(), cme.Right.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                return true;
                            } 
                        }
                    }
                }


                // The type is known but matched neither test, so the variable is hidden.
                return false;
            }

            // Variables whose type is not an ICompiledType2 are not filtered out.
            return true; 
        }

        public override bool HasInputAssistant
        {
            get
            {
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Null by default, which turns filtering off.
        /// </summary>
        private ICompiledType _filteredBoxType = null;

        public ICompiledType FilteredBoxType
        {
            get
            {
                return _filteredBoxType;
            }
            set
            {
                _filteredBoxType = value;
            }
        }
    }
}
