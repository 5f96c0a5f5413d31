/*
 * Walks trees given as a root sequence plus a function that returns each node's children,
 * recursing depth first to collect, search, visit or rebuild nodes. A null root or child sequence
 * ends that branch. The childrenFunction must not lead back to a node already on the current path,
 * or the recursion never ends.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Shared.Util {
    public static class RecursiveUtilities {
        public static List<T> ToList<T>(IEnumerable<T> rootNodes, Func<T, IEnumerable<T>> childrenFunction) where T : class {
            return Where(rootNodes, childrenFunction, x => true);
        }

        public static List<T> Where<T>(IEnumerable<T> rootNodes, Func<T, IEnumerable<T>> childrenFunction, Func<T, bool> condition) where T : class {
            if (rootNodes == null) return null;
            var result = new List<T>();
            // Nodes are added in pre-order, so a parent precedes its descendants in the result.
            ForEach(rootNodes, childrenFunction, (x) => { if (condition(x)) result.Add(x); });
            return result;
        }
        public static T First<T>(IEnumerable<T> rootNodes, Func<T, IEnumerable<T>> childrenFunction, Func<T, bool> condition, bool topDown = true) where T : class {
            if (rootNodes == null) return null;
            foreach (var node in rootNodes) {
                // Top-down checks a node before its subtree, bottom-up checks the subtree first:
                // for A with child B with child C and a condition true for all, top-down returns A
                // and bottom-up returns C.
                if (topDown && condition(node)) {
                    return node;
                }
                var found = First(childrenFunction(node), childrenFunction, condition, topDown);
                if (found != null) {
                    return found;
                }
                if (!topDown && condition(node)) {
                    return node;
                }
            }
            return null;
        }
        public static void ForEach<T>(IEnumerable<T> rootNodes, Func<T, IEnumerable<T>> childrenFunction, Action<T> action, bool topDown = true) where T : class {
            if (rootNodes == null) return;
            foreach (var node in rootNodes) {
                if (topDown) {
                    action(node);
                }
                ForEach(childrenFunction(node), childrenFunction, action, topDown);
                if (!topDown) {
                    action(node);
                }
            }
        }

        public static List<TNew> Select<TOld, TNew>(IEnumerable<TOld> nodes, Func<TOld, IEnumerable<TOld>> childrenFunction, Func<TOld, List<TNew>, TNew> mapFunction) {
            if (nodes == null) return null;
            var newList = new List<TNew>();
            foreach (var oldNode in nodes) {
                // Children are mapped before their parent, so mapFunction receives the finished
                // child list; for a node whose childrenFunction returns null it receives null, not
                // an empty list.
                var newChildren = Select(childrenFunction(oldNode), childrenFunction, mapFunction);
                var newNode = mapFunction(oldNode, newChildren);
                newList.Add(newNode);
            }
            return newList;
        }
    }
}
