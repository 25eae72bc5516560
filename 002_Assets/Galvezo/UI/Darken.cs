/*
 * Reference-counted dark overlay: root is shown while pushes outnumber pops and is moved to first
 * sibling on every change, and each Push or Pop sets IgnoreBackKey while active or in the
 * tutorial.
 */
using UnityEngine;


namespace Galvezo.UI
{
    public class Darken : MonoBehaviour
    {	
		public static Darken Instance { get; private set; }

		[SerializeField]
		private GameObject root;
		
		int count = 0;

		void Awake()
		{
			if( Instance != null )
			{
				return;
			}

			Instance = this;
			count = 0;
			UpdateDisplay();
			return;
		}

		void UpdateDisplay()
		{
			root.transform.SetAsFirstSibling();
			root.SetActive( 0 < count );
		}

		public void Push()
		{
			count++;
			UpdateDisplay();
			UpdateIgnoreBackKey();
		}

		public void Pop()
		{
			// Clamped at zero, so an extra Pop keeps the overlay hidden.
			count = Mathf.Max( 0, count -= 1 );
			UpdateDisplay();
			UpdateIgnoreBackKey();
		}

		public bool IsActive() => 0 < count;

		void UpdateIgnoreBackKey()
		{
			UI.Controller.Instance.IgnoreBackKey = Models.Player.Player.Instance.IsTutorial || IsActive();
		}        
    }
} // Galvezo
