/*
 * Hands out names that do not clash: variable names that are unique within each signature, and
 * signature names that are unique overall, both compared case-insensitively. A clash is resolved
 * by appending an underscore and a number. CompoundAddMethodHelper separately builds a method
 * table that reuses the Guid of any name already present in a given original table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;


namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    public class CompoundAddMethodHelper
    {
        internal CompoundAddMethodHelper(Hashtable htOrigMethods)
        {
            _htOrigMethods = htOrigMethods;
        }

        /// <summary>
        /// A name already in the original table keeps that table's Guid; only new names take the
        /// given guid.
        /// </summary>
        public void AddMethod(string stName, Guid guid)
        {
            if (_htOrigMethods.ContainsKey(stName))
                // Reuse shared method
                _htResultingMethods[stName] = _htOrigMethods[stName];
            else
                _htResultingMethods[stName] = guid;
        }

        /// <summary>
        /// Exposes the table built so far; it holds only names passed to AddMethod.
        /// </summary>
        internal Hashtable _Result { get { return _htResultingMethods; } }

        private Hashtable _htOrigMethods;
        private Hashtable _htResultingMethods = new CaseInsensitiveHashtable();
    }

    public class UniqueIdentifierGenerator
    {
        /// <summary>
        /// Per-signature set of taken names, plus the number at which the next suffix search
        /// starts.
        /// </summary>
        private class HashtableIntTuple
        {
            private CaseInsensitiveHashtable _ht = new CaseInsensitiveHashtable();
            private int _iIndex;

            public int FreeIndex { get { return _iIndex; } }
            public void Add(string stVar, int iIndex)
            {
                _ht.Add(stVar, null);
                _iIndex = iIndex;
            }
            public bool Contains(string stVar) { return _ht.Contains(stVar); }
        }



        //All already defined variables mapped from signature to a collection of variable names
        private Hashtable _htDefinedVariables = new CaseInsensitiveHashtable();

        //All already defined signatures
        private Hashtable _htDefinedSignatures = new CaseInsensitiveHashtable();

        public UniqueIdentifierGenerator()
        {
        }

        /// <summary>
        /// The suffix counter is shared by all base names within one signature. Asking twice for a
        /// gives a, then a_0, and stores 1; asking twice for b afterwards gives b, then b_1.
        /// </summary>
        public string GetUniqueVariableName(string stSign, string stBaseName)
        {
            int iIndex = FirstFreeVarIndex(stSign);
            string stNewDecl = stBaseName;
            string stUniqueNameFormat = stBaseName + "_{0}";
            while (IsDefinedVariable(stSign, stNewDecl))
            {
                stNewDecl = string.Format(stUniqueNameFormat, iIndex++);
            }

            AddDefinedVariable(stSign, stNewDecl, iIndex);
            return stNewDecl;
        }

        /// <summary>
        /// The counter restarts at 0 on each call, so repeated requests for S give S, S_0 and S_1,
        /// each call probing the earlier names again.
        /// </summary>
        public string GetUniqueSignatureName(string stBaseName)
        {
            int iCounter = 0;
            string stSigName = stBaseName;
            string stUniqueNameFormat = stBaseName + "_{0}";
            while (_htDefinedSignatures.ContainsKey(stSigName))
            {
                stSigName = string.Format(stUniqueNameFormat, iCounter++);
            }
            Debug.Assert(_htDefinedSignatures.ContainsKey(stSigName) == false);
            this._htDefinedSignatures.Add(stSigName, null);
            return stSigName;
        }

        /// <summary>
        /// Null entries are skipped; each listed signature then counts as taken, so
        /// GetUniqueSignatureName appends a suffix for it.
        /// </summary>
        public void AddDefinedGlobalSignature(IEnumerable<string> signs)
        {
            foreach (string stSign in signs)
            {
                if (stSign == null)
                    continue;

                //Attention: Overwrites existing variable definitions per purpose
                this._htDefinedSignatures[stSign] = null;
            }
        }

        private void AddDefinedVariable(string stSign, string stVar, int iIndex)
        {
            //Add var to appropriate signature
            HashtableIntTuple htVariables = (HashtableIntTuple)_htDefinedVariables[stSign];
            if (htVariables == null)
                _htDefinedVariables.Add(stSign, htVariables = new HashtableIntTuple());

            htVariables.Add(stVar, iIndex);
        }

        private bool IsDefinedVariable(string stSign, string stVar)
        {
            if (!_htDefinedVariables.ContainsKey(stSign))
                return false;

            HashtableIntTuple htVariables = (HashtableIntTuple)_htDefinedVariables[stSign];
            Debug.Assert(htVariables != null);
            return htVariables.Contains(stVar);
        }

        /// <summary>
        /// A signature with no variables starts the suffix search at 0.
        /// </summary>
        private int FirstFreeVarIndex(string stSign)
        {
            if (!_htDefinedVariables.ContainsKey(stSign))
                return 0;

            HashtableIntTuple htVariables = (HashtableIntTuple)_htDefinedVariables[stSign];
            return htVariables.FreeIndex;
        }
    }
}
