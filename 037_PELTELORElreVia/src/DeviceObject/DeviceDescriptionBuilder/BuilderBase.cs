/*
 * Base classes for builders that assemble an XML element tree from NodeBuilder nodes and a shared
 * BuilderContext. A builder may be given an ordered list of allowed child names. InsertChild then
 * keeps children grouped in that order, whatever order they arrive in; a builder without the list
 * simply appends. String and file references are cloned under a name the caller picks.
 * CheckUniqueRef records language, identifier and value in the context, so one identifier cannot
 * carry two different values within one language. LockAbleBuilderBase adds a lock flag that
 * SetLock raises.
 */
using System;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    abstract class BuilderBase
    {
        /// <summary>
        /// Allowed child element names in the order they must appear; null means children are
        /// appended in call order.
        /// </summary>
        private readonly string[] _childNames;
        /// <summary>
        /// Read by FindFirstOptional as the anchor after which a new group is inserted.
        /// </summary>
        private NodeBuilder[] _childNodes;
        /// <summary>
        /// Per child name, the first node inserted for it. FindLastOptional inserts before this
        /// node, so a new group lands ahead of the whole following group.
        /// </summary>
        private NodeBuilder[] _childFirstNodes;
        protected BuilderContext _context;
        /// <summary>
        /// Element this builder fills. It is left null here and must be set by the derived class
        /// before InsertChild is used, because InsertChild dereferences it.
        /// </summary>
        protected NodeBuilder _xmlElement;
        protected BuilderBase(BuilderContext context, string[] stChildNames)
            : this(context)
        {
            _childNames = stChildNames;
        }
        protected BuilderBase(BuilderContext context)
        {
            _context = context;
            _xmlElement = null;
            _childNames = null;
        }
        /// <summary>
        /// stName is validated even when stringRef is null, so a bad name throws in either case.
        /// With a reference, its node (stringRef is expected to be a StringRefBuilder) is cloned
        /// under stName and appended to xmlElement if one is given. Passing null for xmlElement
        /// returns the detached clone so the caller can place it, as SetDescriptionHelper does with
        /// InsertChild.
        /// </summary>
        internal virtual NodeBuilder AddStringRef(NodeBuilder xmlElement, String stName, IBuilderStringRef stringRef)
        {
            NodeBuilder xmlStringRef = null;

            if (!_context.IsIdentifierSyntaxOk(stName, true, true, false))
            {
                throw new ArgumentException("stName is not a correct IEC Identifier");
            }

            if (stringRef != null)
            {
                xmlStringRef = (stringRef as StringRefBuilder).Value.CloneNode(stName);
                if (xmlElement != null)
                {
                    xmlElement.AppendChild(xmlStringRef);
                }
            }

            return xmlStringRef;
        }

        /// <summary>
        /// Same steps as AddStringRef, for file references: the name is checked first, a null
        /// fileRef gives null, and otherwise the FileRefBuilder node is cloned under stName.
        /// </summary>
        internal virtual NodeBuilder AddFileRef(NodeBuilder xmlElement, String stName, IBuilderFileRef fileRef)
        {
            NodeBuilder xmlFileRef = null;

            if (!_context.IsIdentifierSyntaxOk(stName, true, true, false))
            {
                throw new ArgumentException("stName is not a correct IEC Identifier");
            }

            if (fileRef != null)
            {
                xmlFileRef = (fileRef as FileRefBuilder).Value.CloneNode(stName);
                if (xmlElement != null)
                {
                    xmlElement.AppendChild(xmlFileRef);
                }
            }

            return xmlFileRef;
        }

        internal virtual bool CheckUniqueStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return CheckUniqueRef(_context.StringIdentifiers, stLanguage, stIdentifier, stValue);
        }

        internal virtual bool CheckUniqueFileRef(string stLanguage, string stIdentifier, string stFileName)
        {
            return CheckUniqueRef(_context.FileIdentifiers, stLanguage, stIdentifier, stFileName);
        }

        /// <summary>
        /// refList maps each language to a dictionary from identifier to value. Returns true only
        /// when the identifier already holds the same value for that language. A new identifier is
        /// syntax-checked, stored and gives false, and the same identifier with a different value
        /// throws. Example: ("en","Name","Pump") gives false the first time and true when repeated;
        /// ("en","Name","Valve") then throws.
        /// </summary>
        private bool CheckUniqueRef(LSortedList<String, LDictionary<String, String>> refList, string stLanguage, string stIdentifier, string stValue)
        {
            LDictionary<string, string> dictIdentifiers;
            if (refList.TryGetValue(stLanguage, out dictIdentifiers))
            {
                string value;
                if (dictIdentifiers.TryGetValue(stIdentifier, out value))
                {
                    if (value != stValue)
                    {
                        throw new ArgumentException("stIdentifier has to be be unique according stLanguage");
                    }
                    return true;
                }
                else
                {
                    // Identifiers already stored have passed this check, so only new ones are
                    // validated.
                    if (!_context.IsIdentifierSyntaxOk(stIdentifier, true, true, false))
                    {
                        throw new ArgumentException("stIdentifier is not a correct IEC Identifier");
                    }

                    dictIdentifiers.Add(stIdentifier, stValue);
                }
            }
            else
            {
                if (!_context.IsIdentifierSyntaxOk(stIdentifier, true, true, false))
                {
                    throw new ArgumentException("stIdentifier is not a correct IEC Identifier");
                }

                dictIdentifiers = new LDictionary<string, string>();
                dictIdentifiers.Add(stIdentifier, stValue);
                refList.Add(stLanguage, dictIdentifiers);
            }

            return false;
        }

        /// <summary>
        /// Scans the slots before nStart from nearest to farthest. Returns the last node of the
        /// closest earlier name that has one, which is the point a new group must follow.
        /// </summary>
        private NodeBuilder FindFirstOptional(int nStart)
        {
            NodeBuilder xmlNode;
            for (int i = nStart - 1; i >= 0; i--)
            {
                xmlNode = _childNodes[i];
                if (xmlNode != null)
                {
                    return xmlNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Scans the slots after nStart from nearest outward. Returns the first node of the closest
        /// later name that has one, which is the point a new group must precede.
        /// </summary>
        private NodeBuilder FindLastOptional(int nStart)
        {
            NodeBuilder xmlNode;
            int nCount = _childNodes.Length;
            for (int i = nStart + 1; i < nCount; i++)
            {
                xmlNode = _childFirstNodes[i];
                if (xmlNode != null)
                {
                    return xmlNode;
                }
            }

            return null;
        }

        internal virtual void InsertChild(NodeBuilder xmlChild)
        {
            if (_childNames == null) // Type
            {
                _xmlElement.AppendChild(xmlChild);
                return;
            }

            int nCount = _childNames.Length;

            if (_childNodes == null)
            {
                // Created on first use, with one slot per child name. Each slot records the last
                // node stored for that name.
                _childNodes = new NodeBuilder[nCount];
                _childFirstNodes = new NodeBuilder[nCount];
            }

            InsertChildInner(xmlChild, nCount);
        }

        /// <summary>
        /// Null children are ignored. The name must match an entry of _childNames, otherwise
        /// ArgumentException; only the first matching entry is used. Example with names [A, B, C]:
        /// add C (appended), then A (no earlier group, so it goes before C's first node), then B
        /// (after A's last node), giving A, B, C. The slots only know nodes placed through this
        /// method.
        /// </summary>
        private void InsertChildInner(NodeBuilder xmlChild, int nCount)
        {
            if (xmlChild == null)
            {
                return;
            }

            for (int i = 0; i < nCount; i++)
            {
                if (_childNames[i] == xmlChild.Name)
                {
                    NodeBuilder xmlLastInsert = _childNodes[i];
                    if (xmlLastInsert != null)
                    {
                        // A repeat of a name already present is placed directly after the node
                        // recorded for that name. The slot then records the new node.
                        _xmlElement.InsertAfter(xmlChild, xmlLastInsert);
                        _childNodes[i] = xmlChild;
                        return;
                    }
                    else
                    {
                        // First node of this name: it becomes both first and last of its group
                        // before a neighbour is looked up.
                        _childNodes[i] = xmlChild;
                        _childFirstNodes[i] = xmlChild;
                        xmlLastInsert = FindFirstOptional(i); // FindBefore
                        if (xmlLastInsert != null)
                        {
                            _xmlElement.InsertAfter(xmlChild, xmlLastInsert);
                        }
                        else
                        {
                            xmlLastInsert = FindLastOptional(i); // FindLast
                            if (xmlLastInsert != null)
                            {
                                _xmlElement.InsertBefore(xmlChild, xmlLastInsert);
                            }
                            else
                            {
                                // No other group exists yet, so appending keeps the order.
                                _xmlElement.AppendChild(xmlChild);
                            }
                        }
                        return;
                    }
                }
            }

            throw new ArgumentException("wrong initialisation of s_childName");
        }

        public virtual BuilderContext Context { get { return _context; } }

        public virtual NodeBuilder Value { get { return _xmlElement; } }
    }

    abstract class LockAbleBuilderBase : BuilderBase, ILockAble
    {
        /// <summary>
        /// Raised by SetLock; nothing in this class clears it.
        /// </summary>
        protected bool _bLock;

        protected LockAbleBuilderBase(BuilderContext context, string[] stChildNames)
            : base(context, stChildNames)
        {
            _bLock = false;
        }
        protected LockAbleBuilderBase(BuilderContext context)
            : this(context, null)
        { }

        #region ILockAble Members

        public void SetLock()
        {
            _bLock = true;
        }

        #endregion
    }
}
