/*
 * Battle HUD window driven by server notifications, each handled by one OnRecv method. It feeds
 * the timer, countdown and telop presenters. It counts item drops and spawns a drop effect at each
 * drop's position. It creates a BattleSkit window the first time a skit is played and reuses it
 * afterwards. Awake starts the drop-effect prefab loading asynchronously; drops that arrive before
 * the load finishes are counted but show no effect.
 */
using System;
using Galvezo.Asset;
using Galvezo.Asset.AssetBundle;
using Galvezo.Effect;
using Galvezo.Map;
using Galvezo.UI.Skit.Battle;
using Galvezo.Utility;
using SolteRex.Action;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Battle
{
public class BattleInformation : Window
{
    [SerializeField]
    private TelopPresenter telopObject;

    [SerializeField]
    private TimerPresenter timerObject;

    [SerializeField]
    private CountDownObjectPresenter countDown;

    [SerializeField]
    private Transform dropCountRoot;

    /// <summary>
    /// Stays null until the asynchronous load in Awake completes.
    /// </summary>
    private GameObject dropEffectPrefab;

    private BattleSkit battleSkit;

    /// <summary>
    /// Number of drops received in this window's lifetime; it is shown on the label_BoxNum child of
    /// dropCountRoot.
    /// </summary>
    private int dropCount;

    public void OnRecvStartQuestTimer(StartQuestTimer param)
    {
    }

    public void OnRecvSyncQuestElapsedTime(SyncQuestElapsedTime param)
    {
    }

    public void OnRecvDisplayTimerObjectNotification(DisplayTimerObjectNotification param)
    {
        // When display is false the timer is initialized with 0 rather than being hidden;
        // otherwise countTime is used.
        this.timerObject.Initialize((!param.display) ? 0f : param.countTime);
    }

    public void OnRecvCountDownObjectNotification(CountDownObjectNotification param)
    {
        this.countDown.Initialize(param.text, param.countTime, new Vector2(param.offsetX, param.offsetY));
    }

    public void OnRecvTelopMessage(TelopMessage param)
    {
        // A null or empty message list is ignored, so the telop presenter only receives non-empty
        // lists.
        if (param.messageList != null && param.messageList.Length > 0)
        {
            this.telopObject.Add(param.category, param.messageList);
        }
    }

    public void OnRecvDropNotification(DropNotification param)
    {
        // The counter and label are updated before the prefab check, so the count stays correct
        // even when no effect can be spawned yet.
        this.dropCount++;
        this.dropCountRoot.gameObject.SetActive(true);
        this.dropCountRoot.Find("label_BoxNum").GetComponent<SyncText>().text = this.dropCount.ToString();
        if (this.dropEffectPrefab == null)
        {
            return;
        }
        Vector3 position = new Vector3(param.position.x, param.position.y, param.position.z);
        // The effect is parented to the shared fixed-effect root rather than this window.
        GameObject effect = UnityEngine.Object.Instantiate<GameObject>(this.dropEffectPrefab, position, Quaternion.identity, Generator.FixedEffectRoot);
        ParticleSystem componentInChildren = effect.GetComponentInChildren<ParticleSystem>();
        // The effect is destroyed after its first ParticleSystem's main duration, for example 2
        // seconds after spawning when duration is 2; the timer subscription is tied to this
        // window's GameObject.
        Observable.Timer(TimeSpan.FromSeconds((double)componentInChildren.main.duration)).Subscribe(delegate(long _)
        {
            UnityEngine.Object.Destroy(effect);
        }).AddTo(base.gameObject);
    }

    public void OnRecvPlayBattleSkit(PlayBattleSkit param)
    {
        // The skit window is added lazily and kept, so later skits reuse the same instance.
        if (this.battleSkit == null)
        {
            this.battleSkit = SingletonMonoBehaviour<Controller>.Instance.AddWindow<BattleSkit>(WindowType.BattleSkit, Layer.BackFront, false);
        }
        this.battleSkit.Play(param.id, param.elapsed);
    }

    public void OnRecvCancelBattleSkit(CancelBattleSkit param)
    {
        // A cancel that arrives before any skit has played is ignored.
        if (this.battleSkit == null)
        {
            return;
        }
        this.battleSkit.Cancel(param.id);
    }

    private void Awake()
    {
        // Shows the counter as 0 from the start, because dropCount has not been incremented yet.
        this.dropCountRoot.gameObject.SetActive(true);
        this.dropCountRoot.Find("label_BoxNum").GetComponent<SyncText>().text = this.dropCount.ToString();
        Loader.LoadAsync<GameObject>(new AssetBundlePath("effects/fx_droptreasurebox"), new AssetPath("fx_DropTreasurebox.prefab", true), null, null).Subscribe(delegate(GameObject prefab)
        {
            this.dropEffectPrefab = prefab;
        }).AddTo(base.gameObject);
    }
}
}
