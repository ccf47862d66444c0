using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem;
using obj = PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
  /// <summary>
  /// This class holds information about an array which was found to be a valid array.
  /// The array can either have 1 or 2 dimensions.
  /// Additionally it holds the dimensions of the found array.
  /// It can be used to establish the relation between an array and the used dimensions of it.
  /// </summary>
  internal sealed class ArrayInformation
  {
    #region Properties

    /// <summary>
    /// Checks whether the array is a 1-dim-array.
    /// </summary>
    /// <returns>True if it's a 1-dim-array.</returns>
    internal bool Is1Dim { get { return _b1dim; } }

    /// <summary>
    /// Checks whether the array is a 2-dim-array.
    /// </summary>
    /// <returns>True if it's a 2-dim-array.</returns>
    internal bool Is2Dim { get { return _b2dim; } }

	  /// <summary>
	  /// Minimum array index of the first array dimension, is only valid if the array is a 1-dim-array
	  /// or a 2-dim-array.
	  /// </summary>
    internal int Min1stDimension { get { return _iMin1dim; } }

	  /// <summary>
	  /// Maximum array index of the first array dimension, is only valid if the array is a 1-dim-array
	  /// or a 2-dim-array.
	  /// </summary>
    internal int Max1stDimension { get { return _iMax1dim; } }

	  /// <summary>
	  /// Minimum array index of the second array dimension, is only valid if the array is a 2-dim-array.
	  /// </summary>
    internal int Min2ndDimension { get { return _iMin2dim; } }

	  /// <summary>
	  /// Maximum array index of the second array dimension, is only valid if the array is a 2-dim-array.
	  /// </summary>
    internal int Max2ndDimension { get { return _iMax2dim; } }

    #endregion

    #region Public Methods

	  /// <summary>
	  /// Checks whether the current instance describes an array which has the same array structure as
	  /// the other array.
	  /// </summary>
	  /// <param name="other">The other array to check.</param>
	  /// <returns>True if both arrays have the same array structure.</returns>
    internal bool HasSameStructure(ArrayInformation other)
    {
      bool b = true;

      // both must be 1-dim or 2-dims
      if (b)
      {
        // A 1-dim array never matches a 2-dim array. The following checks run only while b is
        // still true, and other must not be null.
        b = ( Is1Dim && other.Is1Dim )
          || ( Is2Dim && other.Is2Dim );
      } // both must be 1-dim or 2-dims

      // 1-dims must be equal
      if (b)
      {
        // The bounds must match exactly. For example, [0..9] and [1..10] differ even though both
        // have ten entries.
        b = Min1stDimension == other.Min1stDimension &&
            Max1stDimension == other.Max1stDimension;
      } // 1-dims must be exactly equal

      // 2-dims must be equal
      if (b && Is2Dim)
      {
        // Second-dimension bounds are compared only for 2-dim arrays; for 1-dim arrays they stay
        // 0.
        b = Min2ndDimension == other.Min2ndDimension &&
            Max2ndDimension == other.Max2ndDimension;
      } // 2-dims must be exactly equal

      return b;
    } // HasSameStructure

	  /// <summary>
	  /// Checks whether the expression is an array and if so, which dimensions it has.
	  /// The array structure is stored in an ArrayInformation.
	  /// </summary>
	  /// <param name="projectHandle">The project handle of the object containing the expression. Is needed to construct the context.</param>
	  /// <param name="visuObjectGuid">The guid of the object containing the expression. Is needed to construct the context.</param>
	  /// <param name="expression">The expression which is tested to be an array, can be a constant, system variable or a variable referencing 
    /// an array.</param>
	  /// <returns>An ArrayInformation instance describing the array found or null if the expression isn't an array.</returns>
    internal static ArrayInformation GetIfArray( int projectHandle, Guid visuObjectGuid, string expression )
    {
      Guid stAppGuid, stScope;
      GetLanguageModelContext(projectHandle, visuObjectGuid, out stAppGuid, out stScope);

      // Both placeholders are looked up in the same expression. For example, "arr[$FIRSTDIM$]"
      // yields only a first-dimension access.
      ArrayAccessInfo first = GetFirstDimArrayVar(expression);
      ArrayAccessInfo second = GetSecondDimArrayVar(expression);
      ArrayInformation result = new ArrayInformation();

      // first dimension
      if (false == GetRelevantDimensions(stAppGuid, stScope, first,
          out result._iMin1dim, out result._iMax1dim))
      {
        // Without a resolvable first dimension the result is null, even if a second-dimension
        // access was found.
        return null;
      } // first dimension failed

      // second dimension check
      if ( second == null )
      {
        // With no second-dimension access the array counts as 1-dim, and the second-dimension
        // bounds stay 0.
        result._b1dim = true;
        return result;
      }

      // second dimension
      // means we've have a 2-dim-array which has to be casted so that we
      // can request the dimensions of the second dimension
      if (false == GetRelevantDimensions(stAppGuid, stScope, second,
        out result._iMin2dim, out result._iMax2dim))
      {
        return null;
      } // second dimension failed

      // Exactly one of the two flags is set on every returned instance.
      result._b2dim = true;
      return result;

    } // IsArray

	  /// <summary>
	  /// Gets the app guid and the scope of a visualization.
	  /// </summary>
	  /// <param name="projectHandle">The project handle of the object containing the expression.</param>
	  /// <param name="visuObjectGuid">The guid of the object containing the expression.</param>
	  /// <param name="appGuid">The app guid.</param>
    /// <param name="scope">The scope.</param>
	  /// <remarks>
	  /// This description of app guid and scope is usually not correct but what we need here.
	  /// </remarks>
    private static void GetLanguageModelContext(int projectHandle, Guid visuObjectGuid, out Guid appGuid, out Guid scope)
    {
      obj.IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, visuObjectGuid);
      // The visualization's parent object serves as the application, and the visualization itself
      // serves as the scope.
      appGuid = mos.ParentObjectGuid;
      scope = visuObjectGuid;
    } // GetLanguageModelContext

	  /// <summary>
	  /// Tries to gets the base array expression of the first dimension. 
	  /// </summary>
	  /// <param name="stOrgExpr">The expression to query.</param>
	  /// <returns>The base array expression of the first dimension or null.</returns>
    private static ArrayAccessInfo GetFirstDimArrayVar(string stOrgExpr)
    {
      return GetArrayVar(stOrgExpr, "$FIRSTDIM$");
    }

	  /// <summary>
	  /// Tries to gets the base array expression of the second dimension. 
	  /// </summary>
	  /// <param name="stOrgExpr">The expression to query.</param>
	  /// <returns>The base array expression of the second dimension or null.</returns>
    private static ArrayAccessInfo GetSecondDimArrayVar(string stOrgExpr)
    {
      return GetArrayVar(stOrgExpr, "$SECONDDIM$");
    }

	  /// <summary>
	  /// Checks whether the yielded result aligns to a given index pattern. If so, the matching part is returned.
	  /// </summary>
	  /// <param name="stOrgExpr">The expression to query.</param>
	  /// <param name="stIndexPlaceholder">The index pattern to check against wich only allows a single occurence.</param>
    private static ArrayAccessInfo GetArrayVar( string stOrgExpr, string stIndexPlaceholder )
    {
      // Without '[' there can be no index access, so nothing is parsed and null is returned.
      if (stOrgExpr.Contains("["))
      {
        // we have to replace the index-placeholders otherwise the parser cannot work,
        // if we have something like "test[$FIRSTDIM$]"
        // because of the "$" everything is not parsed as we expect
        string patchedIndexPlaceholder = stIndexPlaceholder
          .Replace("$FIRSTDIM$", "__FIRSTDIM__")
          .Replace("$SECONDDIM$", "__SECONDDIM__");

        // Both placeholders are replaced, not only the one searched for, so the other one still
        // parses. For example, "m[$FIRSTDIM$, $SECONDDIM$]" becomes "m[__FIRSTDIM__,
        // __SECONDDIM__]".
        string stPatchOrgExpr = stOrgExpr
          .Replace("$FIRSTDIM$", "__FIRSTDIM__")
          .Replace("$SECONDDIM$", "__SECONDDIM__");

        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stPatchOrgExpr, false, false, false, false);
        // we want to allow underscores
        scanner.AllowMultipleUnderlines = true;
        IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;

        IExpression stExpr = parser.ParseExpression();
        
        ArrayVarChecker vb = new ArrayVarChecker(patchedIndexPlaceholder);
        stExpr.AcceptVisitor(vb);

        System.Collections.Generic.List<ArrayAccessInfo> list = vb.ArrayAccessInfos;
        
        // Only the first matching access is used; later uses of the same placeholder are ignored.
        if ( list != null && 0 < list.Count )
        {
          // we want the first one
          return list[0];
        } // if
        
      } // if

      return null;
    } // GetArrayVar


    /// <summary>
    /// Gets the resulting data type of an expression.
    /// </summary>
    /// <param name="appGuid">The app guid.</param>
    /// <param name="scopeGuid">The scope guid.</param>
    /// <param name="stExpression">The expression to investigate.</param>
    /// <returns>The data type which may be null if the expression type could not be evaluated.</returns>
    private static IType GetTypeOfVariable(Guid appGuid, Guid scopeGuid, string stExpression)
    {
      IPreCompileContext comContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
      System.Diagnostics.Debug.Assert(comContext != null, "comcon != null");

      // The application scope is tried first. The visualization scope is used only if that gives
      // no info or no type.
      Guid scopeToUse = appGuid;
      IExpressionInfo expressionInfo = comContext.GetExpressionInfo(scopeToUse, stExpression);

      if ((null == expressionInfo) || (null == expressionInfo.Type))
      {
        // try the given scope
        scopeToUse = scopeGuid;
        expressionInfo = comContext.GetExpressionInfo(scopeToUse, stExpression);
      }

      if (null == expressionInfo)
      {
        return null;
      }

      // The evaluator uses whichever scope produced the expression info.
      ArrayTypeEvaluator ale = new ArrayTypeEvaluator(comContext, scopeToUse);
      expressionInfo.Expression.AcceptVisitor(ale);

      return ale.GetArrayType();
    } // GetTypeOfVariable

    /// <summary>
    /// Gets the lower and upper limit of a given dimension of an array.
    /// </summary>
    /// <param name="appGuid">Application the array is defined in.</param>
    /// <param name="scopeGuid">Scope in which the defining POU is contained.</param>
    /// <param name="arrayInfo">The variable/symbol/expression which resolves to an array.</param>
    /// <param name="min">The lower bound of the dimension.</param>
    /// <param name="max">The upper bound of the dimension.</param>
    /// <returns>Whether the minimum and maximum bound of the wanted dimension could be retrieved successfully or not.</returns>
    private static bool GetRelevantDimensions(Guid appGuid, Guid scopeGuid, ArrayAccessInfo arrayInfo,
      out int min, out int max)
    {
      // Both bounds are 0 on every failure path.
      min = 0;
      max = 0;

      // if something fails we stop here right away
      if (null == arrayInfo)
      {
        // the message is printed by the caller
        return false;
      }

      IArrayType arrayType = GetTypeOfVariable(appGuid, scopeGuid, arrayInfo.ArrayVar) as IArrayType;

      if (null == arrayType)
      {
        return false;
      }

      // cast down to the dimension in case there are multiple like ARRAY [0..5,0..7] OF INT; -> they are nested accordingly
      int dimIdx = arrayInfo.DimensionIndex;
      // This steps into nested array types until the index fits. For example, with ARRAY [0..5] OF
      // ARRAY [0..7] OF INT, index 1 exceeds the single outer dimension, so the inner array is
      // used with index 0. If the nesting runs out first, the method fails.
      while ( dimIdx >= arrayType.Dimensions.Length )
      {
        arrayType = arrayType.Base as IArrayType;
        --dimIdx;
        if ( arrayType == null )
          return false;
      } // while

      //
      // the available dimension is found, so we can start evaluating
      //

      // we need a valid context for static pous in external libraries
      PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities preCompileUtils = APEnvironment.LanguageModelUtilities.PreCompileUtils;
      System.Diagnostics.Debug.Assert(false == object.ReferenceEquals(null, preCompileUtils));
      
      PELTELOR.ElreVia.LanguageModelUtilities.IEvaluationContext evalContext = preCompileUtils.CreateContext(appGuid, scopeGuid);

      // When a declaring signature is found, the bounds are evaluated in that context instead of
      // the visualization's.
      Guid varScope = preCompileUtils.GetDeclaringSignature(evalContext, arrayInfo.ArrayVar);
      if (varScope != Guid.Empty)
      {
        evalContext = preCompileUtils.CreateContext(appGuid, varScope);
      }
      
      PELTELOR.ElreVia.LanguageModelUtilities.IArrayDimensionEvaluator dimEval = preCompileUtils.CreateArrayDimensionEvaluator(evalContext);
      System.Diagnostics.Debug.Assert(false == object.ReferenceEquals(null, dimEval));

      try
      {
        // For example, ARRAY [1..10] gives min 1 and max 10. Only the evaluator's own exception
        // counts as failure; any other exception propagates.
        dimEval.EvaluateArrayDimension(arrayType.Dimensions[dimIdx], out min, out max);
        return true;
      }
      catch (PELTELOR.ElreVia.LanguageModelUtilities.LanguageModelUtilitiesException)
      {
      }

      return false;
    } // GetRelevantDimensions


    #endregion

    #region Fields

    bool _b1dim;
		bool _b2dim;
		int _iMin1dim;
		int _iMax1dim;
		int _iMin2dim;
    int _iMax2dim;
    
    #endregion
  } // ArrayInformation

  /// <summary>
  /// Describes an array access: the accessed array expression and the index of the accessed dimension.
  /// </summary>
  internal class ArrayAccessInfo
  {
    private string _arrayVar;
    private int _dimensionIndex;

    internal ArrayAccessInfo(string arrayVar, int dimensionIndex)
    {
      _arrayVar = arrayVar;
      _dimensionIndex = dimensionIndex;
    }

    internal string ArrayVar
    {
      get
      {
        return _arrayVar;
      }
    }

    internal int DimensionIndex
    {
      get
      {
        return _dimensionIndex;
      }
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Compares the parts of this access info as they become relevant for the range of the used index.
    /// </summary>
    /// <param name="obj">The other array access to investigate.</param>
    /// <returns>Whether they are semantically equal.</returns>
    public override bool Equals(object obj)
    {
      ArrayAccessInfo other = obj as ArrayAccessInfo;

      if ( other == null )
      {
        return false;
      }
      
      // Equal means the same array expression text (ordinal comparison) and the same dimension
      // index.
      return _arrayVar.Equals(other._arrayVar)
        && (this._dimensionIndex == other._dimensionIndex);
    }
  }
} // PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
