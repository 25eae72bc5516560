/*
 * A two-state sprite image: Flag picks sprite index 1 for true and 0 for false and redraws only
 * when the value changes. Awake draws the starting state because the setter would otherwise skip
 * an unchanged default.
 */
using Galvezo.UI;

namespace Galvezo.Icon
{
    /// <summary>
    /// True又はFalseのみ保持するMultiSpriteImage
    /// </summary>
    public class BooleanMultiSpriteImage : MultiSpriteImage
    {
        private bool flag = false;

        public bool Flag
        {
            set
            {
                if (flag != value)
                {
                    ChangeSprite(value ? 1 : 0);
                }
                flag = value;
            }
            get { return flag; }
        }

        protected override void Awake()
        {
            base.Awake();
            ChangeSprite(flag ? 1 : 0);
        }
    }
}
