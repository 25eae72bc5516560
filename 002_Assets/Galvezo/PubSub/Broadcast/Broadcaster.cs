/*
 * Keeps subscribers of any class type in one set keyed by reference identity and lets callers
 * reach those of a chosen type. Subscribe and Unsubscribe return whether the set changed, so
 * adding the same instance twice returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvezo.PubSub.Broadcast
{

    /// <summary>
    /// オブジェクトを参照で等価比較・ハッシュするブロードキャスタ
    /// </summary>    
    public class Broadcaster
    {
        readonly HashSet<ObjectHasher> Subscribers = new HashSet<ObjectHasher>();

        public Broadcaster() { }

        public int SubscriberCount
        {
            get
            {
                return Subscribers.Count;
            }
        }

        public bool Subscribe<T>(T t) where T : class
        {
            return Subscribers.Add(new ObjectHasher(t));
        }

        public bool Unsubscribe<T>(T t) where T : class
        {
            return Subscribers.Remove(new ObjectHasher(t));
        }
        
        /// <summary>
        /// Lazy: the set is read only when the result is enumerated, and OfType skips subscribers
        /// not of type T, including a null one.
        /// </summary>
        public IEnumerable<T> Broadcast<T>() where T : class
        {
            return Subscribers.Select(x => x.Target).OfType<T>();
        }
        
        public IEnumerable<TResult> Broadcast<T, TResult>(Func<T, TResult> func) where T : class
        {

            return Subscribers.Select(x => x.Target).OfType<T>().Select(func);
        }

        public void Broadcast<T>(Action<T> func) where T : class
        {
            // Copied to a list first, so a callback may Subscribe or Unsubscribe without altering
            // the set under iteration.
            var l = Subscribers.Select(x => x.Target).OfType<T>().ToList();
            foreach (var item in l)
            {
                func.Invoke(item);
            }
        }
    }
}
