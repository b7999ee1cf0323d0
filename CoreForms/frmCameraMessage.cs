/*
 * Shows a live camera preview, lets the user take several photos, stores them as JPEG files and
 * hands the ones the user keeps to pClosingAction. Once the form is shown, the surface holder
 * callbacks open and configure the camera and start the preview. Each photo press captures JPEG
 * bytes into photoDatas through OnPictureTaken. The OK button writes those bytes to files named by
 * fresh guids and lists them on the gallery page of the view flipper. The gallery OK button then
 * deletes the unselected files and passes on the selected PhotoInfo list. The handlers share the
 * camera, the torch flag, the pending bytes, the gallery list and one click timestamp.
 */
namespace CoreForms
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using AndroidX.RecyclerView.Widget;
  using Android.Content;
  using Android.Content.Res;
  using Android.Graphics;
  using Android.Graphics.Drawables;
  using Android.Hardware;
  using Android.OS;
  using Android.Runtime;
  using Android.Views;
  using Android.Widget;
  using DatabaseLib;
  using Fennenix.Mobil.BaseLib;
  using GUILayer;
  using Java.IO;
  using ZXing.Mobile;
  using System.IO;
  using File = Java.IO.File;

  /// <summary>
  /// The Scanmessageboxcamera form.
  /// </summary>
  public class frmCameraMessage : PIForm, ISurfaceHolderCallback, Android.Hardware.Camera.IPictureCallback
  {
    /// <summary>
    /// ShowNext moves from the camera page to the gallery page, and ShowPrevious moves back.
    /// </summary>
    private PIViewFlipper viewSwitcher;
    private PIViewPager pager;
    /// <summary>
    /// Set in SurfaceCreated and reset to null in SurfaceDestroyed, so SetTorch checks it before
    /// use.
    /// </summary>
    private Android.Hardware.Camera camera;
    private bool torchOn;
    private PIButton btnGalleryOk;
    private PIButton btnClose;
    private PIButton btnMakePhoto;
    private PIButton btnOk;
    private PIButton btnTorch;
    private PIButton btnGalleryClose;
    private PIButton btnDescriptionOk;
    private PIButton btnDescriptionClose;
    private ISurfaceHolder mHolder;
    /// <summary>
    /// One timestamp shared by the photo, OK, gallery OK and gallery close buttons. A press of any
    /// of them within 1000 ms of an accepted press of any other is ignored.
    /// </summary>
    private long mLastClickTime;

    private int m_width;
    private int m_height;
    /// <summary>
    /// Sized in SurfaceCreated to one int per preview pixel.
    /// </summary>
    private int[] m_rgbData;
    /// <summary>
    /// Gets or sets the value of the pWithPara
    /// Optional buttonEvent that can also be used to perform some action
    /// </summary>
    public ButtonEventWithParameter pWithPara { get; set; }
    /// <summary>
    /// Gets or sets the value of the pClosingAction
    /// </summary>
    public Action<List<PhotoInfo>> pClosingAction { get; set; }

    /// <summary>
    /// Holds JPEG bytes from OnPictureTaken in memory until BtnOk_Click writes them to files and
    /// clears the list.
    /// </summary>
    private List<byte[]> photoDatas;
    /// <summary>
    /// After SavePhotosToFile runs, this holds the guid of the last file it wrote.
    /// </summary>
    private string testGuid;
    PISurfaceView mPreview;
    private MainPagerAdapter pagerAdapter;
    /// <summary>
    /// Grows with every OK press. BtnGalleryOk_Click replaces it with only the selected entries.
    /// </summary>
    private List<PhotoInfo> galleryList;
    PIRecyclerView recyclerView;
    PILabel lblTitle;
    PITextBox txtDescription;
    /// <summary>
    /// Passed on to the preview callback listener in SurfaceCreated.
    /// </summary>
    public static Context m_Context;

    /// <summary>
    /// The init form.
    /// </summary>
    public override void InitForm()
    {
      PILinearLayout layout = GetControl<PILinearLayout>("cameraLayout");
      layout.SetBackgroundColor(Color.ParseColor(CDriver.GetCurrentDriver().pOU.psColor));
      lblTitle = GetControl<PILabel>("lblTitle");

      mPreview = GetControl<PISurfaceView>("surfaceView1");
      recyclerView = GetControl<PIRecyclerView>("imagegallery");

      // The camera is not opened here. The FormShown handler registers the surface callback, and
      // SurfaceCreated opens the camera once the surface exists.
      FormShown += FrmCamera_FormShown;
      viewSwitcher = GetControl<PIViewFlipper>("viewSwitcher");
      btnGalleryOk = GetControl<PIButton>("btnGalleryOk");
      btnGalleryOk.Click += BtnGalleryOk_Click;
      btnGalleryOk.SetBackgroundColor(Color.ParseColor(CDriver.GetCurrentDriver().pOU.psColor));
      btnMakePhoto = GetControl<PIButton>("btnMakePhoto");
      btnMakePhoto.Click += BtnMakePhoto_Click;
      btnMakePhoto.SetBackgroundColor(Color.ParseColor(CDriver.GetCurrentDriver().pOU.psColor));
      btnTorch = GetControl<PIButton>("btnTorch");
      btnTorch.Click += BtnTorch_Click;
      btnTorch.SetBackgroundColor(Color.ParseColor(CDriver.GetCurrentDriver().pOU.psColor));
      btnOk = GetControl<PIButton>("btnOk");
      btnOk.Click += BtnOk_Click;
      btnOk.SetBackgroundColor(Color.ParseColor(CDriver.GetCurrentDriver().pOU.psColor));
      btnGalleryClose = GetControl<PIButton>("btnGalleryClose");
      btnGalleryClose.Click += BtnGalleryClose_Click;
      btnGalleryClose.SetBackgroundColor(Color.ParseColor(CDriver.GetCurrentDriver().pOU.psColor));

      btnClose = GetControl<PIButton>("btnClose");
      btnClose.SetBackgroundColor(Color.ParseColor(CDriver.GetCurrentDriver().pOU.psColor));
      btnClose.Click += BtnClose_Click;

      // initialize - is necessary to prevent nullpointer if user clicks OK button when making the first photo
      photoDatas = new List<byte[]>();
    }

    private void BtnClose_Click(object sender, EventArgs e)
    {
      Close(true);
    }
    private void BtnTorch_Click(object sender, EventArgs e)
    {
      // The flag flips even when no camera is open, and SetTorch then does nothing.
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

    private void BtnGalleryClose_Click(object? sender, EventArgs e)
    {
      // Debounce check: for example, a press 600 ms after the last accepted press of any debounced
      // button returns at once.
      if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
      {
        return;
      }
      mLastClickTime = SystemClock.ElapsedRealtime();
      lblTitle.pText = GetRes("CameraDamageTitle");
      // galleryList is kept, so the next OK press appends new photos to the photos already listed.
      viewSwitcher.ShowPrevious();
    }

    private void BtnOk_Click(object? sender, EventArgs e)
    {
      if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
      {
        return;
      }
      mLastClickTime = SystemClock.ElapsedRealtime();
      // Switches the torch off before leaving the camera page.
      torchOn = false;
      SetTorch(torchOn);

      // Each press writes the photos taken since the last press to new files under fresh guids and
      // adds them to the gallery, then clears photoDatas so earlier photos are not written again.
      galleryList = (galleryList ?? new List<PhotoInfo>()).Concat(SavePhotosToFile(photoDatas)).ToList();
      photoDatas.Clear();

      // The adapter is rebuilt on every press with the whole accumulated list.
      if (recyclerView != null)
      {
        recyclerView.SetHasFixedSize(true);
        recyclerView.SetLayoutManager(2);
        recyclerView.SetAdapter(new PIRecyclerViewAdapter(GetMForm(), this, galleryList));
      }
      lblTitle.pText = GetRes("CameraGalleryTitle");
      viewSwitcher.ShowNext();      
    }

    private void BtnGalleryOk_Click(object? sender, EventArgs e)
    {

      if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
      {
        return;
      }
      mLastClickTime = SystemClock.ElapsedRealtime();

      // If OK was never pressed, galleryList is null and nothing happens, so pClosingAction is not
      // invoked.
      if (galleryList != null)
      {
        List<PhotoInfo> newGalleryList = new List<PhotoInfo>();
        foreach (PhotoInfo info in galleryList)
        {
          // For example, with three photos and one selected, two files are deleted and a list of
          // one is passed to pClosingAction.
          if (info.isSelected == false)
          {
            DeleteImage(info);
          }
          else
          {
            newGalleryList.Add(info);
          }
        }
        galleryList = newGalleryList;
        pClosingAction.Invoke(galleryList);
      }
    }

    private ImageView SetImageThumb(PhotoInfo info)
    {

      // Builds the same path that SavePhotosToFile writes: MobileTrackPics/Image_{guid}.jpg under
      // external storage.
      File m_ExtFileReceiverDir = new File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics");      
      File file = new(m_ExtFileReceiverDir, $"Image_{info.psGuid}.jpg");
      BitmapFactory.Options options = new BitmapFactory.Options();
      // A sample size of 4 decodes a 4000x3000 JPEG as 1000x750, one sixteenth of the pixels.
      options.InSampleSize = 4;
      options.InJustDecodeBounds = false;
      options.InPurgeable = true;
      options.InInputShareable = true;
      options.InPreferredConfig = Bitmap.Config.Argb8888;
      Bitmap bitmap = BitmapFactory.DecodeFile(file.AbsolutePath, options);
      file.Dispose();

      // Rotated by 90 degrees to match the display orientation used for the preview.
      BitmapDrawable imageDrawable = new BitmapDrawable(PIImage.rotate(bitmap, 90));
      ImageView imageView = new ImageView(GetMForm());
      imageView.SetImageDrawable(imageDrawable);
      bitmap.Recycle();      
      return imageView;
    }
    private void DeleteImage(PhotoInfo info) {
      File m_ExtFileReceiverDir = new File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics");
      if (!m_ExtFileReceiverDir.Exists())
      {
        Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, $"Error: Image Directory not exists"));
        return;
      }
      // Matches by Contains, so any file in the folder whose name includes the guid is deleted.
      foreach (File file in m_ExtFileReceiverDir.ListFiles().ToList())
      {
        if (file.Name.Contains(info.psGuid))
        {
          Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, $"Delete: Image {file.Name} delete"));
          file.Delete();
        }
      }
    }

    private void BtnMakePhoto_Click(object? sender, EventArgs e)
    {
      if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
      {
        return;
      }
      mLastClickTime = SystemClock.ElapsedRealtime();
      // Stays disabled until OnPictureTaken re-enables it, so a second TakePicture cannot start
      // while a capture is pending.
      btnMakePhoto.pbEnabled = false;
      // Only the JPEG callback is given. The shutter and raw callbacks are null.
      camera.TakePicture(null, null, this);
    }

    private void SetupZoomHandler(Android.Hardware.Camera.Parameters? parameters)
    {
      // The zoom handler is attached to the preview view only when the camera supports zoom, and
      // zoom changes go to a listener holding the camera.
      if (parameters.IsZoomSupported)
      {
        ELZoomHandlerBuilder
        .forView(mPreview.pView)
        .setMaxZoom(parameters.MaxZoom)
        .setZoomListener(new ELZoomHandlerMessageListener(camera))
        .build();
      }
    }
    
    void FrmCamera_FormShown(object sender, EventArgs e)
    {
      // Install a SurfaceHolder.Callback so we get notified when the
      // underlying surface is created and destroyed.
      ISurfaceHolder holder = GetControl<PISurfaceView>("surfaceView1").pHolder;
      holder.AddCallback(this);
      // deprecated setting, but required on Android versions prior to 3.0
      holder.SetType(SurfaceType.PushBuffers);
    }

    private Android.Hardware.Camera openFrontFacingCameraGingerbread()
    {
      // Tries every front-facing index in turn and returns the camera opened at the highest such
      // index. It returns null when none opens, because open failures are swallowed.
      int cameraCount = 0;
      Android.Hardware.Camera cam = null;
      Android.Hardware.Camera.CameraInfo cameraInfo = new Android.Hardware.Camera.CameraInfo();
      cameraCount = Android.Hardware.Camera.NumberOfCameras;
      for (int camIdx = 0; camIdx < cameraCount; camIdx++)
      {
        Android.Hardware.Camera.GetCameraInfo(camIdx, cameraInfo);
        if (cameraInfo.Facing == CameraFacing.Front)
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
    /// Save the selected Images into file and build PhotoInfo objects
    /// the object contains the information about the created images that can be dispolayed in the recyclerview
    /// </summary>
    /// <param name="selectedImages">list of the photoDatas</param>
    /// <returns>list of PhotoInfo</returns>
    private List<PhotoInfo> SavePhotosToFile(List<byte[]> selectedImages)
    {
      List<PhotoInfo> galleryList = new List<PhotoInfo>();
      // A null list yields an empty result, and no directory is created.
      if (selectedImages != null)
      {

        File m_ExtFileReceiverDir = new File(Android.OS.Environment.ExternalStorageDirectory, "MobileTrackPics");
        if (!m_ExtFileReceiverDir.Exists())
        {
          m_ExtFileReceiverDir.Mkdirs();
        }
        foreach (byte[] imageData in selectedImages)
        {
          // Each photo gets a new guid, so files from separate OK presses never share a name.
          testGuid = Guid.NewGuid().ToString();
          PhotoInfo info = new PhotoInfo(testGuid);
          galleryList.Add(info);
          // The file path is the folder path, the separator and Image_{guid}.jpg.
          System.IO.FileStream imageFileStream = new System.IO.FileStream(m_ExtFileReceiverDir + File.Separator + $"Image_{testGuid}.jpg", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
          imageFileStream.Write(imageData, 0, imageData.Length);
          imageFileStream.Flush();
          imageFileStream.Close();
        }
        System.GC.Collect();
      }
      return galleryList;
    }

    public void SetTorch(bool state)
    {
      if (camera != null)
      {
        // Reads the parameters, changes them and writes them back. This replaces the "auto" flash
        // mode set in SurfaceCreated.
        Android.Hardware.Camera.Parameters parameters = camera.GetParameters();
        if (state)
        {
          parameters.FlashMode = "torch";
        }
        else
        {
          parameters.FlashMode = "off";
        }
        camera.SetParameters(parameters);
      }
    }

    private void StopAndExit(List<string> createdImageGuids)
    {
    }
    #region Implementation of ScanMessageBoxCamera
    /// <summary>
    /// Gets the value of the form tag
    /// </summary>
    public override int FormTag
    {
      get
      {
        return 8881;
      }
    }

    /// <summary>
    /// The all application threads.
    /// </summary>
    /// <returns>A List of Threads.</returns>
    public override System.Collections.Generic.List<System.Threading.Thread> AllApplicationThreads()
    {
      // Returns the shared static thread list from Application.
      return CoreForms.Application.allThreads;
    }

    /// <summary>
    /// The all application worker threads.
    /// </summary>
    /// <returns>A List of IWorkerThread.</returns>
    public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
    {
      return CoreForms.Application.allWorkerThreads;
    }

    /// <summary>
    /// The show scan proc close msg box.
    /// </summary>
    /// <param name="pi4ScanProcOId">The pi4ScanProcOId<see cref="int"/>.</param>
    public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
    {

    }
    #endregion


    public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height)
    {
      // Get new parameters
      Android.Hardware.Camera.Parameters p = camera.GetParameters();
      SetupZoomHandler(p);
      camera.SetParameters(p);
      camera.StartPreview();
    }

    public void SurfaceCreated(ISurfaceHolder holder)
    {

      // Open with no index opens the first back-facing camera.
      camera = Android.Hardware.Camera.Open();

      Android.Hardware.Camera.Parameters parameters = camera.GetParameters();
      camera.SetPreviewDisplay(holder);
      // Rotates the preview by 90 degrees for portrait display.
      camera.SetDisplayOrientation(90);      
      parameters.PreviewFormat = ImageFormatType.Nv21;
      // Set the camera preview size
      string previewSizeValueString = parameters.Get("preview-size-values");
      // preview-size-values parameter may not be supported on some
      // devices
      if (previewSizeValueString != null && previewSizeValueString.Length > 0)
      {
        // For example, "1920x1080,1280x720,640x480" sets 1920x1080, then 1280x720, and stops at
        // 640. The last size that is at least 800 wide wins, and a first entry under 800 keeps the
        // default size.
        string[] supportedPreviewSizes = previewSizeValueString.Split(new char[] { ',' });
        foreach (var previewSizeString in supportedPreviewSizes)
        {
          string[] xy = previewSizeString.Split(new char[] { 'x' });
          // Entries without an 'x' are skipped.
          if (xy.Length > 1)
          {
            Android.Hardware.Camera.Size previewSize = new(camera, int.Parse(xy[0]), int.Parse(xy[1]));
            if (previewSize.Width < 800)
              break;
            parameters.SetPreviewSize(previewSize.Width, previewSize.Height);
          }
        }
      }
      // These are the values after the loop: either the last size set or the camera's default.
      m_width = parameters.PreviewSize.Width;
      m_height = parameters.PreviewSize.Height;

      // Continuous picture focus is used only when the camera lists it.
      if (parameters.SupportedFocusModes.Contains(Android.Hardware.Camera.Parameters.FocusModeContinuousPicture))
      {
        parameters.FocusMode = Android.Hardware.Camera.Parameters.FocusModeContinuousPicture;
      }
      parameters.FlashMode = "auto";

      // For example, 1280x720 allocates 921600 ints.
      m_rgbData = new int[m_width * m_height];

      camera.SetParameters(parameters);
      // The listener receives every preview frame, together with the form, the context, the
      // preview size and the camera.
      camera.SetPreviewCallback(new DriverCameraEngineMessageListener(this, m_Context, m_width, m_height, camera));

    }

    public void SurfaceDestroyed(ISurfaceHolder holder)
    {
      if (camera != null)
      {
        // The frame callback is cleared before stopping and releasing, so no frame reaches the
        // listener after release.
        camera.SetPreviewCallback(null);
        camera.StopPreview();
        camera.Release();
        // Reset to null so SetTorch skips the released camera.
        camera = null;
      }
    }

    #region Implement Android.Hardware.Camera.IPictureCallback
    /// <summary>
    /// is executed on MakePhoto button click
    /// adds the photo data to the list of photos and restarts the preview
    /// </summary>
    /// <param name="data"></param>
    /// <param name="camera"></param>
    public void OnPictureTaken(byte[] data, Android.Hardware.Camera camera)
    {
      // Photos are kept in capture order. The preview stops after TakePicture, so it is restarted
      // here for the next shot.
      photoDatas.Add(data);
      btnMakePhoto.pbEnabled = true;
      camera.StartPreview();
    }
    #endregion
  }
}
