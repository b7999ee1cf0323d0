/*
 * Runs the driver's message screen. InitForm colours the toolbar, bottom bar, slide-up compose
 * panel and buttons from the current driver's OU colours, and wires the controls and the burger
 * drawer. FormShown then loads the driver's messages from SQLite into the list and marks new ones
 * read. Sending goes through the hidden compose panel: the send button or a camera return slides
 * it up, and its inner button slides it down and stores one CMessage plus a linked CToDo per
 * outgoing message, with the CToDo carrying XML built by CreateMessageXML. FormOnResume and
 * FormOnPause add and remove handlers on three application worker threads, which reload the list
 * on the UI thread.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Content;
using Android.Runtime;

using GUILayer;
using Fennenix.Mobil.BaseLib;
using System.Linq;
using System.Xml;
using System.Linq.Expressions;
using SQLite;
using System.Threading;
using System.IO;
using DatabaseLib;
using Android.Graphics;
using PermissionLibrary;
using Java.Util.Regex;
using Android.Locations;
using Exception = System.Exception;
using Android.Text;
using Android.Webkit;
using Android.Content.Res;
using ZXing.Client.Result;

namespace CoreForms
{
    /// <summary>
    /// pInstance is set to the instance whose InitForm ran last, and the static ExitApp depends on
    /// it, so ExitApp must not be called before any instance is initialised.
    /// </summary>
    public class frmMessages : PIForm
    {
        /// <summary>
        /// Elapsed-realtime milliseconds of the last accepted photo-button click, used by
        /// BtnMakePhoto_Click to drop clicks that come within 1000 ms of it.
        /// </summary>
        private long mLastClickTime;
        /// <summary>
        /// Colour strings fed to Color.ParseColor, so they must be in a format it accepts; InitForm
        /// sets them before any control is coloured, and FillBurger passes them on to each drawer
        /// item.
        /// </summary>
        private string pItemColor, pTextColor;

        PIListView left_drawer;
        PILayoutListForMessage lstMessages;
        /// <summary>
        /// Camera form opened by BtnMakePhoto_Click, kept so CameraClosingAction can close it when
        /// it hands back its photos.
        /// </summary>
        private frmCameraMessage camera;
        private PIButton btnSend;
        private PIButton btnMakePhoto;
        private PITextBox txtMessage;
        public static frmMessages pInstance { get; set; }
        /// <summary>
        /// Colour for the bottom bar, the send buttons and the compose panel's send button.
        /// </summary>
        string pButtonColor;

        /// <summary>
        /// Compose panel, shown with the "bottom_up" animation by OpenSendMessagePopUpDialog and
        /// the "bottom_down" animation by CloseErrorMessagePopUpDialog.
        /// </summary>
        PILinearLayout hiddenMenu;
        ScrollView scrollView;
        PIButton btnSendMessage;
        PILinearLayout bottombar;

        /// <summary>
        /// The order matters: the three colours must be resolved before the first ParseColor call,
        /// btnSendMessage must be fetched before the text box sets its enabled state or registers
        /// TextChanged, which writes to it, and left_drawer must exist before FillBurger adds
        /// items.
        /// </summary>
        public override void InitForm()
        {
            // These three customer settings take their colours from the OU app colour set; if it
            // is null, the OU's own colours are used as for the other settings.
            if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO || Application.peCustomerSetting == Application.ECustomerSetting.TEST2 || Application.peCustomerSetting == Application.ECustomerSetting.JALVARO)
            {
                // Every branch below reads the same OU from the current driver, so
                // CDriver.GetCurrentDriver() must already return a driver with an OU when the form
                // is initialised.
                CAppColor appColor = CDriver.GetCurrentDriver().pOU.GetAppColor;
                if (appColor != null)
                {
                    pItemColor = appColor.psPopupBackgroundColor;
                    pTextColor = appColor.psButtonTextColor;
                    pButtonColor = appColor.psButtonColor;
                }
                else
                {
                    pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                    pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                    pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
                }
            }
            else
            {
                pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
            }

            // Overwritten by every new instance, so ExitApp acts on the form initialised last.
            pInstance = this;
            // The first message load happens in the FormShown handler, not here.
            this.FormShown += FrmMessages_FormShown;
            this.FormClosed += FrmMessages_FormClosed;

            GetControl<PILinearLayout>("toolbar_lin").SetBackgroundColor(Android.Graphics.Color.ParseColor(pItemColor));
            bottombar = GetControl<PILinearLayout>("bottombar");
            bottombar.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
            hiddenMenu = GetControl<PILinearLayout>("HiddenMenu");
            hiddenMenu.SetBackgroundColor(Android.Graphics.Color.ParseColor(pItemColor));

            btnSendMessage = hiddenMenu.GetControl<PIButton>("btnSendMessage");
            btnSendMessage.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
            // This inner button is the one that actually stores and queues the message:
            // CloseErrorMessagePopUpDialog both slides the panel down and writes the records.
            btnSendMessage.Click += (sender, e) =>
            {
                this.CloseErrorMessagePopUpDialog();
            };

            txtMessage = GetControl<PITextBox>("txtMessage");
            // The listener registered below only fires on later edits, so the button's starting
            // state is taken from whatever text the box holds now.
            if (string.IsNullOrEmpty(txtMessage.pText))
            {
                btnSendMessage.pbEnabled = false;
            }
            else
            {
                btnSendMessage.pbEnabled = true;
            }
            txtMessage.pHint = GetRes("EditMessageHint");
            txtMessage.SetOnTextChangedListener(TextChanged);

            // Taken from the underlying Android form instead of GetControl; after a send it is
            // scrolled to the top, where the newest message sits because the lists are sorted
            // newest first.
            scrollView = GetMForm().FindViewById<ScrollView>(PIResourceExternal.GetId("scrollView1"));

            left_drawer = GetControl<PIListView>("left_drawer");
            left_drawer.SetAdapterType(typeof(BurgerAdapter));
            // EditClick is one static slot that drawer items call with their numeric value;
            // FormClosed clears it and FormShown sets it again.
            BurgerAdapter_Base.EditClick = ClickMenu;

            lstMessages = GetControl<PILayoutListForMessage>("lstMessages");
            lstMessages.InitLayout();
            // The list calls ShowNormalView to fill each row's controls from its DataItemMessage.
            lstMessages.pShowNormalViewAction = ShowNormalView;

            FillBurger();
            btnSend = GetControl<PIButton>("btnSend");
            btnSend.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));
            btnMakePhoto = GetControl<PIButton>("btnMakePhoto");
            btnMakePhoto.SetBackgroundColor(Android.Graphics.Color.ParseColor(pButtonColor));

            btnSend.Click += new EventHandler(BtnSend_Click);
            btnMakePhoto.Click += new EventHandler(BtnMakePhoto_Click);

            CMTGeneralSettings generalSettings = CDriver.GetCurrentDriver().pGeneralSettings;
            // With the setting present, "1" hides the bottom bar and any other value shows it;
            // without the key the bar keeps its layout default.
            if (generalSettings.pdxlMultiSetting.ContainsKey("DispoMessagesOnly"))
            {
                if (generalSettings.pdxlMultiSetting.TryGetValue("DispoMessagesOnly") == "1")
                {
                    bottombar.pbVisible = false;
                }
                else
                {
                    bottombar.pbVisible = true;
                }
            }
        }

        /// <summary>
        /// Removes exactly the handlers FormOnResume adds. The two calls must stay paired, because
        /// adding the same handler twice makes each event reload the list twice.
        /// </summary>
        public void FormOnPause()
        {
            Application.pMessageWorkerThread.pOnMessageChanged -= PMessageWorkerThread_pOnMessageChanged;
            Application.pPushMessageWorkerThread.pOnDataImported -= PPushMessageWorkerThread_pOnDataImported;
            Application.pMessageImageWorkerThread.pOnDataImported -= PMessageImageWorkerThread_pOnDataImported;
        }

        public void FormOnResume()
        {
            Application.pMessageWorkerThread.pOnMessageChanged += PMessageWorkerThread_pOnMessageChanged;
            Application.pPushMessageWorkerThread.pOnDataImported += PPushMessageWorkerThread_pOnDataImported;
            Application.pMessageImageWorkerThread.pOnDataImported += PMessageImageWorkerThread_pOnDataImported;
        }

        /// <summary>
        /// RunOnUiThread runs the reload on the Android UI thread, as the list controls must be
        /// changed there whatever thread raised the event; the other two worker handlers work the
        /// same way.
        /// </summary>
        private void PMessageImageWorkerThread_pOnDataImported(object arg1, MessageImageWorkerProcess.NewDataEventArgs arg2)
        {
            RunOnUiThread(() =>
            {
                UdpateMessages();
            });
        }

        private void PPushMessageWorkerThread_pOnDataImported(object arg1, PushMessageWorkerProcess.NewDataEventArgs arg2)
        {
            RunOnUiThread(() =>
            {
                UdpateMessages();
            });
        }

        /// <summary>
        /// With showDummy, or when the file is missing, the "dummy1" drawable is shown. Otherwise
        /// the file is looked up as MobileTrackPics/Image_{imageSource}.jpg under external storage,
        /// so a guid of "abc" gives ".../MobileTrackPics/Image_abc.jpg".
        /// </summary>
        public void SetImageThumbnailResource(ImageView image, string imageSource, bool showDummy = false)
        {
            if (showDummy)
            {
                image.SetImageDrawable(GetMForm().Resources.GetDrawable(GUILayer.PIResources.GetExtDrawableResource("dummy1")));
                return;
            }

            Java.IO.File dir = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics");
            Java.IO.File imageAndroid = new Java.IO.File(dir, string.Format("Image_{0}.jpg", imageSource));
            if (imageAndroid.Exists())
            {
                BitmapFactory.Options bounds = new BitmapFactory.Options();
                // A sample size of 4 decodes at a quarter of the width and height, a sixteenth of
                // the pixels: a 4000×3000 photo becomes 1000×750.
                bounds.InSampleSize = 4;
                bounds.InJustDecodeBounds = false;
                bounds.InPurgeable = true;
                bounds.InInputShareable = true;
                bounds.InPreferredConfig = Bitmap.Config.Argb8888;
                Bitmap bm = BitmapFactory.DecodeFile(imageAndroid.AbsolutePath, bounds);
                imageAndroid.Dispose();
                imageAndroid = null;

                // The decoded bitmap is turned 90 degrees by PIImage.rotate, and the drawable
                // wraps whatever that call returns.
                Android.Graphics.Drawables.BitmapDrawable bitmapDrawable = new BitmapDrawable(PIImage.rotate(bm, 90));
                image.SetImageDrawable(bitmapDrawable);
                // Releases the native pixel memory of the decoded bitmap once the drawable has
                // been set.
                if (bm != null)
                    bm.Recycle();
            }
            else
            {
                image.SetImageDrawable(GetMForm().Resources.GetDrawable(PIResources.GetExtDrawableResource("dummy1")));
            }
        }

        /// <summary>
        /// Incoming messages get date and text. Other rows also get a photo thumbnail when the
        /// message is OutgoingWithPhoto, using the placeholder when no photo guid is stored. Items
        /// whose pMessage is null are left untouched.
        /// </summary>
        private void ShowNormalView(PILayoutListForMessage.DataItemMessage message, PILayoutListForMessage view)
        {
            if (message.pMessage != null)
            {
                DatabaseLib.CMessage msg = (DatabaseLib.CMessage)message.pMessage;
                // The view type comes from casting peMessageType in FillMessages, so the two
                // enums' numeric values must line up for this comparison and for the photo check
                // below.
                if (message.eMessageType == PILayoutListForMessage.EMessageViewType.Incomming)
                {
                    // Day.month.year followed by the time on a 24-hour clock.
                    view.GetControl<PILabel>("lblDate").pText = msg.pxtCreationDate.ToString("dd.MM.yyyy HH:mm");
                    view.GetControl<PILabel>("lblMessage").pText = msg.psMsgText;
                }
                else
                {
                    view.GetControl<PILabel>("lblDate").pText = msg.pxtCreationDate.ToString("dd.MM.yyyy HH:mm");

                    PIImage image = view.GetControl<PIImage>("imgPhoto");
                    PILabel lblMessage = view.GetControl<PILabel>("lblMessage");
                    lblMessage.pText = msg.psMsgText;
                    // This branch leaves the label's visibility as it is, while the text-only
                    // branch below sets the label visible and hides the image.
                    if (msg.peMessageType == EMessageType.OutgoingWithPhoto)
                    {
                        image.pbVisible = true;

                        if (string.IsNullOrEmpty(msg.psPhotoGuid))
                        {
                            SetImageThumbnailResource(image.pImageView, null, true);
                        }
                        else
                        {
                            SetImageThumbnailResource(image.pImageView, msg.psPhotoGuid);
                        }
                    }
                    else
                    {
                        lblMessage.pbVisible = true;
                        image.pbVisible = false;
                        lblMessage.pText = msg.psMsgText;
                    }
                }
            }
        }

        private void PMessageWorkerThread_pOnMessageChanged(object arg1, MessageWorkerProcess.NewDataEventArgs arg2)
        {
            RunOnUiThread(() =>
            {
                UdpateMessages();
            });
        }

        /// <summary>
        /// Follows the same steps as FillMessages. It reads the current driver's messages newest
        /// first under the DB lock, puts the newest one's sender name in the header, switches each
        /// New badge to Read with its own locked update, and adds every message to the list. No
        /// rows leaves the list empty and the header unchanged.
        /// </summary>
        private void UdpateMessages()
        {
            lstMessages.Clear();
            List<DatabaseLib.CMessage> lMessages = new List<DatabaseLib.CMessage>();
            // LockDb returns an IDisposable, and the using block holds the lock on pDBLocked only
            // for the query; later updates take the lock again, one at a time.
            using (var iDisp = CSQL.LockDb())
            {
                int icurrentDriverOId = CDriver.GetCurrentDriver().pi4OId;
                lMessages = CSQL.pDBLocked.Table<DatabaseLib.CMessage>().Where(m => m.pi4DriverOId == icurrentDriverOId).OrderByDescending(m => m.pxtCreationDate).ToList();
            }

            if (lMessages.Count > 0)
            {
                lstMessages.Clear();
                // The list is sorted descending by creation date and has at least one entry here,
                // so this is the newest message and not null.
                this.GetControl<PILabel>("lblSenderName").pText = lMessages.FirstOrDefault().psSenderName;
                foreach (CMessage item in lMessages)
                {
                    if (item.peMessageBadgeState == EMessageBadgeState.New)
                    {
                        item.peMessageBadgeState = EMessageBadgeState.Read;
                        using (var iDisp = CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Update(item);
                        }
                    }
                    // The message type is cast straight into the view type, so each stored
                    // EMessageType value picks the row layout with the same number.
                    lstMessages.Add(new PILayoutListForMessage.DataItemMessage(item, (PILayoutListForMessage.EMessageViewType)item.peMessageType));
                }
            }
        }

        /// <summary>
        /// Clicks that come within 1000 ms of the last accepted one are logged and dropped. For
        /// example, last accepted at 5000 and now 5600 gives 600, which is dropped; at 6100 the
        /// click passes and 6100 becomes the new mark. If the camera permission check fails and
        /// returns a permission item, the permission dialog is shown instead.
        /// </summary>
        private void BtnMakePhoto_Click(object sender, EventArgs e)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, $"ElapsedRealtime ={SystemClock.ElapsedRealtime()}, lastclicktime={mLastClickTime}"));
                return;
            }

            mLastClickTime = SystemClock.ElapsedRealtime();
            CPermissionItem permission = null;
            if (ELPermission.CheckPermissionAndShowDialog(GetMForm(), CPermissionItem.EELPermissionType.CAMERA, out permission))
            {
                // The camera form reports its photos through pClosingAction, which lands in
                // CameraClosingAction.
                camera = (frmCameraMessage)CreateForm(typeof(frmCameraMessage));
                camera.pClosingAction = CameraClosingAction;
                camera.Show(false);
            }
            else
            {
                if (permission != null)
                {
                    ELPermission.ShowPermissionDialog(GetMForm(), permission);
                }
            }
        }

        /// <summary>
        /// Closes the camera form. When any photos came back, it opens the compose panel in image
        /// mode with the list; an empty list leaves the screen as it was. Only entries whose
        /// isSelected is set are later sent.
        /// </summary>
        private void CameraClosingAction(List<PhotoInfo> galleryList)
        {
            if (camera != null)
            {
                camera.Close(true);
            }

            if (galleryList.Count > 0)
            {
                hiddenMenu.pbVisible = true;
                // Read and cleared by CloseErrorMessagePopUpDialog, which uses it to pick between
                // photo messages and a single text message.
                this.sendWithImage = true;

                OpenSendMessagePopUpDialog(galleryList);
            }
        }

        /// <summary>
        /// Builds a Rollcard root holding one Message element with MsgType "1", empty sender and
        /// recipient, and both FinishOrderDate and CreationDate set to the time of this call via
        /// CAppDB.FormatAsTNDate, not to the message's stored creation date. The element also holds
        /// optional coordinates and the text, plus a base64 image and its guid for photo messages,
        /// and is returned as indented XML text.
        /// </summary>
        private string CreateMessageXML(DatabaseLib.CMessage message)
        {
            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Create message xml"));

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Rollcard></Rollcard>");
            XmlNode xmlRollcard = doc.SelectSingleNode("Rollcard");
            XmlNode xmlMessageData = doc.CreateElement("Message");
            xmlMessageData.AddValue("MsgType", "1");
            xmlMessageData.AddValue("TNSender", "");
            xmlMessageData.AddValue("TNRecipient", "");
            xmlMessageData.AddValue("FinishOrderDate", CAppDB.FormatAsTNDate(DateTime.Now));
            xmlMessageData.AddValue("CreationDate", CAppDB.FormatAsTNDate(DateTime.Now));

            // Latitude and Longitude are left out when no current location is available.
            Android.Locations.Location location = CELGeoTrackingWorkerProcess.pCurrentLocation;
            if (location != null)
            {
                // double.ToString uses the current culture here, so the decimal separator follows
                // the device locale.
                xmlMessageData.AddValue("Latitude", location.Latitude.ToString());
                xmlMessageData.AddValue("Longitude", location.Longitude.ToString());
            }

            // Message types other than OutgoingWithPhoto and Outgoing get no MsgText element.
            if (message.peMessageType == EMessageType.OutgoingWithPhoto)
            {
                xmlMessageData.AddValue("MsgText", message.psMsgText);
                xmlMessageData.AddValue("ImageBlob", CreateImageBlob(message.psPhotoGuid));
                xmlMessageData.AddValue("ImageGuid", message.psPhotoGuid);
            }
            else if (message.peMessageType == EMessageType.Outgoing)
            {
                xmlMessageData.AddValue("MsgText", message.psMsgText);
            }

            xmlRollcard.AppendChild(xmlMessageData);

            StringWriter sw = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw);
            xw.Formatting = System.Xml.Formatting.Indented;

            doc.WriteTo(xw);
            var output = sw.ToString();

            return output;
        }

        /// <summary>
        /// Passes the photo guid and the external storage root to
        /// PIDevice.EncodeImageToBase64String; how the file name is built from the guid is decided
        /// there.
        /// </summary>
        private string CreateImageBlob(string psPhotoGuid)
        {
            string imageName = psPhotoGuid;
            string imagepath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            string base64String = PIDevice.EncodeImageToBase64String(imageName, imagepath);
            return base64String;
        }

        /// <summary>
        /// Opens the panel without a gallery list, so pGalleryList becomes null.
        /// </summary>
        private void BtnSend_Click(object sender, EventArgs e)
        {
            hiddenMenu.pbVisible = true;
            this.OpenSendMessagePopUpDialog();
        }

        /// <summary>
        /// After starting the slide-down, it stores either one photo message per selected
        /// PhotoInfo, all with the same typed text, or one text message. Image mode with a null
        /// list or no selected photos stores nothing. TextChanged keeps the button disabled while
        /// the text is empty.
        /// </summary>
        void CloseErrorMessagePopUpDialog()
        {
            Android.Views.Animations.Animation animationFalling =
                    Android.Views.Animations.AnimationUtils.LoadAnimation(GetMForm(),
                            PIResourceExternal.GetAnimationResource("bottom_down"));
            animationFalling.SetAnimationListener(new CloseLoginAnimationListener(hiddenMenu));
            hiddenMenu.StartAnimation(animationFalling);

            if (sendWithImage)
            {
                if (pGalleryList != null)
                {
                    foreach (PhotoInfo info in pGalleryList)
                    {
                        if (info.isSelected)
                        {
                            DatabaseLib.CMessage message = new DatabaseLib.CMessage();
                            message.pi4DriverOId = CDriver.GetCurrentDriver().pi4OId;
                            message.pxtCreationDate = DateTime.Now;
                            message.psPhotoGuid = info.psGuid;
                            message.psMsgText = txtMessage.pText;
                            message.peMessageState = EMessageState.ReadyToSend;
                            message.peMessageType = EMessageType.OutgoingWithPhoto;
                            using (var iDisp = CSQL.LockDb())
                            {
                                // The message is inserted before FillMessages so the reloaded list
                                // already shows it.
                                CSQL.pDBLocked.Insert(message);
                            }
                            FillMessages();

                            CToDo todo = new CToDo();
                            // The CToDo gets type 791, the UserMessage kind and the message XML.
                            // It is first stored with status 9.
                            todo.pi4Type = 791;
                            todo.eMessageType = DatabaseLib.CToDo.EMessageType.UserMessage;
                            // The XML is built before the CToDo exists, so it holds no CToDo
                            // reference.
                            todo.psAdditionalInfo = CreateMessageXML(message);
                            todo.pi4Status = 9;

                            // Under one lock the CToDo is inserted, its pi4OId is copied to the
                            // message's pi4ToDoId, and only then is its status set to
                            // CToDo.EToDoStatus.New. This reads pi4OId after Insert, so it relies
                            // on Insert writing the generated key back to the object.
                            using (var iDisp = CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Insert(todo);
                                message.pi4ToDoId = todo.pi4OId;
                                CSQL.pDBLocked.Update(message);
                                todo.pi4Status = CToDo.EToDoStatus.New;
                                CSQL.pDBLocked.Update(todo);
                            }
                        }
                    }
                }
                // Cleared so that a later send through btnSend stores a text message.
                this.sendWithImage = false;
            }
            else
            {
                // The same insert, reload and linked-CToDo steps as the photo branch, with type
                // Outgoing and no photo guid.
                DatabaseLib.CMessage message = new DatabaseLib.CMessage();
                message.pi4DriverOId = CDriver.GetCurrentDriver().pi4OId;
                message.pxtCreationDate = DateTime.Now;
                message.peMessageState = EMessageState.ReadyToSend;
                message.psMsgText = txtMessage.pText;
                message.peMessageType = EMessageType.Outgoing;
                using (var iDisp = CSQL.LockDb())
                {
                    CSQL.pDBLocked.Insert(message);
                }
                FillMessages();

                CToDo todo = new CToDo();
                todo.pi4Type = 791;
                todo.eMessageType = DatabaseLib.CToDo.EMessageType.UserMessage;
                todo.psAdditionalInfo = CreateMessageXML(message);
                todo.pi4Status = 9;

                using (var iDisp = CSQL.LockDb())
                {
                    CSQL.pDBLocked.Insert(todo);
                    message.pi4ToDoId = todo.pi4OId;
                    CSQL.pDBLocked.Update(message);
                    todo.pi4Status = CToDo.EToDoStatus.New;
                    CSQL.pDBLocked.Update(todo);
                }
            }

            txtMessage.CloseKeyboard();
            // Scrolls to the top, where the newest message appears.
            scrollView.SmoothScrollTo(0, 0);
        }

        /// <summary>
        /// Photos from the camera for the pending send, set by OpenSendMessagePopUpDialog; null for
        /// text-only sends.
        /// </summary>
        List<PhotoInfo> pGalleryList;
        /// <summary>
        /// True between CameraClosingAction opening the panel and CloseErrorMessagePopUpDialog
        /// storing the photo messages.
        /// </summary>
        bool sendWithImage = false;
        /// <summary>
        /// Both callers make hiddenMenu visible before this runs, so the "bottom_up" animation has
        /// something to show. Focus and the soft keyboard then go to the message box.
        /// </summary>
        void OpenSendMessagePopUpDialog(List<PhotoInfo> galleryList = null)
        {
            this.pGalleryList = galleryList;
            Android.Views.Animations.Animation animationFalling =
                Android.Views.Animations.AnimationUtils.LoadAnimation(GetMForm(),
                        PIResourceExternal.GetAnimationResource("bottom_up"));
            hiddenMenu.StartAnimation(animationFalling);

            txtMessage.SetFocus();
            txtMessage.RequestFocus();
            txtMessage.ShowKeyboard();
        }

        /// <summary>
        /// Uses the same rule as InitForm: null or empty text disables the panel's send button, and
        /// any text enables it.
        /// </summary>
        void TextChanged()
        {
            if (string.IsNullOrEmpty(txtMessage.pText))
            {
                btnSendMessage.pbEnabled = false;
            }
            else
            {
                btnSendMessage.pbEnabled = true;
            }
        }

        /// <summary>
        /// Called when the form is shown and after each inserted message; it does the same reload
        /// as UdpateMessages, including marking New badges as Read.
        /// </summary>
        private void FillMessages()
        {
            lstMessages.Clear();
            List<CMessage> lMessages = new List<CMessage>();
            using (var iDisp = CSQL.LockDb())
            {
                int icurrentDriverOId = CDriver.GetCurrentDriver().pi4OId;
                lMessages = CSQL.pDBLocked.Table<CMessage>().Where(m => m.pi4DriverOId == icurrentDriverOId).OrderByDescending(m => m.pxtCreationDate).ToList();
            }

            if (lMessages.Count > 0)
            {
                lstMessages.Clear();
                this.GetControl<PILabel>("lblSenderName").pText = lMessages.FirstOrDefault().psSenderName;
                foreach (CMessage item in lMessages)
                {
                    if (item.peMessageBadgeState == EMessageBadgeState.New)
                    {
                        item.peMessageBadgeState = EMessageBadgeState.Read;
                        using (var iDisp = CSQL.LockDb())
                        {
                            CSQL.pDBLocked.Update(item);
                        }
                    }
                    lstMessages.Add(new PILayoutListForMessage.DataItemMessage(item, (PILayoutListForMessage.EMessageViewType)item.peMessageType));
                }
            }

        }

        /// <summary>
        /// Drawer values: 7 is messages, 2 main menu, 3 tour overview, 4 finished stops, 5 settings
        /// and 6 exit. Value 3 is added only if a transport order with status New or Active exists,
        /// and value 4 only if at least one tour stop still has status NEW.
        /// </summary>
        private void FillBurger()
        {
            CTransportOrder transportOrderFromSQLite = null;
            using (IDisposable iDisp = CSQL.LockDb())
            {
                transportOrderFromSQLite = CSQL.pDBLocked.Table<CTransportOrder>().Where(t => t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.New
                                                                 || t.peTransportOrderStatus == CTransportOrder.ETransportOrderStatus.Active).FirstOrDefault();
            }

            List<CTourStop> notFinishedStops = new List<CTourStop>();
            using (IDisposable iDisp = CSQL.LockDb())
            {
                notFinishedStops = CSQL.pDBLocked.Table<CTourStop>().Where(t => t.peStatus == CTourStop.EStatus.NEW)
                    .OrderBy(t => t.pi4Sequence).ToList();
            }


            // Value 7 has no case in ClickMenu, so tapping it only closes the drawer.
            left_drawer.Add(new BurgerListViewItem(7, "nachricht_senden_base", GetRes("TitleLabelMessages"), true, pItemColor, pTextColor));
            left_drawer.Add(new BurgerListViewItem(2, "burgermenue_bms_start_base", GetRes("AppMainMenu"), false, pItemColor, pTextColor));
            if (transportOrderFromSQLite != null)
            {
                left_drawer.Add(new BurgerListViewItem(3, "burgermenue_mt_lkw_base", GetRes("TitleLabelTourOverview"), false, pItemColor, pTextColor));
            }
            if (notFinishedStops != null && notFinishedStops.Count > 0)
            {
                left_drawer.Add(new BurgerListViewItem(4, "burgermenue_mt_finishedstops_base", GetRes("TitleLabelFinishedStops"), false, pItemColor, pTextColor));
            }
            left_drawer.Add(new BurgerListViewItem(5, "burgermenue_bms_einstellungen_base", GetRes("TitleLabelSettings"), false, pItemColor, pTextColor));
            left_drawer.Add(new BurgerListViewItem(6, "burgermenue_bms_beenden_base", GetRes("TitleLabelExit"), false, pItemColor, pTextColor));
        }

        /// <summary>
        /// Closes the drawer if it is open, then acts on the item's value. Values 2 to 5 create
        /// another form and wire its callbacks before Show, 6 asks to exit, and any other value
        /// does nothing more.
        /// </summary>
        public void ClickMenu(int iValue)
        {
            PIDrawerLayout drawerLayout = GetControl<PIDrawerLayout>("drawer_layout");
            if (drawerLayout.IsBurgerOpen(left_drawer))
                drawerLayout.CloseBurger(left_drawer);

            switch (iValue)
            {
                case 2:
                    // The new main menu form gets its burger, back and lifecycle callbacks pointed
                    // at its own methods before it is shown.
                    frmMainMenuMan mainMenu = (frmMainMenuMan)CreateForm(typeof(frmMainMenuMan));
                    mainMenu.BurgerItemSelected = new Action<IMenuItem>(mainMenu.BurgerMenuItemSelected);
                    mainMenu.BackAction = new Action(mainMenu.BackAction_Click);
                    mainMenu.FormPauseAction = new Action(mainMenu.FormOnPause);
                    mainMenu.FormResumeAction = new Action(mainMenu.FormOnResume);
                    mainMenu.FormStartAction = new Action(mainMenu.FormOnStart);
                    mainMenu.FormStopAction = new Action(mainMenu.FormOnStop);
                    mainMenu.Show(false);
                    break;
                case 3:
                    frmTourDetails frmTourDetails = (frmTourDetails)CreateForm(typeof(frmTourDetails));
                    frmTourDetails.BurgerItemSelected = frmTourDetails.BurgerMenuItemSelected;
                    frmTourDetails.FormResumeAction = frmTourDetails.FormOnResume;
                    frmTourDetails.BackToOverviewAction = frmTourDetails.BackToOverviewAction_Click;
                    frmTourDetails.BackAction = frmTourDetails.BackAction;
                    frmTourDetails.Show(false);
                    break;
                case 4:
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Starting finished stops"));
                    frmFinishedStops finishedStops = (frmFinishedStops)CreateForm(typeof(frmFinishedStops));
                    finishedStops.FormResumeAction = new Action(finishedStops.FormOnResume);
                    finishedStops.BurgerItemSelected = new Action<IMenuItem>(finishedStops.BurgerMenuItemSelected);
                    finishedStops.BackAction = new Action(finishedStops.BackAction_Click);
                    finishedStops.Show(false);
                    break;
                case 5:
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Starting settings"));
                    frmSettings settings = (frmSettings)CreateForm(typeof(frmSettings));
                    settings.BurgerItemSelected = new Action<IMenuItem>(settings.BurgerMenuItemSelected);
                    settings.FormResumeAction = new Action(settings.FormOnResume);
                    settings.BackAction = new Action(settings.BackAction_Click);
                    settings.Show(false);
                    break;
                case 6:
                    BackAction_Click();
                    break;
            }
        }

        /// <summary>
        /// Static entry point that needs pInstance, so an instance must have run InitForm first.
        /// </summary>
        public static void ExitApp()
        {
            frmMessages.pInstance.BackAction_Click();
        }

        /// <summary>
        /// Asks Yes/No. On Yes it aborts every thread in Application.allThreads, removes the
        /// offline status icon, finishes all activities and exits. If any of these steps throws,
        /// the stack trace is logged and the whole sequence runs again. On No it only closes the
        /// alert.
        /// </summary>
        public void BackAction_Click()
        {
            this.StandardAlertBox(GetRes("Main_Exit"), GetRes("Main_ExitMsg"), PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No, PIAlertBox.EDialogIcons.None,
                args =>
                {
                    if (args.peButton == PIAlertBox.EAlertBoxButtons.Yes)
                    {
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Close all threads"));
                        Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Exit application"));
                        try
                        {
                            Application.allThreads.ForEach(thread =>
                            {
                                thread.Abort();
                            });
                            Application.pOfflineStatusIcon.RemoveIcon();
                            ELActivity.FinishAllActivities();
                            PIDevice.ExitApp();
                        }
                        catch (Exception exc)
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Exception Exit app:" + exc.StackTrace));
                            Application.allThreads.ForEach(thread =>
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
                }, -1);
        }

        /// <summary>
        /// Only the Home (up) item is passed on to OptionSelected; other items are ignored.
        /// </summary>
        public void BurgerMenuItemSelected(IMenuItem item)
        {
            GetControl<PIListView>("left_drawer");
            GetControl<PIDrawerLayout>("drawer_layout");
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OptionSelected(item);
            }
        }

        private void FrmMessages_FormClosed(object sender, EventArgs e)
        {
            // Clears the static drawer callback so drawer taps no longer reach this form once it
            // is closed.
            BurgerAdapter_Base.EditClick = null;
        }

        private void FrmMessages_FormShown(object sender, EventArgs e)
        {
            // Set again every time the form is shown, because FormClosed clears the single static
            // slot.
            BurgerAdapter_Base.EditClick = ClickMenu;
            FillMessages();
        }

        public override int FormTag => 123456;

        /// <summary>
        /// Gives the base form the application-wide thread list, the same one BackAction_Click
        /// aborts on exit.
        /// </summary>
        public override List<System.Threading.Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
        }
    }
}
