/*
 * Tracks one cooldown: its full length, the time remaining and a cooling flag, with the last two
 * exposed as read-only reactive properties.
 */
namespace Galvezo.Character.Status
{
    using UniRx;

    public class CoolDownTime
    {
        private float fullTime;
        public float FullTime { get { return this.fullTime; } }

        private FloatReactiveProperty remainingTime;
        public IReadOnlyReactiveProperty<float> RemainingTime { get { return this.remainingTime; } }

        private BoolReactiveProperty isCoolTime;
        public IReadOnlyReactiveProperty<bool> IsCoolTime { get { return this.isCoolTime; } }

        public CoolDownTime()
        {
            this.fullTime = 0;
            this.remainingTime = new FloatReactiveProperty(0);
            this.isCoolTime = new BoolReactiveProperty(false);
        }

        public void Update(float time)
        {
            // The flag is read before subtracting, so it stays true for the tick that takes
            // remaining time to zero or below and turns false on the next call.
            this.isCoolTime.Value = this.remainingTime.Value > 0;

            if (this.remainingTime.Value > 0)
            {
                // Remaining time can drop below zero, because it is not clamped.
                this.remainingTime.Value -= time;
            }
        }

        public void SetTime(float fullTime, float remainingTime)
        {
            this.fullTime = fullTime;
            this.remainingTime.Value = remainingTime;
            // A positive remaining time starts cooling at once; 0 ends it.
            this.isCoolTime.Value = remainingTime > 0;
        }
    }
}
