using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Immutable.
    /// </summary>
    internal class CallerLocation
    {
        private readonly FunctionBlock _fb;
        private readonly Method _method;
        private readonly UniqueVarNameHelper _namesGen;
        private IExpression _pointerOffsetVar; // Lazily initialized on demand.
        private IExpression _boolDummyVar; // Lazily initialized on demand.

	    /// <summary>
	    /// Initializes a new instance of the <see cref="CallerLocation"/> class.
	    /// </summary>
	    /// <param name="fb">The function block.</param>
	    /// <param name="method">The method.</param>
	    /// <param name="namesGen">The names gen.</param>
	    internal CallerLocation(FunctionBlock fb, Method method, UniqueVarNameHelper namesGen)
        {
            System.Diagnostics.Debug.Assert(fb != null, "fb != null");
            System.Diagnostics.Debug.Assert(method != null, "method != null");
            System.Diagnostics.Debug.Assert(namesGen != null, "namesGen != null");

            _fb = fb;
            _method = method;
            _namesGen = namesGen;
        }

	    /// <summary>
	    /// Gets the function block.
	    /// </summary>
	    /// <value>
	    /// The function block.
	    /// </value>
	    internal FunctionBlock FB
        {
            get { return _fb; }
        }

	    /// <summary>
	    /// Gets the method.
	    /// </summary>
	    /// <value>
	    /// The method.
	    /// </value>
	    internal Method Method
        {
            get { return _method; }
        }

	    /// <summary>
	    /// Gets the names gen.
	    /// </summary>
	    /// <value>
	    /// The names gen.
	    /// </value>
	    internal UniqueVarNameHelper NamesGen
        {
            get { return _namesGen; }
        }

	    /// <summary>
	    /// Gets the pointer offset variable.
	    /// </summary>
	    /// <param name="lmHelp">The lmHelp.</param>
	    /// <returns></returns>
	    internal IExpression GetPointerOffsetVar(LanguageModelHelper lmHelp)
        {
            // The same variable is returned on each call, so only one INT temporary is declared
            // per method.
            return GetVar(lmHelp, "_visu_temporary_pointeroffset", "INT", ref _pointerOffsetVar);
        }

	    /// <summary>
	    /// Gets the bool dummy variable.
	    /// </summary>
	    /// <param name="lmHelp">The lmHelp.</param>
	    /// <returns></returns>
	    internal IExpression GetBoolDummyVar(LanguageModelHelper lmHelp)
        {
            return GetVar(lmHelp, "_visu_temporary_booldummy", "BOOL", ref _boolDummyVar);
        }

	    /// <summary>
	    /// Gets the variable.
	    /// </summary>
	    /// <param name="lmHelp">The lmHelp.</param>
	    /// <param name="varName">Name of the variable.</param>
	    /// <param name="type">The type.</param>
	    /// <param name="storedVar">The stored variable.</param>
	    /// <returns></returns>
	    private IExpression GetVar(LanguageModelHelper lmHelp, string varName, string type, ref IExpression storedVar)
        {
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");

            // Later calls return a duplicate of the stored expression, so each caller gets its own
            // expression instance while the first caller keeps the stored one.
            if (storedVar != null)
                return lmHelp.Duplicate(storedVar);

            // The name is made unique before declaration so the temporary does not clash with
            // other variables already in the method.
            string uniqueVarName = _namesGen.GetUniqueVarName(varName);
            _method.DeclareVariable(VarInfo.Create(uniqueVarName, type));
            storedVar = lmHelp.CreateVarExpr(uniqueVarName);
            return storedVar;
        }
    }
}
