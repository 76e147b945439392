// Stand-ins for the online services the game talks to, none of which can be reached here: the app
// store's billing, the remote-config server and the Google Play sign-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Services
{
    /// <summary>
    /// Billing: every purchase answers unpaid; only a test's own call makes it pay or own a product.
    /// </summary>
    public static class BillingStore
    {
        private static readonly Dictionary<string, string> prices = new Dictionary<string, string> {
            { "bundle_1_a", "$4.99" }, { "bundle_1_b", "$3.99" }, { "bundle_1_a_full", "$19.99" },
            { "gems_pack_1", "$1.99" }, { "gems_pack_1_upgraded", "$2.99" }
        };
        private static readonly HashSet<string> owned = new HashSet<string>();
        private static bool paying;

        public static bool IsAvailable { get; private set; }

        public static void Initialize() => IsAvailable = true;
        public static string GetPrice(string productId) => prices.TryGetValue(productId, out string price) ? price : "";
        public static bool Purchase(string productId) => IsAvailable && prices.ContainsKey(productId) && paying;
        public static IEnumerable<string> OwnedProducts => owned.ToArray();

        public static void SetPayingForTests(bool pays) => paying = pays;
        public static void OwnForTests(string productId) => owned.Add(productId);
        public static void ResetForTests() { paying = false; owned.Clear(); IsAvailable = false; }
    }

    /// <summary>Remote config: the key=value lines of the file named by REMOTE_CONFIG, if any.</summary>
    public static class RemoteConfigServer
    {
        public static IEnumerable<KeyValuePair<string, string>> Fetch()
        {
            string file = Environment.GetEnvironmentVariable("REMOTE_CONFIG");
            if (string.IsNullOrEmpty(file)) return Enumerable.Empty<KeyValuePair<string, string>>();
            return File.ReadAllLines(file).Where(line => line.Contains('='))
                .Select(line => new KeyValuePair<string, string>(line[..line.IndexOf('=')].Trim(), line[(line.IndexOf('=') + 1)..].Trim()));
        }
    }

    /// <summary>Google Play sign-in: signs in whenever asked.</summary>
    public static class PlayGames
    {
        public static bool IsAuthenticated { get; private set; }

        public static bool Authenticate(bool silent) => IsAuthenticated = true;
        public static void SignOutForTests() => IsAuthenticated = false;
    }
}
