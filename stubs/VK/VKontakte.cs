// Stand-in for the VKontakte plugin (com.telrevik.vk): sign-in and API answers from the test
// accounts in stubs/Social; callbacks run at once; one console line per call.
using System;
using System.Collections.Generic;
using SocialStandIn;

namespace com.telrevik.vk
{
    public static class VKontakte
    {
        private static TestAccount user;
        private static long lastPostId;

        public static void login(Action<string> callback)
        {
            user = TestAccounts.Selected("vk");
            string answer = user == null ? "AUTH_FAILED" : "AUTH_SUCCESSFUL";
            Console.WriteLine("[vk] login -> " + answer + (user == null ? string.Empty : " " + user.Id));
            callback?.Invoke(answer);
        }

        public static bool isLoggedIn()
        {
            return user != null;
        }

        public static void logout()
        {
            Console.WriteLine("[vk] logout " + (user == null ? "(not logged in)" : user.Id));
            user = null;
        }

        public static void Api(string method, Dictionary<string, object> parameters, Action<object> callback)
        {
            Dictionary<string, object> answer;
            if (user == null)
            {
                answer = Error(5, "User authorization failed");
                Console.WriteLine("[vk] Api " + method + " -> not logged in");
            }
            else if (method == "users.get")
            {
                answer = UsersGet(parameters);
            }
            else if (method == "wall.post")
            {
                lastPostId++;
                answer = new Dictionary<string, object>
                {
                    { "response", new Dictionary<string, object> { { "post_id", lastPostId } } }
                };
                Console.WriteLine("[vk] Api wall.post owner_id=" + Arg(parameters, "owner_id") + " message=\"" + Arg(parameters, "message") + "\" -> post_id " + lastPostId);
            }
            else
            {
                answer = Error(3, "Unknown method passed");
                Console.WriteLine("[vk] Api " + method + " -> unknown method");
            }
            callback?.Invoke(answer);
        }

        private static Dictionary<string, object> UsersGet(Dictionary<string, object> parameters)
        {
            string ids = Arg(parameters, "user_ids");
            bool photo = Arg(parameters, "fields").Contains("photo_50");
            List<object> users = new List<object>();
            if (ids == string.Empty)
            {
                // Only the id is given for the signed-in user here, whereas VK's users.get also
                // returns first_name and last_name, and any requested fields, for that user.
                users.Add(new Dictionary<string, object> { { "id", IdValue(user.Id) } });
            }
            foreach (string id in ids.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                TestAccount account = TestAccounts.Find("vk", id.Trim());
                if (account == null)
                {
                    continue;
                }
                Dictionary<string, object> entry = new Dictionary<string, object>
                {
                    { "id", IdValue(account.Id) },
                    { "first_name", account.FirstName },
                    { "last_name", account.LastName }
                };
                if (photo)
                {
                    entry["photo_50"] = account.PictureUrl;
                }
                users.Add(entry);
            }
            Console.WriteLine("[vk] Api users.get user_ids=" + (ids == string.Empty ? "(own)" : ids) + " -> " + users.Count + " user(s)");
            return new Dictionary<string, object> { { "response", users } };
        }

        private static string Arg(Dictionary<string, object> parameters, string key)
        {
            object value;
            return parameters != null && parameters.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
        }

        // VK ids are numbers in its answers.
        private static object IdValue(string id)
        {
            long number;
            return long.TryParse(id, out number) ? number : id;
        }

        private static Dictionary<string, object> Error(int code, string message)
        {
            Dictionary<string, object> error = new Dictionary<string, object> { { "error_code", code }, { "error_msg", message } };
            return new Dictionary<string, object> { { "error", error } };
        }
    }
}
