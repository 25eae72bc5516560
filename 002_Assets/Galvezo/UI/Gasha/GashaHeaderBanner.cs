/*
 * Holds one Gasha record for a header banner, shows the icon given by its Banner value, and passes
 * that record to a callback when tapFiled is clicked.
 */
using Galvezo.Icon;
using UnityEngine;
using SolteRex;
using Galvezo.Network.Rpc;
using System;
using Galvezo.Utility;
using UnityEngine.Events;

namespace Galvezo.UI.Gasha
{
    public class GashaHeaderBanner : MonoBehaviour
    {
        [SerializeField]
        private Button tapFiled;

        private Galvezo.Network.Rpc.Gasha relationData;

        public Galvezo.Network.Rpc.Gasha RelationData
        {
            get
            {
                return relationData;
            }
        }

        public void SetUp(Galvezo.Network.Rpc.Gasha data, Action<Galvezo.Network.Rpc.Gasha> onPressed)
        {
            relationData = data;
            GetComponent<IconImage>().Set(IconType.KvKv, new IconID(data.Banner), true);
            // The lambda reads the field at click time, so it reports the record stored by the
            // latest SetUp.
            tapFiled.onClick.AddListener(() => { onPressed(relationData); });
        }
    }
}
