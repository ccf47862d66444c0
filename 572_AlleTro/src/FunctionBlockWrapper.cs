/*
 * Holds one function block's instance type, name and object Guid, and builds a box-tree box for it
 * from the block's signature on first request. GetFunctionBlock caches the first box it gets,
 * whether built here or passed in through SetLegacyFunctionBlock, so later calls return that same
 * box whatever task Guid they pass. CreateFunctionBlock turns the signature's input variables into
 * input params and operands, sets the call type and instance expression for each operator kind,
 * then appends output params and operands. CompareTo orders wrappers by FBName.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.NWLObject;

namespace AlleTro
{
	public class FunctionBlockWrapper : IComparable
	{
		/// <summary>
		/// Set from the constructor's stInstanceName argument and read back through InstanceType.
		/// </summary>
		string _stInstanceType;
		Guid _objectGuid;
		string _stFBName;
		IBoxTreeBox _fb;

		public FunctionBlockWrapper(string stInstanceName, string stFBName, Guid objectGuid)
		{
			_stInstanceType = stInstanceName;
			_stFBName = stFBName;
			_objectGuid = objectGuid;
		}

		/// <summary>
		/// The task Guid is used only on the first call, while nothing is cached; after that it is
		/// ignored.
		/// </summary>
		public IBoxTreeBox GetFunctionBlock(Guid taskObjectGuid)
		{
			if (_fb == null)
			{
				_fb = this.CreateFunctionBlock(taskObjectGuid);
			}
			return _fb;
		}		

        /// <summary>
        /// Filling the cache here means GetFunctionBlock returns this box and never builds one from
        /// the signature.
        /// </summary>
        public void SetLegacyFunctionBlock(IBoxTreeBox functionBlock)
        {
            if (functionBlock == null)
            {
                throw new ArgumentNullException("functionBlock == null");
            }
            _fb = functionBlock;
        }


        /// <summary>
        /// For an instance type with exactly three dot-separated parts, e.g. "A.B.C", this returns
        /// the middle part "B"; for "A.B" or "A.B.C.D" it returns an empty string.
        /// </summary>
        public string GetBaseName()
        {
            string[] types = InstanceType.Split(new char[] { '.' });
            if (types.Length == 3)
            {
                return types[1];
            }
            return string.Empty;
        }

        public string FBName
        {
            get { return _stFBName; }
        }

        public string InstanceType
        {
            get { return _stInstanceType; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

		private IBoxTreeBox2 CreateFunctionBlock(Guid TaskObjectGuid)
		{

            Instance instance;
     
			IBoxTreeOperand inputParam = null;
            Operator fctNeedsParentheses;
			string boxType = this.FBName;

            int installationHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IBoxTreeBox2 functionBlock = APEnvironment.CreateBoxTreeBox();
			functionBlock.BoxType = boxType;
            functionBlock.Instance.OperandExpr = this.InstanceType;

			// Get Signature of the FunctionBlock
            ISignature2 sigFB = SigHelper.FindSignatureByBoxName(installationHandle, TaskObjectGuid, this.FBName, out fctNeedsParentheses, out Operator dummy, out instance, true, false);

            /* Get declarations of the FunctionBlock */
            if (sigFB != null)
			{
                IVariable2[] vars = SigHelper.LMM4_GetAllVariables(sigFB, true);

				// Add Inputs & Outputs
				foreach (IVariable2 fbvar in vars)
				{
					if (fbvar.HasFlag(VarFlag.Input))
					{
						string stInitOp = string.Empty;
						
                        // HACK for older FB s that do not pass org. name as variable name
						string stVarName = fbvar.OrgName;
						string stVarType = fbvar.Type.ToString();
					    
						functionBlock.InputParams.AppendParam(stVarName, stVarType);
						
						//  Add References
						inputParam = APEnvironment.CreateBoxTreeOperand();
						
						// Machine Module created by box?
						if (fbvar.HasFlag(VarFlag.Deviceable))
						{
							// Only deviceable inputs of a machine module type get a prefilled
							// operand: the prefix, the variable's name, a dot, then the substring
							// constant joined to GetBaseName. Every other input gets an empty
							// operand expression.
							string strFBName = RefactoringConstants.SC_SUBSTRING + GetBaseName();
                            if (AlleTroHelper.IsMachineModuleType(stVarType))
							{
    							stInitOp = RefactoringConstants.MM_PREFIX + fbvar.OrgName + "." + strFBName;
							}
							else
							{
								stInitOp = string.Empty;
							}
						}

						inputParam.Operand.OperandExpr = stInitOp;
						functionBlock.AppendInputItem(inputParam);
					}
				}

				// Every call kind except the default appends one null output item before the
				// outputs loop. Methods whose instance can be empty get a blank instance
				// expression; the indirect kinds, and indirect calls whose instance must be empty,
				// get null.
				functionBlock.CallType = fctNeedsParentheses;
				switch (fctNeedsParentheses)
				{
				case Operator.Function:
					functionBlock.Outputs.AppendOutputItem(null);
					break;
				case Operator.Method:
                    if (instance == Instance.CanBeEmpty)
                    {
                        functionBlock.Instance.OperandExpr = " ";
                    }
					functionBlock.Outputs.AppendOutputItem(null);
					break;
				case Operator.IndirectCall:
					if (instance == Instance.MustBeEmpty)
					{
						functionBlock.Instance.OperandExpr = null;
					}
					functionBlock.Outputs.AppendOutputItem(null);
					break;
				case Operator.MethodIndirect:
					functionBlock.Outputs.AppendOutputItem(null);
					functionBlock.Instance.OperandExpr = null;
					break;
				case Operator.Indirect:
					functionBlock.Outputs.AppendOutputItem(null);
					functionBlock.Instance.OperandExpr = null;
					break;
				default:
					functionBlock.Instance.OperandExpr = null;
					break;
				}
                
				// The first output parameter appends no operand item, and each later one appends a
				// fresh operand.
				bool isFirstParamInMethod = true;

				foreach (IVariable2 fbvar in vars)
				{

					if (fbvar.HasFlag(VarFlag.Output) && !fbvar.HasFlag(VarFlag.Deviceable))
					{
						
						// For an indirect call, an output whose name matches the box type,
						// ignoring case, is listed under a blank name.
						if (fbvar.OrgName.ToUpperInvariant() == functionBlock.BoxType.ToUpperInvariant() && fctNeedsParentheses == Operator.Indirect)
						{
							functionBlock.OutputParams.AppendParam("   ", fbvar.Type.ToString());
						}
						else
						{
							functionBlock.OutputParams.AppendParam(fbvar.OrgName, fbvar.Type.ToString());
						}
						if (!isFirstParamInMethod)
						{
		                    IOperand outputParam = APEnvironment.CreateOperand();
							functionBlock.Outputs.AppendOutputItem(outputParam);
						}
						else
						{
							isFirstParamInMethod = false;
						}
					}
				}
			}

			// When no signature is found, the box carries only its type and instance expression.
			return functionBlock;
		}

		public int CompareTo(object obj)
		{
			if (obj is FunctionBlockWrapper)
			{
				return this.FBName.CompareTo((obj as FunctionBlockWrapper).FBName);
			}
			// Null or any other type returns -1, so this wrapper sorts before it.
			return -1;
		}
    }

}
