/*
 * Periodically checks the battery while the device is not charging. When the level falls below a
 * configured threshold, it raises a warning notification and can also read the same text aloud.
 * The base thread calls SingleWorkLoop on each cycle and uses its return value to choose the next
 * sleep interval. The threshold comes from the current driver's general settings and falls back to
 * 30 percent when that setting is absent. A shared application flag is set while the warning is
 * raised, so a check that overlaps it skips the warning.
 */
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using System;

namespace CoreForms
{
    public class BatterieCheckWorkerProcess : CBackgroundBatterieCheckWorkerProcessThread
    {
        public BatterieCheckWorkerProcess()
        {
            pi4Sleep = 180000;//3 min
            pi4SleepByActivity = 180000;//3 min
        }


        protected override bool SingleWorkLoop()
        {
            try
            {
                
                if (!PIDevice.IsDeviceIsLoading())
                {
                    int warnLimit = 30;
                    int iStart = 0;
                    bool bActive = true;
                    int batterielevel = PIDevice.GetBatterieLevel();

                    var setting = CDriver.GetCurrentDriver().pGeneralSettings;

                    if (setting.pdxlMultiSetting.ContainsKey("BatteryWarningStartPercent"))
                    {
                        // TryParse leaves iStart at 0 when the value is not a number, so a
                        // non-numeric setting turns the warning off just like an explicit 0. For
                        // example, a setting of "20" warns at a level of 15 but not at 25.
                        int.TryParse(setting.pdxlMultiSetting.TryGetValue("BatteryWarningStartPercent"), out iStart);
                        if (iStart == 0)
                        {
                            bActive = false;
                        }
                    }
                    else
                    {
                        iStart = warnLimit;
                    }

                    // The level must be strictly below the threshold. With the default of 30, a
                    // level of 30 does not warn, but 29 does.
                    if (bActive && batterielevel < iStart && !CoreForms.Application.pbBatterieCheckIsRunning)
                    {
                        CoreForms.Application.pbBatterieCheckIsRunning = true;
                        PIDevice.createWarningNotification("Achtung! Aktueller Batteriestatus " + batterielevel.ToString() + "%. Bitte laden Sie Ihr Gerät auf.", batterielevel, ELActivity.pLastCreatedForm.ApplicationContext);

                        if (CConfigPreference.GetConfigPreference().pbTextToSpeech)
                        {
                            PIDevice.TextReadLoud("Achtung! Aktueller Batteriestatus " + batterielevel.ToString() + "%. Bitte laden Sie Ihr Gerät auf.");
                        }

                        int result = 1;
                        CoreForms.Application.pbBatterieCheckIsRunning = false;
                        if (result == 1)
                            return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the device, settings or notification calls is only logged
                // with its stack trace, and the cycle then reports no activity.
                Fennenix.Mobil.BaseLib.Logging.AddMessage(new LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.EXCEPTION, "Exception:" + ex.StackTrace));
            }


            // Reached when the device is charging, the warning is turned off, the level is high
            // enough, or another warning is already in progress.
            return false;
        }

        public static string GetRes(string res)
        {
            return new PIResourceStrings().GetStringResource(res);
        }

    }

}
