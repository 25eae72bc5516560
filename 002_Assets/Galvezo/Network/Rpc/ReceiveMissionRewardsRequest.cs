/*
 * POSTs a list of mission id strings to "/receive_mission_rewards" as a MsgPack body. The reply
 * type is ReceiveMissionRewardsResponse.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class ReceiveMissionRewardsRequest : WebAPIRequest<ReceiveMissionRewardsResponse>
    {
        public ReceiveMissionRewardsRequest()
        {
        }


        [SerializeInfo("MissionIds", false)]
        public List<string> MissionIds
        {
            get;
            set;
        }


		public override string Uri
		{
			get
			{
				return "/receive_mission_rewards";
			}
		}

		public override HTTPMethod Method
		{
			get
			{
				return HTTPMethod.Post;
			}
		}

		/// <summary>
		/// Packs the MissionIds list as it stands at the moment of each read.
		/// </summary>
		public override byte[] Serialized
		{
			get
			{
				return MsgPackSerializer.Serialize(this);
			}
		}
    }


}
