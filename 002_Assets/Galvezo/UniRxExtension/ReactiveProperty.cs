/*
 * An IntReactiveProperty whose Value setter passes every written number through a selector before
 * storing it, so a selector x => x * 2 turns a write of 3 into 6.
 */
namespace Galvezo.UniRxExtension
{
    using System;
    using UniRx;

    [Serializable]
    public class SelectableIntReactiveProperty : IntReactiveProperty
    {
        private Func<int, int> selector;

        public SelectableIntReactiveProperty(Func<int, int> selector)
            : this(0, selector)
        {
        }

        /// <summary>
        /// The initial value goes straight to the base and is not passed through the selector.
        /// </summary>
        public SelectableIntReactiveProperty(int initialValue, Func<int, int> selector)
            : base(initialValue) =>
            this.selector = selector;


        /// <summary>
        /// new hides the base property, so writes through a variable typed as the base class skip
        /// the selector.
        /// </summary>
        public new int Value
        {
            get => base.Value;
            set
            {
                var result = this.selector(value);
                base.Value = result;
            }
        }
    }
}
