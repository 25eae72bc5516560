/*
 * POSTs a long BeforeAt value to "/receive_all_parcels" as a MsgPack body. The reply type is
 * ReceiveAllParcelsResponse.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using Galvezo.Network.MsgPack;


    public class ReceiveAllParcelsRequest : WebAPIRequest<ReceiveAllParcelsResponse>
    {
        public ReceiveAllParcelsRequest()
        {
        }


        /// <summary>
        /// A long rather than a nullable long, so an unset value is sent as 0.
        /// </summary>
        [SerializeInfo("BeforeAt", false)]
        public long BeforeAt
        {
            get;
            set;
        }


		public override string Uri
		{
			get
			{
				return "/receive_all_parcels";
			}
		}

		public override HTTPMethod Method
		{
			get
			{
				return HTTPMethod.Post;
			}
		}

		public override byte[] Serialized
		{
			get
			{
				return MsgPackSerializer.Serialize(this);
			}
		}
    }


}
