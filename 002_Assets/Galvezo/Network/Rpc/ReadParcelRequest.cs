/*
 * POSTs a single parcel Id to "/read_parcel" as a MsgPack body. The reply type is
 * ReadParcelResponse.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using Galvezo.Network.MsgPack;


    public class ReadParcelRequest : WebAPIRequest<ReadParcelResponse>
    {
        public ReadParcelRequest()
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
				return "/read_parcel";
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
		/// Packs the current Id on every read.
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
