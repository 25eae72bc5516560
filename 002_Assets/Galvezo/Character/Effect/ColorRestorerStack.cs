/*
 * Keeps a stack of colour-restore entries, each keyed by a new Guid on push. After each push the
 * bottom entry holds the latest finish time of all entries. Removing an entry from the middle
 * hands its callbacks to the entry that sat just above it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace Galvezo.Character.Effect
{
    class ColorRestorer
    {
        public float finishTime;
        public List<Action> callbacks = new List<Action>();
    }

    class ColorRestorerComparer : IComparer<KeyValuePair<System.Guid, ColorRestorer>>
    {
        public int Compare(KeyValuePair<Guid, ColorRestorer> x, KeyValuePair<Guid, ColorRestorer> y)
        {
            return x.Value.finishTime.CompareTo(y.Value.finishTime);
        }
    }

    class ColorRestorerStack
    {
        List<KeyValuePair<Guid, ColorRestorer>> stack = new List<KeyValuePair<Guid, ColorRestorer>>();

        public int Count
        {
            get { return stack.Count; }
        }

        public ColorRestorer Pop()
        {
            // On an empty stack this index is -1 and the list indexer throws.
            var restorer = stack[Count - 1];
            stack.RemoveAt(Count - 1);
            return restorer.Value;
        }

        public ColorRestorer Peek()
        {
            return stack[Count - 1].Value;
        }

        public Guid Push(ColorRestorer item)
        {
            var guid = Guid.NewGuid();
            stack.Add(new KeyValuePair<Guid, ColorRestorer>(guid, item));

            // The bottom entry takes the largest finish time, including the new entry's. For
            // example, a bottom of 5 and a pushed 8 gives a bottom of 8.
            stack[0].Value.finishTime = stack.Max(x => x.Value.finishTime);
            if (stack.Count > 2)
            {
                // Sorts only the middle entries by ascending finish time. The bottom and the newly
                // pushed top stay where they are.
                stack.Sort(1, stack.Count - 2, new ColorRestorerComparer());
            }

            return guid;
        }

        public ColorRestorer Remove(Guid guid)
        {
            var restorer = stack.Find(x => x.Key == guid);
            // The index is read before removal, so afterwards it points at the entry that was
            // above.
            var index = FindIndex(guid);
            stack.Remove(restorer);
            // 上に積まれたものが終わるときに、取り除いたものが変える前の色まで戻す
            if (index < Count)
            {
                stack[index].Value.callbacks.AddRange(restorer.Value.callbacks);
            }
            return restorer.Value;
        }

        public int FindIndex(Guid guid)
        {
            return stack.FindIndex(x => x.Key == guid);
        }

        public ColorRestorer Zero()
        {
            // Returns the bottom entry, which carries the overall finish time.
            return stack[0].Value;
        }
    }
}
