/*
 * Shows the HP gauge, barrier gauge, name, janken icon and full-resistance labels for boss
 * enemies. Register subscribes to an enemy's status streams, and each gauge subscription is
 * filtered on currentTargetID, so only the current target drives the gauges even while several
 * bosses are registered. ChangeTarget switches the target and pushes that enemy's current values
 * into the gauges at once. Resistance add and remove events are not filtered, so labels from every
 * registered enemy share one view. Unregister hides the whole display once no known boss remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;

namespace Galvezo.UI.Battle
{
public class BossStatusDisplay : MonoBehaviour
{
    [SerializeField]
    private Gauge hpGauge;

    [SerializeField]
    private Gauge barrierGauge;

    [SerializeField]
    private SyncText nameText;

    [SerializeField]
    private IconImage jankenIcon;

    [SerializeField]
    private FullResistibleView resistibleView;

    private string currentTargetID;

    /// <summary>
    /// Maps each boss's instance ID to its enemy master ID; SetInformation uses it to look up the
    /// name and janken attribute.
    /// </summary>
    private Dictionary<string, string> knownBossEnemies = new Dictionary<string, string>();

    public List<string> KnownBossEnemies
    {
        get
        {
            // Returns a new list of the instance-ID keys, so callers cannot change the dictionary
            // through it.
            return this.knownBossEnemies.Keys.ToList<string>();
        }
    }

    public void Register(Galvezo.Scene.Action.EnemyCharacter enemy)
    {
        enemy.Status.MaxHp.Where((int hp) => this.currentTargetID == enemy.InstanceID).Subscribe(delegate (int maxHp)
        {
            this.hpGauge.SetFixedProperty(maxHp);
        }).AddTo(base.gameObject);
        enemy.Status.Hp.Where((int hp) => this.currentTargetID == enemy.InstanceID).Subscribe(delegate (int hp)
        {
            this.hpGauge.SetCurrentValue(hp);
        }).AddTo(base.gameObject);
        // Unlike the other subscriptions, this one is tied to the enemy's controller object, so it
        // ends when that enemy is destroyed.
        enemy.Status.Barrier.Enabled.Where((bool enabled) => this.currentTargetID == enemy.InstanceID).Subscribe(delegate (bool enabled)
        {
            this.barrierGauge.gameObject.SetActive(enabled);
        }).AddTo(enemy.Controller.gameObject);
        enemy.Status.Barrier.MaxHp.Where((int hp) => this.currentTargetID == enemy.InstanceID).Subscribe(delegate (int maxHp)
        {
            this.barrierGauge.SetFixedProperty(maxHp);
        }).AddTo(base.gameObject);
        enemy.Status.Barrier.Hp.Where((int hp) => this.currentTargetID == enemy.InstanceID).Subscribe(delegate (int hp)
        {
            this.barrierGauge.SetCurrentValue(hp);
        }).AddTo(base.gameObject);
        enemy.ResistibleIds.ObserveAdd().Subscribe(delegate (CollectionAddEvent<string> immuity)
        {
            this.resistibleView.Add(immuity.Value);
        }).AddTo(base.gameObject);
        enemy.ResistibleIds.ObserveRemove().Subscribe(delegate (CollectionRemoveEvent<string> immuity)
        {
            this.resistibleView.Remove(immuity.Value);
        }).AddTo(base.gameObject);
        // Registering the same instance twice does not throw here; the dictionary entry is kept,
        // although the subscriptions above are added again.
        if (!this.knownBossEnemies.ContainsKey(enemy.InstanceID))
        {
            this.knownBossEnemies.Add(enemy.InstanceID, enemy.EnemyID);
        }
        // Shows this enemy's name and icon, but currentTargetID is not changed, so the gauges keep
        // following the previous target until ChangeTarget is called.
        this.SetInformation(enemy.InstanceID);
    }

    public void Unregister(string enemyInstanceID)
    {
        this.knownBossEnemies.Remove(enemyInstanceID);
        // Hides the whole display once no known boss remains; removing an unknown ID leaves the
        // dictionary unchanged.
        if (!this.knownBossEnemies.Any<KeyValuePair<string, string>>())
        {
            base.gameObject.SetActive(false);
        }
    }

    public void ChangeTarget(Galvezo.Scene.Action.EnemyCharacter enemy)
    {
        // Re-selecting the current target does nothing, which avoids resetting the gauges.
        if (this.currentTargetID == enemy.InstanceID)
        {
            return;
        }
        // Unknown enemies are ignored, so a non-boss target leaves the display on the previous
        // boss.
        if (this.knownBossEnemies.ContainsKey(enemy.InstanceID))
        {
            this.currentTargetID = enemy.InstanceID;
            this.hpGauge.SetFixedProperty(enemy.Status.MaxHp.Value);
            this.hpGauge.SetCurrentValueImmidiate(enemy.Status.Hp.Value);
            // Re-emits the current barrier flag so the filtered subscriber, which now matches this
            // target, shows or hides the barrier gauge.
            enemy.Status.Barrier.Enabled.SetValueAndForceNotify(enemy.Status.Barrier.Enabled.Value);
            this.barrierGauge.SetFixedProperty(enemy.Status.Barrier.MaxHp.Value);
            this.barrierGauge.SetCurrentValueImmidiate(enemy.Status.Barrier.Hp.Value);
            this.SetInformation(this.currentTargetID);
        }
    }

    /// <summary>
    /// Hides the name and icon when the ID is not a known boss. A null master leaves both visible
    /// with their previous content.
    /// </summary>
    private void SetInformation(string instaseId)
    {
        if (!this.knownBossEnemies.ContainsKey(instaseId))
        {
            this.nameText.gameObject.SetActive(false);
            this.jankenIcon.gameObject.SetActive(false);
            return;
        }
        this.nameText.gameObject.SetActive(true);
        this.jankenIcon.gameObject.SetActive(true);
        EnemyMasterSetting orDefaultMaster = Singleton<Locator>.Instance.Enemy.GetOrDefaultMaster(this.knownBossEnemies[instaseId]);
        if (orDefaultMaster != null)
        {
            this.nameText.Sync(new MessageId(orDefaultMaster.nameId));
            this.jankenIcon.SetJankenIcon(orDefaultMaster.jankenAttribute, false);
        }
    }
}
}
