/*
 * Turns JSON text into a StageResource listing the AI groups, enemies, obstacles, skills and skits
 * a stage needs, working on MiniJSON's object graph of dictionaries and lists. The two Extract
 * helpers turn absent keys into empty collections, so a stage file may omit any section.
 */
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using SolteRex;
using SolteRex.Action;

namespace Galvezo.Scene.Action
{
    public class StageResourceSerializer
    {
        public StageResourceSerializer()
        {
        }

        public StageResource Deserialize(string text)
        {
            var deserialized = Json.Deserialize(text);
            // The root must be a JSON object; any other root makes this cast throw.
            var json = (Dictionary<string, object>)deserialized;

            // Each entry of "ais" maps a key to a JSON array whose items become AiGroupId values;
            // every other section is a flat array whose items are turned into strings or ids via
            // ToString.
            return new StageResource()
            {
                Ais = ExtractDictionary(json, "ais").ToDictionary(x => x.Key, x => ((List<object>)x.Value).Select(o1 => new AiGroupId(o1.ToString())).ToList()),
                Enemies = ExtractList(json, "enemies").Select(o => o.ToString()).ToList(),
                Obstacles = ExtractList(json, "obstacles").Select(o => o.ToString()).ToList(),
                Skills = ExtractList(json, "skills").Select(o => new SkillID(o.ToString())).ToList(),
                Skits = ExtractList(json, "skits").Select(o => new BattleSkitId(o.ToString())).ToList(),
            };
        }

        List<object> ExtractList(Dictionary<string, object> json, string key)
        {
            if (!json.ContainsKey(key))
            {
                return Enumerable.Empty<object>().ToList();
            }

            return (List<object>)json[key];
        }

        Dictionary<string, object> ExtractDictionary(Dictionary<string, object> json, string key)
        {
            if (!json.ContainsKey(key))
            {
                return Enumerable.Empty<object>().ToDictionary(x => string.Empty, x => x);
            }

            return (Dictionary<string, object>)json[key];
        }
    }
}
