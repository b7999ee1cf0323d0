/*
 * Runs a camera screen that shows a live preview, keeps each photo taken as JPEG bytes in memory,
 * writes them to "Image_<guid>.jpg" files under a "MobileTrackPics" folder on external storage,
 * and lets the user choose which ones to keep before adding a description. The view flipper moves
 * through three steps: camera, gallery and description. The OK buttons move forward and the close
 * buttons move back, while photoDatas (unsaved bytes) and galleryList (guids of saved files) carry
 * the photos from step to step. On the description step, damage-package photos go to a callback;
 * otherwise the kept photos become order image rows and upload to-do rows for the first selected
 * order, and then a closing callback runs. The camera is opened in SurfaceCreated and released in
 * SurfaceDestroyed, once FormShown has registered the form as the surface callback; helper classes
 * apply pinch zoom and receive preview frames.
 */
namespace CoreForms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.Content;
    using Android.Graphics;
    using Android.Hardware;
    using Android.OS;
    using Android.Runtime;
    using GUILayer;
    using Java.IO;
    using Environment = Android.OS.Environment;
    using Camera = Android.Hardware.Camera;
    using Android.Views;
    using Android.Views.Animations;
    using Fennenix.Mobil.BaseLib;
    using AndroidX.ViewPager.Widget;
    using AndroidX.RecyclerView.Widget;
    using Android.Widget;
    using DatabaseLib;
    using System.Threading;

    /// <summary>
    /// Implements the surface callbacks so it learns when the preview surface exists. It implements
    /// IPictureCallback because TakePicture passes this form as its third (JPEG) callback, which
    /// delivers the compressed bytes to OnPictureTaken.
    /// </summary>
    public class frmCamera : PIForm, ISurfaceHolderCallback, Android.Hardware.Camera.IPictureCallback 
    {
        /// <summary>
        /// Argument handed to pClosingActionWithPara, which is called only when pClosingAction is
        /// null.
        /// </summary>
        public ButtonEventWithParameter pWithPara { get; set; }
        private PIViewFlipper viewSwitcher;
        private PILinearLayout hiddenMenu;
        private PIViewPager pager;
        private Camera camera;
        /// <summary>
        /// Flipped by the torch button and forced back to false when the camera step is left
        /// through OK.
        /// </summary>
        private bool torchOn;
        private PIButton btnGalleryOk;
        private PIButton btnClose;
        private PIButton btnMakePhoto;
        private PIButton btnOk;
        private PIButton btnTorch;
        private PIButton btnGalleryClose, btnDescriptionOk, btnDescriptionClose;
        public CTourStop pTourStop { get; set; }
        public List<COrder> pxlSelectedOrders { get; set; }
        private ISurfaceHolder mHolder;
        /// <summary>
        /// One timestamp shared by the gallery close, OK, gallery OK and photo buttons. A click on
        /// any of them within 1000 ms of the last accepted click is ignored; for example, a photo
        /// at 5000 ms followed by OK at 5600 ms drops the OK.
        /// </summary>
        private long mLastClickTime;
        private int m_width;
        private int m_height;
        /// <summary>
        /// Sized to one int per preview pixel in SurfaceCreated; a 1280x720 preview gives 921600
        /// entries.
        /// </summary>
        private int[] m_rgbData;
        /// <summary>
        /// JPEG byte arrays collected by OnPictureTaken since the last OK; BtnOk_Click writes them
        /// to files and then empties the list.
        /// </summary>
        private List<byte[]> photoDatas; 
        /// <summary>
        /// Holds the guid most recently generated by SavePhotosToFile.
        /// </summary>
        private string testGuid;
        private PISurfaceView mPreview;
        private MainPagerAdapter pagerAdapter;
        /// <summary>
        /// Null until the first OK. Each PhotoInfo holds the guid that names its file, and the list
        /// is later cut down to the photos the user selected.
        /// </summary>
        private List<PhotoInfo> galleryList;
        private PIRecyclerView recyclerView;
        private PILabel lblTitle;
        private PITextBox txtDescription;
        /// <summary>
        /// These three colour strings are later passed to Color.ParseColor for every background set
        /// in InitForm.
        /// </summary>
        private string pItemColor;
        private string pTextColor;
        private string pButtonColor;
        /// <summary>
        /// Static context handed to each DriverCameraEngineListener created in SurfaceCreated.
        /// </summary>
        public static Context m_Context;
        public Action pClosingAction { get; set; }
        /// <summary>
        /// Receives the kept gallery list and the description text when damage-package photos are
        /// confirmed.
        /// </summary>
        public Action<List<PhotoInfo>, string> pDmgPackClosingAction { get; set; }
        /// <summary>
        /// When true, the description OK only hands the photos to pDmgPackClosingAction and writes
        /// nothing to the database.
        /// </summary>
        public bool pbIsDmagePackagePhoto { get; set; } = false;
        public bool isSignaturePhoto { get; set; } = false;
        public Action<ButtonEventWithParameter> pClosingActionWithPara { get; set; }

        /// <summary>
        /// Picks the colours, binds every control and its click handler, and subscribes FormShown.
        /// The camera itself is not opened here; it waits until the preview surface exists.
        /// </summary>
        public override void InitForm()
        {
            pager = GetControl<PIViewPager>("view_pager");
            // For QUAVEVIO and TEST2, a present app-colour object is used as a whole; every other
            // setting fills each missing app colour from the unit's colours.
            if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO
            || Application.peCustomerSetting == Application.ECustomerSetting.TEST2)
            {
                if (CDriver.GetCurrentDriver().pOU.GetAppColor != null)
                {
                    pItemColor = CDriver.GetCurrentDriver().pOU.GetAppColor.psPopupBackgroundColor; 
                    pTextColor = CDriver.GetCurrentDriver().pOU.GetAppColor.psButtonTextColor;
                    pButtonColor = CDriver.GetCurrentDriver().pOU.GetAppColor.psButtonColor;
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
                if (CDriver.GetCurrentDriver().pOU.GetAppColor != null)
                {
                    pItemColor = CDriver.GetCurrentDriver().pOU.GetAppColor.psPopupBackgroundColor;
                    pTextColor = CDriver.GetCurrentDriver().pOU.GetAppColor.psButtonTextColor;
                    pButtonColor = CDriver.GetCurrentDriver().pOU.GetAppColor.psButtonColor;
                    // Each app colour that is missing falls back to the unit's own colour on its
                    // own. The QUAVEVIO/TEST2 branch above takes the app colours as they are, even
                    // null ones.
                    if (pItemColor == null)
                    {
                        pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                    }
                    if (pTextColor == null)
                    {
                        pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                    }
                    if (pButtonColor == null)
                    {
                        pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
                    }
                }
                else
                {
                    pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                    pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                    pButtonColor = CDriver.GetCurrentDriver().pOU.psColor;
                }
            }

            // The adapter holds one thumbnail page per kept photo for the description step.
            pagerAdapter = new MainPagerAdapter();
            hiddenMenu = GetControl<PILinearLayout>("HiddenMenu");
            hiddenMenu.SetBackgroundColor(Color.ParseColor(pItemColor));
            pager.SetPagingEnabled(true);
            pager.SetAdapter(pagerAdapter);
            GetControl<PILinearLayout>("cameraLayout").SetBackgroundColor(Color.ParseColor(pItemColor));
            txtDescription = GetControl<PITextBox>("txtDescription");
            lblTitle = GetControl<PILabel>("lblTitle");
            lblTitle.pText = GetRes("CameraDamageTitle");
            mPreview = GetControl<PISurfaceView>("surfaceView1");
            recyclerView = GetControl<PIRecyclerView>("imagegallery");
            // FormShown registers the surface callback, which leads to SurfaceCreated opening the
            // camera.
            FormShown += FrmCamera_FormShown;
            viewSwitcher = GetControl<PIViewFlipper>("viewSwitcher");
            btnGalleryOk = GetControl<PIButton>("btnGalleryOk");
            btnGalleryOk.Click += BtnGalleryOk_Click;
            btnGalleryOk.SetBackgroundColor(Color.ParseColor(pItemColor));
            btnMakePhoto = GetControl<PIButton>("btnMakePhoto");
            btnMakePhoto.Click += BtnMakePhoto_Click;
            btnMakePhoto.SetBackgroundColor(Color.ParseColor(pItemColor));
            btnTorch = GetControl<PIButton>("btnTorch");
            btnTorch.Click += BtnTorch_Click;
            btnTorch.SetBackgroundColor(Color.ParseColor(pItemColor));
            btnOk = GetControl<PIButton>("btnOk");
            btnOk.Click += BtnOk_Click;
            btnOk.SetBackgroundColor(Color.ParseColor(pItemColor));
            btnGalleryClose = GetControl<PIButton>("btnGalleryClose");
            btnGalleryClose.Click += BtnGalleryClose_Click;
            btnGalleryClose.SetBackgroundColor(Color.ParseColor(pItemColor));
            btnDescriptionOk = GetControl<PIButton>("btnDescriptionOk");
            btnDescriptionOk.SetBackgroundColor(Color.ParseColor(pItemColor));
            btnDescriptionClose = GetControl<PIButton>("btnDescriptionClose");
            btnDescriptionClose.SetBackgroundColor(Color.ParseColor(pItemColor));
            btnDescriptionOk.Click += BtnDescriptionOk_Click;
            btnDescriptionClose.Click += BtnDescriptionClose_Click;
            btnClose = GetControl<PIButton>("btnClose");
            btnClose.SetBackgroundColor(Color.ParseColor(pItemColor));
            btnClose.Click += BtnClose_Click;
            // Created here because OnPictureTaken appends to it, so InitForm must run before any
            // photo is taken.
            photoDatas = new List<byte[]>();

        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close(true);
        }

        /// <summary>
        /// Flips the flag and applies it at once; SetTorch does nothing while no camera is open.
        /// </summary>
        private void BtnTorch_Click(object sender, EventArgs e)
        { 
            if (torchOn)
            {
                torchOn = false;
            }
            else
            {
                torchOn = true;
            }
            SetTorch(torchOn); 
        }

        /// <summary>
        /// Goes back from the description step to the gallery and restores the gallery title.
        /// </summary>
        private void BtnDescriptionClose_Click(object sender, EventArgs e)
        {
            lblTitle.pText = GetRes("CameraGalleryTitle");
            viewSwitcher.ShowPrevious();
        }

        /// <summary>
        /// Confirms the description. Damage-package photos leave through pDmgPackClosingAction;
        /// otherwise the kept photos are stored for the first selected order and a closing callback
        /// runs.
        /// </summary>
        private void BtnDescriptionOk_Click(object sender, EventArgs e)
        {
            txtDescription.CloseKeyboard();
            // Damage-package photos enter this branch for every customer setting, so the early
            // return below covers them all.
            if (pbIsDmagePackagePhoto || Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO
                || Application.peCustomerSetting == Application.ECustomerSetting.TEST2)
            {
                if (pbIsDmagePackagePhoto)
                {
                    // By this point galleryList holds only the photos left after
                    // BtnGalleryOk_Click dropped the unselected ones.
                    pDmgPackClosingAction?.Invoke(galleryList, txtDescription.pText);
                    return; //for now do not save photo for damage package
                }
                else
                {
                    // The to-do rows are collected here so that they can be written in a single
                    // InsertAll at the end.
                    var pxlOrderToDos = new List<CToDoImage>();
                    var images = new List<COrderImage>(); //für einen DB speichervorgang zwischenspeichern
                    if (pxlSelectedOrders != null)
                    {
                        //wenn wir mehreren aufträgen gleichzeitig ein photo zuordnen könnten (in der showTours.cs können wir mehrere aufträge 
                        //selektieren) dann müssen wird das noch ändern um einen foto pro aufträge abzusichern
                        var orders = pxlSelectedOrders.FirstOrDefault();
                        // Only the first selected order gets the images. An empty order list gives
                        // null, so nothing is stored, but the closing callback below still runs.
                        if (orders != null)
                        {
                            // One COrderImage row is inserted per kept photo, each under its own
                            // database lock. psImagePath stores the guid, not a file path.
                            foreach (PhotoInfo imageStringPath in galleryList)
                            {
                                COrderImage pxlOImage = new COrderImage();
                                pxlOImage.psDescription = txtDescription.pText;
                                pxlOImage.pi4OrderId = orders.pi4OId;
                                pxlOImage.psImagePath = imageStringPath.psGuid;
                                using (CSQL.LockDb())
                                {
                                    CSQL.pDBLocked.Insert(pxlOImage);
                                }
                                images.Add(pxlOImage);
                            }
                            // The to-do rows use the server order id as a string (for example 4711
                            // becomes "4711"), while the image rows above use the local pi4OId.
                            var id = orders.pi4OIdServer;
                            var orderID = id.ToString();
                            foreach (COrderImage imageString in images)
                            {
                                // Guids from SavePhotosToFile are never empty, so this check skips
                                // only rows that carry no guid.
                                if (!string.IsNullOrEmpty(imageString.psImagePath))
                                {
                                    // Each to-do row is created with status 1, the ShipmentImage
                                    // type, and the guid and description of its image row.
                                    var pxlOrderImageToDo = new CToDoImage();
                                    pxlOrderImageToDo.psOrderOIds = orderID;
                                    pxlOrderImageToDo.pi4Status = 1;
                                    pxlOrderImageToDo.peImageType = CToDoImage.EImageType.ShipmentImage;
                                    pxlOrderImageToDo.psImagePath = imageString.psImagePath;
                                    pxlOrderImageToDo.psDescription = imageString.psDescription;
                                    pxlOrderToDos.Add(pxlOrderImageToDo);
                                }
                            }
                            // All to-do rows are written in one call under a single lock.
                            using (CSQL.LockDb())
                            {
                                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert all Image Todos for all selected orders"));
                                CSQL.pDBLocked.InsertAll(pxlOrderToDos, true);
                            }
                        }
                    }


                    // One of the two closing actions must be set; pClosingAction takes precedence,
                    // and the parameterised one is called with pWithPara.
                    if (pClosingAction == null)
                    {
                        pClosingActionWithPara(pWithPara);
                    }
                    else
                    {
                        pClosingAction();
                    }
                }
            }
            else
            {
                // This branch does the same saving as the QUAVEVIO/TEST2 branch; damage-package
                // photos of every customer take that branch's early exit.
                var orderToDos = new List<CToDoImage>();
                var images = new List<COrderImage>(); //für einen DB speichervorgang zwischenspeichern
                // Same rule as above: only the first selected order gets rows, and a null or empty
                // selection stores nothing.
                if (pxlSelectedOrders != null)
                {
                    //wenn wir mehreren aufträgen gleichzeitig ein photo zuordnen könnten (in der showTours.cs können wir mehrere aufträge 
                    //selektieren) dann müssen wird das noch ändern um einen foto pro aufträge abzusichern
                    var orders = pxlSelectedOrders.FirstOrDefault();
                    if (orders != null)
                    {
                        // Each kept photo becomes a local image row holding its guid and the
                        // shared description text.
                        foreach (PhotoInfo imageStringPath in galleryList)
                        {
                            COrderImage pxlOImage = new COrderImage();
                            pxlOImage.psDescription = txtDescription.pText;
                            pxlOImage.pi4OrderId = orders.pi4OId;
                            pxlOImage.psImagePath = imageStringPath.psGuid;
                            using (CSQL.LockDb())
                            {
                                CSQL.pDBLocked.Insert(pxlOImage);
                            }
                            images.Add(pxlOImage);
                        }
                        // The server id of the order, turned into a string, links each to-do row
                        // to its order.
                        var id = orders.pi4OIdServer;
                        var orderID = id.ToString();
                        foreach (COrderImage imageString in images)
                        {
                            if (!string.IsNullOrEmpty(imageString.psImagePath))
                            {
                                var pxlOrderImageToDo = new CToDoImage();
                                pxlOrderImageToDo.psOrderOIds = orderID;
                                pxlOrderImageToDo.pi4Status = 1;
                                pxlOrderImageToDo.peImageType = CToDoImage.EImageType.ShipmentImage;
                                pxlOrderImageToDo.psImagePath = imageString.psImagePath;
                                pxlOrderImageToDo.psDescription = imageString.psDescription;
                                orderToDos.Add(pxlOrderImageToDo);
                            }
                        }
                        // The to-do rows are inserted in one batch under one lock.
                        using (CSQL.LockDb())
                        {
                            Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert all Image Todos for all selected orders"));
                            CSQL.pDBLocked.InsertAll(orderToDos, true);
                        }
                    }
                }


                // pClosingAction wins when set; otherwise the parameterised action must be set.
                if (pClosingAction == null)
                {
                    pClosingActionWithPara(pWithPara);
                }
                else
                {
                    pClosingAction();
                }
            }

        }

        /// <summary>
        /// Debounced like the other buttons; it goes back from the gallery to the camera.
        /// galleryList and the saved files are kept, so the next OK appends new photos to the same
        /// gallery.
        /// </summary>
        private void BtnGalleryClose_Click(object sender, EventArgs e)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            { return; }
            mLastClickTime = SystemClock.ElapsedRealtime();

            lblTitle.pText = GetRes("CameraDamageTitle");
            viewSwitcher.ShowPrevious();
        }

        /// <summary>
        /// Leaves the camera step: it switches the torch off, saves the pending photos, rebuilds
        /// the gallery adapter over the whole galleryList and shows the gallery.
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            { return; }
            mLastClickTime = SystemClock.ElapsedRealtime();

            torchOn = false;
            SetTorch(torchOn);

            // Every photo taken since the last OK is written to disk with a fresh guid and added to
            // the gallery. The gallery then works only with these guids, and photoDatas is emptied.
            if (galleryList == null)
            {
                galleryList = new List<PhotoInfo>();
            }
            galleryList.AddRange(SavePhotosToFile(photoDatas));
            photoDatas.Clear();

            // A new adapter is created on each OK, so the gallery always lists every saved photo,
            // old and new.
            if (recyclerView != null)
            {
                recyclerView.SetHasFixedSize(true);
                recyclerView.SetLayoutManager(2);
                PIRecyclerViewAdapter adapter = new PIRecyclerViewAdapter(GetMForm(), this, galleryList);
                recyclerView.SetAdapter(adapter);
            }

            lblTitle.pText = GetRes("CameraGalleryTitle");
            viewSwitcher.ShowNext();
        }

        /// <summary>
        /// Splits the gallery into kept and dropped photos. Files of unselected photos are deleted
        /// from disk, and galleryList is replaced by the selected ones before the description step
        /// opens.
        /// </summary>
        private void BtnGalleryOk_Click(object sender, EventArgs e)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            { return; }
            mLastClickTime = SystemClock.ElapsedRealtime();
            if (galleryList != null)
            {
                List<PhotoInfo> selectedImages = new List<PhotoInfo>();
                foreach (PhotoInfo info in galleryList)
                {
                    // For example, of three photos with only the second selected, two files are
                    // deleted and galleryList ends up with one entry.
                    if (!info.isSelected)
                    {
                        DeleteImage(info);
                    }
                    else
                    {
                        selectedImages.Add(info);
                    }
                }
                galleryList = selectedImages;
                // With nothing selected, galleryList is now empty and an info popup slides up
                // instead of moving on. Its OK button still goes to the description step, while
                // its cancel button only closes the popup.
                if (selectedImages.Count == 0)
                {
                    hiddenMenu.pbVisible = true;
                    OpenErrroMessagePopUpDialog(GetRes("NoPhotoSelected"));
                    return;
                }
                lblTitle.pText = GetRes("CameraDescriptionTitle");
                FillPagerDesriptionItems(galleryList);
                viewSwitcher.ShowNext();
                txtDescription.SetFocus();
                txtDescription.RequestFocus();
                txtDescription.ShowKeyboard();
            }
        }

        /// <summary>
        /// Slides the info popup down using the "bottom_down" animation, with a listener that is
        /// given the popup layout.
        /// </summary>
        private void CloseErrorMessagePopUpDialog()
        {
            Animation loginToRegister = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));
            loginToRegister.SetAnimationListener(new CloseLoginAnimationListener(hiddenMenu));
            hiddenMenu.StartAnimation(loginToRegister);
        }

        /// <summary>
        /// Puts the message into the popup label, if the label exists, binds the popup buttons and
        /// slides the popup up.
        /// </summary>
        private void OpenErrroMessagePopUpDialog(string sErrorMessage)
        {
            Android.Views.Animations.Animation loginToRegister = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_up"));
            PILabel infoText = hiddenMenu.GetControl<PILabel>("InfoDialog");
            if (infoText != null)
            {
                infoText.pText = sErrorMessage;
            }
            // Any earlier handler is removed before adding it again, so each button has one handler.
            hiddenMenu.GetControl<PIButton>("btnInfoDialogOk").Click -= BtnInfoDialogOk_Click;
            hiddenMenu.GetControl<PIButton>("btnInfoDialogOk").Click += BtnInfoDialogOk_Click;
            hiddenMenu.GetControl<PIButton>("btnInfoDialogCancel").Click -= BtnInfoDialogCancel_Click;
            hiddenMenu.GetControl<PIButton>("btnInfoDialogCancel").Click += BtnInfoDialogCancel_Click;
            hiddenMenu.StartAnimation(loginToRegister);
        }

        private void BtnInfoDialogOk_Click(object sender, EventArgs e)
        {
            CloseErrorMessagePopUpDialogAndShowNext();
        }

        private void BtnInfoDialogCancel_Click(object sender, EventArgs e)
        {
            CloseErrorMessagePopUpDialog();
        }

        /// <summary>
        /// Closes the popup and then does the same thing as the success path of BtnGalleryOk_Click,
        /// using whatever galleryList holds, even if it is empty.
        /// </summary>
        private void CloseErrorMessagePopUpDialogAndShowNext()
        {
            Animation loginToRegister = AnimationUtils.LoadAnimation(GetMForm(), PIResourceExternal.GetAnimationResource("bottom_down"));
            loginToRegister.SetAnimationListener(new CloseLoginAnimationListener(hiddenMenu));
            hiddenMenu.StartAnimation(loginToRegister);
            lblTitle.pText = GetRes("CameraDescriptionTitle");
            FillPagerDesriptionItems(galleryList);
            viewSwitcher.ShowNext();
            txtDescription.SetFocus();
            txtDescription.RequestFocus();
            txtDescription.ShowKeyboard();
        }

        /// <summary>
        /// Adds one thumbnail view per photo at indices 0, 1, 2 and so on, in gallery order; three
        /// photos fill three pager pages.
        /// </summary>
        private void FillPagerDesriptionItems(List<PhotoInfo> galleryList)
        {
            int i = 0;
            foreach (PhotoInfo info in galleryList)
            {
                pagerAdapter.addView(SetImageThumb(info), i);
                i++;
            }
        }

        /// <summary>
        /// Builds a thumbnail for a saved photo: it loads "Image_&lt;guid&gt;.jpg" from the photo
        /// folder, decodes it at reduced size, rotates it by 90 degrees and wraps it in an
        /// ImageView.
        /// </summary>
        private ImageView SetImageThumb(PhotoInfo info)
        {
            File path = new File(Environment.ExternalStorageDirectory, "MobileTrackPics");
            File file = new File(path, "Image_" + info.psGuid + ".jpg");
            // A sample size of 4 keeps every fourth pixel in each direction; a 4000x3000 photo
            // decodes as 1000x750, one sixteenth of the pixels.
            BitmapFactory.Options options = new BitmapFactory.Options();
            // down sizing image as it throws OutOfMemory Exception for larger images
            options.InSampleSize = 4;
            options.InJustDecodeBounds = false;
            options.InPurgeable = true;
            options.InInputShareable = true;
            options.InPreferredConfig = Bitmap.Config.Argb8888;
            Bitmap bitmap = BitmapFactory.DecodeFile(file.AbsolutePath, options);
            file.Dispose();
            // Turned 90 degrees, the same angle set on the preview through SetDisplayOrientation,
            // so the thumbnail matches what the user saw.
            Android.Graphics.Drawables.BitmapDrawable drawable = new Android.Graphics.Drawables.BitmapDrawable(PIImage.rotate(bitmap, 90));

            ImageView imageTest = new ImageView(GetMForm());
            imageTest.SetImageDrawable(drawable);
            bitmap.Recycle();
            return imageTest;
        }

        /// <summary>
        /// Deletes every file in the photo folder whose name contains the guid. If the folder is
        /// missing, it logs an error and deletes nothing.
        /// </summary>
        private void DeleteImage(PhotoInfo info)
        {
            var dir = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics");
            if (!dir.Exists())
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Error: Image Directory not exists"));
                return;
            }

            var files = dir.ListFiles().ToList();
            foreach (var file in files)
            {
                if (file.Name.Contains(info.psGuid))
                {
                    Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "Delete: Image " + file.Name + " delete"));
                    file.Delete();
                }
            }
        }

        /// <summary>
        /// Debounced and disabled until OnPictureTaken enables it again, so only one capture can be
        /// in progress. It needs the camera opened by SurfaceCreated.
        /// </summary>
        private void BtnMakePhoto_Click(object sender, EventArgs e)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            { return; }
            mLastClickTime = SystemClock.ElapsedRealtime();

            btnMakePhoto.pbEnabled = false;
            camera.TakePicture(null, null, this);
        }

        /// <summary>
        /// Pinch zoom is attached to the preview view only when the camera reports zoom support;
        /// the handler gets the camera's maximum zoom level and a listener holding the current
        /// camera.
        /// </summary>
        private void SetupZoomHandler(Camera.Parameters parameters)
        {
            if (parameters.IsZoomSupported)
            {
                ELZoomHandlerBuilder.forView(mPreview.pView)
                    .setMaxZoom(parameters.MaxZoom)
                    .setZoomListener(new ELZoomHandlerListener(camera))
                    .build();
            }
        }

        /// <summary>
        /// Adding this form as the holder callback makes the surface events drive the camera's
        /// lifecycle.
        /// </summary>
        private void FrmCamera_FormShown(object sender, EventArgs e)
        {
            ISurfaceHolder holder = GetControl<PISurfaceView>("surfaceView1").pHolder;
            holder.AddCallback(this);
#pragma warning disable CS0618 // Type or member is obsolete
            holder.SetType(SurfaceType.PushBuffers);
#pragma warning restore CS0618 // Type or member is obsolete
        }

        /// <summary>
        /// Looks at every camera and tries to open each front-facing one, ignoring failures. It
        /// returns the one opened last, or null if none was opened.
        /// </summary>
        Camera openFrontFacingCameraGingerbread()
        {
            int cameraCount = 0;
            Camera cam = null;
            Camera.CameraInfo cameraInfo = new Camera.CameraInfo();
            cameraCount = Camera.NumberOfCameras;

            for (int camIdx = 0; camIdx < cameraCount; camIdx++)
            {
                Camera.GetCameraInfo(camIdx, cameraInfo);
                if (cameraInfo.Facing == Android.Hardware.CameraFacing.Front)
                {
                    try
                    {
                        cam = Android.Hardware.Camera.Open(camIdx);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return cam;
        }

        /// <summary>
        /// Creates the photo folder if needed and writes each byte array to its own
        /// "Image_&lt;guid&gt;.jpg" under a fresh guid. It returns one PhotoInfo per array in input
        /// order; a null list returns an empty list.
        /// </summary>
        private List<PhotoInfo> SavePhotosToFile(List<byte[]> selectedImages)
        {
            List<PhotoInfo> galleryItem = new List<PhotoInfo>();
            if (selectedImages != null)
            {
                var dir = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics");
                if (!dir.Exists()) dir.Mkdirs();

                foreach (byte[] item in selectedImages)
                {
                    testGuid = System.Guid.NewGuid().ToString();
                    PhotoInfo currentInfo = new PhotoInfo(testGuid);
                    galleryItem.Add(currentInfo);

                    // Because the guid is new each time, OpenOrCreate always creates a new file
                    // here.
                    System.IO.FileStream fileOutputStream = new System.IO.FileStream(dir + File.Separator + $"Image_{testGuid}" + ".jpg",
                        System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
                    fileOutputStream.Write(item, 0, item.Length);
                    fileOutputStream.Flush();
                    fileOutputStream.Close();
                }
                System.GC.Collect(); //GarbageCollector für Speicher
            }
            return galleryItem;
        }

        /// <summary>
        /// Reads the current camera parameters, sets the flash to torch or off, and writes them
        /// back. Nothing happens before SurfaceCreated or after SurfaceDestroyed, when camera is
        /// null.
        /// </summary>
        public void SetTorch(bool state)
        {
            if (camera != null)
            {
                // Turn flashlight on or off depending on input
                Android.Hardware.Camera.Parameters parameters = camera.GetParameters();
                if (state)
                {
                    parameters.FlashMode = Android.Hardware.Camera.Parameters.FlashModeTorch;
                }
                else
                {
                    parameters.FlashMode = Android.Hardware.Camera.Parameters.FlashModeOff;
                }

                // Assign the modified parameters to the camera.
                camera.SetParameters(parameters);
            }
        }

        private void StopAndExit(List<string> createdImageGuids)
        {

        }

        public override int FormTag
        {
            get
            {
                return 8881;
            }
        }
        /// <summary>
        /// Hands back the application-wide thread list.
        /// </summary>
        public override List<Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        /// <summary>
        /// Hands back the application-wide worker thread list.
        /// </summary>
        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
        }
        /// <summary>
        /// Runs after SurfaceCreated has opened the camera: it attaches zoom, reapplies the
        /// parameters and starts the preview.
        /// </summary>
        public void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height)
        {
            Camera.Parameters param = camera.GetParameters();
            SetupZoomHandler(param);
            camera.SetParameters(param);
            camera.StartPreview();
        }

        /// <summary>
        /// Opens the default camera, attaches the preview to the surface turned by 90 degrees,
        /// picks a preview size, focus and flash, and installs the frame listener. The preview
        /// itself starts in SurfaceChanged.
        /// </summary>
        public void SurfaceCreated(ISurfaceHolder holder)
        {
            camera = Android.Hardware.Camera.Open();
            Camera.Parameters param = camera.GetParameters();
            camera.SetPreviewDisplay(holder);
            camera.SetDisplayOrientation(90);
            param.PreviewFormat = ImageFormatType.Nv21;
            // The value is a comma-separated list such as "1920x1080,1280x720,640x480". Each size
            // at least 800 wide is applied in turn, and the loop stops at the first narrower one,
            // so this example ends at 1280x720. A list that starts below 800 keeps the camera's
            // default size.
            string supportedSizes = param.Get("preview-size-values");
            if (supportedSizes != null && supportedSizes.Length > 0)
            {
                string[] vals = supportedSizes.Split(',');
                foreach (string val in vals)
                {
                    string[] sizes = val.Split('x');
                    if (sizes.Length > 1)
                    {
                        // Camera.Size is used here only to hold the two parsed numbers;
                        // Convert.ToInt32 throws if a part is not numeric.
                        Camera.Size style = new Camera.Size(camera, Convert.ToInt32(sizes[0]), Convert.ToInt32(sizes[1]));
                        if (style.Width < 800)
                        {
                            break;
                        }
                        param.SetPreviewSize(style.Width, style.Height);
                    }
                }
            }
            // The final preview size is read back and later passed on to the frame listener.
            m_width = param.PreviewSize.Width;
            m_height = param.PreviewSize.Height;
            // Continuous picture focus is set only when the camera lists it as supported; the
            // flash is always set to auto.
            if (param.SupportedFocusModes.Contains(Camera.Parameters.FocusModeContinuousPicture))
            {
                param.FocusMode = Camera.Parameters.FocusModeContinuousPicture;
            }
            param.FlashMode = Camera.Parameters.FlashModeAuto;
            m_rgbData = new int[m_width * m_height];
            camera.SetParameters(param);
            // The listener receives every preview frame together with the preview size.
            camera.SetPreviewCallback(new DriverCameraEngineListener(this, m_Context, m_width, m_height, camera));
        }

        /// <summary>
        /// Clears the frame callback before stopping and releasing the camera, then sets the field
        /// to null so that SetTorch skips it from then on.
        /// </summary>
        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            if (camera != null)
            {
                camera.SetPreviewCallback(null);
                camera.StopPreview();
                camera.Release();
                camera = null;
            }
        }

        /// <summary>
        /// Android stops the preview after a capture, so it is restarted here. The JPEG bytes wait
        /// in photoDatas until OK, and the photo button is enabled again.
        /// </summary>
        public void OnPictureTaken(byte[] data, Android.Hardware.Camera camera)
        {
            photoDatas.Add(data);
            btnMakePhoto.pbEnabled = true;
            camera.StartPreview();
        }
    }

    /// <summary>
    /// Applies zoom changes from the pinch handler to the camera it was created with.
    /// </summary>
    public class ELZoomHandlerListener : ELZoomHandler.IZoomHandlerListener
    {
        Camera pCamera;
        public ELZoomHandlerListener(Camera camera)
        {
            pCamera = camera;
        }

        /// <summary>
        /// Reads the camera parameters, sets the new zoom level and writes them back.
        /// </summary>
        public void onZoomChanged(int newZoom)
        {
            Camera.Parameters parameters = pCamera.GetParameters();
            parameters.Zoom = newZoom;
            pCamera.SetParameters(parameters);
        }
    }
    /// <summary>
    /// Receives preview frames from the camera, and keeps the form, context, preview size and
    /// camera passed in by SurfaceCreated.
    /// </summary>
    public class DriverCameraEngineListener : Java.Lang.Object, Camera.IPreviewCallback
    {
        private long m_lastScan;
        private bool m_bInPreview;
        public event DriverPreviewCamFrameHandler PreviewFrame;
        private int i4Width;
        private int i4Height;
        private Context m_Context;
        private PIForm pForm;
        private System.Timers.Timer myTimer;
        private Camera cam;

        public DriverCameraEngineListener(PIForm form, Context context, int width, int height, Camera sCam = null)
        {
            m_Context = context;
            i4Width = width;
            i4Height = height;
            pForm = form;
            cam = sCam;
        }

        /// <summary>
        /// Creates a new resource lookup on each call.
        /// </summary>
        public string GetRes(string res)
        {
            PIResourceStrings pResource = new PIResourceStrings();
            return pResource.GetStringResource(res);
        }
        
        /// <summary>
        /// Reapplies the camera's current parameters and restarts its preview.
        /// </summary>
        public void StartCameraAgain(Camera camera)
        {
            Camera.Parameters parameters = camera.GetParameters();
            camera.SetParameters(parameters);
            camera.StartPreview();
        }

        /// <summary>
        /// Skips a frame while m_bInPreview is set or when less than 200 ms have passed since
        /// m_lastScan. Any exception is caught here so that it does not leave the camera callback.
        /// </summary>
        public void OnPreviewFrame(byte[] data, Camera camera)
        {
            try
            {
                if (m_bInPreview)
                {
                    return;
                }
                if (SystemClock.UptimeMillis() - m_lastScan < 200)
                {
                    return;
                }
                m_bInPreview = true;
                m_bInPreview = false;
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Read-only carrier for one preview frame's bytes and the camera that produced it.
    /// </summary>
    public class DriverPreviewCamFrameEventArgs : EventArgs
    {
        private readonly byte[] _dataPreview;
        private readonly Camera _cameraPreview;
        public byte[] Data { get { return _dataPreview; } }
        public Camera Camera { get { return _cameraPreview; } }

        public DriverPreviewCamFrameEventArgs(byte[] data, Camera camera)
        {
            _dataPreview = data;
            _cameraPreview = camera;
        }
    }
}
