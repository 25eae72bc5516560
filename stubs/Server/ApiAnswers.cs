// Stand-in for the game server's answers: a response with plain defaults, plus for some endpoints the values the client's next step needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Galvezo.Network.MsgPack;

namespace Galvezo.Server
{
    public static class ApiAnswers
    {
        // The one player; the names and ids agree with the master data in Data/settings.
        public const int PlayerId = 1001;
        public const string PlayerName = "テスター";
        public const string PlayerCode = "100000001";
        public const string SessionToken = "standin-session-token";
        public const string LobbyToken = "standin-lobby-token";
        public const string StageToken = "standin-stage-token";
        public const string MasterVersion = "1";
        public const string LinkBearerToken = "standin-link-bearer-token";

        // Values set by property path (response classes are reached by name: some are not compiled in yet).
        static readonly Dictionary<string, Action<object, object>> s_Answers = new Dictionary<string, Action<object, object>>
        {
            { "/get_system_guide", (request, response) =>
                {
                    var s = StandIns.Settings;
                    Set(response, "response.CacheServerUrl", s.Url(s.Cache));
                    Set(response, "response.AssetbundleUrl", s.Url(s.Assets));
                    Set(response, "response.NTPServerHost", s.Host);
                    Set(response, "response.NTPServerPort", s.Ntp);
                    Set(response, "response.ClientVersion", "1.0.0");
                    Set(response, "response.MasterVersion", MasterVersion);
                    Set(response, "response.LinkBaseUrl", s.Url(s.Link));
                    Set(response, "response.LinkBearerToken", LinkBearerToken);
                }
            },
            { "/login", (request, response) =>
                {
                    var s = StandIns.Settings;
                    Set(response, "response.Account.ID", PlayerId);
                    Set(response, "response.Account.Name", PlayerName);
                    Set(response, "response.Account.Code", PlayerCode);
                    Set(response, "response.Token.SessionToken", SessionToken);
                    Set(response, "response.Token.ExpireTime", 86400);
                    Set(response, "response.Chat.Address", s.Host);
                    Set(response, "response.Chat.ServiceName", "standin");
                    Set(response, "response.Chat.UserName", PlayerId.ToString());
                    Set(response, "response.Chat.Password", SessionToken);
                    Set(response, "response.Location.IsLobby", true);
                    Set(response, "response.TutorialProgress", "Finished");
                }
            },
            { "/get_lobby", (request, response) =>
                {
                    var s = StandIns.Settings;
                    Set(response, "response.Lobby.IpAddress", s.Host);
                    Set(response, "response.Lobby.Port", s.Lobby);
                    Set(response, "response.LobbyAuthToken", LobbyToken);
                }
            },
            { "/join_stage", (request, response) =>
                {
                    var s = StandIns.Settings;
                    Set(response, "response.Stage.IpAddress", s.Host);
                    Set(response, "response.Stage.Port", s.Action);
                    Set(response, "response.StageAuthToken", StageToken);
                }
            },
        };

        internal static void Fill(string path, object request, object response)
        {
            Action<object, object> answer;
            if (s_Answers.TryGetValue(path, out answer)) answer(request, response);
        }

        /// <summary>A new instance with plain defaults in every serialized property: strings "", lists and maps empty,
        /// nested objects created; numbers, enums and nullables as they are; optional properties left out.</summary>
        internal static object Create(Type type)
        {
            var instance = Activator.CreateInstance(type);
            FillDefaults(instance, 0);
            return instance;
        }

        static void FillDefaults(object instance, int depth)
        {
            foreach (var property in instance.GetType().GetProperties())
            {
                var info = property.GetCustomAttribute<SerializeInfoAttribute>(true);
                if (info == null || info.Optional || !property.CanWrite) continue;
                var type = property.PropertyType;
                if (type == typeof(string)) property.SetValue(instance, "");
                else if (type.IsValueType || type.IsArray || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) continue;
                else if (typeof(IList).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type)) property.SetValue(instance, Activator.CreateInstance(type));
                else if (depth < 8 && HasSerialized(type))
                {
                    var child = Activator.CreateInstance(type);
                    FillDefaults(child, depth + 1);
                    property.SetValue(instance, child);
                }
            }
        }

        static bool HasSerialized(Type type)
        {
            foreach (var property in type.GetProperties())
                if (property.GetCustomAttribute<SerializeInfoAttribute>(true) != null) return true;
            return false;
        }

        /// <summary>Sets the property at a dotted path ("response.Lobby.Port"), creating missing objects on the way.</summary>
        internal static void Set(object root, string path, object value)
        {
            var names = path.Split('.');
            var target = root;
            for (var i = 0; i < names.Length; i++)
            {
                var property = target.GetType().GetProperty(names[i]);
                if (property == null) throw new MissingMemberException(target.GetType().FullName, names[i]);
                if (i == names.Length - 1)
                {
                    property.SetValue(target, Convert(value, property.PropertyType));
                    return;
                }
                var next = property.GetValue(target);
                if (next == null)
                {
                    next = Create(property.PropertyType);
                    property.SetValue(target, next);
                }
                target = next;
            }
        }

        static object Convert(object value, Type type)
        {
            if (value == null) return null;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying.IsInstanceOfType(value)) return value;
            if (underlying.IsEnum) return value is string ? Enum.Parse(underlying, (string)value) : Enum.ToObject(underlying, value);
            return System.Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
        }
    }
}
