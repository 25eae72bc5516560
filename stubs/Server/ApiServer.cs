// Stand-in for the game's HTTP RPC server: each request path answers its WebAPIRequest's response type, decoded and encoded by the game's own MsgPackSerializer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Galvezo.Network.MsgPack;
using MsgPack;
using Galvezo.Network.Rpc;

namespace Galvezo.Server
{
    public static class ApiServer
    {
        sealed class Endpoint
        {
            public Type Request;
            public Type Response;
        }

        const string ContentType = "application/x-msgpack";
        static readonly object s_Lock = new object();
        static readonly MethodInfo s_Deserialize = typeof(MsgPackSerializer).GetMethod("Deserialize", new[] { typeof(byte[]) });
        static Dictionary<string, Endpoint> s_Endpoints;
        static readonly Dictionary<string, string> s_Failures = new Dictionary<string, string>();
        static readonly Dictionary<string, object> s_Requests = new Dictionary<string, object>();

        /// <summary>The next request to path (e.g. "/login") answers {"rpc_error": {"code": code}} instead of its response.</summary>
        public static void FailNext(string path, string code)
        {
            lock (s_Lock) s_Failures[path] = code;
        }

        /// <summary>The last request received on path, decoded into its request class (null when none came or it had no body).</summary>
        public static object LastRequest(string path)
        {
            object request;
            lock (s_Lock) return s_Requests.TryGetValue(path, out request) ? request : null;
        }

        internal static HttpServer Start(ServerSettings settings)
        {
            lock (s_Lock)
            {
                if (s_Endpoints == null) s_Endpoints = FindEndpoints();
            }
            return new HttpServer("api", settings.Host, settings.Api, Handle);
        }

        // Every WebAPIRequest<TResponse> of the game, by its Uri.
        static Dictionary<string, Endpoint> FindEndpoints()
        {
            var endpoints = new Dictionary<string, Endpoint>();
            Type[] types;
            try { types = typeof(MsgPackSerializer).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var type in types)
            {
                if (type.IsAbstract || type.ContainsGenericParameters || type.GetConstructor(Type.EmptyTypes) == null) continue;
                var response = ResponseTypeOf(type);
                if (response == null) continue;
                string uri;
                try { uri = (string)type.GetProperty("Uri").GetValue(Activator.CreateInstance(type)); }
                catch (Exception) { continue; }
                if (!string.IsNullOrEmpty(uri) && !endpoints.ContainsKey(uri))
                    endpoints.Add(uri, new Endpoint { Request = type, Response = response });
            }
            return endpoints;
        }

        static Type ResponseTypeOf(Type type)
        {
            for (var t = type.BaseType; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition().FullName == "Galvezo.Network.Rpc.WebAPIRequest`1")
                    return t.GetGenericArguments()[0];
            return null;
        }

        static HttpReply Handle(HttpListenerRequest http, byte[] body)
        {
            var path = http.Url.AbsolutePath;
            string failure;
            Endpoint endpoint;
            lock (s_Lock)
            {
                if (s_Failures.TryGetValue(path, out failure)) s_Failures.Remove(path);
                s_Endpoints.TryGetValue(path, out endpoint);
            }
            if (failure != null) return HttpReply.Ok(Error(failure, "stand-in: FailNext"), ContentType);
            if (endpoint == null) return HttpReply.Error(404, "no request class has Uri " + path);

            object request;
            try { request = s_Deserialize.MakeGenericMethod(endpoint.Request).Invoke(null, new object[] { body }); }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine("[api] " + path + ": cannot decode " + endpoint.Request.Name + ": " + e.InnerException);
                return HttpReply.Error(400, "cannot decode " + endpoint.Request.Name);
            }
            lock (s_Lock) s_Requests[path] = request;
            var refusal = ApiAnswers.Refusal(path, request);
            if (refusal != null) return HttpReply.Ok(Error(refusal, "stand-in: refused"), ContentType);

            var response = ApiAnswers.Create(endpoint.Response);
            ApiAnswers.Fill(path, request, response);
            return HttpReply.Ok(Encode(response), ContentType);
        }

        // Create leaves an object without serialized properties (an empty "response" class) null, which the game's serializer
        // writes as nil; such a top-level value is written here as an empty map, as the real server sends it.
        static byte[] Encode(object response)
        {
            var properties = response.GetType().GetProperties()
                .Where(p => p.GetCustomAttribute<SerializeInfoAttribute>(true) != null).ToList();
            if (!properties.Any(p => IsEmptyClass(p.PropertyType)) || properties.Any(p => !p.PropertyType.IsClass || p.PropertyType == typeof(string)))
                return MsgPackSerializer.Serialize(response);
            using (var stream = new MemoryStream())
            {
                var packer = Packer.Create(stream);
                packer.PackMapHeader(properties.Count);
                foreach (var property in properties)
                {
                    packer.PackString(property.GetCustomAttribute<SerializeInfoAttribute>(true).Key);
                    var value = property.GetValue(response);
                    if (IsEmptyClass(property.PropertyType)) packer.PackMapHeader(0);
                    else if (value == null) packer.PackNull();
                    else
                    {
                        var bytes = MsgPackSerializer.Serialize(value);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
                return stream.ToArray();
            }
        }

        static bool IsEmptyClass(Type type)
        {
            return type.IsClass && type != typeof(string) && !typeof(System.Collections.IEnumerable).IsAssignableFrom(type)
                && !type.GetProperties().Any(p => p.GetCustomAttribute<SerializeInfoAttribute>(true) != null);
        }

        static byte[] Error(string code, string debug)
        {
            return MsgPackSerializer.Serialize(new RpcErrorResponse
            {
                Content = new RpcErrorResponse.ResponseRpcErrorContent { Code = code, Debug = debug }
            });
        }
    }
}
