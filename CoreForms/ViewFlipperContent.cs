/*
 * Builds the pages of a ViewPager popup from an XML description embedded in the assembly, and
 * wires each button to a method on the owning form that is found by name when the button is
 * clicked. The constructor picks and parses the XML once, based on the customer setting.
 * ParseDocumentAndUpdateUi then turns every /flipper/layouts/layout element into one page view by
 * dispatching on its type attribute, and page viewers recurse into their nested layout elements.
 * Builders put a method name, or a ButtonEventWithParameter filled from the element's attributes,
 * into each button's Tag. Click handlers vibrate, read the Tag and pass it to
 * InvokeMethodFromString, which calls the public method of that name on pForm. The vibrator is
 * only obtained in ParseDocumentAndUpdateUi, so that call must come before any click is handled.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.InputMethodServices;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.GridLayout.Widget;
using AndroidX.ViewPager.Widget;
using DatabaseLib;
using GUILayer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using GridLayout = AndroidX.GridLayout.Widget.GridLayout;

namespace CoreForms
{
    /// <summary>
    /// Holds the parsed popup XML, the two colors and the signer-type choice made on a signer page,
    /// which must survive between the tap on an option and the tap on OK.
    /// </summary>
    public class ViewFlipperContent
    {
        /// <summary>
        /// Background color for grid buttons and signature areas. It is passed to Color.ParseColor
        /// each time it is used, so it must be a color string Android accepts, such as "#RRGGBB";
        /// otherwise building the view throws.
        /// </summary>
        String pItemColor = "";
        /// <summary>
        /// Background color for every dialog button and for the highlighted signer option; it is
        /// parsed the same way as pItemColor, each time it is used.
        /// </summary>
        String pButtonColor = "";
        /// <summary>
        /// Parsed once in the constructor and only read afterwards; each ParseDocumentAndUpdateUi
        /// call builds new views from the same document.
        /// </summary>
        XmlDocument doc;
        /// <summary>
        /// Selection row of the most recently built signer page; every CreateELSignerView call
        /// replaces it.
        /// </summary>
        private LinearLayout laylinLaySelection;
        private LinearLayout laySigner;
        private LinearLayout laySignerWithDoc;
        private LinearLayout laySignerWithDokAndPhoto;
        /// <summary>
        /// Set in ParseDocumentAndUpdateUi and used by every click handler for a 150 millisecond
        /// vibration.
        /// </summary>
        private Vibrator myVib;

        public ViewPager pViewFlipper { get; set; }
        public Activity pMainActivity { get; set; }
        public PIForm pForm { get; set; }
        /// <summary>
        /// Tag text of the last option tapped in a signer page's selection row. BtnDialog_Click
        /// parses it as an integer; it stays null until an option is tapped.
        /// </summary>
        public string psSelectedSignerType { get; set; }

        /// <summary>
        /// Keeps the colors and the activity, takes the ViewPager out of the wrapper's pView, and
        /// loads the XML immediately. A missing or malformed resource therefore makes construction
        /// throw. The form is stored after loading, since the load does not use it.
        /// </summary>
        public ViewFlipperContent(PIViewPager flipper, Activity main, PIForm form, string itemColor, string buttonColor)
        {
            pButtonColor = buttonColor;
            pItemColor = itemColor;
            pMainActivity = main;
            pViewFlipper = (ViewPager)flipper.pView;
            doc = LoadFlipperContentFromXML();
            pForm = form;
        }

      
        /// <summary>
        /// Returns one view per top-level layout element, in document order, and an empty list when
        /// no document is loaded. Each call creates fresh views and handlers, so calling it twice
        /// gives two independent sets of pages.
        /// </summary>
        public List<View> ParseDocumentAndUpdateUi()
        {
            // Must run before any button can be tapped, because every click handler calls myVib
            // without checking it.
            myVib = (Vibrator)pForm.GetMForm().GetSystemService(Context.VibratorService);
            List<View> result = new List<View>();
            if (doc != null) {
                // Only top-level pages are selected here; layout elements nested inside a page
                // viewer are built by CreateELPageViewer.
                XmlNodeList layoutNodes = doc.SelectNodes("/flipper/layouts/layout");
                foreach(XmlNode layoutNode in layoutNodes)
                {
                    // An element whose type matches no builder adds a null entry, so the list
                    // length always equals the number of selected layout elements.
                    result.Add(CreatePageControl(layoutNode));
                }
            }
            return result;
        }

      
        /// <summary>
        /// Maps the type attribute to its builder and returns that builder's view, or null for an
        /// unrecognized type. Every layout element must carry a type attribute. The match is
        /// case-sensitive, so "elgridlayout" matches nothing.
        /// </summary>
        private View CreatePageControl(XmlNode elementNode)
        {
            View view = null;
            var type = elementNode.Attributes["type"].Value;
            switch (type) {
                case "ELGridLayout":
                    view = CreateELGridLayout(elementNode);
                    break;
                case "ELTimeProgress":
                    view = CreateELTimeProgress(elementNode);
                    break;
                case "ELPageViewer":
                    view = CreateELPageViewer(elementNode);
                    break;
                case "ELInfoDialog":
                    view = CreateELInfoDialog(elementNode);
                    break;
                case "ELQuantityDeviation":
                    view = CreateELQuantityDeviation(elementNode);
                    break;
                case "ELConfirmOKCancel":
                    view = CreateELConfirmOKCancel(elementNode);
                    break;
                case "ELQuestionDialogWithText":
                    view = CreateELQuestionDialogWithText(elementNode);
                    break;
                case "ELViewWithTextInput":
                    view = CreateELViewWithTextInput(elementNode);
                    break;
                case "ELSignerView":
                    view = CreateELSignerView(elementNode);
                    break;
                case "ELSignatureView":
                    view = CreateELSignatureView(elementNode);
                    break;
                case "ELPauseStartDetail":
                    view = CreateELPauseStartDetail(elementNode);
                    break;
            }
            return view;
        }

        /// <summary>
        /// Builds a page with two seek bars, an OK button and an optional cancel button. The first
        /// seek bar (0 to 4) drives the minutes label and the second (0 to 24) drives the hours
        /// label, through their listener classes.
        /// </summary>
        private View CreateELPauseStartDetail(XmlNode elementNode)
        {
            // The inflated root must be a LinearLayout, or the cast throws before any child is
            // looked up.
            View itemZeitendialogType = (LinearLayout)pMainActivity.LayoutInflater.Inflate(PIResources.GetLayoutResource("pausestartdetailslider"), null);


            SeekBar m_wTimePause1 = (SeekBar)itemZeitendialogType.FindViewById(PIResourceExternal.GetId("volume_bar1"));
            SeekBar m_wTimePause2 = (SeekBar)itemZeitendialogType.FindViewById(PIResourceExternal.GetId("volume_bar2"));
            TextView _lblFirstPauseLabel = (TextView)itemZeitendialogType.FindViewById(PIResourceExternal.GetId("lblFirstPauseLabel"));
            TextView _lblSecondPauseLabel = (TextView)itemZeitendialogType.FindViewById(PIResourceExternal.GetId("lblSecondPauseLabel"));
            // Label texts come from the string resources, not from the XML element.
            _lblFirstPauseLabel.Text = GetRes("PauseStartLabel1");
            _lblSecondPauseLabel.Text = GetRes("PauseStartLabel2");
            TextView _lblHours = (TextView)itemZeitendialogType.FindViewById(PIResourceExternal.GetId("lblHours"));
            TextView _lblMinutes = (TextView)itemZeitendialogType.FindViewById(PIResourceExternal.GetId("lblMinutes"));

            ImageButton btnOk = (ImageButton)itemZeitendialogType.FindViewById(PIResourceExternal.GetId("btnOk"));
            ImageButton btnCancel = (ImageButton)itemZeitendialogType.FindViewById(PIResourceExternal.GetId("btnCancel"));
            btnOk.SetBackgroundColor(Color.ParseColor(pButtonColor));

            btnCancel.SetBackgroundColor(Color.ParseColor(pButtonColor));
            ButtonEventWithParameter inputPauseObj = new ButtonEventWithParameter();
            // Example: icon="Pause" gives psResourceIcon "pause_blau" and psNormalResourceIcon
            // "pause". The icon attribute is required.
            inputPauseObj.psResourceIcon = (elementNode.Attributes["icon"].Value + "_blau").ToLower();

            inputPauseObj.psNormalResourceIcon = elementNode.Attributes["icon"].Value.ToLower();
            // An absent createStatus means false. Only the exact lowercase "true" turns it on, so
            // "True" also gives false.
            inputPauseObj.pbCreateStatus = elementNode.Attributes["createStatus"] == null ? false : elementNode.Attributes["createStatus"].Value == "true";
            if (inputPauseObj.pbCreateStatus)
            {
                // statusCode and statusType are required only when createStatus is true.
                // statusType goes through Extensions.ToInt with 0 as its second argument, and the
                // result is cast to the status enum.
                inputPauseObj.psStatusCode = elementNode.Attributes["statusCode"].Value;
                inputPauseObj.peStatusType = (CStatusCode.EStatusType)Extensions.ToInt(elementNode.Attributes["statusType"].Value, 0);
            }

            // okClick names the public form method that BtnOk_Click calls, with this object as its
            // single argument.
            inputPauseObj.psClickEvent = elementNode.Attributes["okClick"].Value;
            btnOk.Tag = inputPauseObj;
            btnOk.Click += BtnOk_Click;
            // Only showCancel="true" keeps the cancel button. If the attribute is absent or has
            // any other value, the button is set to Gone, so it takes no space in the layout.
            if (elementNode.Attributes["showCancel"] != null && elementNode.Attributes["showCancel"].Value == "true")
            {
                btnCancel.Tag = inputPauseObj;

                btnCancel.Click += BtnOk_Click;
                btnCancel.Visibility = ViewStates.Visible;
            }
            else
            {
                btnCancel.Visibility = ViewStates.Gone;
            }
            m_wTimePause1.Max = 4;
            // The listener receives only the label it writes to; nothing in this class reads the
            // seek bar values back.
            m_wTimePause1.SetOnSeekBarChangeListener(new SeekBarMinutesChangeListener(_lblMinutes));
            m_wTimePause2.Max = 24;
            m_wTimePause2.SetOnSeekBarChangeListener(new SeekBarHourChangeListener(_lblHours));
            return itemZeitendialogType;
        }

        /// <summary>
        /// Inflates the plain signature layout and returns it with no colors, tags or click
        /// handlers set.
        /// </summary>
        private View CreateELCameraView(XmlNode elementNode)
        {
            var view = (LinearLayout)pMainActivity.LayoutInflater.Inflate(PIResources.GetLayoutResource("signatureview"), null);

            
            return view;
        
        }



        /// <summary>
        /// Picks the driver or the plain signature layout, colors the signature area and the three
        /// buttons, and wires OK, cancel and refresh. Only OK carries a ButtonEventWithParameter.
        /// Cancel and refresh carry plain method names, so their handlers call those methods with
        /// no arguments.
        /// </summary>
        private View CreateELSignatureView(XmlNode elementNode)
        {
            LayoutInflater layoutInflater = pMainActivity.LayoutInflater;
            LinearLayout result = null;
            // Example: signatureType="1" inflates signatureviewdriver and colors
            // imgSignatureDriver. "0" or "2" inflate signatureview and color imgSignature. The
            // attribute is required.
            if (Extensions.ToInt(elementNode.Attributes["signatureType"].Value, 0) == 1)
            {
                result = (LinearLayout)layoutInflater.Inflate(PIResources.GetLayoutResource("signatureviewdriver"), null);
                ImageView view = result.FindViewById<ImageView>(PIResourceExternal.GetId("imgSignatureDriver"));
                view.SetBackgroundColor(Color.ParseColor(pItemColor));
            }
            else
            {
                result = (LinearLayout)layoutInflater.Inflate(PIResources.GetLayoutResource("signatureview"), null);
                ImageView view2 = result.FindViewById<ImageView>(PIResourceExternal.GetId("imgSignature"));
                view2.SetBackgroundColor(Color.ParseColor(pItemColor));
            }
            // Both signature layouts must contain the same three button ids, because they are
            // looked up after the branch for either layout.
            ImageButton okButton = (ImageButton)result.FindViewById(PIResourceExternal.GetId("btnSignatureOk"));
            okButton.SetBackgroundColor(Color.ParseColor(pButtonColor));
            ButtonEventWithParameter signatureObj = new ButtonEventWithParameter();
            signatureObj.pbCreateStatus = (elementNode.Attributes["createStatus"] == null ? false : (elementNode.Attributes["createStatus"].Value == "true"));
            if (signatureObj.pbCreateStatus)
            {
                signatureObj.psStatusCode = elementNode.Attributes["statusCode"].Value;
                signatureObj.peStatusType = (CStatusCode.EStatusType)Extensions.ToInt(elementNode.Attributes["statusType"].Value, 0);
            }
            // The same signatureType value is also stored as the enum, so the form receives which
            // signature kind this page captures together with the status data.
            signatureObj.peSignatureType = (PISignature.ESignatureType)Extensions.ToInt(elementNode.Attributes["signatureType"].Value, 0);
            // showDriverSignature follows the same rule as createStatus: absent, or anything but
            // "true", means false.
            signatureObj.pbShowDriverSignature = (elementNode.Attributes["showDriverSignature"] == null ? false : (elementNode.Attributes["showDriverSignature"].Value == "true"));
            signatureObj.psClickEvent = elementNode.Attributes["clickOK"].Value;
            okButton.Tag = signatureObj;

            ImageButton cancelButton = (ImageButton)result.FindViewById(PIResourceExternal.GetId("btnSignatureCancel"));
            // Cancel and refresh get the method name string itself. The handlers recognize this
            // case because the Tag is not a ButtonEventWithParameter.
            cancelButton.Tag = elementNode.Attributes["clickCancel"].Value;
            cancelButton.SetBackgroundColor(Color.ParseColor(pButtonColor));

            ImageButton refreshButton = (ImageButton)result.FindViewById(PIResourceExternal.GetId("btnSignatureRefresh"));
            refreshButton.Tag = elementNode.Attributes["clickRefresh"].Value;
            refreshButton.SetBackgroundColor(Color.ParseColor(pButtonColor));

            okButton.Click += BtnSignatureOK_Click;
            cancelButton.Click += BtnSignatureCancel_Click;
            refreshButton.Click += BtnSignatureRefresh_Click;
            return result;
        }

        /// <summary>
        /// Vibrates, then calls the Tag's psClickEvent with the tag object as the only argument. If
        /// the Tag is a string, it calls the method of that name with no arguments.
        /// </summary>
        private void BtnSignatureOK_Click(object sender, EventArgs e)
        {
            myVib.Vibrate(150L);
            var dialogButton = (ImageButton)sender;

            if (dialogButton.Tag is ButtonEventWithParameter)
            {
                ButtonEventWithParameter tagObj = (ButtonEventWithParameter)dialogButton.Tag;

                InvokeMethodFromString(pViewFlipper.Context, tagObj.psClickEvent, new object[] { tagObj });
            }
            else
                InvokeMethodFromString(pViewFlipper.Context, dialogButton.Tag.ToString(), null);

        }
        /// <summary>
        /// Same dispatch as BtnSignatureOK_Click. The cancel button's Tag is a string, so the else
        /// branch runs.
        /// </summary>
        private void BtnSignatureCancel_Click(object sender, EventArgs e)
        {
            myVib.Vibrate(150L);
            var dialogButton = (ImageButton)sender;
            if (dialogButton.Tag is ButtonEventWithParameter)
            {
                ButtonEventWithParameter tagObj = (ButtonEventWithParameter)dialogButton.Tag;
                InvokeMethodFromString(pViewFlipper.Context, tagObj.psClickEvent, new object[] { tagObj });
            }
            else
                InvokeMethodFromString(pViewFlipper.Context, dialogButton.Tag.ToString(), null);
        }
        /// <summary>
        /// Same dispatch again. The refresh button's Tag is also a string, so the method named by
        /// clickRefresh is called without arguments.
        /// </summary>
        private void BtnSignatureRefresh_Click(object sender, EventArgs e)
        {
            myVib.Vibrate(150L);
            var dialogButton = (ImageButton)sender;
            if (dialogButton.Tag is ButtonEventWithParameter)
            {
                ButtonEventWithParameter tagObj = (ButtonEventWithParameter)dialogButton.Tag;
                InvokeMethodFromString(pViewFlipper.Context, tagObj.psClickEvent, new object[] { tagObj });
            }
            else
                InvokeMethodFromString(pViewFlipper.Context, dialogButton.Tag.ToString(), null);
        }


        /// <summary>
        /// For QUAVEVIO a separate layout is used and the options of the selection row are made
        /// selectable; for every other setting the selection row is hidden, so no signer type can
        /// be picked there.
        /// </summary>
        private View CreateELSignerView(XmlNode elementNode)
        {
            LayoutInflater layoutInflater = pMainActivity.LayoutInflater;
            LinearLayout result = null;
            if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO)
            {
                result = (LinearLayout)layoutInflater.Inflate(PIResources.GetLayoutResource("signerviewppt"), null);
                laylinLaySelection = result.FindViewById<LinearLayout>(PIResourceExternal.GetId("linLaySelection"));
                // Every child of the selection row becomes tappable. LaySelection_Click casts each
                // sibling to LinearLayout and reads its Tag, so all children must be LinearLayouts
                // with a Tag set.
                for (int i = 0; i < laylinLaySelection.ChildCount; i++)
                {
                    laylinLaySelection.GetChildAt(i).Click += LaySelection_Click;
                }
            }
            else
            {
                result = (LinearLayout)layoutInflater.Inflate(PIResources.GetLayoutResource("signerview"), null);

                laylinLaySelection = result.FindViewById<LinearLayout>(PIResourceExternal.GetId("linLaySelection"));
                laylinLaySelection.Visibility = ViewStates.Gone;

            }
            // The OK button id and the text field ids must exist in both signer layouts, since
            // they are looked up after the branch.
            ImageButton obj = (ImageButton)result.FindViewById(PIResourceExternal.GetId("btnSignerOk"));
            obj.SetBackgroundColor(Color.ParseColor(pButtonColor));
            EditText txtSignerToComplete = (EditText)result.FindViewById(PIResourceExternal.GetId("txtSigner"));
            // The system soft keyboard does not open on focus; input comes from the KeyboardView
            // configured below.
            txtSignerToComplete.ShowSoftInputOnFocus = false;
            // Letters are converted to upper case as they are typed or pasted.
            txtSignerToComplete.SetFilters(new IInputFilter[] { new InputFilterAllCaps() });
            ButtonEventWithParameter setttingsObj = new ButtonEventWithParameter();
            setttingsObj.pbCreateStatus = elementNode.Attributes["createStatus"] == null ? false : elementNode.Attributes["createStatus"].Value == "true";
            if (setttingsObj.pbCreateStatus)
            {
                setttingsObj.psStatusCode = elementNode.Attributes["statusCode"].Value;
                setttingsObj.peStatusType = (CStatusCode.EStatusType)Extensions.ToInt(elementNode.Attributes["statusType"].Value, 0);
            }

            // The OK button uses BtnDialog_Click. Before calling the form, that handler copies the
            // chosen signer type from psSelectedSignerType into this object.
            setttingsObj.psClickEvent = elementNode.Attributes["click"].Value;
            obj.Tag = setttingsObj;
            obj.Click += BtnDialog_Click;

            // The key layout comes from the XML resource named keyboard.
            // ELOnKeyboardActionListener receives the key events and is given txtSigner as its
            // target.
            Keyboard _keyBoard = new Keyboard(
            pMainActivity,
            PIResourceExternal.GetXmlResource("keyboard"));
            KeyboardView _keyboard = (KeyboardView)result.FindViewById(PIResourceExternal.GetId("keyboard_view"));
            _keyboard.Keyboard = _keyBoard;
            _keyboard.OnKeyboardActionListener = new ELOnKeyboardActionListener(txtSignerToComplete);
            return result;
        }

      

        /// <summary>
        /// Highlights the tapped option and remembers its Tag. All siblings, the tapped one
        /// included, are first reset to the fixed dark color, and then the tapped one is repainted
        /// with the button color, so exactly one option stays highlighted.
        /// </summary>
        private void LaySelection_Click(object sender, EventArgs e)
        {
            LinearLayout linLaySelected = (LinearLayout)sender;
            LinearLayout linLayParent = (LinearLayout)linLaySelected.Parent;
            for (int i = 0; i < linLayParent.ChildCount; i++)
            {
                LinearLayout childLayout = (LinearLayout)linLayParent.GetChildAt(i);
                childLayout.SetBackgroundColor(Color.ParseColor("#3e4146"));
            }

            linLaySelected.SetBackgroundColor(Color.ParseColor(pButtonColor));
            // Example: tapping an option whose Tag is 2 stores "2", which BtnDialog_Click later
            // turns into (ESignatureView)2.
            psSelectedSignerType = linLaySelected.Tag.ToString();
        }



        /// <summary>
        /// Both buttons carry plain method names from clickDialogOk and clickDialogCancel.
        /// BtnDialog_Click therefore calls them with no arguments and does not read the signer
        /// type.
        /// </summary>
        private View CreateELQuestionDialogWithText(XmlNode elementNode)
        {
            View result = (LinearLayout)pMainActivity.LayoutInflater.Inflate(PIResources.GetLayoutResource("questiondialogwithtext"), null);
            ImageButton dialogButton_Ok = (ImageButton)result.FindViewById(PIResourceExternal.GetId("btnDialogOk"));
            ImageButton dialogButton_Cancel = (ImageButton)result.FindViewById(PIResourceExternal.GetId("btnDialogCancel"));
            dialogButton_Ok.SetBackgroundColor(Color.ParseColor(pButtonColor));
            dialogButton_Cancel.SetBackgroundColor(Color.ParseColor(pButtonColor));
            dialogButton_Ok.Tag = elementNode.Attributes["clickDialogOk"].Value;
            dialogButton_Ok.Click += BtnDialog_Click;
            dialogButton_Cancel.Tag = elementNode.Attributes["clickDialogCancel"].Value;
            dialogButton_Cancel.Click += BtnDialog_Click;
            return result;
        }

        /// <summary>
        /// Like the question dialog, except that OK carries a ButtonEventWithParameter with icon
        /// names and optional status data. BtnDialog_Click stamps the current signer type onto that
        /// object before the call.
        /// </summary>
        private View CreateELViewWithTextInput(XmlNode elementNode)
        {
            View result = (LinearLayout)pMainActivity.LayoutInflater.Inflate(PIResources.GetLayoutResource("viewwithtextinput"), null);
            ImageButton dialogButton_Ok = (ImageButton)result.FindViewById(PIResourceExternal.GetId("btnDialogOk"));


            dialogButton_Ok.SetBackgroundColor(Color.ParseColor(pButtonColor));
            ImageButton dialogButton_Cancel = (ImageButton)result.FindViewById(PIResourceExternal.GetId("btnDialogCancel"));
            dialogButton_Cancel.SetBackgroundColor(Color.ParseColor(pButtonColor));
            ButtonEventWithParameter inputViewWithText = new ButtonEventWithParameter();

            inputViewWithText.psResourceIcon = (elementNode.Attributes["icon"].Value + "_blau").ToLower();
            inputViewWithText.psNormalResourceIcon = elementNode.Attributes["icon"].Value.ToLower();
            inputViewWithText.pbCreateStatus = elementNode.Attributes["createStatus"] == null ? false : elementNode.Attributes["createStatus"].Value == "true";
            if (inputViewWithText.pbCreateStatus)
            {
                inputViewWithText.psStatusCode = elementNode.Attributes["statusCode"].Value;
                inputViewWithText.peStatusType = (CStatusCode.EStatusType)Extensions.ToInt(elementNode.Attributes["statusType"].Value, 0);
            }

            inputViewWithText.psClickEvent = elementNode.Attributes["clickDialogOk"].Value;
            dialogButton_Ok.Tag = inputViewWithText;
            dialogButton_Ok.Click += BtnDialog_Click;
            dialogButton_Cancel.Tag = elementNode.Attributes["clickDialogCancel"].Value;
            dialogButton_Cancel.Click += BtnDialog_Click;
            return result;
        }

        /// <summary>
        /// Shared by the signer page and both dialog pages. For a parameter object, it first writes
        /// psSelectedSignerType into peSignatureView and then calls psClickEvent with the object.
        /// For a string Tag, it calls that method with no arguments.
        /// </summary>
        private void BtnDialog_Click(object sender, EventArgs e)
        {
            myVib.Vibrate(150L);
            var dialogButton = (ImageButton)sender;
            // A null sender casts to null, so this check skips such a call instead of throwing.
            if (dialogButton != null)
            {
                if (dialogButton.Tag is ButtonEventWithParameter)
                {
                    ButtonEventWithParameter inputViewSelectSignerObj = (ButtonEventWithParameter)dialogButton.Tag;
                    int intSignatureView = 0;
                    // If no option was tapped, psSelectedSignerType is null, TryParse fails and 0
                    // is used, giving (ESignatureView)0; text such as "A" also gives 0. The value
                    // is written into the tag object shared by the button, so it stays there until
                    // the next click overwrites it.
                    int.TryParse(psSelectedSignerType, out intSignatureView);
                    inputViewSelectSignerObj.peSignatureView = (ESignatureView)intSignatureView;
                    InvokeMethodFromString(pViewFlipper.Context, inputViewSelectSignerObj.psClickEvent, new object[] { inputViewSelectSignerObj });
                }
                else
                    InvokeMethodFromString(pViewFlipper.Context, dialogButton.Tag.ToString(), null);
            }
        }

        /// <summary>
        /// OK always carries a ButtonEventWithParameter built from clickConfirmOk. Cancel is wired
        /// with the clickConfirmCancel name only when showCancel is "true". Otherwise cancel is
        /// hidden and clickConfirmCancel is never read, so it may be absent.
        /// </summary>
        private View CreateELConfirmOKCancel(XmlNode elementNode)
        {
            View result = (LinearLayout)pMainActivity.LayoutInflater.Inflate(PIResources.GetLayoutResource("confirm_canceldialog"), null);
            ImageButton dialogButton_Ok = (ImageButton)result.FindViewById(PIResourceExternal.GetId("btnConfirmOk"));
            dialogButton_Ok.SetBackgroundColor(Color.ParseColor(pButtonColor));
            ButtonEventWithParameter inputSetMeasuringMachineConfirm = new ButtonEventWithParameter();


            ImageButton dialogButton_Cancel = (ImageButton)result.FindViewById(PIResourceExternal.GetId("btnConfirmCancel"));
            dialogButton_Cancel.SetBackgroundColor(Color.ParseColor(pButtonColor));
            inputSetMeasuringMachineConfirm.pbCreateStatus = elementNode.Attributes["createStatus"] == null ? false : elementNode.Attributes["createStatus"].Value == "true";
            if (inputSetMeasuringMachineConfirm.pbCreateStatus)
            {
                inputSetMeasuringMachineConfirm.psStatusCode = elementNode.Attributes["statusCode"].Value;
                inputSetMeasuringMachineConfirm.peStatusType = (CStatusCode.EStatusType)Extensions.ToInt(elementNode.Attributes["statusType"].Value, 0);
            }
            inputSetMeasuringMachineConfirm.psClickEvent = elementNode.Attributes["clickConfirmOk"].Value;
            dialogButton_Ok.Tag = inputSetMeasuringMachineConfirm;

            dialogButton_Ok.Click += BtnConfirm_Click;

            if (elementNode.Attributes["showCancel"] != null && elementNode.Attributes["showCancel"].Value == "true")
            {
                dialogButton_Cancel.Tag = elementNode.Attributes["clickConfirmCancel"].Value;
                dialogButton_Cancel.Click += BtnConfirm_Click;

                // Both branches return the same view; the early return only skips the hiding step.
                return result;
            }
            else
            {
                dialogButton_Cancel.Visibility = ViewStates.Gone;
            }
                

            return result;
        }
        /// <summary>
        /// Same Tag dispatch as the other dialog handlers, but without touching the signer type.
        /// </summary>
        private void BtnConfirm_Click(object sender, EventArgs e)
        {
            myVib.Vibrate(150L);
            var dialogButton = (ImageButton)sender;
            if (dialogButton != null)
            {
                if (dialogButton.Tag is ButtonEventWithParameter)
                {
                    ButtonEventWithParameter inputSetMeasuringMachineConfirmObj = (ButtonEventWithParameter)dialogButton.Tag;

                    InvokeMethodFromString(pViewFlipper.Context, inputSetMeasuringMachineConfirmObj.psClickEvent, new object[] { inputSetMeasuringMachineConfirmObj });
                }
                else
                    InvokeMethodFromString(pViewFlipper.Context, dialogButton.Tag.ToString(), null);
            }
        }

        /// <summary>
        /// The OK and cancel buttons share one parameter; cancel calls its psCancelClickEvent.
        /// </summary>
        private View CreateELQuantityDeviation(XmlNode elementNode)
        {
            View itemQuantityDeviation = (LinearLayout)pMainActivity.LayoutInflater.Inflate(PIResources.GetLayoutResource("quantitydeviation"), null);
            ImageButton btnQuantityDeviationOk = (ImageButton)itemQuantityDeviation.FindViewById(PIResourceExternal.GetId("btnQuantityDeviOk"));
            btnQuantityDeviationOk.SetBackgroundColor(Color.ParseColor(pButtonColor));
            ImageButton btnQuantityDeviationCancel = (ImageButton)itemQuantityDeviation.FindViewById(PIResourceExternal.GetId("btnQuantityDeviCancel"));
            btnQuantityDeviationCancel.SetBackgroundColor(Color.ParseColor(pButtonColor));

            ButtonEventWithParameter inputQuantityDeviation = new ButtonEventWithParameter();
            // Attribute rules match the other builders: createStatus is optional, and icon,
            // okClick and cancelClick are required, so a missing one makes .Value throw while the
            // page is built.
            inputQuantityDeviation.pbCreateStatus = elementNode.Attributes["createStatus"] == null ? false : elementNode.Attributes["createStatus"].Value == "true";
            inputQuantityDeviation.psResourceIcon = (elementNode.Attributes["icon"].Value + "_blau").ToLower();
            inputQuantityDeviation.psNormalResourceIcon = elementNode.Attributes["icon"].Value.ToLower();
            if (inputQuantityDeviation.pbCreateStatus)
            {
                inputQuantityDeviation.psStatusCode = elementNode.Attributes["statusCode"].Value;
                inputQuantityDeviation.peStatusType = (CStatusCode.EStatusType)Extensions.ToInt(elementNode.Attributes["statusType"].Value, 0);
            }
            inputQuantityDeviation.psClickEvent = elementNode.Attributes["okClick"].Value;
            inputQuantityDeviation.psCancelClickEvent = elementNode.Attributes["cancelClick"].Value;
            btnQuantityDeviationOk.Tag = inputQuantityDeviation;
            btnQuantityDeviationOk.Click += BtnQuantityDeviOk_Click;
            // Cancel receives the very same object as OK, so any change the form makes to it in
            // one callback is visible in the other.
            btnQuantityDeviationCancel.Tag = inputQuantityDeviation;
            btnQuantityDeviationCancel.Click += BtnQuantityDeviCancel_Click;


            return itemQuantityDeviation;
        }

        /// <summary>
        /// Differs from the OK handler only in reading psCancelClickEvent. The form gets the same
        /// object from either button and tells them apart by which method runs.
        /// </summary>
        private void BtnQuantityDeviCancel_Click(object sender, EventArgs e)
        {
            myVib.Vibrate(150L);
            var dialogButton = (ImageButton)sender;
            if (dialogButton.Tag is ButtonEventWithParameter)
            {
                ButtonEventWithParameter inputQuantityDeviationObj = (ButtonEventWithParameter)dialogButton.Tag;

                InvokeMethodFromString(pViewFlipper.Context, inputQuantityDeviationObj.psCancelClickEvent, new object[] { inputQuantityDeviationObj });
            }
            else
                InvokeMethodFromString(pViewFlipper.Context, dialogButton.Tag.ToString(), null);

        }
        /// <summary>
        /// Calls psClickEvent with the shared object, or a string Tag's method with no arguments.
        /// </summary>
        private void BtnQuantityDeviOk_Click(object sender, EventArgs e)
        {
            myVib.Vibrate(150L);
            var dialogButton = (ImageButton)sender;
            if (dialogButton.Tag is ButtonEventWithParameter)
            {
                ButtonEventWithParameter inputQuantityDeviationObj = (ButtonEventWithParameter)dialogButton.Tag;

                InvokeMethodFromString(pViewFlipper.Context, inputQuantityDeviationObj.psClickEvent, new object[] { inputQuantityDeviationObj });
            }
            else
                InvokeMethodFromString(pViewFlipper.Context, dialogButton.Tag.ToString(), null);

        }




        /// <summary>
        /// Shows the string resource named by textResource. OK gets a parameter object holding only
        /// the highlighted icon name and okClick. Cancel gets the cancelClick name as a string.
        /// Both buttons use BtnOkInfoDialog_Click, and createStatus is not read here.
        /// </summary>
        private View CreateELInfoDialog(XmlNode elementNode)
        {
            View result = (LinearLayout)pMainActivity.LayoutInflater.Inflate(PIResources.GetLayoutResource("infodialog"), null);
            ImageButton btnInfoDialogOk = (ImageButton)result.FindViewById(PIResourceExternal.GetId("btnInfoDialogOk"));
            btnInfoDialogOk.SetBackgroundColor(Color.ParseColor(pButtonColor));
            ImageButton btnInfoDialogCancel = (ImageButton)result.FindViewById(PIResourceExternal.GetId("btnInfoDialogCancel"));
            btnInfoDialogCancel.SetBackgroundColor(Color.ParseColor(pButtonColor));
            TextView lblInfoDialog = (TextView)result.FindViewById(PIResourceExternal.GetId("InfoDialog"));
            // When textResource is absent, an empty name is passed to GetRes.
            lblInfoDialog.Text = GetRes(elementNode.Attributes["textResource"] != null ? elementNode.Attributes["textResource"].Value : "");

            ButtonEventWithParameter infoDialogObj = new ButtonEventWithParameter();
            infoDialogObj.psResourceIcon = (elementNode.Attributes["icon"].Value + "_blau").ToLower();
            infoDialogObj.psClickEvent = elementNode.Attributes["okClick"].Value;
            btnInfoDialogOk.Tag = infoDialogObj;
            btnInfoDialogCancel.Tag = elementNode.Attributes["cancelClick"].Value;
            btnInfoDialogCancel.Click += BtnOkInfoDialog_Click;
            btnInfoDialogOk.Click += BtnOkInfoDialog_Click;
            return result;
        }
        /// <summary>
        /// Creates a new PIResourceStrings for every lookup and returns its string for the given
        /// resource name.
        /// </summary>
        public string GetRes(string res)
        {
            PIResourceStrings resources = new PIResourceStrings();
            return resources.GetStringResource(res);
        }
        /// <summary>
        /// Same dispatch as the other handlers, but any exception is caught and discarded without
        /// logging. This covers the vibration, the cast and an exception from the invoked method,
        /// which reflection wraps in TargetInvocationException.
        /// </summary>
        private void BtnOkInfoDialog_Click(object sender, EventArgs e)
        {
            try
            {
                myVib.Vibrate(150L);
                var dialogButton = (ImageButton)sender;
                if (dialogButton.Tag is ButtonEventWithParameter)
                {
                    ButtonEventWithParameter inputTimeProgressObj = (ButtonEventWithParameter)dialogButton.Tag;

                    InvokeMethodFromString(pViewFlipper.Context, inputTimeProgressObj.psClickEvent, new object[] { inputTimeProgressObj });
                }
                else
                    InvokeMethodFromString(pViewFlipper.Context, dialogButton.Tag.ToString(), null);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Builds a nested pager whose pages come from the element's child layout elements, each
        /// built by CreatePageControl. A page viewer may therefore hold any page type, including
        /// another page viewer. The autoScroll attribute is required and decides whether paging is
        /// enabled and whether the page indicators are shown.
        /// </summary>
        private View CreateELPageViewer(XmlNode elementNode)
        {
            LinearLayout pageViewerContent = (LinearLayout)pMainActivity.LayoutInflater.Inflate(PIResources.GetLayoutResource("viewpager"), null);
            MainPagerAdapter adapter = new MainPagerAdapter();
            // The layout must contain an ELViewPager with this id, or the cast throws.
            ELViewPager viewPagerAll = (ELViewPager)pageViewerContent.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            viewPagerAll.Adapter = adapter;
            if (elementNode.Attributes["autoScroll"].Value == "true")
            {
                viewPagerAll.setPagingEnabled(true);
                // PageScrolled keeps the indicator row in step with the visible page; only this
                // branch subscribes to it.
                viewPagerAll.PageScrolled += SecondPager_PageScrolled;

                LinearLayout view_pager_images = (LinearLayout)pageViewerContent.FindViewById(PIResourceExternal.GetId("view_pager_images"));



                List<View> items = new List<View>();
                foreach (XmlNode xmlRow in elementNode.SelectNodes("layout"))
                {

                    // A child of unknown type yields null, which is still handed to the adapter at
                    // its index.
                    items.Add(CreatePageControl(xmlRow));
                }
                for (int i = 0; i < items.Count; i++)
                {
                    // Pages get indices 0, 1, 2 and so on, in document order.
                    adapter.addView(items[i], i);
                }
                // Runs after all pages have been added, because it creates one indicator per
                // adapter.Count.
                AddViewPagerImages(adapter, view_pager_images);




            }
            else
            {

                // Without autoScroll, setPagingEnabled(false) is called and the indicator row is
                // removed from the layout. The pages are still added to the adapter.
                viewPagerAll.setPagingEnabled(false);
                LinearLayout view_pager_images = (LinearLayout)pageViewerContent.FindViewById(PIResourceExternal.GetId("view_pager_images"));
                view_pager_images.Visibility = ViewStates.Gone;
                List<View> items = new List<View>();
                foreach (XmlNode xmlRow in elementNode.SelectNodes("layout"))
                {

                    items.Add(CreatePageControl(xmlRow));
                }
                for (int i = 0; i < items.Count; i++)
                {
                    adapter.addView(items[i], i);
                }


            }


            return pageViewerContent;
        }
        /// <summary>
        /// Finds the indicator row through the pager's parent and highlights the dot at e.Position.
        /// Position is the first page currently showing, so while dragging from page 0 to page 1,
        /// dot 0 stays highlighted until page 1 has settled.
        /// </summary>
        private void SecondPager_PageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
        {
            LinearLayout parentLayout = (LinearLayout)((ViewPager)sender).Parent;
            LinearLayout view_pager_images = (LinearLayout)parentLayout.FindViewById(PIResourceExternal.GetId("view_pager_images"));
            // FindViewById returns null when the parent holds no indicator row, and then nothing
            // is updated.
            if (view_pager_images != null)
            {
                SetViewPagerImages(e.Position, view_pager_images);
            }
        }

        /// <summary>
        /// Adds one dot per page, sized 30 by 30 pixels and tagged with its page index. Only the
        /// first dot starts highlighted, matching the pager's initial page.
        /// </summary>
        private void AddViewPagerImages(MainPagerAdapter adapter, LinearLayout view_pager_images)
        {
            for (int i = 0; i < adapter.Count; i++)
            {
                ImageView view = new ImageView(pViewFlipper.Context);

                LinearLayout.LayoutParams scaleviewParams = new LinearLayout.LayoutParams(30, 30);
                // Example with three pages: dots 0 and 1 get a 20 pixel right margin and dot 2
                // gets none, so spacing appears only between dots.
                if (i + 1 != adapter.Count)
                {
                    scaleviewParams.SetMargins(0, 0, 20, 0);
                }
                view.LayoutParameters = scaleviewParams;
                view.SetScaleType(ImageView.ScaleType.FitCenter);
                view.Tag = i;


                if (i == 0)
                {
                    view.SetImageResource(PIResources.GetExtDrawableResource("slider_navigation_highlight"));
                }
                else
                {
                    view.SetImageResource(PIResources.GetExtDrawableResource("slider_navigation_normal"));
                }
                view_pager_images.AddView(view);
            }
        }

        /// <summary>
        /// Gives the highlight image to the child at position and the normal image to all the
        /// others. A position outside the child range leaves every dot normal.
        /// </summary>
        private void SetViewPagerImages(int position, LinearLayout view_pager_images)
        {

            int positionInner = position;

            // Works from the row's children, not the adapter, so it stays correct for whatever
            // dots AddViewPagerImages created.
            for (int i = 0; i < view_pager_images.ChildCount; i++)
            {
                ImageView view = (ImageView)view_pager_images.GetChildAt(i);
                if (view != null)
                {
                    if (i == positionInner)
                    {
                        view.SetImageResource(PIResources.GetExtDrawableResource("slider_navigation_highlight"));
                    }
                    else
                    {
                        view.SetImageResource(PIResources.GetExtDrawableResource("slider_navigation_normal"));
                    }
                }
            }
        }

        /// <summary>
        /// Builds a page with one seek bar ranged 0 to 96, whose listener receives both the hours
        /// and the minutes label, and a single OK button. The icon and click attributes are
        /// required.
        /// </summary>
        private View CreateELTimeProgress(XmlNode elementNode)
        {
            View itemTimeProgress = (LinearLayout)pMainActivity.LayoutInflater.Inflate(PIResources.GetLayoutResource("progressslider"), null);


            SeekBar skbarProgress = (SeekBar)itemTimeProgress.FindViewById(PIResourceExternal.GetId("volume_bar"));
            TextView lblHours = (TextView)itemTimeProgress.FindViewById(PIResourceExternal.GetId("lblHour"));
            TextView lblMinutes = (TextView)itemTimeProgress.FindViewById(PIResourceExternal.GetId("lblMinutes"));


            ImageButton btnOk = (ImageButton)itemTimeProgress.FindViewById(PIResourceExternal.GetId("btnOk"));
            btnOk.SetBackgroundColor(Color.ParseColor(pButtonColor));
            ButtonEventWithParameter inputTimeProgress = new ButtonEventWithParameter();
            inputTimeProgress.psResourceIcon = (elementNode.Attributes["icon"].Value + "_blau").ToLower();
            inputTimeProgress.pbCreateStatus = elementNode.Attributes["createStatus"] == null ? false : elementNode.Attributes["createStatus"].Value == "true";
            if (inputTimeProgress.pbCreateStatus)
            {
                inputTimeProgress.psStatusCode = elementNode.Attributes["statusCode"].Value;
                inputTimeProgress.peStatusType = (CStatusCode.EStatusType)Extensions.ToInt(elementNode.Attributes["statusType"].Value, 0);
            }

            inputTimeProgress.psClickEvent = elementNode.Attributes["click"].Value;
            btnOk.Tag = inputTimeProgress;
            btnOk.Click += BtnOk_Click;
            skbarProgress.Max = 96;
            // The listener gets both labels, so a single seek bar position drives the hours and
            // the minutes display together.
            skbarProgress.SetOnSeekBarChangeListener(new SeekBarChangeListener(lblHours, lblMinutes));
            return itemTimeProgress;
        }

        /// <summary>
        /// Shared by the time progress and pause pages. It calls psClickEvent with the tag object,
        /// or a string Tag's method with no arguments.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            myVib.Vibrate(150L);
            var dialogButton = (ImageButton)sender;
            if (dialogButton.Tag is ButtonEventWithParameter)
            {
                ButtonEventWithParameter inputTimeProgressObj = (ButtonEventWithParameter)dialogButton.Tag;

                InvokeMethodFromString(pViewFlipper.Context, inputTimeProgressObj.psClickEvent, new object[] { inputTimeProgressObj });
            }
            else
                InvokeMethodFromString(pViewFlipper.Context, dialogButton.Tag.ToString(), null);

        }

        /// <summary>
        /// Builds a GridLayout sized by rowCount and colCount and fills it with the controls of
        /// every row element, in document order. A value that does not parse as an integer leaves
        /// 0. A control's grid position comes from its own layout params, not from the row element
        /// that holds it.
        /// </summary>
        private View CreateELGridLayout(XmlNode elementNode)
        {

            GridLayout master_grid = (GridLayout)pMainActivity.LayoutInflater.Inflate(PIResources.GetLayoutResource("mastergrid"), null);
            int rows = 0;
            int.TryParse(elementNode.Attributes["rowCount"].InnerText, out rows);
            int cols = 0;
            int.TryParse(elementNode.Attributes["colCount"].InnerText, out cols);
            master_grid.RowCount = rows;
            master_grid.ColumnCount = cols;

            foreach (XmlNode xmlRow in elementNode.SelectNodes("row"))
            {

                // Controls of any type other than ELButton produce null and are skipped, so they
                // occupy no cell.
                foreach (XmlNode item in xmlRow.SelectNodes("control"))
                {
                    View view = CreateControl(item);
                    if (view != null)
                    {
                        master_grid.AddView(view);
                    }
                }
            }
            return master_grid;
        }

        /// <summary>
        /// Only ELButton is recognized; any other type returns null. The type attribute is
        /// required.
        /// </summary>
        private View CreateControl(XmlNode item)
        {
            View view = null;

            if (item.Attributes["type"].Value == "ELButton")
            {
                view = CreateELButton(item);
            }
            return view;
        }

        /// <summary>
        /// Finds the first type named className in the loaded Mono.Android assembly and creates it
        /// with the pager's context as the only constructor argument. First throws when no type has
        /// that name.
        /// </summary>
        private Object MagicallyCreateInstance(string className)
        {

            var x = GetAssemblyNameContainingType("Mono.Android").GetTypes().First(t => t.Name == className);
            return Activator.CreateInstance(x, new object[] { pViewFlipper.Context });
        }


        /// <summary>
        /// Returns the first loaded assembly whose simple name equals the argument, or null if none
        /// matches. It compares assembly names, not type names.
        /// </summary>
        public static Assembly GetAssemblyNameContainingType(String typeName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {

                if (assembly.GetName().Name.Equals(typeName))
                {
                    return assembly;
                }
            }
            return null;
        }



        /// <summary>
        /// Looks up a drawable by name in the app's package. Resources.GetIdentifier returns 0 when
        /// no drawable has that name.
        /// </summary>
        public int GetImageFromResource(string imageName)
        {
            return pViewFlipper.Resources.GetIdentifier(imageName, "drawable", pViewFlipper.Context.PackageName);
        }


        /// <summary>
        /// Builds one grid button from a control element: an inflated layout with icon and text,
        /// whose Tag carries a ButtonEventWithParameter filled from the attributes. Required
        /// attributes are icon, click, textResource, textColor, textSize, width, height and
        /// isGridItem, plus caption when textResource is empty. Grid items also need col, row,
        /// colSpan, colWeight and rowWeight.
        /// </summary>
        private View CreateELButton(XmlNode item)
        {
            View itemButton = LayoutInflater.From(pViewFlipper.Context).Inflate(PIResources.GetLayoutResource("buttonwithtext"), null);

            if (itemButton != null)
            {
                // The inflated root itself takes the clicks, so ButtonWithText_Click receives a
                // plain View as its sender.
                itemButton.Clickable = true;
                ImageView button_icon = (ImageView)itemButton.FindViewById(PIResourceExternal.GetId("btnImageView"));

                TextView button_text = (TextView)itemButton.FindViewById(PIResourceExternal.GetId("lblTitle"));
                ButtonEventWithParameter inputObj = new ButtonEventWithParameter();
                inputObj.psResourceIcon = (item.Attributes["icon"].Value + "_blau").ToLower();
                inputObj.psNormalResourceIcon = item.Attributes["icon"].Value.ToLower();
                inputObj.pbShowFreeText = item.Attributes["showFreetext"] == null ? false : item.Attributes["showFreetext"].Value == "true";
                inputObj.pbShowCamera = item.Attributes["showCamera"] == null ? false : item.Attributes["showCamera"].Value == "true";
                inputObj.pbShowSignature = item.Attributes["showSignature"] == null ? false : item.Attributes["showSignature"].Value == "true";
                inputObj.pbCreateStatus = item.Attributes["createStatus"] == null ? false : item.Attributes["createStatus"].Value == "true";
                if (inputObj.pbCreateStatus)
                {
                    inputObj.psStatusCode = item.Attributes["statusCode"].Value;
                    // A loading status code is optional even when createStatus is true;
                    // pbHasLoadingStatus records whether one was given.
                    if (item.Attributes["statusCodeLoading"] != null)
                    {
                        inputObj.pbHasLoadingStatus = true;
                        inputObj.psStatusCodeLoading = item.Attributes["statusCodeLoading"].Value;
                    }
                    inputObj.peStatusType = (CStatusCode.EStatusType)Extensions.ToInt(item.Attributes["statusType"].Value, 0);
                }
                // An absent orderType gives 0. A present one goes through Extensions.ToInt with 0
                // as its second argument before the enum cast.
                inputObj.peOrderType = (COrder.EOrderType)(item.Attributes["orderType"] == null ? 0 : Extensions.ToInt(item.Attributes["orderType"].Value, 0));

                inputObj.psClickEvent = item.Attributes["click"].Value;
                itemButton.Tag = inputObj;
                itemButton.Click += ButtonWithText_Click;
                // Example: textResource="" with caption="Load" shows "Load". A non-empty
                // textResource shows its string resource and ignores caption.
                button_text.Text = string.IsNullOrEmpty(item.Attributes["textResource"].Value) ? item.Attributes["caption"].Value : GetRes(item.Attributes["textResource"].Value);
                // The drawable name is the icon attribute in lower case, the same value as
                // psNormalResourceIcon.
                button_icon.SetImageResource(GetImageFromResource(item.Attributes["icon"].Value.ToLower()));
                itemButton.SetBackgroundColor(Color.ParseColor(pItemColor));
                button_text.SetTextColor(Color.ParseColor(item.Attributes["textColor"].Value));
                // float.Parse uses the current culture, so the textSize text must use that
                // culture's decimal separator or parsing throws.
                button_text.TextSize = float.Parse(item.Attributes["textSize"].Value);


            }


            GridLayout.LayoutParams rlp = new GridLayout.LayoutParams();
            int _wth = 0;
            int _height = 0;
            // A width or height that fails to parse stays 0.
            int.TryParse(item.Attributes["width"].Value, out _wth);
            int.TryParse(item.Attributes["height"].Value, out _height);

            rlp.Height = _height;
            rlp.Width = _wth;


            // Column and row specs are set only for grid items. Other controls keep the default
            // specs, and GridLayout places them in the order they were added.
            if (item.Attributes["isGridItem"].Value == "true")
            {
                int _Colum = 0;
                int _Row = 0;
                int _ColumSpan = 0;
                float _fColumWeight = 0.0f;
                float _fRowWeight = 0.0f;
                int _PaddingLeft = 0;
                int _PaddingRight = 0;
                int.TryParse(item.Attributes["col"].Value, out _Colum);
                int.TryParse(item.Attributes["row"].Value, out _Row);
                int.TryParse(item.Attributes["colSpan"].Value, out _ColumSpan);
                float.TryParse(item.Attributes["colWeight"].Value, out _fColumWeight);
                float.TryParse(item.Attributes["rowWeight"].Value, out _fRowWeight);
                // paddingLeft and paddingRight are optional; they become the cell's left and right
                // margins, not view padding.
                if ((item != null ? item.Attributes["paddingLeft"] : null) != null)
                {
                    int.TryParse(item.Attributes["paddingLeft"].Value, out _PaddingLeft);
                }
                if ((item != null ? item.Attributes["paddingRight"] : null) != null)
                {
                    int.TryParse(item.Attributes["paddingRight"].Value, out _PaddingRight);
                }
                // A colSpan of 0, or one that fails to parse, gives a spec with only start and
                // weight, spanning one column. Example: col=1, colSpan=2, colWeight=1 gives a spec
                // starting at column 1 and covering columns 1 and 2, with weight 1.
                if (_ColumSpan == 0)
                {
                    rlp.ColumnSpec = GridLayout.InvokeSpec(_Colum, _fColumWeight);
                }
                else
                {
                    rlp.ColumnSpec = GridLayout.InvokeSpec(_Colum, _ColumSpan, _fColumWeight);
                }
                rlp.LeftMargin = _PaddingLeft;
                rlp.RightMargin = _PaddingRight;
                // Rows take no span attribute, so each control occupies one row at its row index.
                rlp.RowSpec = GridLayout.InvokeSpec(_Row, _fRowWeight);

            }
            // Applied to every control, grid item or not, so width and height always take effect.
            itemButton.LayoutParameters = rlp;

            return itemButton;
        }

        /// <summary>
        /// Moves the pager to page index 1 with smooth scrolling.
        /// </summary>
        public void btnDelay_Click()
        {
            pViewFlipper.SetCurrentItem(1, true);
        }
        /// <summary>
        /// Moves the pager to page index 2 with smooth scrolling.
        /// </summary>
        public void btnDelayOk_Click()
        {
            pViewFlipper.SetCurrentItem(2, true);
        }


        /// <summary>
        /// Handler for grid buttons. The cast happens before the vibration, and any exception,
        /// including one thrown inside the invoked form method, is logged with its stack trace
        /// instead of propagating.
        /// </summary>
        private void ButtonWithText_Click(object sender, System.EventArgs e)
        {
            try
            {
                var button = (View)sender;
                myVib.Vibrate(150L);
                if (button.Tag is ButtonEventWithParameter)
                {
                    ButtonEventWithParameter inputObj = (ButtonEventWithParameter)button.Tag;

                    InvokeMethodFromString(pViewFlipper.Context, inputObj.psClickEvent, new object[] { inputObj });
                }
                else
                    InvokeMethodFromString(pViewFlipper.Context, button.Tag.ToString(), null);
            }
            catch (System.Exception ex)
            {
                Fennenix.Mobil.BaseLib.Logging.AddMessage(new Fennenix.Mobil.BaseLib.LogMessage(Fennenix.Mobil.BaseLib.Logging.LogLevel.EXCEPTION, "ButtonWithText_Click:" + ex.StackTrace));
            }



        }



        /// <summary>
        /// Looks up a public method by name on pForm's runtime type and calls it on pForm. A method
        /// that declares parameters gets the given array; any other method is called with no
        /// arguments, even if an array was passed. If no method has that name, nothing happens.
        /// Overloads sharing the name make GetMethod throw AmbiguousMatchException.
        /// </summary>
        public void InvokeMethodFromString(Context mContext, String methodName, object[] parameter)
        {
            var type = pForm.GetType();

            var method = type.GetMethod(methodName);
            if (method != null)
            {
                // Arguments are not matched against the parameters, so a target that takes
                // parameters other than a single ButtonEventWithParameter fails when invoked.
                if (method.GetParameters().Count() > 0)
                {
                    method.Invoke(pForm, parameter);
                }
                else
                {
                    method.Invoke(pForm, null);
                }


            }

        }


        /// <summary>
        /// Chooses the embedded XML resource by the customer setting, with data_popup.xml as the
        /// default, and parses it. A missing resource gives a null stream, which the StreamReader
        /// constructor rejects with ArgumentNullException. Malformed XML makes LoadXml throw
        /// XmlException.
        /// </summary>
        private XmlDocument LoadFlipperContentFromXML()
        {
            if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO)
            {
                // The using blocks close reader and stream even when parsing throws.
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.data_popup_quavevio.xml"))
                using (StreamReader reader = new StreamReader(stream))
                {

                    XmlDocument doc = null;
                    string xml = reader.ReadToEnd();
                    try
                    {
                        doc = new XmlDocument();
                        doc.LoadXml(xml);
                    }
                    catch (Exception)
                    {
                        // A plain throw rethrows the same exception with its original stack trace,
                        // so callers see the parse error unchanged.
                        throw;
                    }


                    return doc;
                }
            }
            else if (Application.peCustomerSetting == Application.ECustomerSetting.JALVARO)
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.data_popup_jalvaro.xml"))
                using (StreamReader reader = new StreamReader(stream))
                {

                    XmlDocument doc = null;
                    string xml = reader.ReadToEnd();
                    try
                    {
                        doc = new XmlDocument();
                        doc.LoadXml(xml);
                    }
                    catch (Exception)
                    {
                        throw;
                    }


                    return doc;
                }
            }
            else if (Application.peCustomerSetting == Application.ECustomerSetting.TEST)
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.data_popup_test.xml"))
                using (StreamReader reader = new StreamReader(stream))
                {

                    XmlDocument doc = null;
                    string xml = reader.ReadToEnd();
                    try
                    {
                        doc = new XmlDocument();
                        doc.LoadXml(xml);
                    }
                    catch (Exception)
                    {
                        throw;
                    }


                    return doc;
                }
            }
            else if (Application.peCustomerSetting == Application.ECustomerSetting.BRIRATIX)
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.data_popup_seltetec.xml"))
                using (StreamReader reader = new StreamReader(stream))
                {

                    XmlDocument doc = null;
                    string xml = reader.ReadToEnd();
                    try
                    {
                        doc = new XmlDocument();
                        doc.LoadXml(xml);
                    }
                    catch (Exception)
                    {
                        throw;
                    }


                    return doc;
                }
            }
            else
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreForms.Resources.data_popup.xml"))
                using (StreamReader reader = new StreamReader(stream))
                {

                    XmlDocument doc = null;
                    string xml = reader.ReadToEnd();
                    try
                    {
                        doc = new XmlDocument();
                        doc.LoadXml(xml);
                    }
                    catch (Exception)
                    {
                        throw;
                    }


                    return doc;
                }

        }
    }
}
