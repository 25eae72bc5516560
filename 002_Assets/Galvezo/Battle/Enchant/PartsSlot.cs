namespace Galvezo.Battle.Enchant
{
    /// <summary>
    /// モデルのパーツ番号
    /// </summary>
    public static class PartsSlot
    {
        /// <summary>
        /// ヘアー (HairSwitcher.Switch に渡す番号。メッシュ名 "_hair_0{番号}_mesh" の番号)
        /// </summary>
        public static class HairType
        {
            /// <summary>
            /// Values are the digit in the mesh name, so 2 selects "_hair_02_mesh".
            /// </summary>
            public static class Type
            {
                // 通常のヘアー
                public const int Hair = 1;
                // 剃髪
                public const int HairShaved = 2;
            }
        }
    }
}
