/*
 * Marks one chosen button among a list. Each listed button gets "Disabled" as its normal trigger
 * and has its animator jumped to that state. The chosen button then gets "Normal" back, which
 * takes effect on its next transition to the normal state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MultiButtonSelectorIndicator : MonoBehaviour
{
    [SerializeField] private List<Button> buttons = new List<Button> ();

    public void ChangeButtonColor(GameObject chosenButton)
    {
        var button = chosenButton.GetComponent<Button>();
        // A GameObject without a Button changes nothing.
        if (button == null)
        {
            return;
        }
        foreach (var btn in buttons)
        {
            btn.animationTriggers.normalTrigger = "Disabled";
            btn.animator.Play("Disabled");
        }
        button.animationTriggers.normalTrigger = "Normal";
    }
}
