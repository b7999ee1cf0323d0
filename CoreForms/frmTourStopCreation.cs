/*
 * Builds a form listing tour stops to add. InitForm initialises the list layout with its update
 * and normal-view callbacks and then fills it. Each CTourStop becomes a DataItemTourStopView row.
 * A missing or empty stop list yields one placeholder stop named from the TourStopLabel resource.
 * Thread lists come from the shared Application collections.
 */
using System;
using System.Collections.Generic;
using DatabaseLib;
using GUILayer;
using static GUILayer.PILayoutListForAddTourStop;
using Fennenix.Mobil.BaseLib;
using System.Threading;
using ThreadInterface;

namespace CoreForms
{
    public class frmTourStopCreation : PIForm
    {
        private PILabel lblAddTourStop;
        private PILabel lblTitle;
        private PIButton btnAddTourStop;
        private PILayoutListForAddTourStop lstTourStops;

        private List<CTourStop> pxlTourStopList;

        public override void InitForm()
        {
            lstTourStops.InitLayout("add_tourstop", PILayoutListForAddTourStop.EOrderViewType.Normal, UpdateAction);
            lstTourStops.pShowNormalViewAction = ShowNormalTourStopView;

            FillTourStops();
        }
        private void FillTourStops()
        {
            // Only this method assigns the private list. In the shown code it stays empty, so the
            // placeholder branch runs.
            if (pxlTourStopList == null)
            {
                pxlTourStopList = new List<CTourStop>();
            }

            if (pxlTourStopList.Count == 0)
            {
                CTourStop tStop = new CTourStop();
                // Both format arguments are 1, so every numbered placeholder in the resource text
                // becomes 1.
                tStop.psName = string.Format(GetRes("TourStopLabel"), 1, 1);
                lstTourStops.Add(new DataItemTourStopView(tStop));
            }
            else
            {
                foreach (CTourStop item in pxlTourStopList)
                {
                    lstTourStops.Add(new DataItemTourStopView(item));
                }
            }
        }

        private void ShowNormalTourStopView(DataItemTourStop arg1, PILayoutListForAddTourStop arg2, Action arg3)
        {

        }
        private void UpdateAction()
        {

        }

        public override int FormTag
        {
            get { return 12342123; }
        }


        public override List<Thread> AllApplicationThreads()
        {
            // Returns the shared Application list itself, not a copy, so callers see and change
            // the same collection.
            return Application.allThreads;
        }

        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }
        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId)
        {
            
        }
    }

    public class DataItemTourStopView : DataItemTourStop
    {
        public CTourStop pTourStop { get; set; }

        /// <summary>
        /// Stores the given stop without copying it. The row and the caller share one CTourStop
        /// instance.
        /// </summary>
        public DataItemTourStopView(CTourStop item)
        {
            this.pTourStop = item;
        }
    }
}
