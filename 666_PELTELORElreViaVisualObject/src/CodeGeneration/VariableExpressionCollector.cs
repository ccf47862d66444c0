/*
 * Gathers the distinct variable-access expressions found in a set of visualization expressions or
 * in one block of code. One constructor stores the inputs as an array with case-insensitive
 * duplicates removed. The other stores a single code string, with a flag saying whether it is
 * parsed as an expression or as statements. Collect must run before CollectedExpressions is read.
 * It uses a fresh expression finder per input and registers this object as the finder's exception
 * handler, so parse failures become error messages in the visual message list. It then stores the
 * text of every access found, without duplicates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;
using VisualMessage = PELTELOR.ElreVia.VisualElem.VisualMessage;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// This class collects sample variable accesses in expressions in visualizations.
    /// </summary>
    class VariableExpressionCollector : IExpressionFinderExceptionHandler
    {
        #region fields

        /// <summary>
        /// Inputs handed to the finder one by one; after the code-string constructor this holds
        /// exactly one element.
        /// </summary>
        private string[] _stsExprs;

        /// <summary>
        /// All collected sample expressions
        /// </summary>
        private string[] _stsCollectedExprs;
        /// <summary>
        /// True if exprs are expressions, false if exprs are statements
        /// </summary>
        private bool _bExpression;

        #endregion

        #region ctors

        /// <summary>
        /// Constructor for expressions
        /// </summary>
        /// <param name="stsExprs">The sample expressions</param>
        public VariableExpressionCollector(IEnumerable<string> stsExprs)
        {
            if (stsExprs == null) 
            {
                throw new ArgumentNullException("stsExprs");
            }

            // Strings differing only in case collapse to one entry, e.g. "a.b" and "A.B" are
            // scanned once.
            _stsExprs = GetArrayWithoutDuplicates(stsExprs);
            
            _bExpression = true;

        }

        /// <summary>
        /// Constructor for statements
        /// </summary>
        /// <param name="stCode">code containing the sample statements</param>
        public VariableExpressionCollector(string stCode, bool bExpression)
        {
            if (stCode == null)
            {
                throw new ArgumentNullException("stCode");
            }

            _stsExprs = new string[] { stCode };

            
            // This constructor still parses the code as an expression when bExpression is true.
            _bExpression = bExpression;

        }

        #endregion

        #region impl
        public void Collect()
        {
            // In the newer-compiler mode results go into a SortedSet, so exact duplicates merge
            // and the array comes out sorted, while spellings differing only in case stay
            // separate.
            if (CompilerVersions.GE_V35_1)
            {
				SortedSet<string> collectedExpressions = new SortedSet<string>();
				foreach (string expression in this._stsExprs)
                {
                    // A new finder is created per input, and each one reports its exceptions back
                    // to HandleException.
                    IExpressionFinder finder = APEnvironment.CreateExpressionFinder();
                    finder.Initialize(this);
                    foreach (IExpression scanResult in finder.FindVariableAccesses(expression, _bExpression))
                    {
                        collectedExpressions.Add(scanResult.ToString());
                    }
                }
				this._stsCollectedExprs = new string[collectedExpressions.Count];
                collectedExpressions.CopyTo(this._stsCollectedExprs);
				return;
            }
			CollectBefore351();    
		}

        public void HandleException(Exception ex)
        {
            // Fills the localized pattern with the exception message and adds it as an error with
            // an empty Guid.
            string sMessage = String.Format(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "InvalidExpression_Pattern"), ex.Message);
            Common.AddVisualMessage(new VisualMessage(Guid.Empty, -1, sMessage, Severity.Error));
        }

		#region Depricated methods
		/// <summary>
		/// Collects variable accesses from the expressions
		/// </summary>
		private void CollectBefore351()
		{
			// Here results are keyed case-insensitively, so "X" and "x" count once, and the array
			// order follows the hashtable's key order.
			CaseInsensitiveHashtable collectedExpressions = new CaseInsensitiveHashtable();

			foreach (string expression in _stsExprs)
			{
				IExpressionFinder finder = APEnvironment.CreateExpressionFinder();
				
				finder.Initialize(this);
				foreach (IExpression scanResult in finder.FindVariableAccesses(expression, _bExpression))
				{
					collectedExpressions[scanResult.ToString()] = scanResult;
				}
			}

			_stsCollectedExprs = new string[collectedExpressions.Count];
			collectedExpressions.Keys.CopyTo(_stsCollectedExprs, 0);
		} 
		#endregion
		#endregion

		#region interface

		/// <summary>
        /// An array of all collected expressions.
        /// </summary>
        public string[] CollectedExpressions
        {
            get
            {
                // Null until Collect runs, so reading earlier throws rather than returning an
                // empty array.
                if (_stsCollectedExprs == null)
                {
                    throw new InvalidOperationException("Call Collect() first");
                }
                return this._stsCollectedExprs;
            }
        }
        #endregion

        private static string[] GetArrayWithoutDuplicates(IEnumerable<string> sts)
        {
            Debug.Assert(sts != null);
            CaseInsensitiveHashtable caseInsensitiveHashtable = new CaseInsensitiveHashtable();
            foreach (string st in sts)
            {
                // Only the keys matter; a repeated string simply overwrites the same key with
                // null.
                caseInsensitiveHashtable[st] = null;
            }
            string[] result = new string[caseInsensitiveHashtable.Count];
            caseInsensitiveHashtable.Keys.CopyTo(result, 0);
            return result;
        }
    }
}
