/*
 * Binds the deck character item to the generic recycling layout group.
 */
namespace Galvezo.UI.Deck
{
	class DeckCharacterListLyout : RecycleLayoutGroup<CharacterListParameter, DeckCharacterListItem>
	{
	}
}
