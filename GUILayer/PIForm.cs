using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using static PermissionLibrary.CPermissionItem;
using GUILayer.Exceptions;

namespace GUILayer {
    /// <summary>
    /// Represents a Platform independent form
    /// </summary>
    public abstract class PIForm : Java.Lang.Object
    {
        #region Events

        /// <summary>
        /// On before close.
        /// </summary>
        public event System.EventHandler BeforeClose = null;

        /// <summary>
        /// Fires after the form was closed
        /// </summary>
        public event System.EventHandler FormClosed = null;

        /// <summary>
        /// Fires before the Form is shown on the display.
        /// </summary>
        public event System.EventHandler BeforeShow = null;

        /// <summary>
        /// Raised on every resume, unlike FormShown which fires only on the first resume; handlers
        /// must tolerate repeated calls.
        /// </summary>
        public event System.EventHandler FormShown = null;
        public event System.EventHandler FormShownForProgress = null;

        /// <summary>
        /// Static: one subscriber list shared by all forms, raised with a null sender by
        /// PermissionGrantend.
        /// </summary>
        public static event System.EventHandler FormPermissionCheck = null;

        public Action BackAction = null;
        public Action FormStopAction = null;
        public Action FormStartAction = null;
        public Action FormPauseAction = null;
        public Action FormResumeAction = null;
        public Action BackToOverviewAction = null;

        /// <summary>
        /// Used by GetPIType when an activity's intent carries no "type" extra, so it must be set
        /// by RegisterMainAssembly before the first activity is created.
        /// </summary>
        private static Type m_StartingPIForm = null;

        #endregion

        #region Public Static Fields

        /// <summary>
        /// Mapping between platform independent types and platform dependent types.
        /// </summary>
        private static Dictionary<Type, Type> m_dicPIToUI = new Dictionary<Type, Type>();

        /// <summary>
        /// Keyed by activity; Show(ELActivity) keeps at most one entry per PIForm type, replacing
        /// an older one.
        /// </summary>
        public static Dictionary<Android.App.Activity, PIForm> m_dicOpenActivities = new Dictionary<Android.App.Activity, PIForm>();

        #endregion

        #region Private Static Fields

        /// <summary>
        /// Liste aller geöffneten Formulare, welche noch nicht von der App geöffnet wurden (also jene, welche auf die App warten, d.h. noch kein OnCreate-
        /// Event ausgelöst haben).
        /// </summary>
        internal static List<PIForm> m_awaitingPIForms = new List<PIForm>();

        /// <summary>
        /// Stack of opened forms.
        /// </summary>
        internal static Stack<PIForm> m_stkForms = new Stack<PIForm>();

        /// <summary>
        /// Set by CreateForm from the registry; Show and ShowWithBack need it to build the intent.
        /// </summary>
        internal Type m_UIType;
        internal static Activity m_InitialForm;

        #endregion

        #region Private Fields

        /// <summary>
        /// Indicates if the first shot did happen.
        /// </summary>
        private bool m_bAlreadyShown = false;

        #endregion

        #region PermissionEvents
        public class PermissionEventArgs : EventArgs
        {
            public Dictionary<EELPermissionType, bool> pdictPermissions { get; set; }

            public PermissionEventArgs(Dictionary<EELPermissionType, bool> permissions)
            {
                this.pdictPermissions = permissions;
            }
        }
        #endregion

        /// <summary>
        /// Does nothing, including not calling SendPermissionsToLANTEBEX, when no one subscribes to
        /// FormPermissionCheck.
        /// </summary>
        public static void PermissionGrantend(Dictionary<EELPermissionType, bool> requestDict)
        {
            if (FormPermissionCheck != null)
            {
                PermissionEventArgs arg = new PermissionEventArgs(requestDict);
                FormPermissionCheck(null, arg);
                PIDevice.SendPermissionsToLANTEBEX();
            }
        }

        /// <summary>
        /// Determines the PI type which belongs to the given activity.
        /// </summary>
        /// <param name="frm"></param>
        internal static Type GetPIType(Android.App.Activity frm)
        {
            // Determine which form should be shown: the one started using PIForm.Show in code (use the Type given in the intent); 
            //  OR the form which was registered as the start form.
            if (frm.Intent.GetStringExtra("type") == null)
            {
                return m_StartingPIForm;
            }

            string PITypeAsString = frm.Intent.GetStringExtra("type");

            // Matches by Type.ToString(), the same text Show puts in the "type" extra; returns
            // null for an unregistered name and throws if two registered types print the same.
            return m_dicPIToUI.Keys.SingleOrDefault(T => T.ToString() == PITypeAsString);
        }
        #region Public Properties
        /// <summary>
        /// The form which is currently displayed.
        /// </summary>
        public static PIForm pTopForm
        {
            // Peek throws InvalidOperationException when no form has been shown yet or all have
            // been closed.
            get
            {
                lock (typeof(PIForm))
                {
                    return m_stkForms.Peek();
                }
            }
        }

        /// <summary>
        /// Der Vater-Form des aktuellen Forms, d.h. der Form, der diesen Form erzeugt hat.
        /// </summary>
        public PIForm pParentForm { get; private set; }

        /// <summary>
        /// Captured when the PIForm is constructed, so it is whatever ELActivity was created last
        /// at that moment.
        /// </summary>
        internal ELActivity m_form = ELActivity.pLastCreatedForm;

        #endregion

        public ELActivity GetMForm() => m_form;

        /// <summary>
        /// Returns the live shared stack, not a copy; changes by the caller affect form tracking.
        /// </summary>
        public Stack<PIForm> AllForms() => m_stkForms;

        #region Public methods
        /// <summary>
        /// Opens the form to show it.
        /// </summary>
        public void Show(Boolean showWaiting = false)
        {
            // Needs pParentForm, so only forms made by CreateForm can be shown; the intent extra
            // lets GetPIType recover this PI type in the new activity.
            if (showWaiting)
            {
                // The activity is started from the thread handed to the waiting box rather than
                // immediately.
                PIWaitingBox.Show(pParentForm, new Thread(() =>
                {
                    Intent intent = new Intent(pParentForm.m_form, m_UIType);
                    intent.PutExtra("type", this.GetType().ToString());
                    pParentForm.m_form.StartActivity(intent);
                }));
            }
            else
            {
                Intent intent = new Intent(pParentForm.m_form, m_UIType);
                intent.PutExtra("type", this.GetType().ToString());
                pParentForm.m_form.StartActivity(intent);
            }

        }

        /// <summary>
        /// An activity is never modal: showModal only names the call form some forms use.
        /// </summary>
        public void Show(bool showModal, bool showWaiting = false) { Show(showWaiting); }

        public void SetSpecialMode()
        {
            ((Activity)this.pParentForm.m_form).Window.SetSoftInputMode(SoftInput.AdjustResize);
        }

        /// <summary>
        /// The back action is stored on the parent's activity, not on the new form.
        /// </summary>
        public void ShowWithBack(System.Action backAction)
        {
            Intent intent = new Intent(pParentForm.m_form, m_UIType);
            intent.PutExtra("type", this.GetType().ToString());
            pParentForm.m_form.BackClickAction = backAction;
            pParentForm.m_form.StartActivity(intent);
        }

        /// <summary>
        /// Inflates a layout from xml.
        /// </summary>
        /// <param name="parent">The GUI control which should be the parent of the inflated layout.</param>
        /// <param name="sLayoutId">Id of the layout resource which should be inflated.</param>
        public void InsertLayout(PIContainer parent, string sLayoutId)
        {
            // sLayoutId is a resource name resolved at runtime; the layout is attached to the
            // parent's view group.
            int l_layoutId = PIResources.GetLayoutResource(sLayoutId);
            this.m_form.LayoutInflater.Inflate(l_layoutId, parent.pViewGroup, true);

        }

        /// <summary>
        /// Schaltet die Bildschirmtastatur um.
        /// </summary> 
        public void HideKeyboard()
        {
            try
            {
                InputMethodManager imm = (InputMethodManager)this.m_form.GetSystemService(Context.InputMethodService);
                // Toggles rather than hides, so calling it while the keyboard is closed opens it;
                // failures are swallowed.
                imm.ToggleSoftInput(ShowFlags.Forced, 0);
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Creates a form without showing it.
        /// This form becomes the parent form to the created form.
        /// </summary>
        /// <param name="PIType"></param>
        /// <returns></returns>
        public PIForm CreateForm(Type PIType)
        {
            // Resets the static data entries shared by all forms each time any form is created.
            pxlDataEntries = new Dictionary<string, DataEntry>();

            // Zu dem Typen muss das UIType ermittelt werden.
            Type UIType = GetUIType(PIType);
            if (UIType == null)
            {
                throw new CGUIException("Form not registered :" + PIType.ToString());
            }

            // The true argument allows a non-public parameterless constructor.
            PIForm frmNew = Activator.CreateInstance(PIType, true) as PIForm;
            frmNew.m_UIType = UIType;
            frmNew.pParentForm = this;

            // Wartet auf Form startup.
            m_awaitingPIForms.Add(frmNew);

            return frmNew;
        }

        /// <summary>
        /// Closes this form.
        /// </summary>
        public void Close(bool bAnimate)
        {
            if (m_stkForms.Count > 0)
            {
                // Pops whatever is on top, which is assumed to be this form; closing a form that
                // is not on top removes the wrong entry.
                m_stkForms.Pop();

                if (this.m_form != null)
                {
                    // Version check by release string: releases starting with "4." use Finish,
                    // later ones also remove the task.
                    if (Build.VERSION.Release.StartsWith("4."))
                    {
                        this.m_form.Finish();

                    }
                    else
                    {
                        this.m_form.FinishAndRemoveTask();
                    }
                }
                if (FormClosed != null)
                {
                    FormClosed(this, null);
                }
                // The activity map entry is removed after FormClosed fires, so handlers can still
                // find this form through FromActivity.
                if (this.m_form != null)
                {
                    m_dicOpenActivities.Remove((Android.App.Activity)this.m_form);
                }
                this.m_form = null;                
            }
        }

        /// <summary>
        /// Closing a form always finishes its activity.
        /// </summary>
        public void Close(bool closeActivity, bool bAnimate = false) { Close(bAnimate); }

        /// <summary>
        /// Displays an alert box with options.
        /// </summary>
        /// <param name="sTitle">The title of the box.</param>
        /// <param name="sText">The message which will be displayed.</param>
        /// <param name="eButtons">The type of the Box with buttons which are available to choose.</param>
        /// <param name="eIcon">The icon which will be displayed next to the box's text</param>
        /// <param name="ButtonPressed">The event handler which tells the caller how the box was processed.</param>
        public void AlertBoxWithOptions(
            string sTitle,
            string sText,
            PIAlertBoxBase.EAlertBoxButtons eButtons,
            PIAlertBoxBase.EDialogIcons eIcon = PIAlertBoxBase.EDialogIcons.None,
            Action<AlertBoxBaseEventArgs> ButtonPressed = null,
            int visibleButton = -1,
            List<ListBoxItem> items = null)
        {
            PIAlertBoxWithList pi_Alert = new PIAlertBoxWithList();
            List<Object> param = new List<Object>();
            param.Add(items);
            pi_Alert.Show(this, sTitle, sText, eButtons, eIcon, ButtonPressed, visibleButton, PIAlertBoxBase.EAdvancedControls.OptionBox, param);
        }
        public void AlertBoxWithList(
            string sTitle, 
            string sText,
            PIAlertBoxBase.EAlertBoxButtons eButtons,
            PIAlertBoxBase.EDialogIcons eIcon = PIAlertBoxBase.EDialogIcons.None,
            Action<AlertBoxBaseEventArgs> ButtonPressed = null,
            int visibleButton = -1,
            List<ListBoxItem> items = null)
        {
            PIAlertBoxWithList pi_Alert = new PIAlertBoxWithList();
            List<Object> param = new List<Object>();
            param.Add(items);
            pi_Alert.Show(this, sTitle, sText, eButtons, eIcon, ButtonPressed, visibleButton, PIAlertBoxBase.EAdvancedControls.OptionBox, param);
        }

        public void AlertBoxWithDropDown(
            string sTitle, 
            string sText, 
            PIAlertBoxBase.EAlertBoxButtons eButtons,
            PIAlertBoxBase.EDialogIcons eIcon = PIAlertBoxBase.EDialogIcons.None, 
            Action<AlertBoxBaseEventArgs> ButtonPressed = null, 
            int visibleButton = -1, 
            List<String> lStatus = null,
            Dictionary<String, String> statusDict = null)
        {
            PIAlertBoxWithDropDown pADD = new PIAlertBoxWithDropDown();
            List<Object> param = new List<Object>();
            // Parameter order is read positionally by the box: flag, status list, then status
            // dictionary.
            param.Add(false);
            param.Add(lStatus);
            param.Add(statusDict);
            pADD.Show(this, sTitle, sText, eButtons, eIcon, ButtonPressed, visibleButton, PIAlertBoxBase.EAdvancedControls.DropDownBox, param);
        }

        public void AlertBoxWithCounter(
            string sTitle,
            string sText,
            PIAlertBoxBase.EAlertBoxButtons eButtons,
            PIAlertBoxBase.EDialogIcons eIcon = PIAlertBoxBase.EDialogIcons.None,
            Action<AlertBoxBaseEventArgs> ButtonPressed = null,
            int visibleButton = -1,
            int minutes = 0)
        {
            PIAlertBoxWithCounter pAWC = new PIAlertBoxWithCounter();
            List<Object> param = new List<Object>();
            param.Add(minutes);
            pAWC.Show(this, sTitle, sText, eButtons, eIcon, ButtonPressed, visibleButton, PIAlertBoxBase.EAdvancedControls.OptionBox, param);
        }

        public void AlertBoxWithTextInput(
            string sTitle, 
            string sText, 
            PIAlertBoxBase.EAlertBoxButtons eButtons,
            PIAlertBoxBase.EDialogIcons eIcon = PIAlertBoxBase.EDialogIcons.None,
            Action<AlertBoxBaseEventArgs> ButtonPressed = null,
            int visibleButton = -1)
        {
            new PIAlertBoxWithTextInput().Show(this, sTitle, sText, eButtons, eIcon, ButtonPressed, visibleButton, PIAlertBoxBase.EAdvancedControls.None, null);
        }

        public void AlertBoxWithPasswordTextInput(
            string sTitle,
            string sText,
            PIAlertBoxBase.EAlertBoxButtons eButtons,
            PIAlertBoxBase.EDialogIcons eIcon = PIAlertBoxBase.EDialogIcons.None,
            Action<AlertBoxBaseEventArgs> ButtonPressed = null,
            int visibleButton = -1,
            String delPassword = null)
        {
            List<Object> param= new List<Object>();
            param.Add(true);
            new PIAlertBoxWithPasswordTextInput() { pPassword = delPassword }.Show(this, sTitle, sText, eButtons, eIcon, ButtonPressed, visibleButton, PIAlertBoxBase.EAdvancedControls.TextInputField, param);
        }

        public void AlertBoxWithTextInputAndKeyboard(
            string sTitle,
            string sText,
            PIAlertBoxBase.EAlertBoxButtons eButtons,
            PIAlertBoxBase.EDialogIcons eIcon = PIAlertBoxBase.EDialogIcons.None,
            Action<AlertBoxBaseEventArgs> ButtonPressed = null,
            int visibleButton = -1,
            List<Object> paramList = null)
        {
            new PIAlertBoxWithTextInput().Show(this, sTitle, sText, eButtons, eIcon, ButtonPressed, visibleButton, PIAlertBoxBase.EAdvancedControls.TextInputField, paramList);
        }

        public void ForcePickupAlertBox(
            string sTitle,
            string sText,
            PIAlertBoxBase.EAlertBoxButtons eButtons,
            PIAlertBoxBase.EDialogIcons eIcon = PIAlertBoxBase.EDialogIcons.None,
            Action<AlertBoxBaseEventArgs> ButtonPressed = null,
            int visibleButton = -1,
            SortedDictionary<int, PIAlertBoxForForcePickup.OrderObject> sortedOrders = null)
        {
            PIAlertBoxForForcePickup pi_Alert = new PIAlertBoxForForcePickup();
            List<Object> param = new List<Object>();
            param.Add(sortedOrders);
            pi_Alert.Show(this, sTitle, sText, eButtons, eIcon, ButtonPressed, visibleButton, PIAlertBoxBase.EAdvancedControls.None, param);
        }

        public void DropdownAlertBox(
           string sTitle,
           string sText,
           PIAlertBoxBase.EAlertBoxButtons eButtons,
           PIAlertBoxBase.EDialogIcons eIcon = PIAlertBoxBase.EDialogIcons.None,
           Action<AlertBoxBaseEventArgs> ButtonPressed = null,
           int visibleButton = -1)
        {
            new PIAlertBoxWithControls().Show(this, sTitle, sText, eButtons, eIcon, ButtonPressed, visibleButton, PIAlertBoxBase.EAdvancedControls.None, null);
        }

        public void StandartProgressBox(SortedDictionary<int, string> dict, Thread delegaterThread)
        {
            PIProgressBox.Show(this, dict, delegaterThread);
        }

        public void AlertBoxWithGridLayout(
            List<GridItem> items,
            Action<AlertBoxBaseEventArgs> ButtonPressed = null)
        {

            PIAlertBoxWithGridLayout pi_Alert = new PIAlertBoxWithGridLayout();
            List<Object> param = new List<Object>();
            param.Add(items);
            pi_Alert.Show(this, ButtonPressed, param);
        }

        /// <summary>
        /// Displays an alert box.
        /// </summary>
        /// <param name="sTitle">The title of the box.</param>
        /// <param name="sText">The message which will be displayed.</param>
        /// <param name="eButtons">The type of the Box with buttons which are available to choose.</param>
        /// <param name="eIcon">The icon which will be displayed next to the box's text</param>
        /// <param name="ButtonPressed">The event handler which tells the caller how the box was processed.</param>
        public void StandardAlertBox(
            string sTitle,
            string sText,
            PIAlertBox.EAlertBoxButtons eButtons,
            PIAlertBox.EDialogIcons eIcon = PIAlertBox.EDialogIcons.None,
            Action<AlertBoxEventArgs> ButtonPressed = null,
            int visibleButton = -1)
        {
            PIAlertBox.Show(
                this,
                sTitle,
                sText,
                eButtons,
                eIcon,
                ButtonPressed,
                visibleButton);
        }

        /// <summary>
        /// Zeigt eine PIMessageBox mit einem WebView als Inhalt an 
        /// </summary>
        /// <param name="sTitle">Titel der MessageBox</param>
        /// <param name="sUrl">Url von der Webseite die im Webview geladen werden soll</param>
        /// <param name="eButtons">Button Typ</param>
        /// <param name="sIconName">das Icon für den Titel der MessageBox</param>
        /// <param name="ButtonPressed">Event für den Rückgabewert der Buttons</param>
        public void ShowMessageBoxWithWebView(
            string sTitle,
            string sUrl,
            EMessageBoxButtons eButtons,
            string sIconName = null,
            System.Action<MessageEventArgs> ButtonPressed = null)
        {
            PIMessageBox.ShowMessageBoxWithWebView(this, sTitle, sUrl, eButtons, sIconName, ButtonPressed);

        }

        /// <summary>
        /// Displays a message box with an open keyboard.
        /// </summary>
        /// <param name="sTitle">The title of the box.</param>
        /// <param name="sText">The message which will be displayed.</param>
        /// <param name="eButtons">The type of the Box with buttons which are available to choose.</param>
        /// <param name="sIconName">The name of an icon which will be displayed next to the message box's text</param>
        /// <param name="ButtonPressed">The event handler which tells the caller how the message box was processed.</param>
        public void MessageBoxWithOpenKeyboard(
            string sTitle,
            string sText,
            EMessageBoxButtons eButtons,
            string sIconName = null,
            System.Action<MessageEventArgs> ButtonPressed = null,
            bool bWithTextInput = false,
            bool bCheckInput = false,
            List<string> lStatus = null,
            int visibleButton = -1,
            Dictionary<String, String> statusDict = null)
        {
            PIMessageBox.Show(
                this,
                sTitle,
                sText,
                eButtons,
                sIconName,
                ButtonPressed,
                bWithTextInput,
                bCheckInput,
                lStatus,
                visibleButton,
                statusDict,
                true);
        }

        /// <summary>
        /// Displays a message box.
        /// </summary>
        /// <param name="sTitle">The title of the box.</param>
        /// <param name="sText">The message which will be displayed.</param>
        /// <param name="eButtons">The type of the Box with buttons which are available to choose.</param>
        /// <param name="sIconName">The name of an icon which will be displayed next to the message box's text</param>
        /// <param name="ButtonPressed">The event handler which tells the caller how the message box was processed.</param>
        public void MessageBox(
            string sTitle,
            string sText,
            EMessageBoxButtons eButtons,
            string sIconName = null,
            System.Action<MessageEventArgs> ButtonPressed = null,
            bool bWithTextInput = false,
            bool bCheckInput = false,
            List<string> lStatus = null,
            int visibleButton = -1,
            Dictionary<String, String> statusDict = null)
        {
            PIMessageBox.Show(
                this,
                sTitle,
                sText,
                eButtons,
                sIconName,
                ButtonPressed,
                bWithTextInput,
                bCheckInput,
                lStatus,
                visibleButton,
                statusDict,
                false);
        }

        public void ShowProgressMessageBox(
            string sMessage,
            Action finishAction,
            Thread delegaterThread)
        {
            PIMessageBox.ShowProgressDialog(this, sMessage, finishAction, delegaterThread);
        }

        public void ShowRadioMessageBox(string sTitle,
            string sText,
            EMessageBoxButtons eButtons,
            string sIconName = null,
            System.Action<MessageEventArgs> ButtonPressed = null,
            List<string> radio = null)
        {
            PIMessageBox.ShowWithRadio(this, sTitle, sText, eButtons, sIconName, ButtonPressed, radio);
        }

        /// <summary>
        /// Displays a message box with options to pick from.
        /// </summary>
        public void PickOption(string sTitle, Dictionary<string, string> dicItems, Action<string> OptionSelected)
        {
            PIMessageBox.ShowOptions(this, sTitle, dicItems, OptionSelected);
        }

        public void ShowProgress(
            string sTitle,
            string sText,
            EMessageBoxButtons eButtons,
            Action action,
            string sIconName = null,
            System.Action<MessageEventArgs> ButtonPressed = null)
        {
            // The box is created asynchronously on the UI thread while action runs on the calling
            // thread; calling this from the UI thread runs action before the box appears.
            PIMessageBox mb = null;
            this.RunOnUiThread(() =>
            {
                mb = PIMessageBox.Show(
                this,
                sTitle,
                sText,
                eButtons,
                sIconName,
                ButtonPressed,
                false,
                false,
                null,
                -1,
                null,
                false);
            });
            action();
            this.RunOnUiThread(() =>
            {
                // mb stays null if the first post was skipped because m_form was null or had not
                // run yet.
                mb.Close();
            });
        }
        /// <summary>
        /// Calls the given function on the UI thread.
        /// </summary>
        /// <param name="function">The function to call.</param>
        public void RunOnUiThread(Action function)
        {
            // Calls are silently dropped when no activity is attached, for example after Close.
            if (m_form == null)
            {
                Console.WriteLine("MFORM is null");
                return;
            }
            this.m_form.RunOnUiThread(function);
        }

        #endregion

        /// <summary>
        /// Registers the main assembly and the forms linked in it.
        /// </summary>
        /// <param name="assembly"></param>
        public static void RegisterMainAssembly(System.Reflection.Assembly assembly, Type startingForm)
        {
            m_StartingPIForm = startingForm;
            // Only Activity subclasses carrying LinkedPIForm are registered; two activities linked
            // to the same PI type make Add throw. Calling this twice also throws on the duplicate
            // keys.
            foreach (Type it in assembly.GetTypes())
            {
                if (it.IsSubclassOf(typeof(Activity)))
                {
                    // Only process form classes.
                    // Check if linked for type.
                    object[] attrObjs = it.GetCustomAttributes(typeof(LinkedPIForm), false);
                    if (attrObjs.Length != 0)
                    {
                        LinkedPIForm linkedPIForm = attrObjs[0] as LinkedPIForm;
                        m_dicPIToUI.Add(linkedPIForm.PIForm, it);
                    }
                }
            }
        }

        /// <summary>
        /// Prueft, ob dieser Form oben auf dem Stack liegt, und liefert ihn dann zurueck.
        /// </summary>
        /// <returns>null wenn der Form nicht oben auf dem Stack liegt</returns>
        public PIForm GetCurrentFormFromStack()
        {
            // aktueller Form
            PIForm pxlForm = null;
            // Returns this form only when it is on top of the stack, otherwise null.
            if (m_stkForms != null && m_stkForms.Count > 0 && m_stkForms.Peek() == this)
            {
                pxlForm = m_stkForms.Peek();
            }
            return pxlForm;
        }

        #region private methods

        /// <summary>
        /// Shows this form in the given activity.
        /// </summary>
        /// <param name="caller"></param>
        internal void Show(ELActivity caller)
        {
            try
            {
                // Locks on the PIForm type object, the same lock pTopForm uses.
                lock (typeof(PIForm))
                {
                    Android.App.Activity entryToRemove = null;
                    bool removeActivity = false;
                    foreach (KeyValuePair<Android.App.Activity, PIForm> entry in m_dicOpenActivities)
                    {
                        // Compares the runtime type of each open form with this form's type, so a
                        // second instance of the same form replaces the first one's entry.
                        if (entry.Value.GetType().Equals(base.GetType()))
                        {
                            entryToRemove = entry.Key;
                            removeActivity = true;
                        }
                    }
                    if (removeActivity)
                    {
                        m_dicOpenActivities.Remove(entryToRemove);
                    }
                    //eigentliche Form dem Activity zuordnen
                    m_dicOpenActivities.Add(caller, this);

                    if (BeforeShow != null)
                    {
                        // pass on subscribers action to execute.
                        BeforeShow(this, null);
                    }

                    // Aufruf aus Activity
                    caller.OnCreateEL(caller.currentBundle);

                    InitForm();

                    caller.BeforeClose += new System.EventHandler(caller_BeforeClose);
                    // Pushed last, so pTopForm does not return this form while InitForm is
                    // running.
                    m_stkForms.Push(this);
                }
            }
            catch (Exception e)
            {
                PIDevice.AddThreadMessage(new LogThreadMessage(PIDevice.LogLevelThread.EXCEPTION, "PIFORM Show " + e.StackTrace));
                // Any failure while showing a form logs the stack trace and terminates the app.
                PIDevice.ExitApp();
            }
        }
        #endregion
        public string GetRes(string res)
        {
            var resource = new PIResourceStrings();
            return resource.GetStringResource(res);
        }

        #region Android specific methods

        /// <summary>
        /// Called on each resume of the activity.
        /// </summary>
        internal void FormResumed()
        {
            if (this.FormShown != null && !this.m_bAlreadyShown)
            {
                this.m_bAlreadyShown = true;
                this.FormShown(this, null);
            }
            if (this.FormShownForProgress != null)
                this.FormShownForProgress(this, null);
        }

        /// <summary>
        /// Removes the form from the stack.
        /// </summary>
        /// <param name="sender">The form which is closed.</param>
        /// <param name="e"></param>
        private void caller_BeforeClose(object sender, EventArgs e)
        {
            // Can be closed during call of Show function of derived class
            if (m_stkForms.Count > 0 && m_stkForms.Peek() == (sender as PIForm))
            {
                m_stkForms.Pop();
            }

            // If for example another form was contained in another form -> form is not closed yet -> subscribers action needed to be executed.
            if (this.BeforeClose != null)
            {
                this.BeforeClose(this, e);
            }

        }

        internal static PIForm FromActivity(Android.App.Activity activity)
        {
            if (m_dicOpenActivities.ContainsKey(activity))
            {
                return m_dicOpenActivities[activity];
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Control Stuff

        /// <summary>
        /// Returns a control with the given ID.
        /// </summary>
        /// <typeparam name="T">The type of the control to return.</typeparam>
        /// <param name="sControlId">The UI model generated ID of the control.</param>
        /// <returns>Control of correct type</returns>
        public T GetControl<T>(string sControlId)
            where T : PIControl
        {
            T objControl = this.TryGetControl<T>(sControlId);

            if (objControl == null)
            {
                throw new CGUIException("ControlId not found :" + sControlId);
            }

            return objControl;
        }

        public T TryGetControl<T>(string sControlId)
            where T : PIControl
        {
            // A resource id of 0 means the name is unknown, which gives null instead of an
            // exception.
            int resID = PIResources.GetIdResource(sControlId);

            // wenn Control nicht gefunden wird
            if (resID == 0)
            {
                // Ohne Control zurück liefern:
                return null;
            }
            else
            {
                // Sonst das Control besorgen.
                View nativeView = m_form.FindViewById(resID);

                return PIControl.FromView<T>(this, nativeView);
            }
        }

        #endregion
        public void DebugForm()
        {
            if (m_form == null)
            {

                Console.WriteLine("FORM is null");
                return;
            }
            Console.WriteLine("FORM is NOT null");
        }
        /// <summary>
        /// Controls belonging to this form.
        /// </summary>
        public IEnumerable<PIControl> pControls
        {
            get
            {
                // Yields only the direct children of the window's root view, not nested controls.
                ViewGroup RootView = m_form.Window.DecorView.RootView as ViewGroup;
                if (RootView != null)
                {
                    for (int iLeft = 0; iLeft < RootView.ChildCount; iLeft++)
                    {
                        yield return PIControl.FromView<PIControl>(this, RootView.GetChildAt(iLeft));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the UI type for the given PI type.
        /// </summary>
        /// <param name="type">The PI type belond to</param>
        /// <returns>Form type for the PIType.</returns>
        public static Type GetUIType(Type type)
        {
            // Throws KeyNotFoundException for a type that RegisterMainAssembly did not register.
            return m_dicPIToUI[type];
        }

        public abstract int FormTag { get; }
        public static Dictionary<String, DataEntry> pxlDataEntries { get; set; }

        /// <summary>
        /// Gets all application threads
        /// </summary>
        /// <returns>List of all created Threads</returns>
        public abstract List<System.Threading.Thread> AllApplicationThreads();

        /// <summary>
        /// Gets all application WorkerThreads
        /// </summary>
        /// <returns>List of all created WorkerThreads</returns>
        public abstract List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads();

        public abstract void ShowScanProcCloseMSgBox(int pi4ScanProcOId);

        /// <summary>
        /// Initializes this form
        /// </summary>
        public abstract void InitForm();

        /// <summary>
        /// um einen Delegate auf das Form-Attribut zu verwenden (BurgerItemSelected)
        /// </summary>
        public Action<IMenuItem> BurgerItemSelected;
        /// <summary>
        /// Static: one handler shared by all forms, unlike the per-form BurgerItemSelected.
        /// </summary>
        public static Action<IMenuItem> OptionSelected;
    }

}
