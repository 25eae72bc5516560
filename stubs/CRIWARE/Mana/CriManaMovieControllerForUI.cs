// Stand-in for CriManaMovieControllerForUI (CRI Sofdec2): the component that would draw its player's movie on a UI Graphic; it holds the player and the settings.
using UnityEngine;
using UnityEngine.UI;

public class CriManaMovieControllerForUI : MonoBehaviour
{
	public Graphic target;
	public bool useOriginalMaterial;

	public CriMana.Player player { get; private set; } = new CriMana.Player();

	public void Pause(bool sw)
	{
		player.Pause(sw);
	}
}
