/*
 * Displays one invitation signboard: quest name and label color by category, member counts,
 * difficulty sprite, banner, and a grey-out state when the quest cannot be joined. Setup must run
 * first, since it stores the information that UpdateContentState, SetFocus and IsJoinable read.
 * Clicking the button and SetFocus both report the quest ID, signboard ID and this view to the
 * same onSelect callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Galvezo.Asset;
using Galvezo.UI;
using SolteRex;
using Galvezo.Utility;

namespace Galvezo.Scene.Lobby.Signboard
{
	public class InvitationSignboard : Signboard
	{
		#region Inspector
		[SerializeField]
		Galvezo.UI.SyncText			questName;

		[SerializeField]
		TextMeshProUGUI				currentMemberCount;

		[SerializeField]
		TextMeshProUGUI				maxMemberCount;

		[SerializeField]
		Color						originOutlineColor;

		[SerializeField]
		Image						backgroundImage;

		[SerializeField]
		IconImage					bannerImage;

		[SerializeField]
		MultiSpriteImage			difficultyImage;

		[SerializeField]
		Color[]						labelColors;

		[SerializeField]
		Image						labelImage;

		/// <summary>
		/// Rich-text colors for the current member count; the limit color and dark outline mark a
		/// full or unjoinable quest.
		/// </summary>
		static string 				CanEnterFontColor = "#FFFC00FF";
		static string 				LimitFontColor = "#FF4040";
		static Color				LimitFontOutlineColor = new Color(0.5f, 0, 0);
		#endregion

		#region Fields
		private InvitationSignboardInformation information;
		private int grayscalePropertyID;
		private Material grayscaleMaterial;
		private Action<QuestID, int?, InvitationSignboard> onSelect;
		#endregion

		#region MonoBehaviour Methods
		private void Awake()
		{
			// failsafe (not using singleton deliberatly. this is counter measure)
			grayscaleMaterial = Instantiate<Material>(backgroundImage.material);
			backgroundImage.material = grayscaleMaterial;
			difficultyImage.material = grayscaleMaterial;
			bannerImage.material = grayscaleMaterial;
			grayscalePropertyID = Shader.PropertyToID("_Enable");
		}
		#endregion

		#region Public Methods
		public void Setup(InvitationSignboardInformation information, Action<QuestID, int?, InvitationSignboard> onSelect)
		{
			this.information = information;
			this.onSelect = onSelect;

			UpdateContentState();
			// The difficulty enum value is used directly as the sprite index.
			difficultyImage.ChangeSprite((int)information.QuestDifficulty);
			
			if (information.QuestSetting.category == QuestCategory.Limited){
				bannerImage.Set(IconType.SignboardLimited, information.QuestSetting.invitationSignboardBaseImage);
			}
			else{
				bannerImage.Set(IconType.SignboardRegular, information.QuestSetting.invitationSignboardBaseImage);
			}

			button.onClick.AddListener(() => onSelect(information.QuestID, information.SignboardID.Value, this));

			maxMemberCount.text	= information.QuestSetting.limitedNumberOfMembers.ToString();

			SetQuestLabel(information.QuestSetting.category);
		}

		public void UpdateContentState()
		{
			string color;
			Color outlineColor;
			// Same condition as IsJoinable: joinable and not at the member limit. Example: 3
			// members, joinable and not filled gives the text <color=#FFFC00FF>3 and grayscale 0.
			if (!information.Filled && information.IsJoinable)
			{
				color = CanEnterFontColor;
				outlineColor = originOutlineColor;
				grayscaleMaterial.SetFloat(grayscalePropertyID, 0);
			}
			else
			{
				color = LimitFontColor;
				outlineColor = LimitFontOutlineColor;
				grayscaleMaterial.SetFloat(grayscalePropertyID, 1);
			}

			currentMemberCount.text =  $"<color={color}>{information.MemberCount}";
			currentMemberCount.outlineColor = outlineColor;
		}

		public void SetFocus()
		{
			onSelect.Invoke(information.QuestID, information.SignboardID.Value, this);
		}

		public bool IsJoinable() => information.IsJoinable && !information.Filled;
		#endregion

		#region Private Methods
		void SetQuestLabel(QuestCategory category)
		{
			string locked = Locator.Instance.Message.GetOrDefault(new MessageId("Msg_Common_8150"));	
			// The locked format takes the chapter and quest numbers; only the Limited and Normal
			// labels use the result.
			string number = string.Format(locked, information.QuestSetting.chapterNumber, information.QuestSetting.questNumber);
			
			// labelColors index 0 is Normal, 1 is Limited and 2 is Tutorial, so the array needs at
			// least three entries; any other category gets a black label.
			switch (information.QuestSetting.category)
			{
				case QuestCategory.Tutorial:
					labelImage.color = labelColors[2];
					questName.Sync(new MessageId("Msg_Common_8110"));
					break;
				case QuestCategory.Limited:
					labelImage.color = labelColors[1];
					questName.SyncFormat(new MessageId("Msg_Common_8120"), number);
					break;
				case QuestCategory.Normal:
					labelImage.color = labelColors[0];
					questName.SyncFormat(new MessageId("Msg_Common_8130"), number);
					break;
				default:					
					labelImage.color = Color.black;
					questName.Sync(new MessageId("Msg_Common_8140"));
					break;
			}		
		}
		#endregion
	}
}
