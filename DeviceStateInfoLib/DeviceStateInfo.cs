/*
 * Reads the phone type, roaming flag, operator and country codes, line number, SIM serial, cell
 * location and signal strength from the TelephonyManager once, inside the constructor. It stores
 * them in properties that only this class can set, then hands the filled object to the callback.
 * Nothing is refreshed afterwards, so newer values need a new instance.
 */
using System;
using Android.App;
using Android.Telephony;

namespace DeviceStateInfoLib
{
    /// <summary>
    /// DeviceStateInfo takes a snapshot of the telephony and signal state of the device and hands
    /// it to the callback given at construction.
    /// </summary>
    public class DeviceStateInfo
    {
        public bool bIsGSM { get; private set; }
        public bool pbIsRoamingActive { get; private set; }
        public int pi4SignalLevel { get; private set; }
        public int pi4SignalStrength { get; private set; }
        public int pi4SignalStrengthLevel { get; private set; }
        public string psCellLocation { get; private set; }
        public string psNetworkCountryIso { get; private set; }
        public string psNetworkOperatorMCCMNC { get; private set; }
        public string psNetworkOperatorName { get; private set; }
        public string psOperatorName { get; private set; }
        public string psPhoneNumber { get; private set; }
        public string psSignalStrengthFullString { get; private set; }
        public string psSimNumber { get; private set; }

        public DeviceStateInfo(Activity activity, Action<DeviceStateInfo> callback)
        {
            TelephonyManager tm = (TelephonyManager)activity.GetSystemService("phone");
            bIsGSM = tm.PhoneType == PhoneType.Gsm;
            pbIsRoamingActive = tm.IsNetworkRoaming;
            psNetworkCountryIso = tm.NetworkCountryIso;
            psNetworkOperatorMCCMNC = tm.NetworkOperator;
            psNetworkOperatorName = tm.NetworkOperatorName;
            psOperatorName = tm.SimOperatorName;
            psPhoneNumber = tm.Line1Number;
            psSimNumber = tm.SimSerialNumber;
            psCellLocation = tm.CellLocation?.ToString();
            SignalStrength signal = tm.SignalStrength;
            // Without a signal reading, the four signal properties keep their defaults of 0 and
            // null.
            if (signal != null)
            {
                // Level is 0 (none) to 4 (great), also given as a percentage; the GSM strength is
                // the ASU value 0..31.
                pi4SignalLevel = signal.Level;
                pi4SignalStrength = signal.GsmSignalStrength;
                // Level 3, for example, gives 75, and level 4 gives 100.
                pi4SignalStrengthLevel = signal.Level * 25;
                psSignalStrengthFullString = signal.ToString();
            }
            // The callback runs synchronously, before the constructor returns, and sees every
            // property already set; a null callback is skipped.
            callback?.Invoke(this);
        }
    }
}
