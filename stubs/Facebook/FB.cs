// Stand-in for the Facebook SDK for Unity (FB): sign-in and Graph answers from the test accounts
// in stubs/Social; callbacks run at once; one console line per call.
using System;
using System.Collections.Generic;
using SocialStandIn;

namespace Facebook.Unity
{
    public static class FB
    {
        private static AccessToken token;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return token != null; }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            Console.WriteLine("[fb] Init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[fb] ActivateApp");
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            TestAccount account = TestAccounts.Selected("fb");
            Dictionary<string, object> dict = new Dictionary<string, object>();
            if (account == null)
            {
                token = null;
                dict["cancelled"] = true;
            }
            else
            {
                // The requested permissions come back as granted with no dialog; the SDK shows
                // Facebook's login dialog, where the user may decline.
                token = new AccessToken { UserId = account.Id, ExpirationTime = DateTime.UtcNow.AddDays(60) };
                dict["user_id"] = account.Id;
                dict["permissions"] = string.Join(",", permissions);
            }
            Console.WriteLine("[fb] LogInWithPublishPermissions " + string.Join(",", permissions) + " -> " + (account == null ? "refused" : account.Id));
            callback?.Invoke(new Result(dict) { AccessToken = token });
        }

        public static void LogOut()
        {
            Console.WriteLine("[fb] LogOut " + (token == null ? "(not logged in)" : token.UserId));
            token = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // The HTTP method is only printed, so a POST or DELETE is answered like a read.
            Result result = Answer(query);
            Console.WriteLine("[fb] API " + method + " " + query + " -> " + (result.Error ?? result.RawResult));
            callback?.Invoke(result);
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            if (token == null)
            {
                dict["cancelled"] = true;
            }
            else
            {
                dict["posted"] = true;
            }
            Console.WriteLine("[fb] ShareLink " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\" -> " + (token == null ? "cancelled (not logged in)" : "posted as " + token.UserId));
            callback?.Invoke(new Result(dict));
        }

        private static Result Answer(string query)
        {
            if (token == null)
            {
                return new Result(new Dictionary<string, object>(), "not logged in");
            }
            int mark = query.IndexOf('?');
            string path = mark < 0 ? query : query.Substring(0, mark);
            Dictionary<string, string> args = new Dictionary<string, string>();
            if (mark >= 0)
            {
                foreach (string pair in query.Substring(mark + 1).Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    args[eq < 0 ? pair : pair.Substring(0, eq)] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            }
            string ids;
            args.TryGetValue("ids", out ids);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            if (path == "/me")
            {
                // Only the id comes back here; the Graph API's /me also gives the name by default.
                dict["id"] = token.UserId;
                return new Result(dict);
            }
            // Any other path, or one of these without ids, gives an error here, while FB.API
            // passes any path to the Graph API.
            if ((path != "/" && path != "/picture") || ids == null)
            {
                return new Result(dict, "unsupported query " + query);
            }
            foreach (string id in ids.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                TestAccount account = TestAccounts.Find("fb", id);
                if (account == null)
                {
                    continue;
                }
                if (path == "/")
                {
                    dict[id] = new Dictionary<string, object> { { "id", id }, { "name", account.Name } };
                }
                else
                {
                    Dictionary<string, object> data = new Dictionary<string, object> { { "url", account.PictureUrl } };
                    dict[id] = new Dictionary<string, object> { { "data", data } };
                }
            }
            return new Result(dict);
        }
    }
}
