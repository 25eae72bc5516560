/*
 * POSTs one parcel Id to "/receive_parcel" as a MsgPack body. The reply type is
 * ReceiveParcelResponse.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using Galvezo.Network.MsgPack;


    public class ReceiveParcelRequest : WebAPIRequest<ReceiveParcelResponse>
    {
        public ReceiveParcelRequest()
        {
        }


        [SerializeInfo("Id", false)]
        public string Id
        {
            get;
            set;
        }


		public override string Uri
		{
			get
			{
				return "/receive_parcel";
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
		/// Packs the current Id afresh on every read.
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
