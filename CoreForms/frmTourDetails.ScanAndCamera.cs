/*
 * Handles the tour-stop detail screen's buttons for traffic-jam status, barcode scanning, camera
 * and trailer change, and turns scan results into an order status plus a queued XML record. Each
 * click handler first applies a one-second debounce on the shared mLastClickTime, then opens a
 * child form through CreateForm and wires a callback that runs when that form finishes. For
 * scanning, the customer setting and the device manufacturer pick one of several scan-master and
 * overview form pairs. On confirmation the overview's items are reduced to one order status stored
 * in m_psShipmentStatusPara, a package-unit XML document is inserted as a CToDo row under the
 * database lock, and the pager moves on after resetting the signature height. The camera path
 * returns through CameraClosingAction, which resets and refreshes the signature page when a
 * signature photo was taken.
 */
namespace CoreForms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    using GUILayer;

    using SQLite;

    using PermissionLibrary;
    using DatabaseLib;
    using Fennenix.Mobil.BaseLib;

    using Android.Text;

    public partial class frmTourDetails : PIForm
    {
        /// <summary>
        /// Sets the stop's status label and tinted button icon, then sends the status carried by
        /// withPara for every shipment of the stop (pxlShipments, not just the selected ones), and
        /// finally returns the pager to its first page.
        /// </summary>
        public void btnStauStart_Click(ButtonEventWithParameter withPara)
        {
            // Debounce shared by every handler here: mLastClickTime holds the last accepted click
            // in milliseconds since boot. Example: last accepted at 5000, new tap at 5600 gives
            // 600 < 1000, so the tap is logged and dropped. Because the field is shared, a tap on
            // one button also blocks a different button for that second.
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            // Stored only for accepted clicks, so rejected taps do not extend the blocking window;
            // in the example the next tap is accepted from 6000 on.
            mLastClickTime = SystemClock.ElapsedRealtime();
            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelStau");
            // The icon is the parameter's normal resource tinted with this form's pItemColor.
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);
            if (actuellTour != null)
            {
                SendStatus(withPara, actuellTour.pTourStop.pxlShipments, false);
            }

            // Switching to page 0 happens after the status is sent, so the user lands on the first
            // page once the status call has returned.
            this.pager.SetCurrentItem(0, true);
        }

        /// <summary>
        /// Starts barcode scanning for the current stop once camera permission is granted; the
        /// branch taken decides which forms open and whether a status and scan XML are produced at
        /// all.
        /// </summary>
        public void btnBarcodeScan_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            // CheckPermissionAndShowDialog returning true lets the scan start; on false it may
            // hand back a permission item, which is shown in a dialog further down, and with no
            // item the click ends with no further action.
            CPermissionItem permissioItem = null;
            if (ELPermission.CheckPermissionAndShowDialog(GetMForm(), CPermissionItem.EELPermissionType.CAMERA, out permissioItem))
            {
                // Three customer settings get the scan-master plus overview flow with status
                // aggregation; every other setting falls to the plain scan forms in the outer else
                // branch, whose callback only closes the form.
                if ((Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO || Application.peCustomerSetting == Application.ECustomerSetting.JALVARO || Application.peCustomerSetting == Application.ECustomerSetting.TEST2))
                {
                    if (Application.peManufacturer == Application.EManufacturer.Dolphin)
                    {
                        // TEST2 on a Dolphin device falls through to the older
                        // frmDolphinBarcodeScanMaster flow. Only QUAVEVIO and JALVARO use the New
                        // variant.
                        if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO ||
                            Application.peCustomerSetting == Application.ECustomerSetting.JALVARO)
                        {
                            // The New master pairs with frmBarcodeScanOverviewNew, works on
                            // pxlSelectedShipmentsWithOutStatus, and its XML is written by
                            // SendPackageStatusToLANTEBEXNew, which reads each unit's own
                            // pxlScannedBarcodes instead of the overview's item list.
                            dolphinBarcodeScanMasterNew = (frmDolphinBarcodeScanMasterNew)CreateForm(typeof(frmDolphinBarcodeScanMasterNew));
                            // Runs when the master finishes reading; it stacks an overview form on
                            // top of the still-open master and hands it the read barcodes and the
                            // current stop.
                            dolphinBarcodeScanMasterNew.BarcodeReadingFinish = (barcodes) =>
                            {
                                var scanOverview = (frmBarcodeScanOverviewNew)CreateForm(typeof(frmBarcodeScanOverviewNew));
                                scanOverview.pxlBarcodes = barcodes;
                                scanOverview.pTourStop = actuellTour.pTourStop;
                                // close is true when the overview is confirmed; with false both
                                // forms stay open and the master is asked to refresh its scans
                                // through UpdateScanns.
                                scanOverview.CloseAction = (close, items) =>
                                {
                                    if (close)
                                    {
                                        // The overview is closed before the master that opened it,
                                        // so the stacked forms are removed in reverse order.
                                        scanOverview.Close(true);
                                        dolphinBarcodeScanMasterNew.Close(true);

                                        // Both icon names on the triggering parameter are
                                        // overwritten with the scan icon, replacing whatever the
                                        // pressed button supplied.
                                        withPara.psResourceIcon = "sendungsstatus_mt_scan";
                                        withPara.psNormalResourceIcon = "sendungsstatus_mt_scan";

                                        // m_psShipmentStatusPara is form-wide state: it receives
                                        // the aggregated status code below and CameraClosingAction
                                        // later reads its pxlSignatures.
                                        m_psShipmentStatusPara = withPara;

                                        // Keeps the confirmed items on the form in pScannedItems.
                                        pScannedItems = items;
                                  
                                        var isDamaged = false;
                                        var isPartial = false;
                                     

                                        // Per-shipment classification. A damaged unit marks the
                                        // shipment damaged and stops its loop; a unit found but
                                        // not scanned marks it partial and keeps looping, so a
                                        // later damaged unit can still win; a unit with no
                                        // matching item marks it partial and stops, so damaged
                                        // units after it are never seen. A shipment with no
                                        // package units counts as delivered.
                                        foreach (var shipment in actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus)
                                        {
                                            var isOrderPartialDelivery = false;
                                            var isOrderDamagedDelivery = false;

                                            foreach (CPackageUnit pu in shipment.pxlPackageUnits)
                                            {
                                                // Matching is by exact barcode string; if items
                                                // holds the same barcode twice, only the first match
                                                // is looked at.
                                                var scannnedItem = items.Where(p => p.Barcode == pu.psBarcode).FirstOrDefault();

                                                if (scannnedItem != null)
                                                {
                                                    if (scannnedItem.pbIsDamaged)
                                                    {
                                                        //Beschädigt
                                                        isOrderDamagedDelivery = true;
                                                        break;
                                                    }
                                                    else if (!scannnedItem.pbIsScanned)
                                                    {
                                                        //Teilzustellung
                                                        isOrderPartialDelivery = true;
                                                    }
                                                }
                                                else
                                                {
                                                    isOrderPartialDelivery = true;
                                                    break;
                                                }
                                            }

                                            if (isOrderDamagedDelivery)
                                            {
                                                CStatusCode.DamageDeliveryMainStatus();
                                                isDamaged = true;
                                            }
                                            else if (isOrderPartialDelivery)
                                            {
                                                CStatusCode.HalfDeliveryMainStatus();
                                                isPartial = true;
                                            }
                                            else
                                            {
                                                //ZUgestellt
                                                CStatusCode.DeliveryMainStatus();
                                            }
                                        }

                                        // Overall priority is damaged over partial over delivered.
                                        // Example: shipment A fully scanned and shipment B missing
                                        // one unit give isPartial true and isDamaged false, so
                                        // HalfDeliveryMainStatus is chosen; one damaged unit in A
                                        // would make DamageDeliveryMainStatus win. With no
                                        // shipments in the list neither flag is set and
                                        // DeliveryMainStatus is used.
                                        CStatusCode statusCode = null;

                                        //falls einer (auch nur einer) beschädigt ex. ist alles beschädigt
                                        if (isDamaged)
                                        {
                                            statusCode = CStatusCode.DamageDeliveryMainStatus();
                                        }
                                        else if (isPartial)
                                        {
                                            statusCode = CStatusCode.HalfDeliveryMainStatus();
                                        }
                                        else
                                        {
                                            statusCode = CStatusCode.DeliveryMainStatus();
                                        }

                                       
                                        // Copies the code and marks the parameter as an
                                        // order-level status; if the factory returned null the
                                        // parameter keeps its previous code and type.
                                        if (statusCode != null)
                                        {
                                            m_psShipmentStatusPara.psStatusCode = statusCode.ps4StatusCode;
                                            m_psShipmentStatusPara.peStatusType = CStatusCode.EStatusType.OrderStatus;
                                        }

                                        // The XML record is queued before the UI moves on to the
                                        // next page.
                                        SendPackageStatusToLANTEBEXNew(actuellTour.pTourStop);


                                        // The signature area goes back to its default height
                                        // before the pager is switched to page 22.
                                        menuLayout.SetDefaultSignatureHeight();
                                        pager.SetCurrentItem(22, true);
                                    }
                                    else
                                    {
                                        dolphinBarcodeScanMasterNew.UpdateScanns();
                                    }

                                };
                                scanOverview.Show(false);
                            };
                            // The stop is assigned and the callback already wired before Show, so
                            // both are in place by the time the master is shown.
                            dolphinBarcodeScanMasterNew.pTourStop = actuellTour.pTourStop;

                            dolphinBarcodeScanMasterNew.Show(false);
                        }
                        else
                        {
                            // Older master, reached here only for the TEST2 setting; it works on
                            // pxlSelectedShipments and builds its XML from the overview's item
                            // list via SendPackageStatusToLANTEBEX.
                            dolphinBarcodeScanMaster = (frmDolphinBarcodeScanMaster)CreateForm(typeof(frmDolphinBarcodeScanMaster));
                            dolphinBarcodeScanMaster.BarcodeReadingFinish = (barcodes) =>
                            {
                                var scanOverview = (frmBarcodeScanOverview)CreateForm(typeof(frmBarcodeScanOverview));
                                scanOverview.pxlBarcodes = barcodes;
                                scanOverview.pTourStop = actuellTour.pTourStop;
                                // Unlike the New flow, a close value of false does nothing here;
                                // both forms stay as they are and no refresh is requested.
                                scanOverview.CloseAction = (close, items) =>
                                {
                                    if (close)
                                    {
                                        scanOverview.Close(true);
                                        dolphinBarcodeScanMaster.Close(true);

                                        withPara.psResourceIcon = "sendungsstatus_mt_scan";
                                        withPara.psNormalResourceIcon = "sendungsstatus_mt_scan";

                                        m_psShipmentStatusPara = withPara;

                                        pScannedItems = items;

                                        var isDamaged = false;
                                        var isPartial = false;

                                        // Same classification rules as the New flow, but over
                                        // pxlSelectedShipments rather than the WithOutStatus list.
                                        foreach (var shipment in actuellTour.pTourStop.pxlSelectedShipments)
                                        {
                                            var isOrderPartialDelivery = false;
                                            var isOrderDamagedDelivery = false;

                                            foreach (CPackageUnit pu in shipment.pxlPackageUnits)
                                            {
                                                var scannnedItem = items.Where(p => p.Barcode == pu.psBarcode).FirstOrDefault();

                                                if (scannnedItem != null)
                                                {
                                                    //Beschädigt
                                                    if (scannnedItem.pbIsDamaged)
                                                    {
                                                        isOrderDamagedDelivery = true;
                                                        break;
                                                    }
                                                    else if (!scannnedItem.pbIsScanned)
                                                    {
                                                        //Teilzustellung

                                                        isOrderPartialDelivery = true;
                                                    }
                                                }
                                                else
                                                {
                                                    isOrderPartialDelivery = true;
                                                    break;
                                                }
                                            }

                                            if (isOrderDamagedDelivery)
                                            {
                                                CStatusCode.DamageDeliveryMainStatus();
                                                isDamaged = true;
                                            }
                                            else if (isOrderPartialDelivery)
                                            {
                                                CStatusCode.HalfDeliveryMainStatus();
                                                isPartial = true;
                                            }
                                            else
                                            {
                                                //Zugestellt
                                                CStatusCode.DeliveryMainStatus();
                                            }
                                        }

                                        // Same priority as above: any damaged shipment makes the
                                        // whole result damaged, otherwise any partial one makes it
                                        // partial.
                                        CStatusCode statusCode = null;

                                        //falls einer (auch nur einer) beschädigt ex. ist alles beschädigt
                                        if (isDamaged)
                                        {
                                            statusCode = CStatusCode.DamageDeliveryMainStatus();
                                        }
                                        else if (isPartial)
                                        {
                                            statusCode = CStatusCode.HalfDeliveryMainStatus();
                                        }
                                        else
                                        {
                                            statusCode = CStatusCode.DeliveryMainStatus();
                                        }

                                        if (statusCode != null)
                                        {
                                            m_psShipmentStatusPara.psStatusCode = statusCode.ps4StatusCode;
                                            m_psShipmentStatusPara.peStatusType = CStatusCode.EStatusType.OrderStatus;
                                        }

                                        // The items are passed in, so only units matched in the
                                        // overview end up in the XML.
                                        SendPackageStatusToLANTEBEX(items, actuellTour.pTourStop);


                                        menuLayout.SetDefaultSignatureHeight();
                                        pager.SetCurrentItem(22, true);
                                    }
                                };
                                scanOverview.Show(false);
                            };
                            dolphinBarcodeScanMaster.pTourStop = actuellTour.pTourStop;
                            dolphinBarcodeScanMaster.Show(false);
                        }
                    }
                    else
                    {
                        // Devices of other manufacturers under the same three settings use
                        // frmBarcodeScanMaster with the same overview form and the same
                        // aggregation.
                        barcodeScanMaster = (frmBarcodeScanMaster)CreateForm(typeof(frmBarcodeScanMaster));
                        barcodeScanMaster.BarcodeReadingFinish = (barcodes) =>
                        {
                            // An empty read closes the scan master without opening an overview, so
                            // neither a status nor an XML record is produced.
                            if (barcodes.Count == 0)
                            {
                                barcodeScanMaster.Close(true);
                            }
                            else
                            {
                                var scanOverview = (frmBarcodeScanOverview)CreateForm(typeof(frmBarcodeScanOverview));
                                scanOverview.pxlBarcodes = barcodes;
                                scanOverview.pTourStop = actuellTour.pTourStop;
                                scanOverview.CloseAction = (close, items) =>
                                {
                                    if (close)
                                    {
                                        // The master's scan view is shut first through
                                        // CloseScanView, then the overview, then the master
                                        // itself.
                                        barcodeScanMaster.CloseScanView(false, true);
                                        scanOverview.Close(true);
                                        barcodeScanMaster.Close(true);

                                        withPara.psResourceIcon = "sendungsstatus_mt_scan";
                                        withPara.psNormalResourceIcon = "sendungsstatus_mt_scan";

                                        m_psShipmentStatusPara = withPara;

                                        pScannedItems = items;

                                        var isDamaged = false;
                                        var isPartial = false;

                                        // Same classification as the other flows over
                                        // pxlSelectedShipments; the damaged, partial and delivered
                                        // rules are unchanged.
                                        foreach (var shipment in actuellTour.pTourStop.pxlSelectedShipments)
                                        {
                                            var isOrderPartialDelivery = false;
                                            var isOrderDamagedDelivery = false;

                                            foreach (CPackageUnit pu in shipment.pxlPackageUnits)
                                            {
                                                var scannnedItem = items.Where(p => p.Barcode == pu.psBarcode).FirstOrDefault();

                                                if (scannnedItem != null)
                                                {
                                                    //Beschädigt
                                                    if (scannnedItem.pbIsDamaged)
                                                    {
                                                        isOrderDamagedDelivery = true;

                                                        break;
                                                    }
                                                    else if (!scannnedItem.pbIsScanned)
                                                    {
                                                        //Teilzustellung
                                                        isOrderPartialDelivery = true;
                                                      
                                                    }
                                                }
                                                else
                                                {
                                                    isOrderPartialDelivery = true;
                                                    break;
                                                }
                                            }

                                            if (isOrderDamagedDelivery)
                                            {
                                                CStatusCode.DamageDeliveryMainStatus();
                                                isDamaged = true;
                                            }
                                            else if (isOrderPartialDelivery)
                                            {
                                                CStatusCode.HalfDeliveryMainStatus();
                                                isPartial = true;
                                            }
                                            else
                                            {
                                                //Zugestellt
                                                CStatusCode.DeliveryMainStatus();
                                            }
                                        }

                                        CStatusCode statusCode = null;

                                        //falls einer (auch nur einer) beschädigt ex. ist alles beschädigt
                                        if (isDamaged)
                                        {
                                            statusCode = CStatusCode.DamageDeliveryMainStatus();
                                        }
                                        else if (isPartial)
                                        {
                                            statusCode = CStatusCode.HalfDeliveryMainStatus();
                                        }
                                        else
                                        {
                                            statusCode = CStatusCode.DeliveryMainStatus();
                                        }

                                        if (statusCode != null)
                                        {
                                            m_psShipmentStatusPara.psStatusCode = statusCode.ps4StatusCode;
                                            m_psShipmentStatusPara.peStatusType = CStatusCode.EStatusType.OrderStatus;
                                        }

                                        // Writes the XML from the confirmed items, listing only
                                        // units that were matched in the overview.
                                        SendPackageStatusToLANTEBEX(items, actuellTour.pTourStop);

                                        menuLayout.SetDefaultSignatureHeight();
                                        pager.SetCurrentItem(22, true);
                                    }
                                };                                
                                scanOverview.Show(false);
                            }
                        };
                        // Stop and callback are set before Show, as in the other branches.
                        barcodeScanMaster.pTourStop = actuellTour.pTourStop;
                        barcodeScanMaster.Show(false);
                    }
                }
                else
                {
                    // Remaining customer settings: a plain scan form per manufacturer that
                    // finishes into BarcodeScanClosingAction, which only closes that form; this
                    // path produces no status and no XML.
                    if (Application.peManufacturer == Application.EManufacturer.Dolphin)
                    {
                        dolphinBarcodeScan = (frmDolphinBarcodeScan)CreateForm(typeof(frmDolphinBarcodeScan));
                        dolphinBarcodeScan.BarcodeReadingFinish = BarcodeScanClosingAction;
                        dolphinBarcodeScan.Show(false);
                    }
                    else
                    {
                        barcodeScan = (frmBarcodeScan)CreateForm(typeof(frmBarcodeScan));
                        barcodeScan.BarcodeReadingFinish = BarcodeScanClosingAction;
                        barcodeScan.Show(false);
                    }
                }
            }
            else if (permissioItem != null)
            {
                // Shown only when the check failed and returned an item describing the missing
                // permission.
                ELPermission.ShowPermissionDialog(GetMForm(), permissioItem);
            }
        }

        /// <summary>
        /// Copies each CScannedBarcode into a new CBarcode, carrying barcode text, damaged flag,
        /// scan time and photo flag; input order is kept and an empty input gives an empty list.
        /// The input must not be null, since foreach would throw on it.
        /// </summary>
        private List<CBarcode> CreateBarcodeListFromCurrentBarcodes(List<CScannedBarcode> currentBarcodes)
        {
            var returnVal = new List<CBarcode>();

            foreach(var barcode in currentBarcodes)
            {
                var newBarcode = new CBarcode();

                newBarcode.psBarcode = barcode.Barcode;
                newBarcode.pbIsDamaged = barcode.pbIsDamaged;
                newBarcode.ptScanTime = barcode.ptScanTime;
                newBarcode.pbHasPhoto = barcode.pbHasPhoto;

                returnVal.Add(newBarcode);
            }

            return returnVal;
        }

        /// <summary>
        /// Builds XML shaped as scanxml, then order elements with orderOId, then pu elements with
        /// oid, code, scantime, scanmanually and status, for every package unit of each order in
        /// pxlSelectedShipmentsWithOutStatus, and stores it as a new CToDo row. Unlike
        /// SendPackageStatusToLANTEBEX, a unit without a scan still gets a pu element, so every
        /// unit is listed.
        /// </summary>
        private void SendPackageStatusToLANTEBEXNew(CTourStop pTourStop)
        {
            var xml = new XDocument();

            var xTop = new XElement("scanxml");

            foreach (COrder shipment in pTourStop.pxlSelectedShipmentsWithOutStatus)
            {
                var xOrder = new XElement("order", new XAttribute("orderOId", shipment.pi4OIdServer));
                foreach (CPackageUnit packageUnit in shipment.pxlPackageUnits)
                {
                    // The last entry of the unit's own scanned-barcode list is the one reported;
                    // earlier scans of the same unit are not written.
                    var scanBarcode = packageUnit.pxlScannedBarcodes.LastOrDefault();

                    if (scanBarcode != null)
                    {
                        // bool.ToString writes "True" or "False" for scanmanually, and the status
                        // text comes from GetPuStatusNew.
                        XElement xPu = new XElement("pu",
                                        new XAttribute("oid", packageUnit.pi4ObjectId),
                                        new XAttribute("code", scanBarcode.Barcode),
                                        new XAttribute("scantime", CAppDB.FormatAsTNDate(scanBarcode.ptScanTime)),
                                        new XAttribute("scanmanually", scanBarcode.pbManuellScanned.ToString()),
                                        new XAttribute("status", GetPuStatusNew(scanBarcode)));
                        xOrder.Add(xPu);
                    }
                    else
                    {
                        //Leerzeile wegen fehlendem Barcode
                        XElement xPu = new XElement("pu",
                                     new XAttribute("oid", packageUnit.pi4ObjectId),
                                     new XAttribute("code", packageUnit.psBarcode),
                                     new XAttribute("scantime", CAppDB.FormatAsTNDate(DateTime.Now)),
                                     new XAttribute("scanmanually", false.ToString()),
                                     new XAttribute("status", CStatusCode.pi4PackageUnitStatusMissing));
                        // The placeholder row uses the unit's expected barcode, the current time,
                        // scanmanually False and the missing status, so a never-scanned unit still
                        // appears in the XML.
                        xOrder.Add(xPu);
                    }

                }

                // Each order element is added even when it has no pu children.
                xTop.Add(xOrder);
            }

            xml.Add(xTop);

            // The XML text travels in psAdditionalInfo with message type PuScanXml and status New;
            // this method only inserts the row and sends nothing itself.
            CToDo newToDo = new CToDo()
            {
                pi4Type = 791,
                pdtCreationDate = DateTime.Now,
                eMessageType = CToDo.EMessageType.PuScanXml,
                psAdditionalInfo = xml.ToString(),
                pi4Status = CToDo.EToDoStatus.New
            };

            // The insert and its log line run inside the using block, so the lock taken by LockDb
            // is held for both and released when the block ends, also on an exception.
            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Insert(newToDo);

                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));
            }
        }

        /// <summary>
        /// Same XML shape as the New variant but built from the overview's items over
        /// pxlSelectedShipments: a unit whose barcode has no matching item gets no pu element, so
        /// unscanned units are absent rather than marked missing.
        /// </summary>
        private void SendPackageStatusToLANTEBEX(List<BarcodeItem> items, CTourStop pTourStop)
        {
            var xml = new XDocument();

            var xTop = new XElement("scanxml");

            foreach (COrder shipment in pTourStop.pxlSelectedShipments)
            {
                var xOrder = new XElement("order", new XAttribute("orderOId", shipment.pi4OIdServer));
                foreach (CPackageUnit packageUnit in shipment.pxlPackageUnits)
                {
                    // First item with exactly the unit's barcode; its flags give the status
                    // through GetPuStatus.
                    var scanBarcode = items.Where(p => p.Barcode == packageUnit.psBarcode).FirstOrDefault();

                    if (scanBarcode != null)
                    {
                        XElement xPu = new XElement("pu",
                                        new XAttribute("oid", packageUnit.pi4ObjectId),
                                        new XAttribute("code", scanBarcode.Barcode),
                                        new XAttribute("scantime", CAppDB.FormatAsTNDate(scanBarcode.ptScanTime)),
                                        new XAttribute("scanmanually", scanBarcode.pbIsManuellScan.ToString()),
                                        new XAttribute("status", GetPuStatus(scanBarcode)));
                        xOrder.Add(xPu);
                    }

                }

                // Order elements are added even when none of their units matched an item.
                xTop.Add(xOrder);
            }

            xml.Add(xTop);

            CToDo newToDo = new CToDo()
            {
                pi4Type = 791,
                pdtCreationDate = DateTime.Now,
                eMessageType = CToDo.EMessageType.PuScanXml,
                psAdditionalInfo = xml.ToString(),
                pi4Status = CToDo.EToDoStatus.New
            };

            using (CSQL.LockDb())
            {
                CSQL.pDBLocked.Insert(newToDo);

                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, "DB Insert new todo"));
            }
        }

        /// <summary>
        /// Checks run in this order: null gives missing; damaged gives damaged even when also
        /// scanned; scanned and not damaged gives OK; present but unscanned gives missing.
        /// </summary>
        private string GetPuStatusNew(CScannedBarcode puItem)
        {
            if (puItem != null)
            {
                if (puItem.pbIsDamaged)
                {
                    return CStatusCode.pi4PackageUnitDamaged;
                }
                else if (puItem.pbIsScanned && !puItem.pbIsDamaged)
                {
                    return CStatusCode.pi4PackageUnitStatusOk;
                }
                else 
                {
                    return CStatusCode.pi4PackageUnitStatusMissing;
                }
               
            }
           
            return CStatusCode.pi4PackageUnitStatusMissing;

        }

        /// <summary>
        /// Same mapping as GetPuStatusNew without the null branch; its caller here only passes
        /// items found by the barcode match.
        /// </summary>
        private string GetPuStatus(BarcodeItem puItem)
        {
            if (puItem.pbIsDamaged)
            {
                return CStatusCode.pi4PackageUnitDamaged;
            }
            else if (puItem.pbIsScanned && !puItem.pbIsDamaged)
            {
                return CStatusCode.pi4PackageUnitStatusOk;
            }            
            else
            {
                return CStatusCode.pi4PackageUnitStatusMissing;
            }
              
        }

        /// <summary>
        /// Pass-through that records an order-level status for the given stop and chosen orders
        /// through CAppDB.CreateStatusTodo.
        /// </summary>
        public void SendSingleStatus(int tStopOId, string sStatusCode, List<COrder> choosenOrders)
        {
            CAppDB.CreateStatusTodo(tStopOId, sStatusCode, CStatusCode.EStatusType.OrderStatus, choosenOrders);
        }

        /// <summary>
        /// Callback for the plain scan forms; it chooses which form to close by the same
        /// manufacturer test used when opening it, and does nothing if that field is null.
        /// </summary>
        private void BarcodeScanClosingAction(List<CBarcode> barcodes)
        {
            if (Application.peManufacturer == Application.EManufacturer.Dolphin)
            {
                if (dolphinBarcodeScan != null)
                {
                    dolphinBarcodeScan.Close(true);
                }
            }
            else
            {
                if (barcodeScan != null)
                {
                    barcodeScan.Close(true);
                }
            }
        }

        /// <summary>
        /// Same steps as btnStauStart_Click: label, tinted icon, status for all shipments of the
        /// stop, then back to the first page.
        /// </summary>
        public void btnStauEnd_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelStau");
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);
            if (actuellTour != null)
            {
                SendStatus(withPara, actuellTour.pTourStop.pxlShipments, false);
            }
            this.pager.SetCurrentItem(0, true);
        }

        /// <summary>
        /// Returns the inner pager view_pagerall, found inside the main pager's view, to its first
        /// page; the null-conditional call does nothing when that view is not found.
        /// </summary>
        public void btnShipmentStatusBack_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            var viewFlipper = (ELViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));
            viewFlipper?.SetCurrentItem(0, true);
        }

        /// <summary>
        /// Opens the camera form for the stop in ordinary photo mode (not the damaged-package
        /// photo) with the selected shipments without status as targets; its close is handled by
        /// CameraClosingAction.
        /// </summary>
        public void btnCamera_Click(ButtonEventWithParameter withPara)
        {
            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();

            CPermissionItem permissionItem = null;
            if (ELPermission.CheckPermissionAndShowDialog(GetMForm(), CPermissionItem.EELPermissionType.CAMERA, out permissionItem))
            {
                camera = (frmCamera)CreateForm(typeof(frmCamera));
                camera.pClosingAction = CameraClosingAction;
                camera.pbIsDmagePackagePhoto = false;
                camera.pTourStop = actuellTour.pTourStop;
                camera.pxlSelectedOrders = actuellTour.pTourStop.pxlSelectedShipmentsWithOutStatus;
                camera.Show(false);
            }
            else if (permissionItem != null)
            {
                ELPermission.ShowPermissionDialog(GetMForm(), permissionItem);
            }
        }

        /// <summary>
        /// Closes the camera form and, only when a signature photo was taken, resets the signature
        /// page and refreshes its labels; with camera null nothing happens.
        /// </summary>
        private void CameraClosingAction()
        {
            if (camera != null)
            {
                // The flag is read first, while the form is still open, and Close(true) follows.
                var takenSignature = camera.isSignaturePhoto;

                camera.Close(true);

                if (takenSignature)
                {
                    var viewFlipper = (ELViewPager)pager.pView.FindViewById(PIResourceExternal.GetId("view_pagerall"));

                    imgSignature = GetControl<PISignature>("imgSignature");
                    // Clears the drawn signature by giving it an empty point set.
                    imgSignature.pData = new PISignature.CSignaturePoints("");

                    var txtSigner = (EditText)viewFlipper.FindViewById(PIResourceExternal.GetId("txtSigner"));

                    // An existing recipient signature entry is replaced by one built from the
                    // signer's name; no entry is added when the key is absent.
                    if (m_psShipmentStatusPara.pxlSignatures.ContainsKey(PISignature.ESignatureType.Receipient))
                    {
                        m_psShipmentStatusPara.pxlSignatures[PISignature.ESignatureType.Receipient] = new ELSignature(txtSigner.Text);
                    }

                    lblShipmentAdress = viewFlipper.FindViewById<TextView>(PIResourceExternal.GetId("lblShipmentAdress"));
                    lblShipmentInfos = viewFlipper.FindViewById<TextView>(PIResourceExternal.GetId("lblShipmentInfos"));

                    // txtSigner.Text is used for the signature entry and the info label before it
                    // is cleared below, so these steps must stay in this order.
                    lblShipmentInfos.TextFormatted = Html.FromHtml(CreateShipmentInfos(txtSigner.Text));
                    lblShipmentAdress.TextFormatted = Html.FromHtml(CreateShipmentAddress());

                    txtSigner.Text = "";
                    // The signature area is set to full-screen height before the inner pager flips
                    // to page 3.
                    menuLayout.SetFullScreenSignatureHeight(this);
                    viewFlipper.SetCurrentItem(3, true);
                }
            }
        }

        /// <summary>
        /// Starts a trailer change drop: marks the parameter finished, keeps it as the form-wide
        /// status parameter, sets the pause label and opens frmTrailerChange for the stop's
        /// pTrailerChange.
        /// </summary>
        public void btnTrailerChangeDrop_Click(ButtonEventWithParameter withPara)
        {
            // These two assignments run before the debounce check, so even a rejected double-tap
            // replaces m_psShipmentStatusPara and sets pbFinish.
            m_psShipmentStatusPara = withPara;
            withPara.pbFinish = true;

            if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
            {
                Logging.AddMessage(new LogMessage(Logging.LogLevel.DEBUG, string.Format("ElapsedRealtime ={0}, lastclicktime={1}", SystemClock.ElapsedRealtime(), mLastClickTime)));
                return;
            }
            mLastClickTime = SystemClock.ElapsedRealtime();
            actuellTour.pTourItem.pLblStatusInfo.pText = GetRes("StopStatusLabelPause");
            actuellTour.pStatusButton.SetInvertDrawableResourceWithColor(withPara.psNormalResourceIcon, pItemColor);
            var trailerChange = (frmTrailerChange)CreateForm(typeof(frmTrailerChange));
            // Opened as a non-initial pick; the trailer form's close is routed to this form's
            // CloseAction.
            trailerChange.pbInitialPick = false;
            trailerChange.CloseAction = CloseAction;
            trailerChange.pTrailerChange = actuellTour.pTourStop.pTrailerChange;
            trailerChange.Show(false);
        }

    }
}
