/*
 * Switches a mover's layer name between an original layer and a non-collided layer. A BooleanState
 * counter keeps the non-collided layer in place until every nested request for it has been
 * released.
 */
namespace Galvezo.Character.Status
{
    using Galvezo.Character.Moving;

    public class CollisionLayer
    {
        private Mover targetMover;
        private string originalLayerName;
        private string nonCollidedLayerName;
        /// <summary>
        /// Its OnChangeState is wired in the constructor, and both Set and Unset depend on it.
        /// </summary>
        public BooleanState state = new BooleanState();

        public CollisionLayer(Mover targetMover, string originalLayerName, string nonCollidedLayerName)
        {
            this.targetMover = targetMover;
            this.originalLayerName = originalLayerName;
            this.nonCollidedLayerName = nonCollidedLayerName;
            // Only transitions change the layer; two SetNonCollidedLayer calls need two
            // SetOriginalLayer calls before the original layer returns.
            state.OnChangeState = ChangeLayerState;
        }

        public bool State
        {
            get { return state.State; }
        }

        public void SetOriginalLayer()
        {
            state.Unset();
        }

        public void SetNonCollidedLayer()
        {
            state.Set();
        }

        private void ChangeLayerState(bool state)
        {
            // true selects the non-collided layer, and false selects the original layer.
            targetMover.LayerName = state ? nonCollidedLayerName : originalLayerName;
        }
    }
}
