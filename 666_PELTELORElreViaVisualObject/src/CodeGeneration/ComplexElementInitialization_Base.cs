/*
 * Scans each flattened visual element of a code-generation context for basic type nodes that carry
 * a ComplexElementInitProvider attribute. For each one it creates the provider that the attribute
 * names and records one ProviderEntry, grouping the entries by element Guid. Fill runs a
 * SearchVisitor over each element's type node tree; the visitor returns the occurrences it found
 * and reports problems into the parent's shared error list instead of throwing. GetFbName and
 * GetUsedVariables later read the grouped entries, and GetFbName refuses to run before Fill. A
 * cache keyed by type name lets Fill skip later elements whose type already turned out to have no
 * providers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;




namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    public abstract class ComplexElementInitialization_Base
    {
        private bool _bFilled;

        public void Fill(CodeGenContext cgCon)
        {
            Debug.Assert(cgCon != null, "cgCon != null");
            // Set before scanning, so CheckFilled passes even when the context holds no elements
            // or the scan adds errors.
            _bFilled = true;

            foreach (FlatVisualElementEntry fveEntry in cgCon.AllElementsFlat)
            {
                IVisualElem el = fveEntry.Element;
                ITypeNodeTree tnt = cgCon.DescriptionTrees.GetTypeNodeTree(el.Identification);
                bool bHasFbs = false;
                // Searches when the type name has not been seen yet, or when an earlier element of
                // that type had providers; a type cached as false is skipped. Names compare
                // case-insensitively, so "Lamp" and "lamp" share one cache entry.
                if (_checkedTypes.TryGetValue(el.TypeName, out bHasFbs) == false
                    || bHasFbs == true)
                {
                    SearchVisitor sv = new SearchVisitor(this, el, fveEntry.ElementIndexOrID);
                    sv.CollectComplexElementInitProviderOccurrences(tnt);
                    ICollection<ComplexElementInitOccurence> lstOccurrences = sv.Occurences;
                    if (lstOccurrences != null)
                    {
                        foreach (ComplexElementInitOccurence occ in lstOccurrences)
                        {
                            // Stays false when the visitor found nothing, and that false is what
                            // lets later elements of this type be skipped.
                            bHasFbs = true;
                            AddEntry(cgCon.VisualObject, el, occ, fveEntry.ElementIndexOrID);
                        }
                    }
                    // Only the first element of a type sets the cached flag; later elements of the
                    // same type never change it.
                    if (_checkedTypes.ContainsKey(el.TypeName) == false)
                        _checkedTypes.Add(el.TypeName, bHasFbs);
                }
            }
        }

        /// <summary>
        /// Maps an element's Identification to all provider entries found in that element; AddEntry
        /// fills it.
        /// </summary>
        protected readonly Dictionary<Guid, VisuElementProviders> _elemGuid2Providers = new Dictionary<Guid, VisuElementProviders>();
        private readonly Dictionary<string, bool> _checkedTypes = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public bool HasErrors { get { return _errors.Count > 0; } }
        /// <summary>
        /// Each error pairs its message with the compile position of the element in which it was
        /// found.
        /// </summary>
        protected readonly List<KeyValuePair<string, long>> _errors = new List<KeyValuePair<string, long>>();

        /// <summary>
        /// Holds the provider entries of one visual element in insertion order; it is created with
        /// its first entry, so it is never empty.
        /// </summary>
        protected class VisuElementProviders
        {
            internal VisuElementProviders(ProviderEntry providerEntry)
            {
                _lstProviderEntries = new List<ProviderEntry>();
                this.Add(providerEntry);
            }

            internal void Add(ProviderEntry providerEntry)
            {
                _lstProviderEntries.Add(providerEntry);
            }

            /// <summary>
            /// Returns the first entry whose occurrence type node has the same CRC id number as
            /// typeNode, or null when none matches.
            /// </summary>
            internal ProviderEntry GetProviderEntry(ITypeNode typeNode)
            {
                foreach (ProviderEntry pe in _lstProviderEntries)
                {
                    if (pe.CRCId == typeNode.CRCIdNumber)
                        return pe;
                }
                return null;
            }

            internal ICollection<ProviderEntry> GetAllProviderEntries()
            {
                return _lstProviderEntries;
            }

            /// <summary>
            /// Keeps the first entry for each implementing class Guid and drops later ones,
            /// preserving order; for example, entries with classes A, B, A yield the first A and
            /// then B.
            /// </summary>
            internal ICollection<ProviderEntry> GetUniqueProviderEntries()
            {
                List<ProviderEntry> rgProviderEntries = new List<ProviderEntry>();
                Dictionary<Guid, object> hsh = new Dictionary<Guid, object>();

                foreach (ProviderEntry pe in _lstProviderEntries)
                {
                    Guid gd = pe.ImplementingClass;
                    if (hsh.ContainsKey(gd) == false)
                    {
                        hsh.Add(gd, null);
                        rgProviderEntries.Add(pe);
                    }
                }
                return rgProviderEntries;
            }

            private List<ProviderEntry> _lstProviderEntries;
        }

        /// <summary>
        /// Binds one provider occurrence to its visual element, the element's index or ID, and the
        /// generated FB identifier built by CreateFbIdentifier.
        /// </summary>
        protected class ProviderEntry
        {
            internal ProviderEntry(string stFbName, ComplexElementInitOccurence occurence, IVisualElem ve, VisualElemIndexOrID elemIndexOrID)
            {
                Debug.Assert(stFbName != null);
                Debug.Assert(ve != null);
                _stFbName = stFbName;
                _occurence = occurence;
                _ve = ve;
                _elemIndexOrID = elemIndexOrID;
            }

            public string FbName { get { return _stFbName; } }
            internal long CRCId { get { return this._occurence.TypeNode.CRCIdNumber; } }
            internal Guid ImplementingClass { get { return this._occurence.ImplementingClass; } }
            public IComplexElementInitializationProvider Provider { get { return this._occurence.Provider; } }
            public object Data { get { return this._occurence.ProviderData; } }
            public IVisualElem VisuElem { get { return this._ve; } }
            public VisualElemIndexOrID ElementIndexOrID { get { return this._elemIndexOrID; } }

            /// <summary>
            /// When CompilerVersions.GE_V34_3 is false, the provider's Initialize runs on every
            /// call; otherwise only the first call reaches it.
            /// </summary>
            public void AssureInitialized(IMetaObject moVisu, bool bImplicit)
            {
                if (CompilerVersions.GE_V34_3 == false || _bInitialized == false)
                {
                    _bInitialized = true;

                    IComplexElementInitializationProvider prov = _occurence.Provider;
                    prov.Initialize(moVisu, this._ve, this._occurence.ProviderData, this._stFbName, bImplicit);
                }
            }
            /// <summary>
            /// Reads the element's language model Guids as consecutive pairs, FB Guid first and
            /// method Guid second, one pair per provider. For example, index 1 picks entries 2 and
            /// 3 and needs at least four Guids. If the pair lies beyond the array, both outputs
            /// stay Guid.Empty. The cast throws if the element is not an IVisualElem3.
            /// </summary>
            public void GetLMGuids(int iWhichComplexElementProviderWithinVisuElement, out Guid fbGuid, out Guid methodGuid)
            {
                fbGuid = Guid.Empty;
                methodGuid = Guid.Empty;

                Guid[] lmGuids = ((IVisualElem3)this._ve).GetElementSpecificLanguageModelGuids();
                Debug.Assert(lmGuids.Length >= 2, "lmGuids.Length >= 2");

                int iIndex = (iWhichComplexElementProviderWithinVisuElement * 2);
                if ((iIndex + 1) < (lmGuids.Length))
                {
                    fbGuid = lmGuids[iIndex];
                    methodGuid = lmGuids[iIndex + 1];
                }
            }

            private readonly string _stFbName;
            private readonly ComplexElementInitOccurence _occurence;
            private readonly IVisualElem _ve;
            private readonly VisualElemIndexOrID _elemIndexOrID;
            private bool _bInitialized = false;
        }

        /// <summary>
        /// Immutable record of one provider found during the search: the provider Guid from the
        /// attribute, the created provider, the node's value as provider data, and the node itself.
        /// </summary>
        internal class ComplexElementInitOccurence
        {
            private IComplexElementInitializationProvider _provider;
            private Guid _gdImplementingClass;
            private object _providerData;
            private ITypeNode _typeNode;

            internal ComplexElementInitOccurence(Guid gdImplementingClass, IComplexElementInitializationProvider provider, object providerData, ITypeNode typeNode)
            {
                this._gdImplementingClass = gdImplementingClass;
                this._provider = provider;
                this._providerData = providerData;
                this._typeNode = typeNode;
            }

            internal Guid ImplementingClass { get { return _gdImplementingClass; } }
            internal IComplexElementInitializationProvider Provider { get { return _provider; } }
            internal object ProviderData { get { return _providerData; } }
            internal ITypeNode TypeNode { get { return _typeNode; } }
        }

        /// <summary>
        /// Walks a type node tree and collects one occurrence for each basic node whose attribute
        /// names a provider that can be created. Every problem goes to the parent's error list
        /// rather than being thrown.
        /// </summary>
        private class SearchVisitor : ITypeNodeVisitor
        {

            public SearchVisitor(ComplexElementInitialization_Base parent, IVisualElem ve, VisualElemIndexOrID elemIndexOrID)
            {
                Debug.Assert(parent != null);
                Debug.Assert(ve != null);

                this._ve = ve;
                this._parent = parent;
                this._elemIndexOrID = elemIndexOrID;
                _lstOccurrences = new List<ComplexElementInitOccurence>();
            }

            internal void CollectComplexElementInitProviderOccurrences(ITypeNodeTree tnt)
            {
                tnt.Accept(this);
                // Each occurrence needs an FB Guid and a method Guid from the element, so three
                // occurrences require at least six language model Guids.
                int iPairsNeeded = 2 * _lstOccurrences.Count;
                //Check if element class is IVisualElem3 
                IVisualElem3 ve3 = this._ve as IVisualElem3;
                // This check runs after the walk, so errors found during the walk are listed
                // first; the occurrences are still returned even when this error is added.
                if (_lstOccurrences.Count > 0 && (ve3 == null || ve3.GetElementSpecificLanguageModelGuids().Length < iPairsNeeded))
                {
                    this.AddError(Strings.Error_ComplexElemInit_UnsupportedIVisualElem3_Pattern, _ve.ElementName);
                }
            }

            internal ICollection<ComplexElementInitOccurence> Occurences { get { return this._lstOccurrences; } }

            public void visit(IStructuredTypeNode node)
            {
                this.DoVisit(node);
            }

            public void visit(IArrayTypeNode node)
            {
                this.DoVisit(node);
            }

            public void visit(IPointerTypeNode node)
            {
                this.DoVisit(node);
            }

            public void visit(IBasicTypeNode node)
            {
                this.DoVisit(node);
            }

            public void visit(IDynamicArrayNode node)
            {
                this.DoVisit(node);
            }

            public void visit(IVisualizationNode node)
            {
                this.DoVisit(node);
            }

            /// <summary>
            /// Children are visited before the node itself, so occurrences come out in post-order.
            /// Only basic type nodes are examined; every other node kind is only descended into.
            /// </summary>
            private void DoVisit(ITypeNode tn)
            {
                foreach (object o in tn)
                    ((ITypeNode)o).Accept(this);

                if (tn is IBasicTypeNode)
                {
                    if (tn.Attributes.HasAttribute("ComplexElementInitProvider"))
                    {
                        Guid gd = Guid.Empty;
                        // An unparsable attribute value adds an error and leaves gd empty, and the
                        // check below then skips the node.
                        try
                        {
                            gd = new Guid(tn.Attributes.GetAttributeValue("ComplexElementInitProvider"));
                        }
                        catch
                        {
                            this.AddError(Strings.Error_ComplexElemInit_InvalidGuid_Pattern, "ComplexElementInitProvider", _ve.ElementName);
                        }
                        object oValue = ((IBasicTypeNode)tn).Value;
                        if (gd != Guid.Empty)
                        {
                            // A non-null value becomes the provider data. A null value is an error
                            // for elements named Table or ComboBoxTable, and for any node without
                            // the OptionalComplexElementInitProvider attribute; otherwise the node
                            // is skipped without an error.
                            if (oValue != null)
                                this.AssignProvider(gd, oValue, tn);
                            else
                            {
                                if ("Table".Equals(_ve.ElementName) || "ComboBoxTable".Equals(_ve.ElementName))
                                {
                                    // Table only works with Array
                                    this.AddError(Strings.Error_TableElement_NoArray_Pattern, _ve.InstanceName);
                                }
                                else if (!tn.Attributes.HasAttribute("OptionalComplexElementInitProvider"))
                                {
                                    this.AddError(Strings.Error_ComplexElemInit_NoValue_Pattern, _ve.InstanceName);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// If the provider cannot be created, an error carrying the exception text is recorded
            /// and no occurrence is added for the node.
            /// </summary>
            private void AssignProvider(Guid gd, object oValue, ITypeNode typeNode)
            {
                try
                {
                    IComplexElementInitializationProvider provider = APEnvironment.CreateComplexElementInitializationProvider(gd);

                    _lstOccurrences.Add(new ComplexElementInitOccurence(gd, provider, oValue, typeNode));
                }
                catch (Exception e)
                {
                    string stMsg = string.Format(Strings.Error_ComplexElemInit_MissingProvider_Pattern, _ve.ElementName, e.ToString());
                    this._parent.AddError(stMsg, this.SourcePosition);
                }
            }

            /// <summary>
            /// Formats the pattern with args and records the result at this element's compile
            /// position.
            /// </summary>
            private void AddError(string stErrorFormat, params object[] args)
            {
                string stError = string.Format(stErrorFormat, args);
                this._parent.AddError(stError, this.SourcePosition);
            }

            /// <summary>
            /// Looks up the element's compile position again on every read and sets
            /// AnyGeneratedMethod on it before returning the position value.
            /// </summary>
            private long SourcePosition
            {
                get
                {
                    VisualSourcePosition sp = VisualSourcePosition.GetCompilePositionForElement(_elemIndexOrID);
                    sp.AnyGeneratedMethod = true;
                    return sp.Position;
                }
            }

            private List<ComplexElementInitOccurence> _lstOccurrences;
            private ComplexElementInitialization_Base _parent;
            private IVisualElem _ve;
            private VisualElemIndexOrID _elemIndexOrID;
        }

        /// <summary>
        /// Returns the generated FB name for the provider on typeNode within elem, matched by CRC
        /// id, or null when the element or the node has no entry. It throws
        /// InvalidOperationException before Fill.
        /// </summary>
        public string GetFbName(IVisualElem elem, ITypeNode typeNode)
        {
            string stFbName = null;
            this.CheckFilled();
            VisuElementProviders vep = null;
            if (_elemGuid2Providers.TryGetValue(elem.Identification, out vep))
            {
                ProviderEntry pe = vep.GetProviderEntry(typeNode);
                if (pe != null)
                    stFbName = pe.FbName;
            }
            return stFbName;
        }

        /// <summary>
        /// For each element, collects the variable lists of each distinct provider class,
        /// initializing each entry implicitly first. It does not call CheckFilled, so before Fill
        /// it returns an empty list. Names are not deduplicated across elements.
        /// </summary>
        public IEnumerable<string> GetUsedVariables(VisualObject vo)
        {
            Debug.Assert(vo != null, "vo != null");

            List<string> lstUsedVariables = new List<string>();
            foreach (KeyValuePair<Guid, VisuElementProviders> kvp in _elemGuid2Providers)
            {
                VisuElementProviders vep = kvp.Value;
                if (vep != null)
                {
                    ICollection<ProviderEntry> col = vep.GetUniqueProviderEntries();
                    if (col != null)
                    {
                        foreach (ProviderEntry pe in col)
                        {
                            if (pe.Provider != null)
                            {
                                IComplexElementInitializationProvider prov = pe.Provider;
                                // Const initializations has to be resolved as used
                                pe.AssureInitialized(vo.MetaObject, true);
                                if (prov is IComplexElementVariableListProvider)
                                {
                                    lstUsedVariables.AddRange(((IComplexElementVariableListProvider)prov).VariableList);
                                }
                            }
                        }
                    }
                }
            }
            return lstUsedVariables;
        }

        private void AddError(string msg, long position)
        {
            this._errors.Add(new KeyValuePair<string, long>(msg, position));
        }

        /// <summary>
        /// Guards readers of the provider map that must not run before Fill has populated it.
        /// </summary>
        protected void CheckFilled()
        {
            if (_bFilled == false)
                throw new System.InvalidOperationException("Call ComplexElementInitialization.Fill first");
        }

        /// <summary>
        /// Builds __Visu_ComplexInitialization_ followed by the visual object's Guid and the
        /// element's Guid, each as 32 hex digits without hyphens. When GE_V35_6 holds, an
        /// underscore and the node's CRC id are appended (for example _12345), so two providers in
        /// one element get different names.
        /// </summary>
        private string CreateFbIdentifier(IVisualObject vo, IVisualElem ve, ITypeNode typeNode)
        {
            string stAdditionalUniquifier = string.Empty;
            if (CompilerVersions.GE_V35_6)
            {
                //Add CRC id as unifier
                stAdditionalUniquifier = string.Format("_{0}", typeNode.CRCIdNumber);
            }

            return string.Format("__Visu_ComplexInitialization_{0}_{1}{2}", ((IObject)vo).MetaObject.ObjectGuid.ToString("N"), ve.Identification.ToString("N"), stAdditionalUniquifier);
        }

        /// <summary>
        /// Groups the new entry under the element's Identification and creates the group the first
        /// time that element is seen.
        /// </summary>
        private void AddEntry(IVisualObject vo, IVisualElem ve, ComplexElementInitOccurence occurrence, VisualElemIndexOrID elemIndexOrID)
        {
            ProviderEntry pe = new ProviderEntry(CreateFbIdentifier(vo, ve, occurrence.TypeNode), occurrence, ve, elemIndexOrID);

            VisuElementProviders vep = null;
            if (_elemGuid2Providers.TryGetValue(ve.Identification, out vep))
            {
                vep.Add(pe);
            }
            else
            {
                _elemGuid2Providers.Add(ve.Identification, new VisuElementProviders(pe));
            }
        }
    }
}
