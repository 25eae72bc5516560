using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class TelopMessage {
        public TelopCategory category;
        public string[] messageList;

        public TelopMessage() {
            clear();
        }

        public void clear() {
            category = TelopCategory.Upper;
            messageList = new string[0];
        }
    }

    public class TelopDisplayParameter {
        public static readonly double fadeInDuration = 0.35;

        public static readonly double fadeOutDuration = 0.25;

        public static readonly double duration = 2.00;

        public static readonly double displayInterval = 0.25;
    }
}
