// Stand-in for UnityEngine.Rendering (CommandBuffer, RenderTargetIdentifier, CameraEvent, BuiltinRenderTextureType, BlendMode, CullMode): commands are recorded as text, never executed.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum CameraEvent
    {
        AfterForwardOpaque = 11,
        BeforeImageEffects = 18,
    }

    public enum BuiltinRenderTextureType
    {
        None = 0,
    }

    public enum BlendMode
    {
        SrcAlpha = 5,
        OneMinusSrcAlpha = 10,
    }

    public enum CullMode
    {
        Off = 0,
    }

    public struct RenderTargetIdentifier
    {
        readonly string description;

        RenderTargetIdentifier(string description)
        {
            this.description = description;
        }

        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type)
        {
            return new RenderTargetIdentifier(type.ToString());
        }

        public static implicit operator RenderTargetIdentifier(Texture tex)
        {
            return new RenderTargetIdentifier(tex != null ? "texture " + tex.name : "null");
        }

        public override string ToString()
        {
            return description ?? string.Empty;
        }
    }

    public class CommandBuffer
    {
        internal readonly List<string> commands = new List<string>();

        public string name { get; set; }

        public void Release()
        {
            commands.Clear();
        }

        public void CopyTexture(RenderTargetIdentifier src, RenderTargetIdentifier dst)
        {
            commands.Add("CopyTexture " + src + " -> " + dst);
        }

        public void SetGlobalTexture(string name, RenderTargetIdentifier value)
        {
            commands.Add("SetGlobalTexture " + name + " = " + value);
        }

        public void Blit(Texture source, RenderTargetIdentifier dest)
        {
            commands.Add("Blit " + (source != null ? source.name : "null") + " -> " + dest);
        }
    }
}
