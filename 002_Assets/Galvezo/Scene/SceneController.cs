/*
 * Base for per-scene controllers that handles leaving a scene. Each public Load method stops the
 * BGM and may record the quest choice in SceneShared. It then fades out, and inside the fade
 * callback it disposes the subclass's resources, loads the named scene and frees unused assets.
 * Subclasses supply Logout and Dispose.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using SolteRex;
using Galvezo.Sound;
using Galvezo.Utility;
using Galvezo.UI;

namespace Galvezo.Scene
{
    /// <summary>
    /// シーン単位で存在するコントローラのベース
    /// シーンには最低でも１つのコントローラが存在する
    /// </summary>
    public abstract class SceneController : MonoBehaviour, IDisposable
    {
        protected ProgressBarProcessor progressBarProcessor = new ProgressBarProcessor();

        /// <summary>
        /// サーバからログアウトされた時に呼び出される
        /// シーン切替え時の処理等
        /// </summary>
        public abstract void Logout(LogoutReason reason);

        /// <summary>
        /// タイトルシーンへ遷移し、タイトルに必要なリソースを確保する
        /// </summary>
        public void LoadTitleScene()
        {
            SoundManager.Instance.StopBgm();
            LoadSceneWithRelease("Title");
        }

        /// <summary>
        /// ロビーシーンへ遷移し、ロビーに必要なリソースを確保する
        /// </summary>
        public void LoadLobbyScene()
        {
            SoundManager.Instance.StopBgm();
            LoadSceneWithRelease("Lobby");
        }

        /// <summary>
        /// アクションシーンへ遷移し、アクションに必要なリソースを確保する
        /// </summary>
        /// <param name="questId">クエスト</param>
        /// <param name="privateQuest">プライベートクエストか?</param>
        /// <param name="stageInstanceId">ステージインスタンスID(クエストのプレイ履歴)</param>
        public void LoadActionScene(QuestID questId, int? stageInstanceId = null, bool privateQuest = false, bool usingSignboard = false)
        {
            SoundManager.Instance.StopBgm();
            // The selection is stored before the fade begins, so these keys are already in
            // SceneShared when the Action scene reads them through QuestKey.Fetch.
            SceneShared.Instance.Set(SceneSharedKey.SelectingQuestID, questId);
            SceneShared.Instance.Set(SceneSharedKey.SelectingStageInstanceID, stageInstanceId);
            SceneShared.Instance.Set(SceneSharedKey.PrivateQuest, privateQuest);
            SceneShared.Instance.Set(SceneSharedKey.UsedSignboard, usingSignboard);
            LoadSceneWithRelease("Action");
        }

        /// <summary>
        /// 各シーンのリソースを解放し、指定されたシーンへ遷移する
        /// </summary>
        /// <param name="sceneName">シーン名</param>
        void LoadSceneWithRelease(string sceneName)
        {
            // All teardown sits in the fade-out callback, so Dispose, the scene load and the asset
            // cleanup run only after the fade finishes, and in that order.
            Fader.Instance.FadeOut(() =>
            {
                Dispose();

                // シーン遷移
                SceneManager.LoadScene(sceneName);

                // Unused assets are unloaded and a full garbage collection is forced right after
                // the new scene is requested.
                Resources.UnloadUnusedAssets();
                GC.Collect();
            }, false);
        }

        // 各シーンのリソースを解放
        // MonoBehaviourは使用しない
        public abstract void Dispose();
    }
}
