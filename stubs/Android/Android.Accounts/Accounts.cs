// Stand-in for Android.Accounts: the accounts on the device (StandIn.Accounts).
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.Accounts
{
    public partial class Account : Java.Lang.Object
    {
        public Account(string name, string type) { Name = name; Type = type; }
        public string Name { get; }
        public string Type { get; }
    }

    public partial class AccountManager : Java.Lang.Object
    {
        public static AccountManager Get(Context context) => new AccountManager();
        /// <summary>
        /// All stored accounts of the type are returned, unlike Android, which lists only accounts
        /// visible to the caller.
        /// </summary>
        public Account[] GetAccountsByType(string type) { lock (StandIn.Accounts) return StandIn.Accounts.Where(a => a.Type == type).ToArray(); }
    }
}
