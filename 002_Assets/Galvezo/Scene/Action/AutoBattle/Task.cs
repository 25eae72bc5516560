/*
 * Base for an auto-battle task bound to an Attitude: subclasses choose the next Action and update
 * _state inside CalculateState, which the state getter runs on every read, so reading state always
 * recomputes it first.
 */
namespace Galvezo.Scene.Action.AutoBattle
{
    public abstract class Task
    {
        public enum State
        {
            Continuing,
            Failed,
            Completed,
        }

        protected Attitude attitude;
        protected State _state;
        public State state
        {
            get
            {
                CalculateState();
                return _state;
            }

            protected set
            {
                _state = value;
            }
        }
        protected abstract void CalculateState();
        public abstract Action CalculateAction();
        public Task(Attitude _attitude)
        {
            attitude = _attitude;
        }
    }
}
