/*
 * Plays the first playable tutorial whose start timing matches, in a tutorial player window. On
 * completion it frees that tutorial's guide plate prefabs and runs the caller's callback. Once the
 * tutorial has passed the Finished checkpoint, it also restores the header menu and back key.
 */
using System;
using System.Linq;
using Galvezo.Models.Tutorial;
using Galvezo.Network.Rpc;
using Galvezo.UI;
using Galvezo.UI.Tutorial;
using Galvezo.Utility;

namespace Galvezo.Tutorial
{
    public static class TutorialLauncher
    {
        public static void PlayTutorial(TutorialStartTiming currentTiming, Action onComplete = null)
        {
            var playTutorialData = TutorialSettingHoler.GetPlayableTutorialDataList()
                .FirstOrDefault(x => x.startTiming == currentTiming);
            // When no tutorial matches, onComplete is not called.
            if (playTutorialData == null)
            {
                return;
            }

            var window =
                SingletonMonoBehaviour<Controller>.Instance.AddWindow<TutorialPlayerWindow>(WindowType.TutorialPlayerWindow,
                    Layer.FrontBack, false);
            window.Play(playTutorialData, () =>
            {
                TutorialResourceHolder.ReleasePrefabCache(
                    playTutorialData.playDataList.SelectMany(i => i.guideDataList.Select(j => j.guidePlatePrefabName)));

                onComplete?.Invoke();

                // Checked after onComplete, so the callback runs before the footer menu and back
                // key are restored.
                if (TutorialSettingHoler.CheckWhetherItPassedCheckPoint(TutorialProgress.Finished))
                {
                    SingletonMonoBehaviour<Controller>.Instance.GetFooter().AddHeaderMenuForFinishTutorial();
                    SingletonMonoBehaviour<Controller>.Instance.IgnoreBackKey = false;
                }
            });
        }
    }
}
