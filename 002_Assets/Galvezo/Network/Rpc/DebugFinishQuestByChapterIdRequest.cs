/*
 * Debug call that POSTs a ChapterId string to /debug_finish_quest_by_chapter_id, so it works on a
 * whole chapter rather than a single quest id. The body is packed by MsgPackSerializer, and the
 * reply data class is empty.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugFinishQuestByChapterIdRequest : WebAPIRequest<DebugFinishQuestByChapterIdResponse>
	{
		[SerializeInfo("ChapterId", false)]
		public string ChapterId
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/debug_finish_quest_by_chapter_id";
			}
		}
		public override HTTPMethod Method
		{
			get
			{
				return HTTPMethod.Post;
			}
		}
		public override Byte[] Serialized
		{
			get
			{
				return MsgPackSerializer.Serialize(this);
			}
		}
	}

	public class DebugFinishQuestByChapterIdResponseData
	{
	}
}
