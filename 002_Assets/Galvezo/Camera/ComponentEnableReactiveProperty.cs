/*
 * Turns the onEnable event of an IEnableEventComponent into a read-only reactive bool. Each event
 * value is pushed into a Subject, and a ReadOnlyReactiveProperty built on that Subject supplies
 * Value, HasValue and subscriptions. HasValue stays false until the component first raises the
 * event. Dispose unhooks the event handler and disposes the inner property.
 */
using System;
using UniRx;
using UnityEngine;

namespace Galvezo.Camera
{
    public class ComponentEnableReactiveProperty : IReadOnlyReactiveProperty<bool>
    {        
        private IEnableEventComponent component;
        private ReadOnlyReactiveProperty<bool> EnableReactiveProperty
        {
            get { return enableReactiveProperty; }
        }

        private ReadOnlyReactiveProperty<bool> enableReactiveProperty;

        /// <summary>
        /// Relays each enable or disable event into the reactive property built on it.
        /// </summary>
        Subject<bool> onEnable = new Subject<bool>();

        public ComponentEnableReactiveProperty(IEnableEventComponent component)
        {
            this.component = component;
            // The property is built before the handler is attached, so no event can arrive before
            // it exists.
            enableReactiveProperty = onEnable.ToReadOnlyReactiveProperty<bool>();
            this.component.onEnable += OnEnable;
        }

        private void OnEnable(bool flag)
        {
            onEnable.OnNext(flag);
        }

        public bool HasValue
        {
            get
            {   
                return EnableReactiveProperty.HasValue;
            }
        }

        /// <summary>Return current value.</summary>
        public bool Value
        {
            get
            { 
                return EnableReactiveProperty.Value;
            }
        }

        public void Dispose()
        {
            // The component is stored once in the constructor, so this guard only matters if
            // construction was given null.
            if (component != null)
            {
                this.component.onEnable -= OnEnable;
            }
            EnableReactiveProperty.Dispose();
        }

        /// <summary>Notify is subscribed on current-thread?</summary>
        public bool IsRequiredSubscribeOnCurrentThread()
        {
            return this.EnableReactiveProperty.IsRequiredSubscribeOnCurrentThread();
        }

        public IDisposable Subscribe(System.IObserver<bool> observer)
        {
            return EnableReactiveProperty.Subscribe(observer);
        }
    }
}
