/*
 * Converts enum values to and from fixed text tokens, and both directions throw
 * ArgumentOutOfRangeException for anything unmapped. PermissionConverter hard-codes the two base
 * Permission values. Converter<T> builds a reverse dictionary from any map it is given.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    public static class PermissionConverter {
        public static string ToString(Permission val) {
            // Aliases share values, so ReadWrite formats as "Modify". FabExpert (2) and
            // Administrator (3) match no case and throw.
            switch (val) {
                case Permission.View:
                    return "View";
                case Permission.Modify:
                    return "Modify";
            }

            throw new ArgumentOutOfRangeException("val");
        }

        public static Permission Parse(string token) {
            // Matching is exact and case-sensitive, so "view" throws.
            switch (token) {
                case "View":
                    return Permission.View;
                case "Modify":
                    return Permission.Modify;
            }

            throw new ArgumentOutOfRangeException("token");
        }
    }

    public class Converter<T> {
        private readonly Dictionary<T, string> _map;
        private readonly Dictionary<string, T> _reverseMap;

        public Converter(Dictionary<T, string> conversionMap) {
            _map = conversionMap;

            _reverseMap = new Dictionary<string, T>();

            // Add throws ArgumentException if two keys map to the same string, so the map's values
            // must be unique. The given dictionary itself is kept, so later changes to it affect
            // ToString but not Parse.
            foreach (var item in _map) _reverseMap.Add(item.Value, item.Key);
        }

        public string ToString(T val) {
            if (!_map.ContainsKey(val))
                throw new ArgumentOutOfRangeException("val");

            return _map[val];
        }

        public T Parse(string token) {
            if (!_reverseMap.ContainsKey(token))
                throw new ArgumentOutOfRangeException("token");

            return _reverseMap[token];
        }
    }
}
