/*
 * Lists chat messages as rows in a LinearLayout, choosing an incoming or outgoing row layout for
 * each message and striping the background. InitLayout resolves both layouts and creates
 * dataItems, so it runs before Add or Clear. Add appends the item, inflates the matching row, lets
 * pShowNormalViewAction fill it and then attaches it.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Text;
using Android.Graphics;
using static GUILayer.PILayoutListForOrder;

namespace GUILayer
{
    public class PILayoutListForMessage : PIControl
    {
        public int m_pi4ResourceIdIncomingRow;
        public int m_pi4ResourceIdOutgoingRow;
        public List<DataItemMessage> dataItems;

        public LinearLayout pLinearLayoutView { get { return pView as LinearLayout; } }

        private EMessageViewType m_peOrderViewType;

        public Action<DataItemMessage, PILayoutListForMessage> pShowNormalViewAction { get; set; }

        /// <summary>
        /// Only Incomming selects the incoming layout; Outgoing and OutgoingWithPhoto share the
        /// outgoing one.
        /// </summary>
        public enum EMessageViewType
        {
            Incomming = 0,
            Outgoing = 1,
            OutgoingWithPhoto = 2
        }

        public class DataItemMessage
        {
            public EMessageViewType eMessageType { get; set; }

            /// <summary>
            /// Typed as object; the row callback decides how to read it.
            /// </summary>
            public object pMessage { get; set; }

            internal int pi4Row { get; set; }

            public DataItemMessage(object message, EMessageViewType type)
            {
                pMessage = message;
                eMessageType = type;
            }
        }

        private PILayoutListForMessage(PIForm parent, View btn) : base(parent, btn)
        {

        }

        public void InitLayout()
        {
            m_pi4ResourceIdIncomingRow = PIResources.GetLayoutResource("messages_incoming");
            m_pi4ResourceIdOutgoingRow = PIResources.GetLayoutResource("messages_outgoing");
            dataItems = new List<DataItemMessage>();
        }

        public void Clear()
        {
            this.dataItems.Clear();
            this.pLinearLayoutView.RemoveAllViews();
        }

        public void Add(DataItemMessage newItem)
        {
            dataItems.Add(newItem);

            View v = null;

            if (newItem.eMessageType == EMessageViewType.Incomming)
                v = ((Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(m_pi4ResourceIdIncomingRow, pLinearLayoutView, false);
            else
                v = ((Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(m_pi4ResourceIdOutgoingRow, pLinearLayoutView, false);

            // Uses the count after adding, so the first, third and later odd rows are white, and
            // the second, fourth and later even rows get the light tint.
            if (dataItems.Count % 2 == 0)
                v.SetBackgroundColor(Color.ParseColor("#fafbfc"));
            else
                v.SetBackgroundColor(Color.White);

            PILayoutListForMessage layoutControls = FromView<PILayoutListForMessage>(pForm, v);



            // Must be set before Add; it receives the message and the row's wrapped controls.
            pShowNormalViewAction(newItem, layoutControls);


            this.pLinearLayoutView.AddView(v);
        }
    }
}
