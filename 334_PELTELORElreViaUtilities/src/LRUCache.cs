using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// A cache of at most a given number of entries that forgets the least recently used one first. Enumerated (and its
   /// keys listed) most recent first; an entry becomes the most recent when it is added or found.
   /// </summary>
   public class LRUCache<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
   {
      private readonly int _capacity;
      private readonly LinkedList<KeyValuePair<TKey, TValue>> _order = new LinkedList<KeyValuePair<TKey, TValue>>();
      private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> _nodes = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();

      public LRUCache(int capacity)
      {
         _capacity = capacity;
      }

      public int Count
      {
         get { return _nodes.Count; }
      }

      public ICollection<TKey> Keys
      {
         get { return _order.Select(entry => entry.Key).ToList(); }
      }

      public void Add(TKey key, TValue value)
      {
         LinkedListNode<KeyValuePair<TKey, TValue>> node;
         if (_nodes.TryGetValue(key, out node))
            _order.Remove(node);
         _nodes[key] = _order.AddFirst(new KeyValuePair<TKey, TValue>(key, value));
         while (_nodes.Count > _capacity)
         {
            _nodes.Remove(_order.Last.Value.Key);
            _order.RemoveLast();
         }
      }

      public bool TryGetValue(TKey key, out TValue value)
      {
         LinkedListNode<KeyValuePair<TKey, TValue>> node;
         if (!_nodes.TryGetValue(key, out node))
         {
            value = default(TValue);
            return false;
         }
         _order.Remove(node);
         _order.AddFirst(node);
         value = node.Value.Value;
         return true;
      }

      public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
      {
         return _order.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }
   }
}
