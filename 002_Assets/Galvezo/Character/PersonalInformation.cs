/*
 * Holds a player's ID and name, set once by the constructor and read-only afterwards.
 */
using UnityEngine;

namespace Galvezo.Character {
  public class PersonalInformation {

    public SolteRex.PlayerID PlayerID { get; private set; }
    public string PlayerName { get; private set; }

    public PersonalInformation(SolteRex.PlayerID id, string name) {
      PlayerID = id;
      PlayerName = name;
    }
  }

}
