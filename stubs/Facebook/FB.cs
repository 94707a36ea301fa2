// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in and social service: it answers from
// memory at once. The local player signs in with no dialog; the host may add other players'
// scores, and a test may make logins fail as when the player cancels.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult { }

    class Result : IGraphResult, ILoginResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }
        public override string ToString() => RawResult;
    }

    public static class FB
    {
        const string MeId = "1", MeName = "Player";
        static Dictionary<string, (string name, int score)> scores = new Dictionary<string, (string, int)>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }
        // Stand-in-only: while set, every login answers with this error and signs nobody in.
        public static string LoginError;

        // Stand-in-only: another player's score on the board.
        public static void AddScore(string id, string name, int score) => scores[id] = (name, score);

        internal static void Reset()
        {
            IsInitialized = IsLoggedIn = false;
            LoginError = null;
            scores.Clear();
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            onInitComplete();
        }

        /// <summary>
        /// The permissions are ignored here, while the real SDK asks the user to grant those read
        /// permissions.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => LogIn(callback);

        static void LogIn(FacebookDelegate<ILoginResult> callback)
        {
            // A failed login leaves an earlier login in place; the result carries no access token,
            // unlike the real SDK's login result.
            IsLoggedIn |= LoginError == null;
            callback(new Result { Error = LoginError, RawResult = LoginError ?? "logged in" });
        }

        public static void LogOut() => IsLoggedIn = false;

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var result = new Result { RawResult = method + " " + query };
            if (!IsLoggedIn)
            {
                result.Error = "not logged in";
            }
            else if (method == HttpMethod.POST && query == "/me/scores")
            {
                scores[MeId] = (MeName, int.Parse(formData["score"]));
                result.ResultDictionary = new Dictionary<string, object> { ["success"] = true };
            }
            else if (method == HttpMethod.GET && query.StartsWith("me?fields="))
            {
                result.ResultDictionary = new Dictionary<string, object> { ["id"] = MeId, ["first_name"] = MeName };
            }
            else if (method == HttpMethod.GET && query.StartsWith("/app/scores"))
            {
                List<object> data = scores.OrderByDescending(s => s.Value.score).Select(s => (object)new Dictionary<string, object>
                {
                    ["score"] = s.Value.score,
                    ["user"] = new Dictionary<string, object> { ["id"] = s.Key, ["name"] = s.Value.name }
                }).ToList();
                result.ResultDictionary = new Dictionary<string, object> { ["data"] = data };
            }
            else if (method == HttpMethod.GET && query.Contains("/picture"))
            {
                // Every picture request gets a blank 50 by 50 texture, whatever size the query
                // asks for.
                result.Texture = new Texture2D(50, 50);
            }
            else
            {
                result.Error = "unknown request";
            }
            callback?.Invoke(result);
        }

        /// <summary>
        /// This only prints and never invokes the callback, while the real SDK opens a request
        /// dialog and calls back when it closes.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IResult> callback)
            => Console.WriteLine("FB app request \"" + title + "\": " + message);

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IResult> callback)
            => Console.WriteLine("FB share " + contentURL + ": " + contentTitle);
    }
}
