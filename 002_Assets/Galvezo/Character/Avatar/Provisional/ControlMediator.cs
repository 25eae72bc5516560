/*
 * Keeps a free-or-busy flag for each control type and pushes it to that same control. Invoke marks
 * a type busy and calls the control's EnableToInvoke(false); FinishToInvoke reverses this.
 * Invokable is true only when every flag is free.
 */
using System.Linq;
using System.Collections.Generic;

namespace Galvezo.Character.Avatar.Provisional
{
    public class SkillControlMediator
    {
        readonly Dictionary<ControlType, ISkillControl> controls = new Dictionary<ControlType, ISkillControl>();
        /// <summary>
        /// Both types start free, so each control is enabled as soon as it is registered.
        /// </summary>
        Dictionary<ControlType, bool> invokable = new Dictionary<ControlType, bool>() { { ControlType.NormalAttack, true }, { ControlType.Waza, true } };

        public bool Invokable
        {
            get
            {
                return invokable.All(x => x.Value);
            }
        }

        public void AddControl(ControlType type, ISkillControl control)
        {
            // Dictionary.Add throws if a type is registered twice. SetMediator runs before
            // EnableToInvoke so the control can report back.
            controls.Add(type, control);
            control.SetMediator(this);
            // Indexing throws for any type other than the two seeded above.
            control.EnableToInvoke(invokable[type]);
        }

        public void Invoke(ControlType type)
        {
            SetInvokables(type, false);
        }

        public void FinishToInvoke(ControlType type)
        {
            SetInvokables(type, true);
        }

        public void FinishToInvoke()
        {
            SetInvokables(ControlType.NormalAttack, true);
            SetInvokables(ControlType.Waza, true);
        }

        void SetInvokables(ControlType type, bool flag)
        {
            invokable[type] = flag;
            // Throws if no control of that type has been registered.
            controls[type].EnableToInvoke(flag);
        }
    }
}
