// Stand-in for Google Play services auth (Android.Gms.Auth.Api, Android.Gms.Common.Apis): the phone-number hint
// picker. The picker is an outside screen: the device host answers it with HintPicker.Answer(number).
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Common.Apis
{
    public partial class Api : Java.Lang.Object
    {
        public Api(string name) { Name = name; }
        public string Name { get; }
    }

    public partial class GoogleApiClient : Java.Lang.Object
    {
        internal readonly Context m_context;
        internal readonly System.Collections.Generic.List<Api> m_apis;
        GoogleApiClient(Context context, System.Collections.Generic.List<Api> apis) { m_context = context; m_apis = apis; }

        public partial class Builder : Java.Lang.Object
        {
            readonly Context m_context;
            readonly System.Collections.Generic.List<Api> m_apis = new System.Collections.Generic.List<Api>();
            public Builder(Context context) { m_context = context; }
            public Builder AddApi(Api api) { m_apis.Add(api); return this; }
            public GoogleApiClient Build() => new GoogleApiClient(m_context, m_apis);
        }
    }
}

namespace Android.Gms.Auth.Api
{
    public static partial class Auth
    {
        public static readonly Android.Gms.Common.Apis.Api CREDENTIALS_API = new Android.Gms.Common.Apis.Api("Auth.CREDENTIALS_API");
        public static readonly Credentials.ICredentialsApi CredentialsApi = new Credentials.CredentialsApiImpl();
    }
}

namespace Android.Gms.Auth.Api.Credentials
{
    public partial class CredentialsOptions : Java.Lang.Object { }

    public partial class HintRequest : Java.Lang.Object
    {
        public bool PhoneNumberIdentifierSupported { get; private set; }

        public partial class Builder : Java.Lang.Object
        {
            bool m_phone;
            public Builder SetPhoneNumberIdentifierSupported(bool supported) { m_phone = supported; return this; }
            public HintRequest Build() => new HintRequest { PhoneNumberIdentifierSupported = m_phone };
        }
    }

    // What the picker hands back: the chosen identifier (here the phone number).
    public partial class Credential : Java.Lang.Object, IParcelable
    {
        public const string ExtraKey = "com.google.android.gms.credentials.Credential";
        /// <summary>
        /// The library's Credential is built through Credential.Builder and also carries a name, a
        /// profile picture and an account type, while this stub holds only the id.
        /// </summary>
        public Credential(string id) { Id = id; }
        public string Id { get; }
    }

    public partial interface ICredentialsApi : IJavaObject
    {
        PendingIntent GetHintPickerIntent(Android.Gms.Common.Apis.GoogleApiClient client, HintRequest request);
    }

    internal partial class CredentialsApiImpl : Java.Lang.Object, ICredentialsApi
    {
        public PendingIntent GetHintPickerIntent(Android.Gms.Common.Apis.GoogleApiClient client, HintRequest request)
        {
            if (!client.m_apis.Contains(Auth.CREDENTIALS_API)) throw new Java.Lang.IllegalArgumentException("the client lacks Auth.CREDENTIALS_API");
            var picker = new Intent(HintPicker.Action);
            picker.PutExtra(HintPicker.ExtraPhoneNumber, request.PhoneNumberIdentifierSupported);
            return PendingIntent.GetActivity(client.m_context, 0, picker, 0);
        }
    }

    // The picker screen, played by the device host: it answers the picker that an activity started for a result.
    public static partial class HintPicker
    {
        public const string Action = "com.google.android.gms.auth.api.credentials.PICKER";
        public const string ExtraPhoneNumber = "phoneNumberIdentifierSupported";

        // number: the chosen phone number; null: the user backed out.
        public static void Answer(string number)
        {
            if (number == null) { StandIn.FeedActivityResult(Result.Canceled, null); return; }
            var data = new Intent();
            data.PutExtra(Credential.ExtraKey, new Credential(number));
            StandIn.FeedActivityResult(Result.Ok, data);
        }
    }
}
