using System.Collections.Generic;
using DatabaseLib;
using static DatabaseLib.CStatusCode;
using static GUILayer.PISignature;

namespace CoreForms
{
    /// <summary>
    ///     Each method for each button with custom parameters of the clicked button
    /// </summary>
    public class ButtonEventWithParameter : Java.Lang.Object
    {
        /// <summary>
        ///     Order type can be Tour or ShipHandling
        /// </summary>
        public COrder.EOrderType peOrderType { get; set; }


        /// <summary>
        ///     Status code for the long click event (Unloading for button open order) and ships the orders
        /// </summary>
        public string psStatusCode { get; set; }


        /// <summary>
        ///     only used in Button Open store and only for loading mode - sets status loading of this store
        /// </summary>
        public string psStatusCodeLoading { get; set; }

        /// <summary>
        ///     extra optinal Value - will be used if we wan't to especially call the Button Status click event with an extra
        ///     button tag
        /// </summary>
        public string psExtraValue { get; set; }

        /// <summary>
        ///     second extra value
        /// </summary>
        public string psExtraValue2 { get; set; }

        /// <summary>
        ///     If we want to create a status this is true oder if a status already exist this is false
        /// </summary>
        public bool pbCreateStatus { get; set; }


        /// <summary>
        ///     has the store loading status
        /// </summary>
        public bool pbHasLoadingStatus { get; set; }


        /// <summary>
        ///     Finish the activity after the action is complete
        /// </summary>
        public bool pbFinish { get; set; }


        /// <summary>
        ///     no additional confirm dialog will ne showed
        /// </summary>
        public bool pbHiddenStatus { get; set; }


        /// <summary>
        ///     Set to true to ship the orders
        /// </summary>
        public bool pbShipStatus { get; set; }

        /// <summary>
        ///     Set to true to show a camera if status will be saved
        /// </summary>
        public bool pbShowCamera { get; set; }

        /// <summary>
        ///     Set to true to show a signature if the status will be saved
        /// </summary>
        public bool pbShowSignature { get; set; }


        /// <summary>
        ///     shows up signature field for the driver
        /// </summary>
        public bool pbShowDriverSignature { get; set; }


        /// <summary>
        ///     shows an input field for a freetext as optional field
        /// </summary>
        public bool pbShowFreeText { get; set; }


        /// <summary>
        ///     all signature of an order
        /// </summary>
        public Dictionary<GUILayer.PISignature.ESignatureType, ELSignature> pxlSignatures { get; set; }

        /// <summary>
        ///     If we which to show an icon this is the resource drawable icon (in status-drop-dialog)
        /// </summary>
        public string psResourceIcon { get; set; }

        /// <summary>
        ///     This is the icon after a status was successfully transmitted
        /// </summary>
        public string psNormalResourceIcon { get; set; }


        /// <summary>
        ///     StatusType - several clickevents of a button can be handled by just setting this flag; which ones depends on the
        ///     status type
        /// </summary>
        public EStatusType peStatusType { get; set; }


        /// <summary>
        ///     clickevent is handled with the statustype (method can be overridden of you wan't a special one or you are
        ///     prohibit)
        /// </summary>
        public string psClickEvent { get; set; }


        /// <summary>
        ///     cancel clickevent as a second parameter
        /// </summary>
        public string psCancelClickEvent { get; set; }


        /// <summary>
        ///     needed for choosing an activity to show up a signature dialog
        /// </summary>
        public GUILayer.PISignature.ESignatureType peSignatureType { get; set; }

        /// <summary>
        ///     Reason to set the driver status for this particular order
        /// </summary>
        public string psReason { get; set; }
        /// <summary>
        /// Selects which signature screen variant is shown: signature only, with document, or with
        /// document and photo.
        /// </summary>
        public ESignatureView peSignatureView { get; set; }

        /// <summary>
        /// Parameterless constructor so instances can be created empty and filled through the
        /// property setters; every flag starts false and every string and the signature dictionary
        /// start null.
        /// </summary>
        public ButtonEventWithParameter()
        {
        }
    }
}
