namespace Galvezo.Environment
{
    /// <summary>
    /// 当たり判定に使うレイヤー番号
    /// </summary>
    public enum CollisionLayer
    {
        /// <summary>キャラクター（"Player"レイヤー）</summary>
        Character = 8,
    }
}
