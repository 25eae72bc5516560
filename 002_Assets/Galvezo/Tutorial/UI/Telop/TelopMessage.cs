/*
 * Serializable pairing of a TelopMessageType with a Sprite, both settable through Unity
 * serialization. The nine message types are numbered WazaTutorial 0 to GachaTutorial 8.
 */
namespace Galvezo.Tutorial.UI.Telop
{
    [System.Serializable]
    public struct TelopMessage
    {
        public TelopMessageType type;
        public UnityEngine.Sprite messageSprite;
    }

    public enum TelopMessageType
    {
        WazaTutorial,
        MoveTutorial,
        KillEnemy,
        CounterTutorial,
        GoAroundEnemy,
        KillAllEnemies,
        GetMoving,
        AutoSelectEquipmentTutorial,
        GachaTutorial
    }
}
