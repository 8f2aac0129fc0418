// Stand-in for the social networks' user base: the test accounts (accounts.json) that the
// Facebook and VK stand-ins sign in as and answer lookups from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SocialStandIn
{
    public class TestAccount
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }

        [JsonPropertyName("first_name")]
        public string FirstName { get; set; }

        [JsonPropertyName("last_name")]
        public string LastName { get; set; }

        [JsonPropertyName("friends")]
        public List<string> Friends { get; set; } = new List<string>();

        public string Name
        {
            get { return FirstName + " " + LastName; }
        }

        public string PictureUrl
        {
            get { return TestAccounts.PictureBase + Id + ".png"; }
        }
    }

    public static class TestAccounts
    {
        // Pictures are served on loopback by the game-server stand-in; the player sets the address.
        public static string PictureBase = "http://127.0.0.1/pic/";

        private static string filePath = Path.Combine(AppContext.BaseDirectory, "accounts.json");
        private static Dictionary<string, List<TestAccount>> accounts;
        // Network -> chosen id; a null value means sign-in is refused, no entry means the first.
        private static readonly Dictionary<string, string> selected = new Dictionary<string, string>();

        public static string FilePath
        {
            get { return filePath; }
            set { filePath = value; accounts = null; }
        }

        public static IReadOnlyList<TestAccount> All(string network)
        {
            if (accounts == null)
            {
                accounts = JsonSerializer.Deserialize<Dictionary<string, List<TestAccount>>>(File.ReadAllText(filePath),
                    new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip });
            }
            List<TestAccount> list;
            return accounts.TryGetValue(network, out list) ? list : new List<TestAccount>();
        }

        public static TestAccount Find(string network, string id)
        {
            foreach (TestAccount account in All(network))
            {
                if (account.Id == id)
                {
                    return account;
                }
            }
            return null;
        }

        // Chooses the account that signs in; null makes sign-in refused.
        public static void Select(string network, string id)
        {
            if (id != null && Find(network, id) == null)
            {
                throw new ArgumentException("no " + network + " test account " + id);
            }
            selected[network] = id;
        }

        // The account that signs in now, or null when sign-in is refused.
        public static TestAccount Selected(string network)
        {
            string id;
            if (selected.TryGetValue(network, out id))
            {
                return id == null ? null : Find(network, id);
            }
            IReadOnlyList<TestAccount> list = All(network);
            return list.Count > 0 ? list[0] : null;
        }
    }
}
