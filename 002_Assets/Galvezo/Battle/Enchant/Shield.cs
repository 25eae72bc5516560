/*
 * Shield enchant that registers with the broadcaster on construction; its Cancel leaves that
 * registration and all state untouched.
 */
using SolteRex;

namespace Galvezo.Battle.Enchant
{
    public class Shield : IEnchantService
    {
        private Broadcaster broadcaster;

        public Shield(Broadcaster broadcaster, Character.IController controller)
        {
            this.broadcaster = broadcaster;
            this.broadcaster.Subscribe(this);
        }

        public void Cancel()
        {
        }
    }
}
