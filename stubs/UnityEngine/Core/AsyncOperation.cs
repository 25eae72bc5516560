// Stand-in for UnityEngine.AsyncOperation and ResourceRequest: an operation finished by the engine (scene loads, resource loads, web requests); coroutines that yield it wait for isDone.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		volatile bool m_IsDone;

		public bool isDone { get { return m_IsDone; } }

		public float progress { get { return m_IsDone ? 1f : 0f; } }

		// Marks the operation done; may be called from any thread.
		internal void Finish() { m_IsDone = true; }
	}

	public class ResourceRequest : AsyncOperation
	{
		readonly Object m_Asset;

		internal ResourceRequest(Object asset)
		{
			m_Asset = asset;
			Finish();
		}

		public Object asset { get { return m_Asset; } }
	}
}
