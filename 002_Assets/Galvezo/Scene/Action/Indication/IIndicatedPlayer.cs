namespace Galvezo.Scene.Action.Indication
{
    /// <summary>
    /// 矢印で指し示されるプレイヤーキャラクター
    /// </summary>
    public interface IIndicatedPlayer : IIndicated
    {
    }
}
