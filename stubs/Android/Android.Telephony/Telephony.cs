// Stand-in for Android.Telephony: the phone radio as the device host sets it (StandIn: operator, number, SIM, roaming, signal).
using Android.Runtime;

namespace Android.Telephony
{
    public enum PhoneType { None = 0, Gsm = 1, Cdma = 2, Sip = 3 }

    // The phone's radio as the device host sets it (StandIn: operator, phone number, SIM, roaming, signal level).
    public partial class TelephonyManager : Java.Lang.Object
    {
        public PhoneType PhoneType => PhoneType.Gsm;
        public string NetworkOperatorName => StandIn.NetworkOperator;
        public string NetworkOperator => StandIn.NetworkOperatorCode;
        public string NetworkCountryIso => StandIn.NetworkCountryIso;
        public bool IsNetworkRoaming => StandIn.Roaming;
        public string SimOperatorName => StandIn.NetworkOperator;
        public string Line1Number => StandIn.PhoneNumber;
        public string SimSerialNumber => StandIn.SimSerialNumber;
        public CellLocation CellLocation => StandIn.NetworkOn ? new CellLocation() : null;
        public SignalStrength SignalStrength => new SignalStrength(StandIn.NetworkOn ? StandIn.SignalLevel : 0);
    }

    public partial class CellLocation : Java.Lang.Object
    {
        public override string ToString() => "[" + StandIn.CellLac + "," + StandIn.CellId + "]";
    }

    public partial class SignalStrength : Java.Lang.Object
    {
        internal SignalStrength(int level) { Level = level; }
        // 0 (none) to 4 (great).
        public int Level { get; }
        // ASU 0..31, the middle of the band that gives the level.
        public int GsmSignalStrength => Level == 0 ? 0 : Level * 8 - 2;
        public override string ToString() => "SignalStrength: " + GsmSignalStrength + " 0 -1 -1 -1 -1 -1 -1 gsm|lte level=" + Level;
    }
}
