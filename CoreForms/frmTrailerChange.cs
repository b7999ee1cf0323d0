using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using ThreadInterface;
using GUILayer;

namespace CoreForms
{
    /// <summary>
    /// The ViewFlipper pages and peFlipperState move together, and the shown child index is always
    /// the enum value minus one. For example, Remark (4) sets DisplayedChild to 3, and Back from
    /// there sets it to 1 for LicencePlate.
    /// </summary>
    public class frmTrailerChange : PIForm
    {
        /// <summary>
        /// Slide-in panel that asks for confirmation before the trailer change is cancelled. It is
        /// shown by the exit button and hidden again with an animation.
        /// </summary>
        private PILinearLayout hiddenMenu;
        private LinearLayout linSelectedCountry;
        private LinearLayout linManuelInput;
        private LinearLayout nextButtons;
        private ImageButton btnNext;
        private ImageButton btnBack;
        ImageButton btnExitTrailerChange;
        Button btnManuelInput;
        private ViewFlipper viewFlipper1;
        public EditText txtManuellPlate;
        public EditText txtDriverRemark;
        private PILabel lblTitle;
        private PILabel lblDriverRemarkHeader;
        Spinner spinner;

        private PILabel lblDispoRemark;
        private PILabel lblDispoRemarkHeader;
        public override int FormTag => 12344446;

        /// <summary>
        /// Parsed once in InitForm from the embedded plates resource. CreatePlateFields queries it
        /// each time a country with a plate layout is selected.
        /// </summary>
        private XmlDocument plateXml;

        public override List<Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }
        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }
        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
        }

        public enum EFlipperState
        {
            Country = 1,
            LicencePlate = 2,
            Manuel = 3,
            Remark = 4,
        }


        /// <summary>
        /// Read by both BtnNext_Click and BtnBack_Click to decide which page comes next. Every
        /// handler that moves the flipper also updates this state.
        /// </summary>
        public EFlipperState peFlipperState { get; set; }
        public CTrailerChange pTrailerChange { get; set; }

        public bool pbInitialPick { get; set; }

        /// <summary>
        /// Set to true by the manual input button and reset to false on each spinner selection.
        /// CreateLicencePlate uses it to choose between the manual text box and the generated
        /// fields.
        /// </summary>
        public bool isManuell = false;
        /// <summary>
        /// Called directly on confirmed cancel and after confirming, so a caller must assign it
        /// before the user can reach either path.
        /// </summary>
        public Action<frmTrailerChange> CloseAction { get; set; }

        /// <summary>
        /// Holds the generated plate views in display order: EditText for typed parts and TextView
        /// for fixed separators. The list is cleared on each spinner selection, and its texts are
        /// joined to form the plate.
        /// </summary>
        public List<object> pxlLicPlateFields
        {
            get;
            set;
        }

        /// <summary>
        /// The field list and plateXml are created first because the spinner handler, attached
        /// further down, clears the list and queries the XML. Views come from the Activity behind
        /// GetMForm() through resource ids, while the PI controls come through GetControl.
        /// </summary>
        public override void InitForm()
        {
            pxlLicPlateFields = new List<object>();
            plateXml = LoadXMLPlate();

            hiddenMenu = GetControl<PILinearLayout>("HiddenMenu");
            spinner = ((Activity)GetMForm()).FindViewById<Spinner>(PIResourceExternal.GetId("spinner1"));
            viewFlipper1 = ((Activity)GetMForm()).FindViewById<ViewFlipper>(PIResourceExternal.GetId("viewFlipper1"));
            nextButtons = ((Activity)GetMForm()).FindViewById<LinearLayout>(PIResourceExternal.GetId("nextButtons"));
            linSelectedCountry = ((Activity)GetMForm()).FindViewById<LinearLayout>(PIResourceExternal.GetId("linSelectedCountry"));
            linManuelInput = ((Activity)GetMForm()).FindViewById<LinearLayout>(PIResourceExternal.GetId("linManuelInput"));

            btnManuelInput = ((Activity)GetMForm()).FindViewById<Button>(PIResourceExternal.GetId("btnManuelInput"));
            btnManuelInput.Click += BtnManuelInput_Click;
            txtManuellPlate = ((Activity)GetMForm()).FindViewById<EditText>(PIResourceExternal.GetId("txtManuellPlate"));
            // LayoutParams margins are given in pixels: 150 on the left and right, 10 on the top
            // and bottom. They are applied to the manual plate box further down.
            var editTextLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            txtDriverRemark = ((Activity)GetMForm()).FindViewById<EditText>(PIResourceExternal.GetId("txtDriverRemark"));

            lblTitle = GetControl<PILabel>("lblTitle");
            lblDispoRemark = GetControl<PILabel>("lblDispoRemark");
            lblDispoRemarkHeader = GetControl<PILabel>("lblDispoRemarkHeader");
            lblDispoRemarkHeader.pText = GetRes("DispoRemarkHeaderLabel");
            lblDriverRemarkHeader = GetControl<PILabel>("lblDriverRemarkHeader");
            lblDriverRemarkHeader.pText = GetRes("DriverRemarkHeaderLabel");
            // A drop shows the drop title, while a pick or a missing pTrailerChange shows the pick
            // title.
            if (pTrailerChange == null)
            {
                lblTitle.pText = GetRes("TrailerChangePickTitle");
            }
            else
            {
                if (pTrailerChange.peType == CTrailerChange.EType.DROP)
                {
                    lblTitle.pText = GetRes("TrailerChangeDropTitle");
                }
                else
                {
                    lblTitle.pText = GetRes("TrailerChangePickTitle");
                }
                
                // The dispatcher's remark is only filled in when a trailer change was passed in.
                lblDispoRemark.pText =  pTrailerChange.pTrailer.psRemarkDispo;
                    
            }
            editTextLayoutParams.SetMargins(150, 10, 150, 10);
            txtManuellPlate.LayoutParameters = editTextLayoutParams;
            btnNext = ((Activity)GetMForm()).FindViewById<ImageButton>(PIResourceExternal.GetId("btnNext"));
            btnExitTrailerChange = ((Activity)GetMForm()).FindViewById<ImageButton>(PIResourceExternal.GetId("btnExitTrailerChange"));
            btnExitTrailerChange.Click += BtnExitTrailerChange_Click;
            btnNext.Click += BtnNext_Click;
            btnBack = ((Android.App.Activity)GetMForm()).FindViewById<ImageButton>(PIResourceExternal.GetId("btnBack"));
            btnBack.Click += BtnBack_Click;

            spinner.ItemSelected += Spinner_ItemSelected;
            // The spinner entries come from the string array "spinner_array". Their texts must
            // match the case labels in Spinner_ItemSelected and BtnManuelInput_Click exactly, or a
            // selection changes nothing.
            var adapter = ArrayAdapter.CreateFromResource(
                    (GetMForm()), PIResourceExternal.GetIdForStringArray("spinner_array"), Android.Resource.Layout.SimpleSpinnerItem);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner.Adapter = adapter; 

            // The form starts on the country page.
            peFlipperState = EFlipperState.Country;

        }
        /// <summary>
        /// The panel is made visible first so that the slide-up animation started in
        /// OpenErrroMessagePopUpDialog can be seen.
        /// </summary>
        private void BtnExitTrailerChange_Click(object sender, EventArgs e)
        {

            hiddenMenu.pbVisible = true;
            OpenErrroMessagePopUpDialog();

        }

        /// <summary>
        /// Slides the confirmation panel down. With exit set to true it also closes the whole form.
        /// </summary>
        private void CloseErrorMessagePopUpDialog(bool exit)
        {
            Animation anim = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));
            anim.SetAnimationListener(new CloseLoginAnimationListener(hiddenMenu));
            hiddenMenu.StartAnimation(anim);
            if (exit)
            {
                // The form is closed straight away, without waiting for the slide-down animation
                // to finish.
                CloseAction(this);
            }
        }

        /// <summary>
        /// Fills in the panel's info text, wires the OK and Cancel buttons, and starts the slide-up
        /// animation. OK closes the form, while Cancel only hides the panel.
        /// </summary>
        private void OpenErrroMessagePopUpDialog()
        {
            Animation anim = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_up"));
            PILabel lblInfo = hiddenMenu.GetControl<PILabel>("InfoDialog");

            if (lblInfo != null)
            {
                lblInfo.pText = GetRes("CancelTrailerChange");
            }
   
            // Any earlier handler is removed before adding it again, so each button has one handler.
            hiddenMenu.GetControl<PIButton>("btnInfoDialogOk").Click -= BtnInfoDialogOk_Click;
            hiddenMenu.GetControl<PIButton>("btnInfoDialogOk").Click += BtnInfoDialogOk_Click;
            hiddenMenu.GetControl<PIButton>("btnInfoDialogCancel").Click -= BtnInfoDialogCancel_Click;
            hiddenMenu.GetControl<PIButton>("btnInfoDialogCancel").Click += BtnInfoDialogCancel_Click;
            hiddenMenu.StartAnimation(anim);
        }

        private void BtnInfoDialogOk_Click(object sender, EventArgs e)
        {
            CloseErrorMessagePopUpDialog(true);
        }

        private void BtnInfoDialogCancel_Click(object sender, EventArgs e)
        {
            CloseErrorMessagePopUpDialog(false);
        }

        /// <summary>
        /// Next only acts on the plate, manual and remark pages. On the country page a click does
        /// nothing, and the next buttons are hidden there anyway until a country is chosen.
        /// </summary>
        private void BtnNext_Click(object sender, EventArgs e)
        {
            // From either plate page the form jumps straight to child 3. The icon switches to the
            // accept image so the same button now confirms.
            if ((peFlipperState == EFlipperState.LicencePlate) || (peFlipperState == EFlipperState.Manuel))
            {
                btnNext.SetImageResource(PIResourceExternal.GetIdForResource("acceptchange"));
                peFlipperState = EFlipperState.Remark;
                viewFlipper1.DisplayedChild = 3;
            }
            else if (peFlipperState == EFlipperState.Remark)
            {
                // Wenn der Vorgang für den Initiale Anhangerkennen gemacht wird.
                if (pbInitialPick)
                {
                    CloseAction(this);
                    return;
                }



                CToDo todo = new CToDo();
                todo.pi4Status = CToDo.EToDoStatus.New;
                todo.pi4Type = 791;
                todo.psAdditionalInfo = CreateXml();
                todo.eMessageType = CToDo.EMessageType.TrailerChange;
                // The insert and its log entry happen inside the lock scope, and the lock is
                // released when the using block disposes it.
                using (CSQL.LockDb())
                {
                    CSQL.pDBLocked.Insert(todo);
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "DB Insert new trailer change todo"));
                }
                // The form closes only after the insert has returned.
                CloseAction(this);
            }
        }
        /// <summary>
        /// Formats a time as an ODBC-style timestamp escape, with a hyphenated date, 24-hour time
        /// and a fixed ".00" fraction. The invariant culture keeps the separators the same on every
        /// device locale.
        /// </summary>
        public static string FormatAsTNDate(DateTime dt)
        {
            return "{ts '" + (dt.ToString("yyyy\\-MM\\-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + ".00'}");
        }
        /// <summary>
        /// Builds the job payload. This needs pTrailerChange and its tour stop, which are
        /// dereferenced without a null check. Without a location fix yet the coordinates are empty.
        /// </summary>
        private string CreateXml()
        {
            // This is null while the tracking worker has no fix yet, which leaves both coordinate
            // elements empty.
            Android.Locations.Location location = CELGeoTrackingWorkerProcess.pCurrentLocation;
            XmlDocument doc = new XmlDocument();
            StringBuilder sb = new StringBuilder();
            sb.Append("<trailerchange><trailer>");
            sb.Append(string.Format("<type>{0}</type>", pTrailerChange.peType.ToString()));
            DateTime now = DateTime.Now;
            // The date is the 64-bit value from DateTime.ToBinary, not readable text. A reader has
            // to turn it back with DateTime.FromBinary.
            sb.Append(string.Format("<date>{0}</date>", now.ToBinary().ToString()));
            sb.Append(string.Format("<torderoid>{0}</torderoid>", pTrailerChange.pTourStop.pTransportOrder.pi4ServerOId));
            sb.Append(string.Format("<stopoid>{0}</stopoid>", pTrailerChange.pTourStop.pi4ServerOId));
            // The decimal cast and the en-GB culture give a dot as the decimal separator whatever
            // the device locale is, for example "8.5" and never "8,5".
            sb.Append(string.Format("<longitude>{0}</longitude>", (location == null) ? "" : ((decimal)location.Longitude).ToString(new CultureInfo("en-GB"))));
            sb.Append(string.Format("<latitude>{0}</latitude>", (location == null) ? "" : ((decimal)location.Latitude).ToString(new CultureInfo("en-GB"))));
            // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities, so
            // driver text cannot break the element structure.
            sb.Append(string.Format("<remark>{0}</remark>", System.Security.SecurityElement.Escape(txtDriverRemark.Text)));
            sb.Append(string.Format("<licenseplate>{0}</licenseplate>", System.Security.SecurityElement.Escape(CreateLicencePlate(isManuell))));
            sb.Append(string.Format("<isManuell>{0}</isManuell>", isManuell.ToString()));
            sb.Append("</trailer></trailerchange>");
            // Parsing the built string makes a payload that is not well-formed throw an
            // XmlException here, before anything is inserted. The returned value is the string
            // itself, not the parsed document.
            doc.LoadXml(sb.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// In manual mode the plate is the text box exactly as typed. Otherwise it joins the texts
        /// of all generated views in order. For example, fields "AB" and "123" with a "-" separator
        /// give "AB-123", and an empty field list gives "".
        /// </summary>
        private string CreateLicencePlate(bool isManuell)
        {
            string licencePlate = "";
            if (isManuell)
            {
                licencePlate = txtManuellPlate.Text;
            }
            else
            {
                foreach (var item in pxlLicPlateFields)
                {
                    // EditText derives from TextView, so it is tested first. Both branches append
                    // the view's Text, which means separators end up in the plate too.
                    if (item is EditText)
                    {
                        licencePlate += ((EditText)item).Text;
                        continue;
                    }
                    else if(item is TextView)
                    {
                        licencePlate += ((TextView)item).Text;
                        continue;
                    }
                }
            }
            
            return licencePlate;
        }

        /// <summary>
        /// Back steps one page towards the country page. On the country page itself it does
        /// nothing.
        /// </summary>
        private void BtnBack_Click(object sender, EventArgs e)
        {
            if (peFlipperState == EFlipperState.LicencePlate)
            {
                viewFlipper1.ShowPrevious();
                peFlipperState = EFlipperState.Country;
                // The next buttons are hidden again. The spinner returns to position 0, so
                // choosing the same country again counts as a new selection and rebuilds the
                // fields.
                nextButtons.Visibility = ViewStates.Gone;
                spinner.SetSelection(0);
                return;
            }
            if (peFlipperState == EFlipperState.Manuel)
            {
                viewFlipper1.ShowPrevious();
                peFlipperState = EFlipperState.LicencePlate;
                return;
            }
            // Back from the remark page always lands on the generated plate page (child 1), even
            // when the plate was typed on the manual page. The arrow icon is restored there.
            if (peFlipperState == EFlipperState.Remark)
            {
                btnNext.SetImageResource(PIResourceExternal.GetIdForResource("rightarrow"));
                viewFlipper1.DisplayedChild = 1;
                peFlipperState = EFlipperState.LicencePlate;
            }
        }

        /// <summary>
        /// Switches to the free-text plate page. Its background matches the selected country, and
        /// an unmatched entry leaves the background unchanged.
        /// </summary>
        private void BtnManuelInput_Click(object sender, EventArgs e)
        {
            isManuell = true;
            peFlipperState = EFlipperState.Manuel;
            switch (spinner.SelectedItem.ToString())
            {
                case "Belgien":
                    linManuelInput.SetBackgroundResource(GUILayer.PIResources.GetExtDrawableResource("eu_b"));
                    break;
                case "Deutschland":
                    linManuelInput.SetBackgroundResource(GUILayer.PIResources.GetExtDrawableResource("eu_d"));
                    break;
                case "Dänemark":
                    linManuelInput.SetBackgroundResource(GUILayer.PIResources.GetExtDrawableResource("eu_dk"));
                    break;
                case "England":
                    linManuelInput.SetBackgroundResource(GUILayer.PIResources.GetExtDrawableResource("eu_gb"));
                    break;
            }
            // This moves from child 1 to child 2, so it relies on the form being on the plate
            // page.
            viewFlipper1.ShowNext();
        }

        /// <summary>
        /// Each selection resets manual mode and discards the previous plate fields. A matching
        /// country then sets its background, shows the next buttons and advances to the plate page,
        /// while an unmatched entry stays on the country page.
        /// </summary>
        private void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            isManuell = false;
            Spinner spinner = (Spinner)sender;

            string _value = spinner.GetItemAtPosition(e.Position).ToString();

            // The list is cleared before the switch, so stale fields never join the new country's
            // plate.
            pxlLicPlateFields.Clear();


            switch (_value)
            {
                case "Belgien":
                    linSelectedCountry.SetBackgroundResource(GUILayer.PIResources.GetExtDrawableResource("eu_b"));
                    CreatePlateFields("be");
                    nextButtons.Visibility = ViewStates.Visible;
                    peFlipperState = EFlipperState.LicencePlate;
                    viewFlipper1.ShowNext();
                    break;
                case "Deutschland":
                    linSelectedCountry.SetBackgroundResource(GUILayer.PIResources.GetExtDrawableResource("eu_d"));
                    CreatePlateFields("de");
                    nextButtons.Visibility = ViewStates.Visible;
                    peFlipperState = EFlipperState.LicencePlate;
                    viewFlipper1.ShowNext();
                    break;
                case "Dänemark":
                    linSelectedCountry.SetBackgroundResource(GUILayer.PIResources.GetExtDrawableResource("eu_dk"));
                    CreatePlateFields("dk");
                    nextButtons.Visibility = ViewStates.Visible;
                    peFlipperState = EFlipperState.LicencePlate;
                    viewFlipper1.ShowNext();
                    break;
                // The England case builds no plate fields, so only the manual input produces a
                // plate text for it.
                case "England":
                    linSelectedCountry.SetBackgroundResource(GUILayer.PIResources.GetExtDrawableResource("eu_gb"));
                    nextButtons.Visibility = ViewStates.Visible;
                    peFlipperState = EFlipperState.LicencePlate;
                    viewFlipper1.ShowNext();
                    break;
            }
        }

        /// <summary>
        /// Builds one horizontal row of plate views from the &lt;plate&gt; node whose language
        /// attribute equals lang. If no such node exists, nothing changes.
        /// </summary>
        private void CreatePlateFields(string lang)
        {
            // The lang values passed in are short codes such as "de", and they must match the
            // language attributes in the resource.
            var plateNode = plateXml.SelectSingleNode(string.Format("/plates/plate[@language='{0}']", lang));

            if (plateNode != null)
            {
                int charFields = 0;
                // charfields gives the number of typed fields. If it cannot be parsed it stays 0,
                // and then no field gets the Done action.
                int.TryParse(plateNode.Attributes["charfields"].Value, out charFields);

                int columnCount = 0;
                columnCount = plateNode.SelectNodes("col").Count;

                LinearLayout plateLayout = new LinearLayout(GetMForm());

                var editTextLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                editTextLayoutParams.SetMargins(150, 10, 150, 10);
                plateLayout.LayoutParameters = editTextLayoutParams;

                plateLayout.SetGravity(GravityFlags.Center);
                plateLayout.Orientation = Orientation.Horizontal;
                plateLayout.WeightSum = columnCount;
                // Only text fields take ids, starting at 1. For example, with charfields 3 and
                // columns text, dummy, text, dummy, text, the ids are 1, 2 and 3. Field 1 forwards
                // focus to 2, field 2 forwards to 3, and field 3 closes the keyboard.
                int id = 1;
                foreach (XmlNode node in plateNode.SelectNodes("col"))
                {
                    // Every col needs a type attribute, and text columns also need char, hint and
                    // regex attributes, because .Value is read without checking for null.
                    if (node.Attributes["type"].Value == "ELPlateTextField")
                    {
                        var plateField = new EditText(GetMForm());
                        int pcount = 0;
                        int.TryParse(node.Attributes["char"].Value, out pcount);
                        plateField.Hint = node.Attributes["hint"].Value;
                        // These ids are the targets of NextFocusForwardId, so they must follow
                        // each other in order across the text fields.
                        plateField.Id = id;
                        plateField.TextSize = 22;
                        // The last typed field gets Done, and pressing it hides the soft keyboard
                        // for this field's window.
                        if (id == charFields)
                        {
                            plateField.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
                            plateField.EditorAction += (s, e) =>
                            {
                                if (e.ActionId.Equals(Android.Views.InputMethods.ImeAction.Done))
                                {
                                      Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)plateField.Context.GetSystemService(Context.InputMethodService);
                                      imm.HideSoftInputFromWindow(plateField.WindowToken, 0);
                                }
                            };
                        }
                        else
                        {
                            plateField.ImeOptions = Android.Views.InputMethods.ImeAction.Next;
                            plateField.NextFocusForwardId = id + 1;
                        }


                        
                        // Input is forced to capital letters, and the column's regex filter
                        // rejects any keystroke that could not lead to a valid value.
                        plateField.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagCapCharacters;
                        plateField.SetFilters(new IInputFilter[]
                        {
                            new RegexInputFilter(node.Attributes["regex"].Value)
                        });
                        plateField.BeforeTextChanged += Text_BeforeTextChanged;
                        plateField.TextChanged += Text_TextChanged;


                        var layoutparams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);

                        plateField.LayoutParameters = layoutparams;
                        pxlLicPlateFields.Add(plateField);
                        plateLayout.AddView(plateField);
                        id++;
                    }
                    else if (node.Attributes["type"].Value == "ELPlateDummy")
                    {
                        var plateField = new TextView(GetMForm());
                        plateField.Text = node.Attributes["text"].Value;
                        plateField.TextSize = 22;
                        plateField.SetTextColor(Color.Black);
                        // The height is 70 dp converted to pixels, so it scales with screen
                        // density.
                        var layoutparams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, dpToPx(70));
                        plateField.TextAlignment = TextAlignment.Center;
                        plateField.Gravity = GravityFlags.Center;
                        plateField.LayoutParameters = layoutparams;
                        pxlLicPlateFields.Add(plateField);
                        plateLayout.AddView(plateField);
                    }
                }
                // Any earlier plate row is removed first, so only the current country's row is
                // shown.
                if (linSelectedCountry.ChildCount > 0)
                {
                    linSelectedCountry.RemoveAllViews();
                }
                linSelectedCountry.AddView(plateLayout);
            }
        }

        /// <summary>
        /// Multiplies dp by the screen density and rounds. For example, 70 dp at density 2.0 gives
        /// 140 px, and at density 1.5 gives 105 px.
        /// </summary>
        public int dpToPx(int dp)
        {
            float density = GetMForm().Resources.DisplayMetrics.Density;
            return Java.Lang.Math.Round((float)dp * density);
        }
        /// <summary>
        /// Asks whether to exit the app. Yes aborts every registered thread, removes the offline
        /// status icon, finishes all activities and exits, while No only closes the alert.
        /// </summary>
        public void BackAction_Click()
        {
            StandardAlertBox(GetRes("Main_Exit"),
                                                    GetRes("Main_ExitMsg"),
                                                    PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No,
                                                    PIAlertBox.EDialogIcons.Info,
                                                    (args) =>
                                                    {
                                                        if (args.peButton == PIAlertBox.EAlertBoxButtons.Yes)
                                                        {
                                                            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Close all threads"));
                                                            Logging.AddMessage(new LogMessage(Logging.LogLevel.INFO, "Exit application"));
                                                            // The order is threads first, then the icon, then
                                                            // the activities, and finally the process exit.
                                                            try
                                                            {
                                                                Application.allThreads.ForEach
                                                                    (thread =>
                                                                    {
                                                                        thread.Abort();
                                                                    });
                                                                Application.pOfflineStatusIcon.RemoveIcon();
                                                                ELActivity.FinishAllActivities();
                                                                PIDevice.ExitApp();
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR,
                                                                    "Exception Exit app:" + ex.StackTrace));
                                                                Application.allThreads.ForEach
                                                                    (thread =>
                                                                    {
                                                                        thread.Abort();
                                                                    });
                                                                Application.pOfflineStatusIcon.RemoveIcon();
                                                                ELActivity.FinishAllActivities();
                                                                PIDevice.ExitApp();
                                                            }

                                                        }
                                                        else
                                                        {
                                                            PIAlertBox.Close();
                                                        }
                                                    });
        }

        /// <summary>
        /// Only the Home item is passed on to OptionSelected, and every other item is ignored.
        /// </summary>
        public void BurgerMenuItemSelected(IMenuItem item)
        {
            PIListView left_list_view = GetControl<PIListView>("left_drawer");
            PIDrawerLayout drawerLayout =  GetControl<PIDrawerLayout>("drawer_layout");
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OptionSelected(item);
            }
        }

        private void Text_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = e.Text.ToString();
        }

        private void Text_BeforeTextChanged(object sender, TextChangedEventArgs e)
        {
            string text = e.Text.ToString();
        }

        /// <summary>
        /// Reads the plates layout from the embedded manifest resource
        /// "CoreForms.Resources.plates.xml". If that name is not found, the stream is null and the
        /// StreamReader constructor throws.
        /// </summary>
        private XmlDocument LoadXMLPlate()
        {
            using (Stream stream = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream("CoreForms.Resources.plates.xml"))
            using (StreamReader reader = new StreamReader(stream))
            {
                XmlDocument xmlDoc = null;
                string xml = reader.ReadToEnd();
                try
                {
                    xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(xml);
                }
                catch (Exception)
                {
                    // The parse exception is rethrown unchanged with its stack, so InitForm fails
                    // on a broken resource.
                    throw;
                }
                return xmlDoc;
            }
        }
    }

    /// <summary>
    /// An Android input filter that accepts an edit only when the text it would produce fully
    /// matches the pattern or could still become a match with more input.
    /// </summary>
    public class RegexInputFilter : Java.Lang.Object, IInputFilter
    {
        readonly Java.Util.Regex.Pattern mPattern;
        /// <summary>
        /// Compiles the pattern with Java regex, so an invalid pattern throws when the filter is
        /// created.
        /// </summary>
        public RegexInputFilter(string pattern)
            : this(Java.Util.Regex.Pattern.Compile(pattern))
        {

        }

        public RegexInputFilter(Java.Util.Regex.Pattern pattern)
        {
            if (pattern == null)
            {
                throw new Java.Lang.IllegalArgumentException(" requires a regex.");
            }
            mPattern = pattern;
        }

        /// <summary>
        /// Android calls this before an edit is applied. Returning null keeps the edit, while
        /// returning text replaces the inserted part with that text.
        /// </summary>
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Builds the field text as it would be after the edit: dest before dstart, then the
            // new source slice, then dest from dend onwards. For example, typing "C" at the end of
            // "AB" gives dstart = dend = 2 and the result "ABC".
            string result = dest.SubSequence(0, dstart) + source.SubSequence(start, end) + dest.SubSequence(dend, dest.Length());

            Java.Util.Regex.Matcher matcher = mPattern.Matcher(result);

            // HitEnd after Matches is true when matching ran off the end of the input, so "AB" can
            // pass as the start of a longer valid value. With the pattern [A-Z]{1,3}, the text
            // "AB1" neither matches nor hits the end, so it is rejected.
            if (!(matcher.Matches() || matcher.HitEnd()))
            {
                if (string.IsNullOrEmpty(dest.ToString()))
                {
                    // When the field is empty, a rejected edit inserts nothing.
                    return new Java.Lang.String(string.Empty);
                }
                return new Java.Lang.String(dest.SubSequence(dstart, dend));
            }
            else
            {
                // Null tells Android to keep the edit as typed.
                return null;
            }
        }
    }
}
