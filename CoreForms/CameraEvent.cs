/*
 * Sets an Android camera's zoom when a zoom handler reports a change, and receives camera preview
 * frames, dropping those that arrive while one is in hand or too soon after the last. The zoom
 * listener and the preview listener each hold their own camera reference. The event-args class
 * packages a frame's bytes with the camera that produced it.
 */
using System;
using Android.Content;
using Android.Hardware;
using Android.OS;
namespace CoreForms
{
  public class ELZoomHandlerMessageListener : ELZoomHandler.IZoomHandlerListener
  {
    /// <summary>
    /// Every zoom change rewrites this camera's parameters; the listener neither opens nor releases
    /// it.
    /// </summary>
    private Android.Hardware.Camera pCamera;
    public ELZoomHandlerMessageListener(Android.Hardware.Camera camera)
    {
      pCamera = camera;
    }
    /// <summary>
    /// newZoom must lie between 0 and the camera's MaxZoom, which is the limit passed to the
    /// builder.
    /// </summary>
    public void onZoomChanged(int newZoom)
    {
      // The parameters are read, changed and written back each time, so the other camera settings
      // are kept.
      Android.Hardware.Camera.Parameters parameters = pCamera.GetParameters();
      parameters.Zoom = newZoom;
      pCamera.SetParameters(parameters);
    }
  }

  public class DriverCameraEngineMessageListener : Java.Lang.Object, Android.Hardware.Camera.IPreviewCallback
  {
    /// <summary>
    /// Compared with SystemClock.UptimeMillis() in milliseconds; it starts at 0, so the 200 ms
    /// check passes once uptime exceeds 200 ms.
    /// </summary>
    private long m_lastScan;
    private bool m_bInPreview = false;
    private int i4Width;
    private int i4Height;
    private Android.Content.Context m_Context;
    private GUILayer.PIForm pForm;
    private System.Timers.Timer myTimer;
    private Android.Hardware.Camera cam;

    public event DriverPreviewCamMessageFrameHandler PreviewFrame;

    public DriverCameraEngineMessageListener(GUILayer.PIForm form, Context context, int width, int height, Android.Hardware.Camera sCam = null)
    {
      m_Context = context;
      i4Width = width;
      i4Height = height;
      pForm = form;
      cam = sCam;
    }
    public string GetRes(string res)
    {
      // A new resource-strings object is built on every call.
      return new GUILayer.PIResourceStrings().GetStringResource(res);
    }
    public void StartCameraAgain(Android.Hardware.Camera camera)
    {
      // The current parameters are written back unchanged before preview restarts, on the camera
      // passed in rather than the stored one.
      Android.Hardware.Camera.Parameters parameters = camera.GetParameters();
      camera.SetParameters(parameters);
      camera.StartPreview();
    }
    public void OnPreviewFrame(byte[] data, Android.Hardware.Camera camera)
    {
      try
      {
        // Frames are dropped while one is being handled, and within 200 ms of m_lastScan.
        if (m_bInPreview)
          return;
        // With m_lastScan at 1000 and uptime at 1150, 150 is below 200 and the frame is dropped;
        // at 1200 it passes.
        if (SystemClock.UptimeMillis() - m_lastScan < 200)
          return;
        m_bInPreview = true;

        m_bInPreview = false;
      }
      catch (Exception)
      {

      }
    }
  }

  public class DriverPreviewCamMessageFrameEventArgs : EventArgs
  {
    private readonly byte[] _dataPreview;
    private readonly Android.Hardware.Camera _cameraPreview;
    /// <summary>
    /// The getter returns the same array given to the constructor, so changes through either
    /// reference are seen by both.
    /// </summary>
    public byte[] Data { get { return _dataPreview; } }
    public Android.Hardware.Camera Camera { get { return _cameraPreview; } }
    public DriverPreviewCamMessageFrameEventArgs(byte[] data, Android.Hardware.Camera camera)
    {
      _dataPreview = data;
      _cameraPreview = camera;
    }
  }
}
