/*
 * Keeps one label, created from a prefab, for each resistance ID and destroys it when that ID is
 * removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.UI.Battle
{
public class FullResistibleView : MonoBehaviour
{
    [SerializeField]
    private GameObject fullResistiblePrefab;

    private Dictionary<string, GameObject> viewImmunities = new Dictionary<string, GameObject>();

    public void Add(string resistibleId)
    {
        // Adding an ID that already has a label is ignored, so each ID gets at most one label.
        if (!this.viewImmunities.ContainsKey(resistibleId))
        {
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.fullResistiblePrefab, base.transform);
            gameObject.transform.Find("text").GetComponent<SyncText>().SyncName(resistibleId);
            this.viewImmunities.Add(resistibleId, gameObject);
        }
    }

    public void Remove(string ResistibleId)
    {
        // Removing an ID with no label does nothing.
        if (this.viewImmunities.ContainsKey(ResistibleId))
        {
            UnityEngine.Object.Destroy(this.viewImmunities[ResistibleId]);
            this.viewImmunities.Remove(ResistibleId);
        }
    }
}
}
