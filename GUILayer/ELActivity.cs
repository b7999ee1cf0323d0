/*
 * Ties each Android screen to a PIForm object. On creation the activity takes a waiting form of
 * its linked type, or creates one, and copies the form's back, menu and lifecycle delegates into
 * itself. It then hands itself to the form to be shown. The lifecycle overrides pass start, stop,
 * pause and resume on to those delegates, and a pause that leaves another app on top lets a later
 * resume restart the background worker threads. Runtime permission results become a dictionary
 * keyed by permission type for the abstract PermissionsGranted, and activity results are raised
 * again through the ActivityResult event.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Speech;
using Android.Speech.Tts;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Java.Util;
using PermissionLibrary;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using GUILayer.Exceptions;
using ThreadInterface;

namespace GUILayer
{
    /// <summary>
    /// Subclasses supply OnCreateEL and PermissionsGranted. The class is also the init listener for
    /// the text-to-speech engine kept in m_TextToSpeech, whose language OnInit sets.
    /// </summary>
    public abstract class ELActivity : AndroidX.AppCompat.App.AppCompatActivity, Android.Speech.Tts.TextToSpeech.IOnInitListener
    {
        /// <summary>
        /// Subscribers receive the same request code, result code and intent that OnActivityResult
        /// gets from Android.
        /// </summary>
        public delegate void ActivityResultHandler(int iRequestCode, Result eResultCode, Intent data);

        /// <summary>
        /// Request code of the text-to-speech data check started in OnCreate; its result comes back
        /// through OnActivityResult and so reaches ActivityResult subscribers.
        /// </summary>
        public int MY_DATA_CHECK_CODE = 123;

        public static int VOICE_RECOGNITION_REQUEST_CODE = 1234;

        /// <summary>
        /// Saved-state bundle given to the latest OnCreate; Android passes null on a first launch.
        /// </summary>
        public Bundle currentBundle = null;

        /// <summary>
        /// Set in OnCreate before the form is shown; OnResume, CloseApp and AllLoadedForms all
        /// dereference it.
        /// </summary>
        public PIForm m_piForm;

        /// <summary>
        /// Copied from m_piForm in OnCreate; OnOptionsItemSelected calls it inside a try block, so
        /// a null delegate only ends in the catch.
        /// </summary>
        public Action<IMenuItem> BurgerItemSelected;

        public Action BackClickAction;

        public Action FormStopAction;

        public Action FormStartAction;

        public Action FormPauseAction;

        public Action FormResumeAction;

        public Action BackToOverviewClickAction;

        /// <summary>
        /// The setter and getter for the package name of the chosen text-to-speech engine are
        /// assigned from outside. isApplicationBroughtToBackground invokes the getter directly, so
        /// it has to be set before the first pause.
        /// </summary>
        public Action<string> SetText2SpeechEnginePackageName;

        public Func<string> GetText2SpeechEnginePackageName;

        /// <summary>
        /// Each OnCreate overwrites it with the resources of the newest activity.
        /// </summary>
        public static Resources _pRes = null;

        public TextToSpeech m_TextToSpeech;

        private string psVersionNumber;

        public Button speakButton;

        /// <summary>
        /// OnPause sets it when another package's task is on top, and OnResume then checks the
        /// storage permission and restarts workers. This class never sets it back to false.
        /// </summary>
        public bool wasPaused;

        /// <summary>
        /// Assigned at the start of every OnCreate, before base.OnCreate runs.
        /// </summary>
        public static ELActivity pLastCreatedForm { get; private set; }

        /// <summary>
        /// Filled in OnCreate from the installed package's version name.
        /// </summary>
        public string VersionNumber
        {
            get
            {
                return psVersionNumber;
            }
            set
            {
                psVersionNumber = value;
            }
        }

        /// <summary>
        /// Gets one entry per reported permission type, mapped to whether it was granted, built by
        /// OnRequestPermissionsResult for a single request code.
        /// </summary>
        public abstract void PermissionsGranted(Dictionary<CPermissionItem.EELPermissionType, bool> requestDict);

        protected internal abstract void OnCreateEL(Bundle bundle);

        /// <summary>
        /// Raised from OnDestroy after the base teardown, with null event arguments.
        /// </summary>
        internal event EventHandler BeforeClose;

        public event ActivityResultHandler ActivityResult;

        /// <summary>
        /// The request code decides which permission types the result covers. Code 0 is a batch
        /// matched by Android permission name against ELPermission.pxlPermissions. Codes 1 to 15
        /// each stand for one fixed type and read only the first grant result.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Dictionary<CPermissionItem.EELPermissionType, bool> permissionDict = new Dictionary<CPermissionItem.EELPermissionType, bool>();
            if (grantResults.Length == 0)
            {
                grantResults = new Permission[] { Permission.Denied };
            }
            switch (requestCode)
            {
                case 0:
                    {
                        // permissions and grantResults are parallel arrays, so index i pairs a
                        // name with its result. Names not found in pxlPermissions are left out of
                        // the dictionary, and every found entry also gets its pbIsGranted updated.
                        // Two names of the same type would make Dictionary.Add throw.
                        for (int i = 0; i < permissions.Length; i++)
                        {
                            CPermissionItem permission2 = ELPermission.pxlPermissions.Where((CPermissionItem p) => p.psPermission == permissions[i]).FirstOrDefault();
                            if (permission2 != null)
                            {
                                bool grantedResult = GetGrantResult(grantResults[i]);
                                permission2.pbIsGranted = grantedResult;
                                permissionDict.Add(permission2.pePermissionType, grantedResult);
                            }
                        }
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 1:
                    {
                        // An empty grantResults array, as when the request is cancelled, is
                        // reported as denied here and in every single-permission case below.
                        bool flag = GetGrantResult(grantResults[0]);
                        // Only the camera and coarse-location cases also store the result on the
                        // pxlPermissions entry, which they look up by display name. The other
                        // single cases just report it.
                        CPermissionItem permission = ELPermission.pxlPermissions.Where((CPermissionItem p) => p.psPermissionName == "Camera").FirstOrDefault();
                        if (permission != null)
                        {
                            permission.pbIsGranted = flag;
                        }
                        permissionDict.Add(CPermissionItem.EELPermissionType.CAMERA, flag);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 2:
                    {
                        bool grantedResult3 = GetGrantResult(grantResults[0]);
                        permissionDict.Add(CPermissionItem.EELPermissionType.WriteExternalStorage, grantedResult3);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 3:
                    {
                        bool grantedResult2 = GetGrantResult(grantResults[0]);
                        permissionDict.Add(CPermissionItem.EELPermissionType.MaskExportPath, grantedResult2);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 4:
                    {
                        bool grantedResult5 = GetGrantResult(grantResults[0]);
                        permissionDict.Add(CPermissionItem.EELPermissionType.BadgeLogicxPath, grantedResult5);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 5:
                    {
                        bool grantedResult4 = GetGrantResult(grantResults[0]);
                        permissionDict.Add(CPermissionItem.EELPermissionType.GETACCOUNTS, grantedResult4);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 6:
                    {
                        bool grantedResult7 = GetGrantResult(grantResults[0]);
                        permissionDict.Add(CPermissionItem.EELPermissionType.GlobalTSAccess, grantedResult7);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 7:
                    {
                        bool grantedResult15 = GetGrantResult(grantResults[0]);
                        permissionDict.Add(CPermissionItem.EELPermissionType.GlobalTSAccess2, grantedResult15);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 8:
                    {
                        bool grantedResult10 = GetGrantResult(grantResults[0]);
                        permissionDict.Add(CPermissionItem.EELPermissionType.Zabbix_ReadLogFile, grantedResult10);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 9:
                    {
                        bool grantedResult8 = GetGrantResult(grantResults[0]);
                        permissionDict.Add(CPermissionItem.EELPermissionType.Zabbix_WriteFolder, grantedResult8);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 10:
                    {
                        bool grantedResult9 = GetGrantResult(grantResults[0]);
                        permissionDict.Add(CPermissionItem.EELPermissionType.Zabbix_ReadFolder, grantedResult9);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 11:
                    {
                        bool grantedResult13 = GetGrantResult(grantResults[0]);
                        permissionDict.Add(CPermissionItem.EELPermissionType.Zabbix_TSPuStatus, grantedResult13);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 12:
                    {
                        bool flag2 = GetGrantResult(grantResults[0]);
                        CPermissionItem permission3 = ELPermission.pxlPermissions.Where((CPermissionItem p) => p.psPermissionName == "CoarseLocation").FirstOrDefault();
                        if (permission3 != null)
                        {
                            permission3.pbIsGranted = flag2;
                        }
                        permissionDict.Add(CPermissionItem.EELPermissionType.COARSELOCATION, flag2);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                // Code 13, like any code not listed, ends without a call to PermissionsGranted.
                case 13:
                    break;
                case 14:
                    {
                        bool grantedResult14 = GetGrantResult(grantResults[0]);
                        permissionDict.Add(CPermissionItem.EELPermissionType.WriteLogFile, grantedResult14);
                        PermissionsGranted(permissionDict);
                        break;
                    }
                case 15:
                    {
                        bool grantedResult6 = GetGrantResult(grantResults[0]);
                        permissionDict.Add(CPermissionItem.EELPermissionType.ReadExternalStorage, grantedResult6);
                        PermissionsGranted(permissionDict);
                        break;
                    }
            }
        }

        /// <summary>
        /// Only Granted maps to true; Denied and any other value give false.
        /// </summary>
        private bool GetGrantResult(Permission grantResult)
        {
            if (grantResult == Permission.Granted)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The language is set whenever the engine supports it, with or without the country; a
        /// missing or unsupported language keeps the engine's default.
        /// </summary>
        public void OnInit(OperationResult status)
        {
            Locale availableLocale = PIResourceStrings.GetLocale();
            if (status == OperationResult.Success)
            {
                if (m_TextToSpeech.IsLanguageAvailable(availableLocale) >= LanguageAvailableResult.Available)
                {
                    m_TextToSpeech.SetLanguage(availableLocale);
                }
            }
            else if (status == OperationResult.Error)
            {
                Toast.MakeText(this, "Sorry! Text To Speech failed...", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Every selection reports the menu item as handled, even when the handler throws, because
        /// the exception is swallowed and true is still returned.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                PIForm.GetPIType(this);
                BurgerItemSelected(item);
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Copies the current configuration, swaps in a Locale built straight from the given
        /// language code, and applies the copy to this activity's Resources.
        /// </summary>
        public void SetAppLanguage(string language)
        {
            Configuration conf = new Configuration(base.Resources.Configuration);
            conf.Locale = new Locale(language);
            base.Resources.UpdateConfiguration(conf, base.Resources.DisplayMetrics);
        }

        /// <summary>
        /// Opens the engine's voice-data installer in a new task; if no activity handles the
        /// intent, nothing happens.
        /// </summary>
        private void installVoiceData()
        {
            Intent installIntent = new Intent("android.speech.tts.engine.INSTALL_TTS_DATA");
            installIntent.AddFlags(ActivityFlags.NewTask);
            try
            {
                StartActivity(installIntent);
            }
            catch (ActivityNotFoundException)
            {
            }
        }

        /// <summary>
        /// Finds the form behind the activity on top of the foreground task. The top activity must
        /// belong to this package. Its short class name is matched against types carrying
        /// LinkedPIForm, and the attribute's form type is then looked up among the open forms.
        /// Returns null when no step matches.
        /// </summary>
        public PIForm GetForgroundActivity()
        {
            PIForm piForm = null;
            List<ActivityManager.RunningTaskInfo> source = ((ActivityManager)GetSystemService("activity")).GetRunningTasks(1).ToList();
            if (source != null && source.Count != 0)
            {
                ComponentName topActivity = source[0].TopActivity;
                if (topActivity.PackageName.Equals(PackageName))
                {
                    // Only the first assembly holding an ELActivity subclass with LinkedPIForm is
                    // searched; types in any later assembly are not checked.
                    Type[] types = (from aAssembly in AppDomain.CurrentDomain.GetAssemblies()
                                    where aAssembly.GetTypes().Any((Type type) => type.IsSubclassOf(typeof(ELActivity)) && type.GetCustomAttributes(typeof(LinkedPIForm), inherit: true).Length != 0)
                                    select aAssembly).FirstOrDefault().GetTypes();
                    foreach (Type type2 in types)
                    {
                        // Matches when the last segment of the type's full name is one of the
                        // dot-separated parts of the short class name, e.g. type App.MainActivity
                        // against ".MainActivity", which splits into "" and "MainActivity".
                        if (!topActivity.ShortClassName.Split('.').ToList().Contains(type2.FullName.Split('.').Last()))
                        {
                            continue;
                        }
                        // inherit is false here, unlike in the assembly filter, so a type that
                        // only inherits the attribute is skipped.
                        object[] customAttributes = type2.GetCustomAttributes(typeof(LinkedPIForm), inherit: false);
                        if (customAttributes.Length == 0)
                        {
                            continue;
                        }
                        LinkedPIForm linkedPIForm = customAttributes[0] as LinkedPIForm;
                        // With several open forms of the linked type, the first one in the
                        // dictionary's enumeration order is returned.
                        foreach (KeyValuePair<Android.App.Activity, PIForm> item in PIForm.m_dicOpenActivities)
                        {
                            if (item.Value.GetType() == linkedPIForm.PIForm)
                            {
                                return item.Value;
                            }
                        }
                    }
                }
            }
            return piForm;
        }

        /// <summary>
        /// Registers the activity in static state, points the resource holders at its resources and
        /// starts the text-to-speech check. It then binds the form type given by PIForm.GetPIType.
        /// An unregistered type ends in CGUIException after base.OnCreate has already run.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            // The first activity created becomes the initial form and is not replaced by later
            // ones.
            if (PIForm.m_InitialForm == null)
            {
                PIForm.m_InitialForm = this;
            }
            ELActivity.pLastCreatedForm = this;
            base.RequestWindowFeature(WindowFeatures.NoTitle);
            ELActivity._pRes = base.Resources;
            PIResources.m_Resources = base.Resources;
            PIResourceStrings.m_Resources = base.Resources;
            PIResourceExternal.m_Resources = base.Resources;
            PIResourceRaw.m_Resources = base.Resources;
            base.OnCreate(bundle);
            currentBundle = bundle;
            // If starting the data check throws, the voice-data installer is opened instead.
            Intent checkIntent = new Intent();
            checkIntent.SetAction("android.speech.tts.engine.CHECK_TTS_DATA");
            try
            {
                StartActivityForResult(checkIntent, MY_DATA_CHECK_CODE);
            }
            catch (Exception)
            {
                installVoiceData();
            }
            Type PIType = PIForm.GetPIType(this);
            if (PIType != null)
            {
                List<PIForm> list = PIForm.m_awaitingPIForms.Where((PIForm piform) => piform.GetType() == PIType).ToList();
                PackageInfo pinfo;
                // With several waiting forms of this type, the newest is used and the oldest is
                // dropped. With A, B and C queued, C becomes m_piForm, A is removed here and C
                // further down, and B stays queued.
                if (list.Count > 1)
                {
                    try
                    {
                        m_piForm = PIForm.m_awaitingPIForms.LastOrDefault((PIForm piform) => piform.GetType() == PIType);
                        PIForm piForm = PIForm.m_awaitingPIForms.FirstOrDefault((PIForm piform) => piform.GetType() == PIType);
                        PIForm.m_awaitingPIForms.Remove(piForm);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    m_piForm = PIForm.m_awaitingPIForms.FirstOrDefault((PIForm piform) => piform.GetType() == PIType);
                }
                // With no waiting form, a new instance is created, through a non-public
                // parameterless constructor if need be.
                if (m_piForm == null)
                {
                    m_piForm = Activator.CreateInstance(PIType, nonPublic: true) as PIForm;
                }
                else
                {
                    PIForm.m_awaitingPIForms.Remove(m_piForm);
                }
                // Form and activity are linked both ways before the form is announced as opened,
                // its delegates are copied and it is shown.
                m_piForm.m_form = this;
                PIApp.pCurrent.FormOpened(m_piForm);
                pinfo = PackageManager.GetPackageInfo(PackageName, 0);
                VersionNumber = pinfo.VersionName;
                BackClickAction = m_piForm.BackAction;
                BackToOverviewClickAction = m_piForm.BackToOverviewAction;
                BurgerItemSelected = m_piForm.BurgerItemSelected;
                FormStartAction = m_piForm.FormStartAction;
                FormStopAction = m_piForm.FormStopAction;
                FormPauseAction = m_piForm.FormPauseAction;
                FormResumeAction = m_piForm.FormResumeAction;
                m_piForm.Show(this);
                return;
            }
            // Reached only when GetPIType returns null for this activity.
            throw new CGUIException("Form type «" + GetType()?.ToString() + "» is not registered");
        }

        /// <summary>
        /// The stop delegate runs before base.OnStop, while OnStart runs its delegate after
        /// base.OnStart.
        /// </summary>
        protected override void OnStop()
        {
            if (FormStopAction != null)
            {
                FormStopAction();
            }
            base.OnStop();
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (FormStartAction != null)
            {
                FormStartAction();
            }
        }

        /// <summary>
        /// Bind.AutoCreate has Android create the service, if needed, for as long as the binding
        /// exists.
        /// </summary>
        public void FormBindService(Intent intent, IServiceConnection con)
        {
            BindService(intent, con, Bind.AutoCreate);
        }

        public void FormUnbindService(IServiceConnection con)
        {
            UnbindService(con);
        }

        /// <summary>
        /// The resume delegate always runs first. The permission check and the worker restart run
        /// only once OnPause has seen another app on top.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (FormResumeAction != null)
            {
                FormResumeAction();
            }
            if (wasPaused)
            {
                // Losing write-external-storage access while away closes the whole app.
                if (CheckSelfPermission("android.permission.WRITE_EXTERNAL_STORAGE") == Permission.Denied)
                {
                    CloseApp();
                }
                if (m_piForm != null)
                {
                    List<IWorkerThread> list = m_piForm.AllApplicationWorkerThreads();
                    for (int j = 0; j < list.Count; j++)
                    {
                        IWorkerThread thread = list[j];
                        // Only these five named workers are handled here; every other worker is
                        // skipped.
                        if (!(thread.threadName() == "CBackgroundLogFileWorkerThread") && !(thread.threadName() == "CGeoTrackingToDoWorkerThread") && !(thread.threadName() == "CBackgroundImageWorkerThread") && !(thread.threadName() == "CBackgroundMessageWorkerThread") && !(thread.threadName() == "CDeleteTOrderWorkerProcessThread"))
                        {
                            continue;
                        }
                        if (!thread.isRunning())
                        {
                            System.Threading.ThreadState state = thread.thread().ThreadState;
                            if (state == System.Threading.ThreadState.WaitSleepJoin)
                            {
                                PIDevice.AddThreadMessage(new LogThreadMessage(PIDevice.LogLevelThread.INFO, "Resume worker thread " + thread.threadName()));
                                thread.ResumeThread();
                            }
                            // Unstarted, Stopped and Aborted leave the switch and reach
                            // StartThread. Any other state, including WaitSleepJoin just resumed
                            // above, goes on to the next worker.
                            switch (state)
                            {
                                case System.Threading.ThreadState.Unstarted:
                                    break;
                                case System.Threading.ThreadState.Stopped:
                                    break;
                                default:
                                    if (state != System.Threading.ThreadState.Aborted)
                                    {
                                        continue;
                                    }
                                    break;
                            }
                            thread.StartThread();
                        }
                        else
                        {
                            // A worker that is already running is only logged.
                            PIDevice.AddThreadMessage(new LogThreadMessage(PIDevice.LogLevelThread.INFO, "Worker is running " + thread.threadName()));
                        }
                    }
                }
            }
            m_piForm.FormResumed();
        }

        /// <summary>
        /// The pause delegate runs before base.OnPause, and the background check runs after it.
        /// </summary>
        protected override void OnPause()
        {
            if (FormPauseAction != null)
            {
                FormPauseAction();
            }
            base.OnPause();
            if (isApplicationBroughtToBackground())
            {
                wasPaused = true;
            }
        }

        /// <summary>
        /// A pause counts as going to the background only when the top task belongs to another
        /// package. The chosen text-to-speech engine's package does not count while m_TextToSpeech
        /// is set.
        /// </summary>
        private bool isApplicationBroughtToBackground()
        {
            string text2SpeechEngineName = GetText2SpeechEnginePackageName();
            List<ActivityManager.RunningTaskInfo> source = ((ActivityManager)GetSystemService("activity")).GetRunningTasks(1).ToList();
            if (source != null && source.Count != 0)
            {
                ComponentName topActivity = source[0].TopActivity;
                if (!topActivity.PackageName.Equals(PackageName))
                {
                    if (m_TextToSpeech != null && text2SpeechEngineName != null && topActivity.PackageName.Equals(text2SpeechEngineName))
                    {
                        return false;
                    }
                    PIDevice.AddThreadMessage(new LogThreadMessage(PIDevice.LogLevelThread.INFO, "Thread going to sleep for application " + topActivity.PackageName));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Aborts every thread the form reports, finishes all open activities and exits. If any of
        /// that throws, it still exits.
        /// </summary>
        private void CloseApp()
        {
            try
            {
                m_piForm.AllApplicationThreads().ForEach(delegate (System.Threading.Thread thread)
                {
                    thread.Abort();
                });
                FinishAllActivities();
                PIDevice.ExitApp();
            }
            catch (Exception)
            {
                PIDevice.ExitApp();
            }
        }

        /// <summary>
        /// base.OnBackPressed is never called, so the back key never closes the activity on its
        /// own; the form's overview action, else its back action, decides what happens.
        /// </summary>
        public override void OnBackPressed()
        {
            if (BackToOverviewClickAction != null)
            {
                BackToOverviewClickAction();
            }
            else if (BackClickAction != null)
            {
                BackClickAction();
            }
        }

        /// <summary>
        /// A release string starting with "4.", such as "4.4.2", uses Finish. Any other release,
        /// such as "10", uses FinishAndRemoveTask, which also removes the task from the recent
        /// list.
        /// </summary>
        public static void FinishAllActivities()
        {
            foreach (KeyValuePair<Android.App.Activity, PIForm> item in PIForm.m_dicOpenActivities)
            {
                if (Android.OS.Build.VERSION.Release.StartsWith("4."))
                {
                    item.Key.Finish();
                }
                else
                {
                    item.Key.FinishAndRemoveTask();
                }
            }
        }

        /// <summary>
        /// Returning true lets the options menu show; no items are added here.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public Stack<PIForm> AllLoadedForms()
        {
            return m_piForm.AllForms();
        }

        /// <summary>
        /// Each call looks the named string up through a new PIResourceStrings instance.
        /// </summary>
        public string GetRes(string res)
        {
            return new PIResourceStrings().GetStringResource(res);
        }

        /// <summary>
        /// BeforeClose subscribers run only after the base teardown has finished.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (this.BeforeClose != null)
            {
                this.BeforeClose(this, null);
            }
        }

        /// <summary>
        /// Subscribers get every result, including the text-to-speech check sent with
        /// MY_DATA_CHECK_CODE, so they must filter by request code themselves.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (this.ActivityResult != null)
            {
                this.ActivityResult(requestCode, resultCode, data);
            }
        }

        public override void SendBroadcast(Intent intent)
        {
            base.SendBroadcast(intent);
        }

        /// <summary>
        /// Targets the UI type of the form's parent and uses the parent's activity as context, so
        /// pParentForm and its m_form must be set.
        /// </summary>
        public static Intent GetIntentForForm(PIForm frm)
        {
            return new Intent(frm.pParentForm.m_form, frm.pParentForm.m_UIType);
        }

        public void CheckConnectionType()
        {
        }
    }
}
