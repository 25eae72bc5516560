// Stand-in for UnityEngine.Shader: every shader name is found (one object per name); property ids are stable per name; globals are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<int, float> globalFloats = new Dictionary<int, float>();
        static readonly Dictionary<int, Color> globalColors = new Dictionary<int, Color>();

        /// <summary>
        /// True for every shader here. In Unity it is false where the shader cannot run on the
        /// current graphics hardware.
        /// </summary>
        public bool isSupported { get { return true; } }

        public static Shader Find(string name)
        {
            lock (found)
            {
                Shader s;
                if (!found.TryGetValue(name, out s) || s == null)
                {
                    s = new Shader();
                    s.name = name;
                    found[name] = s;
                }
                return s;
            }
        }

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                int id;
                if (!ids.TryGetValue(name, out id))
                {
                    id = ids.Count + 1;
                    ids[name] = id;
                }
                return id;
            }
        }

        public static void SetGlobalFloat(int nameID, float value) { lock (globalFloats) globalFloats[nameID] = value; }

        public static void SetGlobalColor(string name, Color value) { lock (globalColors) globalColors[PropertyToID(name)] = value; }
    }
}
