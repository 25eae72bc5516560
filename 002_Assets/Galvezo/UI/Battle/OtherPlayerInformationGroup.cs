/*
 * Shows a stacked list of info panels for the other players in a battle, keyed by PlayerID. Add
 * creates a panel, slides the list into place and keeps the panel's HP bound to whichever
 * character that player has active. Remove slides a panel out, and only when the slide ends does
 * it destroy the panel, drop its HP subscription and re-stack the rest. The two dictionaries share
 * PlayerID keys, and OnDestroy tears down both.
 */
using System;
using System.Collections.Generic;
using Galvezo.Scene.Action;
using SolteRex;
using UniRx;
using UnityEngine;


namespace Galvezo.UI.Battle
{
  public class OtherPlayerInformationGroup : MonoBehaviour
  {
    [SerializeField]
    OtherPlayerInformation informationPrefab;
    Dictionary<PlayerID, OtherPlayerInformation> informations = new Dictionary<PlayerID, OtherPlayerInformation>();
    /// <summary>
    /// Per-player subscription to the active character's HP, replaced each time that player's
    /// character changes.
    /// </summary>
    Dictionary<PlayerID, IDisposable> disposables = new Dictionary<PlayerID, IDisposable>();

    void OnDestroy()
    {
      foreach(var info in informations.Values)
      {
        Destroy(info.gameObject);
      }
      informations.Clear();

      foreach(var disposable in disposables)
      {
        if(disposable.Value != null) disposable.Value.Dispose();
      }
      disposables.Clear();
    }

    public void Add(PlayerCharacter player)
    {
      var info = Instantiate(informationPrefab);
      info.transform.SetParent(transform, false);
      // Dictionary.Add throws if this PlayerID is already present, so each player must be added
      // only once.
      informations.Add(player.PlayerID, info);
      info.SetName(player.PlayerName);

      player.CurrentNumber.Subscribe(_ => {
        ChangeCharacter(player, info);
      }).AddTo(player.Controller.gameObject);

      var count = informations.Count;
      var rectTransform = info.GetComponent<RectTransform>();
      // A new panel starts at x -150 in its stack slot (the third player gets y -140), and the
      // call below then tweens it to x 0.
      rectTransform.anchoredPosition = new Vector2(-150, -70*(count - 1));

      LeapOtherPlayerUIPosition();
    }

    public void Remove(PlayerID playerId)
    {
      if(!informations.ContainsKey(playerId)) return;
      var info = informations[playerId];
      // Taken out of the dictionary before the slide-out, so any re-stacking from now on leaves
      // its slot out.
      informations.Remove(playerId);

      var rectTransform = info.GetComponent<RectTransform>();

      LeanTween.moveX(rectTransform, -150, 0.3f)
        .setEaseOutCubic()
        .setOnComplete(() => {
          Destroy(info.gameObject);

          if(disposables.ContainsKey(playerId))
          {
            disposables[playerId].Dispose();
            disposables.Remove(playerId);
          }

          LeapOtherPlayerUIPosition();
        });
    }

    void LeapOtherPlayerUIPosition()
    {
      int index = 0;
      foreach(var info in informations.Values)
      {
        var rectTransform = info.GetComponent<RectTransform>();
        
        LeanTween.moveX(rectTransform, 0, 0.3f)
          .setEaseInCubic();

        LeanTween.moveY(rectTransform, -70 * index, 0.3f)
          .setEaseInCubic();

        index ++;
      }
    }

    void ChangeCharacter(PlayerCharacter player, OtherPlayerInformation info)
    {
      if(disposables.ContainsKey(player.PlayerID))
      {
        disposables[player.PlayerID].Dispose();
        disposables[player.PlayerID] = null;
      }

      disposables[player.PlayerID] = player.Status.Hp.Subscribe(hp => {
        informations[player.PlayerID]
          .SetHp(player.Status.MaxHp.Value, hp);
      }).AddTo(player.Controller.gameObject);
    }
  }
}
