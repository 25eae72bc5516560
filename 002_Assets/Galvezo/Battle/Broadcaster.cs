/*
 * Wraps the PubSub broadcaster for one battle entity and passes calls straight through to it. It
 * fires OnDisused when the last subscriber leaves after at least one successful Subscribe.
 */
using System;
using System.Collections.Generic;
using Galvezo.PubSub;

namespace Galvezo.Battle
{
	public class Broadcaster : IBroadcaster
	{
		Galvezo.PubSub.Broadcast.Broadcaster PubSubBroadcaster;

		public Broadcaster()
		{
			PubSubBroadcaster = new Galvezo.PubSub.Broadcast.Broadcaster();
			// The no-op default lets Unsubscribe call OnDisused without a null check.
			OnDisused = () => { };
		}

		public string CharacterID { get; set; }
	
		public Action OnDisused { get; set; }
		private bool Subscribing = false;

		public bool Subscribe<T>(T t) where T : class
		{
			bool result = PubSubBroadcaster.Subscribe<T>(t);
			if (result)
			{
				Subscribing = true;
			}
			return result;
		}

		public bool Unsubscribe<T> (T t) where T : class
		{
			bool result = PubSubBroadcaster.Unsubscribe<T>(t);
			// Subscribing is reset before OnDisused runs, so the callback fires once per subscribe
			// cycle and fires again only after a new successful Subscribe.
			if (result && Subscribing && PubSubBroadcaster.SubscriberCount <= 0)
			{
				Subscribing = false;
				OnDisused();
			}

			return result;
		}

		public IEnumerable<T> Broadcast<T>() where T : class
		{
			return PubSubBroadcaster.Broadcast<T>();
		}

		public IEnumerable<TResult> Broadcast<T,TResult>(System.Func<T, TResult> func) where T : class
		{
			return PubSubBroadcaster.Broadcast<T,TResult>(func);
		}

		public void Broadcast<T>(Action<T> func) where T : class
		{
			PubSubBroadcaster.Broadcast<T>(func);
		}
	}
}
