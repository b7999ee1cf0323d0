/*
 * Runs an Android camera screen that scans barcodes. InitForm restores or saves the order-check
 * flag and order list in the shared Application.pxlDataEntries store, flattens the orders into
 * package units, wires the torch, stop and close buttons, and sets the progress text. When the
 * form is shown it registers itself as the surface callback. SurfaceCreated then opens the camera
 * and attaches a CameraListener that receives preview frames, and SurfaceChanged restarts the
 * preview. Barcodes collect in static lists that outlive one form instance, and the stop or close
 * button releases the camera before passing the barcode list to one of two completion callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Hardware;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.App;
using Garralia.Brc.Android;
using GUILayer;
using DatabaseLib;

using ThreadInterface;
using RalleVo;

namespace CoreForms
{
	public class frmBarcode : PIForm, ISurfaceHolderCallback, IBarcodeScanListener
	{
		private const string TAG = "CameraDemo";
		Android.Hardware.Camera camera;
		PIButton buttonClick;
		PIButton buttonStart;
		PIButton buttonStop;
		PIButton btnClose;
		PIToogleButton btnTogTorch;
		public static PIButton btnLastBarcode;
		string m_sScannedBarcodes;

		/// <summary>
		/// Write-only setter for the static pbIsStartScan, so setting it on one instance changes
		/// the mode of every frmBarcode; it picks between FinishBarcodeRead and
		/// BarcodeReadingFinish and hides or shows the progress text.
		/// </summary>
		public bool isStartScan { set { pbIsStartScan = value; } }

		public List<COrder> m_pxlOrders;
		public List<COrder> pxlOrders
		{
			get { return m_pxlOrders; }
			set { m_pxlOrders = value; }
		}

		public List<string> scannedLoadingBarcodes { get; set; }

		public bool pbCheckOrders;
		public bool pbRollcardScan;
		public bool pbAddBarcodes;
		public static bool pbIsStartScan;
		public static bool pbAddingBarcode;
		public static PISpinnerAdvanced<string> cmbPackageStatus;
		public List<CPackageUnit> pxlPackageUnits;
		public Action<List<CBarcode>> BarcodeReadingFinish;
		public static Action<List<CBarcode>> FinishBarcodeRead;
		public static bool dmgCamStarted;

		public static int m_iVolumeBeep;
		public static int m_iAllowedBarcodes;
		PILabel lblBarcode;
		public static PILabel ordersScanText;
		public static PIImage imgBarcodeFound;
		public static int pi4PackageCount;
		private const string FOCUS_MODE_CONTINUOUS_PICTURE = "continuous-picture";
		private ISurfaceHolder mHolder;
		public static Context m_Context;
		private int m_width;
		private int m_height;
		private int[] m_rgbData;
		/// <summary>
		/// Static fields keep their contents across form instances; InitForm creates
		/// m_lAlreadyScanned and m_pxlBarcodes only when they are null, so earlier scans remain
		/// until something clears them.
		/// </summary>
		public static List<IBarcodeScanListener> m_barcodeReadListenerList;
		public static List<string> m_lAlreadyScanned;
		public static BarcodeReader barcodeReader;
		public static List<CBarcode> m_pxlBarcodes;
		public static PIFrameLayout frameLayout;

		public override int FormTag
		{
			get
			{
				return (int)Utilities.EForm.Barcode;
			}
		}

		public override List<System.Threading.Thread> AllApplicationThreads()
		{
			return Application.allThreads;
		}

		public override List<IWorkerThread> AllApplicationWorkerThreads()
		{
			return Application.allWorkerThreads;
		}

		public override void InitForm()
		{
			// A stored entry overrides the field. Without one, the current field value is stored
			// under the key, so a later InitForm call gets the same flag even if the new instance
			// did not set it.
			DataEntry lenPbCheckOrders = Application.pxlDataEntries.TryGetValue("frmBarcode_pbcheckorders");
			if (lenPbCheckOrders != null)
			{
				pbCheckOrders = (bool)lenPbCheckOrders.pDataEntry;
			}
			else
			{
				if (Application.pxlDataEntries.ContainsKey("frmBarcode_pbcheckorders"))
				{
					Application.pxlDataEntries.Remove("frmBarcode_pbcheckorders");
				}

				DataEntry lTemp = new DataEntry();
				lTemp.pDataEntry = pbCheckOrders;
				Application.pxlDataEntries.Add("frmBarcode_pbcheckorders", lTemp);
			}
			pbAddingBarcode = pbAddBarcodes;

			if (!pbAddBarcodes && pbCheckOrders)
			{
				// Orders are read from the store only when none were assigned; assigned orders
				// replace the stored entry so they can be restored later.
				if (pxlOrders == null)
				{
					DataEntry lenPxlORders = Application.pxlDataEntries.TryGetValue("frmBarcode_pxlorders");
					if (lenPxlORders != null)
					{
						pxlOrders = (List<COrder>)lenPxlORders.pDataEntry;
					}
				}
				else
				{
					if (Application.pxlDataEntries.ContainsKey("frmBarcode_pxlorders"))
					{
						Application.pxlDataEntries.Remove("frmBarcode_pxlorders");
					}

					DataEntry lTemp = new DataEntry();
					lTemp.pDataEntry = pxlOrders;
					Application.pxlDataEntries.Add("frmBarcode_pxlorders", lTemp);
				}
				CMTGeneralSettings pxlSettings = CDriver.GetCurrentDriver().pGeneralSettings;
				if (pxlSettings.pbAllowManuallTour)
				{
					List<CPackageUnit> list = new List<CPackageUnit>();
					List<CPackageUnit> cPackageUnits = new List<CPackageUnit>();
					if (pxlSettings.pdxlMultiSetting.ContainsKey("MelleraSpecialView") && pxlSettings.pdxlMultiSetting.TryGetValue("MelleraSpecialView") == "1")
					{
						list = pxlOrders.SelectMany(o => o.pxlPackageUnits).ToList();
					}
					else
					{
						list = pxlOrders.SelectMany(o => o.pxlPackageUnits).ToList();
					}
					foreach (CPackageUnit lPackUnit in list)
					{
						if (lPackUnit.pbLoadingStatusExists)
						{
							cPackageUnits.Add(lPackUnit);
						}
						else
						{
							cPackageUnits.Add(lPackUnit);
						}
					}
					pxlPackageUnits = cPackageUnits;
				}
				else
				{
					// Every package unit of every order goes into one list; its Count becomes
					// pi4PackageCount for the progress text.
					pxlPackageUnits = pxlOrders.SelectMany(o => o.pxlPackageUnits).ToList();
				}
			}
			if (m_lAlreadyScanned == null)
			{
				m_lAlreadyScanned = new List<string>();
			}
			if (m_pxlBarcodes == null)
			{
				m_pxlBarcodes = new List<CBarcode>();
			}

			FormShown += formShown;

			lblBarcode = GetControl<PILabel>("lblLastBarcode");
			btnLastBarcode = GetControl<PIButton>("btnLastBarcode");
			imgBarcodeFound = GetControl<PIImage>("imgBarcodeFound");
			ordersScanText = GetControl<PILabel>("ordersScanText");
			cmbPackageStatus = this.GetControl<PISpinnerAdvanced<string>>("cmbPackageStatus");
			// In start-scan mode the order progress text and status spinner are hidden, so the
			// package count and status list are never set up.
			if (pbIsStartScan)
			{
				ordersScanText.pbVisible = false;
				cmbPackageStatus.pbVisible = false;

			}
			else
			{
				pi4PackageCount = pxlPackageUnits != null ? pxlPackageUnits.Count : 0;
				// With 3 scanned barcodes and 10 package units this reads "3", ScanPackageText1,
				// "10", ScanPackageText2, ScanPackageText3, joined by spaces.
				ordersScanText.pText = m_pxlBarcodes.Count.ToString() + " " + GetRes("ScanPackageText1") + " " + pi4PackageCount.ToString() + " " + GetRes("ScanPackageText2") + " " + GetRes("ScanPackageText3");
				// Status codes with key "-1" are left out; each item shows the abbreviation and
				// carries the key, and the OK status starts selected.
				cmbPackageStatus.Fill(CStatusCode.pdicPositionStatusCodes.Where(c => c.Key != "-1").Select(SC => new PISpinnerAdvancedItem<string>(SC.Value.psAbbreviation, (string)SC.Key)).ToList());
				cmbPackageStatus.pSelectedValue = CStatusCode.pi4PackageUnitStatusOk;
			}

			m_sScannedBarcodes = "";
			m_iVolumeBeep = 7;
			m_iAllowedBarcodes = CConfig.pCurrent.pi4AllowedBarcodes;
			m_Context = ELActivity.pLastCreatedForm.ApplicationContext;
			m_barcodeReadListenerList = new List<IBarcodeScanListener>();
			btnTogTorch = GetControl<PIToogleButton>("toggleButton");
			btnTogTorch.pChecked = false;
			// The toast shows the button text read before setTorch runs; setTorch needs an open
			// camera, which exists only after SurfaceCreated.
			btnTogTorch.Click += delegate
			{
				String lMsg = btnTogTorch.pText.ToString();
				if (btnTogTorch.pChecked)
				{
					setTorch(true);
				}
				else
				{
					setTorch(false);
				}
				Toast.MakeText(ELActivity.pLastCreatedForm.ApplicationContext, lMsg, ToastLength.Short).Show();
			};

			buttonStop = GetControl<PIButton>("buttonStop");
			// The button is disabled first so a second tap cannot run stopCamera and the callback
			// again; the collected barcodes pass unchanged to the callback for the current mode.
			buttonStop.Click += delegate
			{
				buttonStop.pbEnabled = false;
				stopCamera();
				if (pbIsStartScan)
				{
					FinishBarcodeRead(m_pxlBarcodes);
				}
				else
				{
					BarcodeReadingFinish(m_pxlBarcodes);
				}
			};
			btnClose = GetControl<PIButton>("btnClose");
			btnClose.Click += delegate
			{
				btnClose.pbEnabled = false;
				// Yes stops the camera and clears the shared barcode list, so the callback gets an
				// empty list and the scan is discarded; No only closes the dialog and re-enables
				// the button.
				StandardAlertBox(GetRes("LoadingScanChangeTitle"), GetRes("LoadingScanChangeText"), PIAlertBox.EAlertBoxButtons.Yes | PIAlertBox.EAlertBoxButtons.No, PIAlertBox.EDialogIcons.Question, (args) =>
				{
					if (args.peButton == PIAlertBox.EAlertBoxButtons.Yes)
					{
						stopCamera();

						if (m_pxlBarcodes != null && m_pxlBarcodes.Count > 0)
						{
							m_pxlBarcodes.Clear();
						}
						if (pbIsStartScan)
						{
							FinishBarcodeRead(m_pxlBarcodes);
						}
						else
						{
							BarcodeReadingFinish(m_pxlBarcodes);
						}
						PIAlertBox.Close();
					}
					else
					{
						PIAlertBox.Close();
						btnClose.pbEnabled = true;
					}
				}, -1);
			};
		}

		public string GetRes(string res)
		{
			return new PIResourceStrings().GetStringResource(res);
		}


		private void formShown(object sender, EventArgs e)
		{
			// The camera is not opened here; adding this form as callback makes the surface call
			// SurfaceCreated, which opens it.
			ISurfaceHolder holder = GetControl<PISurfaceView>("surfaceView1").pHolder;
			holder.AddCallback(this);
			holder.SetType(SurfaceType.PushBuffers);

			m_barcodeReadListenerList = new List<IBarcodeScanListener>();
		}

		public void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height)
		{
			// Relies on SurfaceCreated having already set camera; the preview starts only here,
			// after the surface size is known.
			Android.Hardware.Camera.Parameters parameters = camera.GetParameters();

			camera.SetParameters(parameters);
			camera.StartPreview();
		}

		public void SurfaceCreated(ISurfaceHolder holder)
		{
			camera = Android.Hardware.Camera.Open();

			Android.Hardware.Camera.Parameters parameters = camera.GetParameters();
			camera.SetPreviewDisplay(holder);
			camera.SetDisplayOrientation(90);

			parameters.PreviewFormat = Android.Graphics.ImageFormatType.Nv21;
			// The supported sizes come as a comma-separated list of WIDTHxHEIGHT pairs. Each size
			// at least 800 wide replaces the previous choice until the first narrower one stops
			// the loop. For "1920x1080,1280x720,640x480" the result is 1280x720. Int32.Parse
			// throws on a part that is not a number.
			String values = parameters.Get("preview-size-values");
			if (values != null && values.Length > 0)
			{
				string[] linestring = values.Split(new Char[] { ',' });
				foreach (var line in linestring)
				{
					string[] lineresolution = line.Split(new Char[] { 'x' });
					if (lineresolution.Length > 1)
					{
						Android.Hardware.Camera.Size lSize = new Android.Hardware.Camera.Size(camera, Int32.Parse(lineresolution[0]), Int32.Parse(lineresolution[1]));
						if (lSize.Width < 800)
						{
							break;
						}
						parameters.SetPreviewSize(lSize.Width, lSize.Height);
					}
				}
			}

			m_width = parameters.PreviewSize.Width;
			m_height = parameters.PreviewSize.Height;

			if (parameters.SupportedFocusModes.Contains(FOCUS_MODE_CONTINUOUS_PICTURE))
			{
				parameters.FocusMode = FOCUS_MODE_CONTINUOUS_PICTURE;
			}
			parameters.FlashMode = "off";
			// One int per preview pixel, sized from the final preview size; for 1280x720 that is
			// 921600 entries.
			m_rgbData = new int[m_width * m_height];

			camera.SetParameters(parameters);

			CDriver driverData = DatabaseLib.CDriver.GetCurrentDriver();
			CMTGeneralSettings pxlSettings = null;
			if (driverData != null)
			{
				pxlSettings = driverData.pGeneralSettings;
			}

			// The listener gets the static reader, context, frame size, allowed barcode count,
			// package units and settings; pxlSettings stays null when there is no current driver.
			camera.SetPreviewCallback(new CameraListener(this, barcodeReader, m_Context, m_width, m_height, m_iAllowedBarcodes, pxlPackageUnits, pxlSettings, pbCheckOrders, camera));
		}

		public void SurfaceDestroyed(ISurfaceHolder holder)
		{
			// While dmgCamStarted is set, the camera and reader survive the surface being
			// destroyed; otherwise both are released and cleared.
			if (camera != null && !dmgCamStarted)
			{
				camera.SetPreviewCallback(null);
				camera.StopPreview();
				camera.Release();
				camera = null;
			}
			if (!dmgCamStarted && barcodeReader != null)
				barcodeReader = null;
		}

		public void setTorch(bool state)
		{
			// Reads, changes and writes back the full parameter set, so other settings such as
			// focus mode are kept.
			Android.Hardware.Camera.Parameters cp = camera.GetParameters();
			if (state)
			{
				cp.FlashMode = "torch";
			}
			else
			{
				cp.FlashMode = "off";
			}
			camera.SetParameters(cp);
		}
		public void stopCamera()
		{
			// Safe to call twice, because the camera is set to null after release; the static
			// barcodeReader is cleared only when a camera was open.
			if (camera != null)
			{
				camera.SetPreviewCallback(null);
				camera.StopPreview();
				camera.Release();
				camera = null;
				barcodeReader = null;
			}
		}

		public void barcodeRead(BarcodeReadEvent e, string barcode)
		{
			lblBarcode.pText = barcode;
			// Each barcode is appended with a leading colon, so scanning "A" then "B" gives
			// ":A:B".
			m_sScannedBarcodes = m_sScannedBarcodes + ":" + barcode;
		}

		public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
		{
		}
	}
	/// <summary>
	/// Form tags of the forms that have no literal tag.
	/// </summary>
	internal static class Utilities
	{
		/// <summary>
		/// FormTag casts Barcode to int, so this value is the tag that frmBarcode reports.
		/// </summary>
		internal enum EForm
		{
			Barcode = 139,
		}
	}
}
