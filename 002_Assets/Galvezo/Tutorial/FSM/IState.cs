/*
 * OnInitialized receives a transitionTo callback taking a StateToken and an object, the same
 * object type that OnEnter accepts.
 */
namespace Galvezo.Tutorial.FSM
{
    public interface IState
    {
        StateToken Token { get; }
        void OnUpdate();
        void OnInitialized(System.Action<StateToken, object> transitionTo);
        void OnEnter(object obj);
        void OnExit();
    }
}
