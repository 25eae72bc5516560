/*
 * Holds per-category volume and mute settings and publishes effective volumes through
 * onChangeVolume. Only four volume slots and three mute slots are stored. Environment SE and skit
 * voice borrow the game SE and voice settings, while system SE has its own volume but shares the
 * game SE mute. Every setter writes into the mapped slot and then raises the event for each
 * category whose effective volume may have changed, reporting 0 for muted ones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Sound
{
    public class Volume
    {
        /// <summary>
        /// Starting with an empty delegate lets the event be raised with no subscribers and no null
        /// check.
        /// </summary>
        public event System.Action<PlayerCategory, float> onChangeVolume = delegate { };
        // カテゴリーごとに音量を格納する
        private Dictionary<PlayerCategory, float> volume = new Dictionary<PlayerCategory, float>();

        // カテゴリーごとにミュート情報を格納する
        private Dictionary<PlayerCategory, bool> mute = new Dictionary<PlayerCategory, bool>();

        /// <summary>
        /// Any PlayerCategory that maps to a key not added here makes the dictionary lookups below
        /// throw KeyNotFoundException.
        /// </summary>
        public Volume()
        {
            // カテゴリーごとに初期値をセット
            volume.Add(PlayerCategory.Bgm, 1.0f);
            volume.Add(PlayerCategory.GameSe, 1.0f);
            volume.Add(PlayerCategory.SystemSe, 1.0f);
            volume.Add(PlayerCategory.Voice, 1.0f);
            mute.Add(PlayerCategory.Bgm, false);
            mute.Add(PlayerCategory.GameSe, false);
            mute.Add(PlayerCategory.Voice, false);
        }

        /// <summary>
        /// BGMの音量
        /// </summary>
        public float BgmVolume
        {
            get
            {
                return volume[PlayerCategory.Bgm];
            }
            set
            {
                SetVolume(PlayerCategory.Bgm, value);
            }
        }

        /// <summary>
        /// BGMのミュートオンオフ
        /// </summary>
        public bool BgmMute
        {
            get
            {
                return GetMute(PlayerCategory.Bgm);
            }
            set
            {
                SetMute(PlayerCategory.Bgm, value);
            }
        }

        /// <summary>
        /// ゲームSEの音量
        /// </summary>
        public float GameSeVolume
        {
            get
            {
                return volume[PlayerCategory.GameSe];
            }
            set
            {
                SetVolume(PlayerCategory.GameSe, value);
            }
        }

        public float SystemSeVolume
        {
            get
            {
                return volume[PlayerCategory.SystemSe];
            }
            set
            {
                SetVolume(PlayerCategory.SystemSe, value);
            }
        }

        /// <summary>
        /// SEのミュートオンオフ
        /// </summary>
        public bool SeMute
        {
            get
            {
                return GetMute(PlayerCategory.GameSe);
            }
            set
            {
                SetMute(PlayerCategory.GameSe, value);
            }
        }

        /// <summary>
        /// ボイスの音量
        /// </summary>
        public float VoiceVolume
        {
            get
            {
                return volume[PlayerCategory.Voice];
            }
            set
            {
                SetVolume(PlayerCategory.Voice, value);
            }
        }

        /// <summary>
        /// ボイスのミュートオンオフ
        /// </summary>
        public bool VoiceMute
        {
            get
            {
                return GetMute(PlayerCategory.Voice);
            }
            set
            {
                SetMute(PlayerCategory.Voice, value);
            }
        }

        /// <summary>
        /// Maps a category to the slot holding its volume: EnviromentSe reads GameSe, SkitVoice
        /// reads Voice, and every other category uses its own slot.
        /// </summary>
        private PlayerCategory GetVolumeCategory(PlayerCategory category)
        {
            switch (category) {
                case PlayerCategory.EnviromentSe: {
                        return PlayerCategory.GameSe;
                    }
                case PlayerCategory.SkitVoice: {
                        return PlayerCategory.Voice;
                    }
            }
            return category;
        }

        /// <summary>
        /// Differs from the volume mapping in that SystemSe also folds into GameSe, so SeMute
        /// silences system SE while its volume stays separate.
        /// </summary>
        private PlayerCategory GetMuteCategory(PlayerCategory category)
        {
            switch (category) {
                case PlayerCategory.SystemSe:
                case PlayerCategory.EnviromentSe: {
                        return PlayerCategory.GameSe;
                    }
                case PlayerCategory.SkitVoice: {
                        return PlayerCategory.Voice;
                    }
            }
            return category;
        }

        /// <summary>
        /// Raises the event for every category sharing a slot with the changed one. Example: a
        /// GameSe change sends GameSe and EnviromentSe with the game SE value and SystemSe with its
        /// own value, which matters after a mute change because SystemSe shares that mute. The
        /// final call repeats the changed category, so it is reported twice in these cases, while
        /// Bgm and SystemSe get only that call.
        /// </summary>
        private void OnChangeVolume(PlayerCategory category)
        {
            switch (category)
            {
                case PlayerCategory.GameSe:
                case PlayerCategory.EnviromentSe:
                    {
                        onChangeVolume(PlayerCategory.GameSe, GetVolume(category));
                        onChangeVolume(PlayerCategory.EnviromentSe, GetVolume(category));
                        onChangeVolume(PlayerCategory.SystemSe, GetVolume(PlayerCategory.SystemSe));
                        break;
                    }
                case PlayerCategory.Voice:
                case PlayerCategory.SkitVoice:
                    {
                        onChangeVolume(PlayerCategory.Voice, GetVolume(category));
                        onChangeVolume(PlayerCategory.SkitVoice, GetVolume(category));
                        break;
                    }
            }
            onChangeVolume(category, GetVolume(category));
        }

        /// <summary>
        /// 指定カテゴリーのボリュームを取得
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public float GetVolume(PlayerCategory category)
        {
            // Example: with SeMute on, GetVolume(SystemSe) is 0 even when SystemSeVolume is 0.8;
            // with SeMute off it is 0.8.
            return mute[GetMuteCategory(category)] ? 0 : volume[GetVolumeCategory(category)];
        }

        /// <summary>
        /// 指定カテゴリーのボリュームを設定
        /// </summary>
        /// <param name="category"></param>
        /// <param name="value"></param>
        public void SetVolume(PlayerCategory category, float value)
        {
            // Values outside 0..1 are clamped, so 1.5 is stored as 1 and -0.2 as 0.
            value = Mathf.Clamp01(value);
            volume[GetVolumeCategory(category)] = value;

            OnChangeVolume(category);
        }

        private bool GetMute(PlayerCategory category)
        {
            category = GetMuteCategory(category);
            return mute[category];
        }

        public void SetMute(PlayerCategory category, bool value)
        {
            // Mute is stored in the mapped slot, so SetMute(EnviromentSe, true) also mutes game SE
            // and system SE.
            mute[GetMuteCategory(category)] = value;

            OnChangeVolume(category);
        }

        /// <summary>
        /// Sets all three mute slots, which covers every category through the mute mapping.
        /// </summary>
        public void SetMute(bool value)
        {
            SetMute(PlayerCategory.Bgm, value);
            SetMute(PlayerCategory.GameSe, value);
            SetMute(PlayerCategory.Voice, value);
        }
    }
}
