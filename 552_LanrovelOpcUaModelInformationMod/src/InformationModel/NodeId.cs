using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using System;
using System.Collections.Generic;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    /// <summary>
    ///  Internal representation of an OPC UA NodeId
    ///  More info @ https://reference.opcfoundation.org/docs/Core/Part6/5.2.1/#5.2.1.1
    /// </summary>
    public sealed class NodeId : IEquatable<NodeId>
    {
        /// <summary>
        /// Initializes a new Instance of <see cref="NodeId"/> with a numeric identifier
        /// </summary>
        /// <param name="ns">The namespace index of the node Id. </param>
        /// <param name="id">The integer value of the Id.</param>
        public NodeId(int ns, int id) : this(ns)
        {
            // Equality and hashing use IdPart and the namespace, not Id, so an int id and a uint
            // id with the same number and namespace compare equal even though Id holds different
            // types.
            Type = NodeIdType.Numeric;
            IdPart = $"i={id}";
            Id = id;
        }

        /// <summary>
        /// Initializes a new Instance of <see cref="NodeId"/> a default constructor.
        /// </summary>
        public NodeId() : this(0)
        {
        }

        /// <summary>
        /// Initializes a new Instance of <see cref="NodeId"/> with a numeric identifier in the base nodeset namespace.
        /// </summary>
        /// <param name="id">The integer value of the Id.</param>
        public NodeId(uint id) : this(BaseNodesetInfo.NamespaceIndex )
        {
            // Id is a uint here, but an int from the other numeric constructor and from Parse.
            Type = NodeIdType.Numeric;
            IdPart = $"i={id}";
            Id = id;
        }


        /// <summary>
        /// Initializes a new Instance of <see cref="NodeId"/>  with a string identifier.
        /// </summary>
        /// <param name="ns">The namespace index of the node Id. </param>
        /// <param name="id">The string value of the Id.</param>
        public NodeId(int ns, string id) : this(ns)
        {
            if (string.IsNullOrEmpty(id))
            {
                // An empty id is rejected, so IdPart always has text after "s=".
                throw new ArgumentException($"Value cannot be null or empty.", nameof(id));
            }

            Type = NodeIdType.String;
            IdPart = $"s={id}";
            Id = id;
        }

        /// <summary>
        /// Initializes a new Instance of <see cref="NodeId"/>  with a Guid identifier.
        /// </summary>
        /// <param name="ns">The namespace index of the node Id. </param>
        /// <param name="id">The Guid value of the Id.</param>
        public NodeId(int ns, Guid id) : this(ns)
        {
            Type = NodeIdType.Guid;
            // Format "D" gives lowercase hex with hyphens, so
            // "{2EC9436D-D1F6-4735-8713-F1F39CB360D5}" and "2ec9436d-d1f6-4735-8713-f1f39cb360d5"
            // both give the same IdPart and compare equal.
            IdPart = $"g={id:D}";
            Id = id;
        }


        /// <summary>
        /// Initializes a new Instance of <see cref="NodeId"/>  with an opaque identifier.
        /// </summary>
        /// <param name="ns">The namespace index of the node Id. </param>
        /// <param name="id">The byte value of the Id.</param>
        public NodeId(int ns, byte[] id) : this(ns)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            if (id.Length == 0)
            {
                throw new ArgumentException("Id shall contain at least 1 byte", nameof(id));
            }

            Type = NodeIdType.Opaque;
            // IdPart is built once here, so changing the array's contents later does not change
            // IdPart, equality or hash code. Two arrays with the same bytes give equal ids.
            string sBase = Convert.ToBase64String(id);
            IdPart = $"b={sBase}";
            Id = id;
        }

        /// <summary>  Hides(default => 0) constructor by making it private so that it can only be called from within the other non-default constructors. </summary>
        /// <param name="ns">The namespace index of the node Id. </param>
        private NodeId(int ns)
        {
            // There is no range check, so any int, including a negative one, is accepted as the
            // namespace index.
            NamespaceIndex = ns;
        }

        /// <summary>
        ///  Value of Id. (Either int, uint, string, GUID or byte array) depending on type.
        /// </summary>
        public object Id { get; set; }

        /// <summary>
        /// Id part of NodeId string
        ///  e.g. i=85, s=somestring, g=2ec9436d-d1f6-4735-8713-f1f39cb360d5, b=somebytestring
        /// </summary>
        public string IdPart { get; set; }

        /// <summary>
        /// A string key that uniquely identifies the node id.
        /// </summary>
        public string Key
        {
            get
            {
                // The key always carries "ns=", even for namespace 0. Key is "ns=0;i=85" where
                // CreateValueString gives "i=85".
                return ToString();
            }
        }

        /// <summary> Namespace index of NodeId </summary>
        public int NamespaceIndex { get; set; }

        /// <summary> Type of node id 
        /// <see cref="NodeIdType"/></summary>
        public NodeIdType Type { get; set; }

        /// <summary>
        ///  Equality check for two nodeids.
        /// </summary>
        public static bool operator ==(NodeId left, NodeId right)
        {
            // Object.Equals returns true for two nulls and false for one null before it calls the
            // Equals override.
            return Object.Equals(left, right);
        }

        /// <summary>
        ///  Non-Equality check for two nodeids.
        /// </summary>
        public static bool operator !=(NodeId left, NodeId right)
        {
            return !Object.Equals(left, right);
        }

        /// <summary>
        ///   Parses nodeId string into NodeId object.
        ///  Supports i=,ns=,g=,s= and b= data node identifiers.
        /// </summary>
        /// <param name="nodeId">The string to parse</param>
        /// <param name="aliasTable">Optional alias table</param>
        /// <exception cref="ArgumentException"> Thrown in case of errors such as an invalid format.</exception>
        public static NodeId Parse(string nodeId, AliasTable aliasTable = null)
        {
            // A null table, or a null or empty lookup result, leaves the input string unchanged.
            var aliasValue = aliasTable?.LookupValue(nodeId); // If found we prefer the alias

            if (!string.IsNullOrEmpty(aliasValue))
            {
                nodeId = aliasValue;
            }

            int idx;
            // A repeated key such as "ns=1;ns=2" makes ParseKeyValuePairs throw ArgumentException
            // from the dictionary.
            var data = ParseKeyValuePairs(nodeId);

            if (data.ContainsKey("ns"))
            {
                if (int.TryParse(data["ns"], out var index))
                {
                    idx = index;
                }
                else
                {
                    throw new ArgumentException($"Provided string could not pe parsed into a node id.", nameof(nodeId));
                }
            }
            else
            {
                // A missing ns means namespace 0, matching CreateValueString, which leaves ns out
                // for 0.
                idx = 0;
            }

            // Keys are checked in the order i, s, g, b. When several are present the first wins,
            // but everything after "s=" is the string identifier, so "s=x;i=5" yields string id "x;i=5".
            if (data.ContainsKey("i"))  // Numeric
            {
                // Only Int32 values parse, and Id then holds an int. A value such as
                // "i=4294967295" throws.
                if (int.TryParse(data["i"], out var id))
                {
                    return new NodeId(idx, id);
                }

                 throw new ArgumentException($"Provided string could not pe parsed into a node id.", nameof(nodeId));
            }

            if (data.ContainsKey("s")) // String
            {
                if (!string.IsNullOrEmpty(data["s"]))
                {
                    return new NodeId(idx, data["s"]);
                }
                else
                {
                    throw new ArgumentException($"Provided string could not pe parsed into a node id.", nameof(nodeId));
                }
            }

            if (data.ContainsKey("g")) // Guid
            {
                if (Guid.TryParse(data["g"], out var id))
                {
                    return new NodeId(idx, id);
                }
                else
                {
                    throw new ArgumentException($"Provided string could not pe parsed into a node id.", nameof(nodeId));
                }
            }

            // An empty "b=" is not matched here and falls through to the final throw.
            if ( data.ContainsKey("b") && ! string.IsNullOrEmpty(data["b"]) ) // Opaque / byteString
            {
                byte[] rawBytes = null;
                // Any failure, such as invalid Base64, is rethrown as ArgumentException with the
                // same message as the other cases. The original exception is not kept as inner.
                try
                {
                    rawBytes = Convert.FromBase64String(data["b"]);
                    return new NodeId(idx, rawBytes);
                }
                catch
                {
                    throw new ArgumentException($"Provided string could not pe parsed into a node id.", nameof(nodeId));
                }
            }

            throw new ArgumentException($"Provided string could not pe parsed into a node id.", nameof(nodeId));
        }

        /// <summary>  Return a string representation of the NodeId that can be
        /// given to the Parse method to create an equal node id. Optionally create a string with an alias table if provided</summary>
        public string CreateValueString(AliasTable aliasTable = null)
        {
            // Parse reads a missing ns as 0, so leaving it out still parses back to an equal id,
            // e.g. "i=85" for namespace 0 and "ns=2;i=85" otherwise.
            string value = NamespaceIndex == 0 ? this.IdPart : $"ns={NamespaceIndex};{this.IdPart}";

            if (aliasTable != null)
            {
                // With a table, the result of Lookup is returned in place of the plain string.
                value = aliasTable.Lookup(value);
            }

            return value;
        }

        /// <summary> Indicates whether the current object is equal to another object of the same type. </summary>
        public bool Equals(NodeId other)
        {
            if ((object)other == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(this, other))
            {
                return true;
            }

            // Type is a settable property, so it is compared on its own even though the IdPart
            // prefix also names the type.
            if (Type != other.Type)
            {
                return false;
            }

            // Id is not compared, so two ids that differ only in Id are equal.
            return NamespaceIndex == other.NamespaceIndex && IdPart == other.IdPart;
        }

        /// <summary> Indicates whether the current object is equal to another object of the same type. </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is NodeId))
            {
                return false;
            }

            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            return this.Equals((NodeId)obj);
        }

        /// <summary> Serves as a hash function for a particular type.</summary>
        public override int GetHashCode()
        {
            // This uses the same fields as Equals, so equal ids hash alike. These properties have
            // public setters, and changing one while the id is a key in a dictionary or set makes
            // it unfindable.
            return HashCode.Combine(Type, NamespaceIndex, IdPart);
        }

        /// <summary> Returns a represetnation of the object as a string </summary>
        public override string ToString()
        {
            return $"ns={NamespaceIndex};{IdPart}";
        }

        private static Dictionary<string, string> ParseKeyValuePairs(string expression)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            string text = expression.Trim();
            int start = 0;

            foreach (string part in text.Split(';'))
            {
                // The limit of 2 keeps any further '=' in the value, so "s=a=b" gives string id
                // "a=b". Parts without '=' are skipped.
                string[] record = part.Trim().Split(new[] { '=' }, 2);

                if (record.Length == 2)
                {
                    if (record[0] == "s")
                    {
                        // A string identifier may contain ';', so it takes the rest of the text.
                        dict.Add(record[0], text.Substring(text.IndexOf('=', start) + 1));
                        break;
                    }

                    dict.Add(record[0], record[1]);
                }

                start += part.Length + 1;
            }

            return dict;
        }
    }
}
