/*
 * Base class for skit commands that holds a start delay and a completion flag. Execute publishes
 * the command to the SkitSubjects singleton's execution observer. Cancel publishes it to the
 * cancellation observer once and marks it complete.
 */
using Galvezo.Utility;

namespace Galvezo.Skit.Component
{
    public abstract class AbstractCommand : ICommand
    {
        protected AbstractCommand()
        {
            Delay = 0f;
        }

        protected AbstractCommand(float delay)
        {
            Delay = delay;
        }

        public float Delay { get; private set; }
        public bool IsCompleted { get; private set; }

        public virtual void Execute()
        {
            Singleton<SkitSubjects>.Instance.ExecutionObserver.OnNext(this);    // Executed へ
        }

        public virtual void Cancel()
        {
            if (IsCompleted)
                return;
            
            Singleton<SkitSubjects>.Instance.CancellationObserver.OnNext(this);
            // Completion is set after publishing, so a second Cancel returns early and publishes
            // nothing.
            Complete();
        }

        public void Complete()
        {
            IsCompleted = true;
        }

        public virtual bool IsDelimiter()
        {
            return false;
        }
    }
}
