/*
 * Typed form of the reference-identity broadcaster, holding only subscribers of T; an instance is
 * kept once, however its own Equals is defined.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvezo.PubSub.Broadcast
{
    /// <summary>
    /// オブジェクトを参照で等価比較・ハッシュするブロードキャスタ
    /// </summary>
    public class Broadcaster<T> where T : class
    {
        readonly HashSet<ObjectHasher<T>> Subscribers = new HashSet<ObjectHasher<T>>();

        public Broadcaster() { }
        
        
        public int SubscriberCount
        {
            get
            {
                return Subscribers.Count;
            }
        }

        public bool Subscribe(T t)
        {
            return Subscribers.Add(new ObjectHasher<T>(t));
        }

        public bool Unsubscribe(T t)
        {
            return Subscribers.Remove(new ObjectHasher<T>(t));
        }

        public IEnumerable<T> Broadcast()
        {
            return Subscribers.Select(x => x.Target);
        }

        public IEnumerable<TResult> Broadcast<TResult>(Func<T, TResult> func)
        {
            // The subscriber list is copied now, but func runs only when the result is enumerated,
            // and it runs again on each enumeration.
            var subscriber = Subscribers.Select(x => x.Target).ToList();
            return subscriber.Select(x => func(x));
        }
    }
}
