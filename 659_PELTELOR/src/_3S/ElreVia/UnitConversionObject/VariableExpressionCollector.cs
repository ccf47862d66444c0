/*
 * Gathers the distinct variable accesses found in one code string or in a set of expressions. A
 * constructor stores the inputs. Collect then runs an ExpressionFinder over each input and keeps
 * the text of the accesses, sorted and deduplicated. CollectedExpressions returns that array and
 * throws until Collect has filled it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.LanguageModel.ImplicitDeclarations;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.SourceCode;

namespace _3S.ElreVia.UnitConversionObject
{
    class VariableExpressionCollector
    {
        string[] _stsExprs;
        /// <summary>
        /// Stays null until Collect assigns it, which CollectedExpressions uses to detect that
        /// Collect was not called.
        /// </summary>
        string[] _stsCollectedExprs;
        /// <summary>
        /// Passed to every ExpressionFinder; the expression-list constructor always sets it to
        /// true.
        /// </summary>
        bool _bExpression;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stsExprs">Expressions to be searched for variables</param>
        public VariableExpressionCollector(IEnumerable<string> stsExprs)
        {
            if (stsExprs == null)
                throw new ArgumentNullException("stsExprs");
            // Entries equal under the CaseInsensitiveHashtable key comparison collapse to one, so
            // each distinct expression is searched once; the order follows the hashtable's keys,
            // not the input.
            _stsExprs = GetArrayWithoutDuplicates(stsExprs);
            _bExpression = true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stCode">Code to be searched for variables</param>
        /// <param name="bExpression">True, if the code is an expression, false, if the code is a statement.</param>
        public VariableExpressionCollector(string stCode, bool bExpression)
        {
            if (stCode == null)
                throw new ArgumentNullException("stCode");
            _stsExprs = new string[] { stCode };
            _bExpression = bExpression;
        }

        /// <summary>
        /// Get all the variable accesses of given expressions. 
        /// </summary>
        public void Collect()
        {
            // When this flag is false nothing is assigned, so CollectedExpressions still throws
            // after Collect.
            if (CompilerVersions.GE_V35_4)
            {
                // The SortedSet with the default string comparer sorts the accesses and drops
                // identical ToString texts, even when they come from different input expressions.
                SortedSet<string> sortedGatheredAccesses = new SortedSet<string>();
                foreach (string stExpr in _stsExprs)
                {
                    ExpressionFinder expFinder = new ExpressionFinder(stExpr, _bExpression);
                    foreach (IExpression variableAccess in expFinder.FindVariableAccesses())
                    { 
                        sortedGatheredAccesses.Add(variableAccess.ToString());
                    }
                }
                // Copies in sorted order; when no accesses are found this is an empty array, not
                // null, so the getter succeeds.
                _stsCollectedExprs = new string[sortedGatheredAccesses.Count];
                sortedGatheredAccesses.CopyTo(_stsCollectedExprs);
            }
        }

        public string[] CollectedExpressions
        {
            get
            {
                if (_stsCollectedExprs == null)
                    throw new InvalidOperationException("Call Collect() first");
                return _stsCollectedExprs;
            }
        }

        static string[] GetArrayWithoutDuplicates(IEnumerable<string> sts)
        {
            CaseInsensitiveHashtable ciht = new CaseInsensitiveHashtable();
            foreach (string st in sts)
                ciht[st] = null;
            string[] stsRslt = new string[ciht.Count];
            ciht.Keys.CopyTo(stsRslt, 0);
            return stsRslt;
        }

        /// <summary>
        /// Returns a new deduplicated array without changing the stored expressions; for the
        /// single-code constructor it holds just that one string.
        /// </summary>
        public string[] DeleteDuplicates()
        {
            return GetArrayWithoutDuplicates(_stsExprs);
        }
    }
}
