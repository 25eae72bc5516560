/*
 * Drives one auto-battle agent: Update refreshes the attitude's environment, and CalculateAction
 * asks its own Plan for a new task only when the attitude requests recalculation, then returns the
 * attitude's action.
 */
namespace Galvezo.Scene.Action.AutoBattle
{
    public class Thinker
    {
        private Plan plan = new Plan();
        public Attitude attitude { get; private set; }
        public Thinker(Attitude _attitude)
        {
            attitude = _attitude;
        }

        public void Update()
        {
            attitude.environment.Update();
        }

        public Action CalculateAction()
        {
            if (attitude.shouldRecalculate())
            {
                var task = plan.CalculateTask(attitude);
                attitude.SetTask(task);
            }
            return attitude.CalculateAction();
        }
    }
}
