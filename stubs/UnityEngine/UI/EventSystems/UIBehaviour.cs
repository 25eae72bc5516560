// Stand-in for UnityEngine.EventSystems.UIBehaviour: base of the UI components, with the lifecycle hooks as protected virtual methods.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }

		protected virtual void OnEnable() { }

		protected virtual void Start() { }

		protected virtual void OnDisable() { }

		protected virtual void OnDestroy() { }

		public bool IsDestroyed() { return this == null; }

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}
}
