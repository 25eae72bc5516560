/*
 * Fills a recyclable list entry with a character icon and, for removable or replaceable entries, a
 * badge sprite and message. Select and long-tap events from the lazily built icon go to the
 * callbacks set by RegisterEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Icon;
using SolteRex;

namespace Galvezo.UI.Deck
{
	[RequireComponent(typeof(RectTransform))]
	class DeckCharacterListItem : MonoBehaviour, IRecycleLayoutElement<CharacterListParameter>
	{
		[SerializeField]
		CharacterIcon characterIconPrefab;

		[SerializeField]
		MultiSpriteImage replaceIcon;

		[SerializeField]
		SyncText replaceText;

		RectTransform rect;

		CharacterIcon characterIcon;

		/// <summary>
		/// Built on first access under the IconRoot child, so only items that get filled create an
		/// icon.
		/// </summary>
		CharacterIcon Icon
		{
			get
			{
				if (characterIcon == null)
				{
					characterIcon = Instantiate<CharacterIcon>(characterIconPrefab, transform.Find("IconRoot"), false);
					// The lambdas read the fields when invoked, so callbacks registered later
					// still apply.
					characterIcon.onSelect += id => onSelect(id);
					characterIcon.onLongTap += id => onLongTap(id);
				}
				return characterIcon;
			}
		}

		void Awake()
		{
			rect = GetComponent<RectTransform>();
		}

		Action<string> onSelect = _ => { };
		Action<string> onLongTap = _ => { };

		public void RegisterEvent(Action<string> onSelect, Action<string> onLongTap)
		{
			this.onSelect = onSelect;
			this.onLongTap = onLongTap;
		}

		public void UpdateParameter(CharacterListParameter param)
		{
			Icon.Set(param.character);
			if (param.removable || param.replaceable)
			{
				replaceIcon.gameObject.SetActive(true);
				// Removable wins when both flags are set, giving sprite 0 and its message.
				replaceIcon.ChangeSprite(param.removable ? 0 : 1);
				replaceText.Sync(new MessageId(param.removable ? "Msg_Team_0100" : "Msg_Team_0110"));
			}
			else
			{
				replaceIcon.gameObject.SetActive(false);
			}
		}

		public void SetAnchoredPosition(Vector2 pos)
		{
			rect.anchoredPosition = pos;
		}
	}
}
