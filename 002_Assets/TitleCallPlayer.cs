/*
 * Plays a title-screen voice line. It plays a fixed cue until a last-played-quests record has been
 * saved, and after that a random cue from the VOICE sound list.
 */
using System;
using System.Collections.Generic;
using Galvezo.Asset;
using Galvezo.Sound;
using Galvezo.Utility;
using UnityEngine;

public class TitleCallPlayer
{
	private static readonly string tutorialCallCharacter = "Vo_Sys_Title_Gon_Titlecall";
	private static readonly string titleCallAcbFileName = "VOICE";

	public TitleCallPlayer(){}

	public void Play()
	{
        if (!ClientSaveData.HasKey(ClientSaveDataKey.LastPlayedQuests))
		{
			Play(tutorialCallCharacter);
			return;
		}

        List<string> contentList = SoundLoader.GetContentsList(
            SoundLoader.ResourceCategory.Voice,
            titleCallAcbFileName);
        // With no content list available, nothing is played.
        if (contentList == null) return;
        // The integer overload's maximum is exclusive, so a list of 5 entries gives an index from
        // 0 to 4.
        int index = UnityEngine.Random.Range(0, contentList.Count);
        Play(contentList[index]);
    }

	private void Play(string soundName)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice(soundName);
	}
}
