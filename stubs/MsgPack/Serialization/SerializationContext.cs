// Stand-in for msgpack-cli's MsgPack.Serialization namespace: SkillSetting.cs imports it and uses nothing from it, so it holds only this empty context type.
namespace MsgPack.Serialization
{
	/// <summary>
	/// Empty in this stub, unlike msgpack-cli's, which builds and hands out serializers through
	/// GetSerializer&lt;T&gt;().
	/// </summary>
	public class SerializationContext
	{
	}
}
