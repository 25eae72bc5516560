// Stand-in for the QuateMex Link server: devices, sessions, export/restore and login tokens, e-mail and password backup of accounts kept in memory; purchase is refused (the status is on and the buyer's birth month kept, but no order is issued).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Galvezo.Server
{
    public static class LinkServer
    {
        sealed class Account
        {
            public int PlayerId;
            public string UserPassword;
            public string GeneratedPassword;
            public string Email;
            public string EmailCode;
            public DateTime? Born;
        }

        sealed class Answer
        {
            public int Status;
            public string Json;
        }

        const string ContentType = "application/json; charset=utf-8";
        static readonly Regex s_UserPassword = new Regex("^[A-Za-z0-9]{4,32}$");
        static readonly object s_Lock = new object();
        static readonly Random s_Random = new Random();
        static readonly Dictionary<string, Account> s_Devices = new Dictionary<string, Account>();
        static readonly HashSet<string> s_Revoked = new HashSet<string>();
        static readonly Dictionary<string, Account> s_Sessions = new Dictionary<string, Account>();
        static readonly Dictionary<string, Account> s_ExportTokens = new Dictionary<string, Account>();
        static readonly Dictionary<string, Account> s_LoginTokens = new Dictionary<string, Account>();
        static readonly Dictionary<string, Answer> s_Next = new Dictionary<string, Answer>();
        static int s_Accounts;
        static int s_Tokens;

        internal static HttpServer Start(ServerSettings settings)
        {
            return new HttpServer("link", settings.Host, settings.Link, Handle);
        }

        /// <summary>Test hook (nothing in the program calls it): the next request to path (e.g. "/purchase/orders") answers
        /// this status and JSON body instead of the stand-in's own answer.</summary>
        public static void AnswerNext(string path, int status, string json)
        {
            lock (s_Lock) s_Next[path] = new Answer { Status = status, Json = json };
        }

        /// <summary>Test hook: the device token can no longer open sessions (POST /auth/sessions answers invalid_grant).</summary>
        public static void RevokeDevice(string linkDeviceToken)
        {
            lock (s_Lock) s_Revoked.Add(linkDeviceToken);
        }

        /// <summary>Test hook: a one-time login token (as a deep link would carry) for the account of the session, or null.</summary>
        public static string IssueLoginToken(string linkSessionToken)
        {
            lock (s_Lock)
            {
                Account account;
                if (linkSessionToken == null || !s_Sessions.TryGetValue(linkSessionToken, out account)) return null;
                var token = NewToken("login");
                s_LoginTokens[token] = account;
                return token;
            }
        }

        /// <summary>The player id of the account that the session token belongs to; 0 when the server did not issue it.</summary>
        public static int PlayerIdOf(string linkSessionToken)
        {
            lock (s_Lock)
            {
                Account account;
                return linkSessionToken != null && s_Sessions.TryGetValue(linkSessionToken, out account) ? account.PlayerId : 0;
            }
        }

        static HttpReply Handle(HttpListenerRequest request, byte[] body)
        {
            var path = request.Url.AbsolutePath;
            while (path.Contains("//")) path = path.Replace("//", "/");
            if (path.Length > 1) path = path.TrimEnd('/');
            Answer next;
            lock (s_Lock)
            {
                if (s_Next.TryGetValue(path, out next)) s_Next.Remove(path);
            }
            if (next != null) return Reply(next.Status, next.Json);
            if (request.Headers["Authorization"] != "Bearer " + ApiAnswers.LinkBearerToken)
                return Error(401, "unauthorized_client", "the bearer token is not the one the system guide gave");

            JObject param;
            if (request.HttpMethod == "GET")
            {
                param = new JObject();
                foreach (string key in request.QueryString.AllKeys.Where(k => k != null)) param[key] = request.QueryString[key];
            }
            else
            {
                try { param = body.Length == 0 ? new JObject() : JObject.Parse(Encoding.UTF8.GetString(body)); }
                catch (Exception) { return Error(400, "invalid_request", "the body is not a JSON object"); }
            }
            if (path.StartsWith("/purchase/", StringComparison.Ordinal)) lock (s_Lock) return Purchase(request.HttpMethod + " " + path, param);
            lock (s_Lock) return Auth(request.HttpMethod + " " + path, param);
        }

        // Billing stand-in: the status is on and the buyer's birth month is kept (a child is under 20), but no order is
        // issued (and the store stand-in cannot buy): no setting, key or date opens it.
        static HttpReply Purchase(string call, JObject param)
        {
            Account account;
            switch (call)
            {
                case "GET /purchase/status":
                    return Ok(new JObject { { "enabled", true } });

                case "GET /purchase/ages/child":
                    if (!Session(param, out account)) return InvalidSession();
                    if (account.Born == null) return Error(400, "purchase/birth_date_not_registered", "no birth date");
                    return Child(account);

                case "POST /purchase/ages":
                    if (!Session(param, out account)) return InvalidSession();
                    var year = param.Value<int?>("year") ?? 0;
                    var month = param.Value<int?>("month") ?? 0;
                    if (year < 1 || year > DateTime.Today.Year || month < 1 || month > 12) return Error(400, "invalid_request", "bad year or month");
                    account.Born = new DateTime(year, month, 1);
                    return Child(account);
            }
            return Error(403, "purchase/disabled", "purchase is disabled");
        }

        static HttpReply Child(Account account)
        {
            return Ok(new JObject { { "child", account.Born.Value.AddYears(20) > DateTime.Today } });
        }

        static HttpReply Auth(string call, JObject param)
        {
            Account account;
            string token;
            switch (call)
            {
                case "POST /auth/devices":
                    account = new Account { PlayerId = ApiAnswers.PlayerId + s_Accounts++ };
                    return Ok(new JObject { { "link_device_token", NewDevice(account) } });

                case "POST /auth/sessions":
                    token = Text(param, "link_device_token");
                    if (token == null || s_Revoked.Contains(token) || !s_Devices.TryGetValue(token, out account))
                        return Error(400, "invalid_grant", "unknown or revoked device token");
                    return Ok(new JObject { { "link_session_token", NewSession(account) } });

                case "POST /auth/login_tokens/consume":
                    if (!Take(s_LoginTokens, Text(param, "link_login_token"), out account)) return Error(400, "invalid_grant", "unknown login token");
                    return Ok(new JObject { { "link_session_token", NewSession(account) } });

                case "POST /auth/export_tokens":
                    if (!Session(param, out account)) return InvalidSession();
                    token = NewToken("export");
                    s_ExportTokens[token] = account;
                    return Ok(new JObject { { "link_export_token", token } });

                // The export token is what the other device hands in as its restore token.
                case "POST /auth/restore_tokens/consume":
                    if (!Take(s_ExportTokens, Text(param, "link_restore_token"), out account)) return Error(400, "invalid_grant", "unknown restore token");
                    return Ok(new JObject { { "link_device_token", MoveAccount(account) } });

                case "GET /auth/registration":
                    if (!Session(param, out account)) return InvalidSession();
                    return Ok(new JObject { { "email", Mask(account.Email) } });

                case "POST /auth/registration":
                    if (!Session(param, out account)) return InvalidSession();
                    var email = Text(param, "email");
                    if (email == null || !Regex.IsMatch(email, "^[^@\\s]+@[^@\\s]+\\.[^@\\s]+$")) return Error(400, "invalid_request", "bad e-mail address");
                    account.Email = email;
                    account.EmailCode = NewCode();
                    return Ok(new JObject { { "code", account.EmailCode } });

                case "POST /auth/registration/regenerate":
                    if (!Session(param, out account)) return InvalidSession();
                    if (account.Email == null) return Error(404, "not_found", "no e-mail backup");
                    account.EmailCode = NewCode();
                    return Ok(new JObject { { "code", account.EmailCode } });

                case "POST /auth/registration/restore":
                    account = s_Devices.Values.FirstOrDefault(a => a.Email != null && a.Email == Text(param, "email"));
                    if (account == null) return Error(404, "not_found", "no e-mail backup for this address");
                    if (account.EmailCode != Text(param, "code")) return Error(400, "invalid_grant", "wrong code");
                    return Ok(new JObject { { "link_device_token", MoveAccount(account) } });

                case "POST /auth/registration/delete":
                    if (!Session(param, out account)) return InvalidSession();
                    account.Email = account.EmailCode = null;
                    return Ok(new JObject());

                case "POST /auth/restore_passwords/register":
                    if (!Session(param, out account)) return InvalidSession();
                    var userPassword = Text(param, "user_password");
                    if (userPassword == null || !s_UserPassword.IsMatch(userPassword)) return Error(400, "invalid_request", "the password must be 4 to 32 letters or digits");
                    account.UserPassword = userPassword;
                    account.GeneratedPassword = NewGeneratedPassword();
                    return Ok(new JObject { { "user_password", account.UserPassword }, { "generated_password", account.GeneratedPassword } });

                case "POST /auth/restore_passwords/restore":
                    var generated = Text(param, "generated_password");
                    account = s_Devices.Values.FirstOrDefault(a => a.GeneratedPassword != null && a.GeneratedPassword == generated);
                    if (account == null) return Error(404, "not_found", "no password backup with this generated password");
                    if (account.UserPassword != Text(param, "user_password")) return Error(400, "invalid_grant", "wrong password");
                    return Ok(new JObject { { "link_device_token", MoveAccount(account) } });
            }
            return Error(404, "not_found", "no Link API " + call);
        }

        static string NewDevice(Account account)
        {
            var token = NewToken("device");
            s_Devices[token] = account;
            return token;
        }

        static string NewSession(Account account)
        {
            var token = NewToken("session");
            s_Sessions[token] = account;
            return token;
        }

        // A restored account gets a new device token; the devices it was on before are revoked.
        static string MoveAccount(Account account)
        {
            foreach (var pair in s_Devices.Where(p => p.Value == account)) s_Revoked.Add(pair.Key);
            return NewDevice(account);
        }

        static bool Session(JObject param, out Account account)
        {
            var token = Text(param, "link_session_token");
            account = null;
            return token != null && s_Sessions.TryGetValue(token, out account);
        }

        static bool Take(Dictionary<string, Account> tokens, string token, out Account account)
        {
            account = null;
            if (token == null || !tokens.TryGetValue(token, out account)) return false;
            tokens.Remove(token);
            return true;
        }

        static string Text(JObject param, string key)
        {
            var value = param[key];
            return value == null || value.Type == JTokenType.Null ? null : (string)value;
        }

        static string NewToken(string kind)
        {
            return "standin-link-" + kind + "-" + (++s_Tokens) + "-" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        static string NewCode()
        {
            lock (s_Random) return s_Random.Next(0, 1000000).ToString("D6");
        }

        static string NewGeneratedPassword()
        {
            const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var sb = new StringBuilder();
            lock (s_Random)
                for (var i = 0; i < 10; i++) sb.Append(letters[s_Random.Next(letters.Length)]);
            return sb.ToString();
        }

        // "tester@example.com" -> "t*****@example.com"; "" when none is registered.
        static string Mask(string email)
        {
            if (string.IsNullOrEmpty(email)) return "";
            var at = email.IndexOf('@');
            return email.Substring(0, 1) + new string('*', Math.Max(at - 1, 1)) + email.Substring(at);
        }

        static HttpReply InvalidSession()
        {
            return Error(400, "invalid_grant", "unknown session token");
        }

        static HttpReply Ok(JObject json)
        {
            return Reply(200, json.ToString(Newtonsoft.Json.Formatting.None));
        }

        static HttpReply Error(int status, string error, string description)
        {
            return Reply(status, new JObject { { "error", error }, { "error_description", description } }.ToString(Newtonsoft.Json.Formatting.None));
        }

        static HttpReply Reply(int status, string json)
        {
            return new HttpReply { Status = status, Body = Encoding.UTF8.GetBytes(json ?? ""), ContentType = ContentType };
        }
    }
}
