/*
 * Two plain data holders. InternSLTransStatus gathers the fields of one internal status record:
 * type, coordinates, status code, shipment and tour stop ids, dates, signatures, signers, reason
 * and position changes. PIGeoCoordinateData carries one position fix with accuracy, provider type
 * and site.
 */
using System.Collections.Generic;
using ELGeoLocationLib;
using TSPuStatus;

namespace GUILayer
{
    public class InternSLTransStatus
    {
        public DatabaseLib.CStatus.EInternStatusType eType { get; set; }
        public bool pbCustomerMessageStatus { get; set; }
        public string psLANTEBEXIds { get; set; }
        public string psmessage { get; set; }
        public string pslatitude { get; set; }
        public string pslongitude { get; set; }
        public string pssStatusCode { get; set; }
        public int pi4shipmentId { get; set; }
        public int pi4i4GeoType { get; set; }
        public int pi4i4GeoAccuracy { get; set; }
        public int pi4extraValue { get; set; }
        public int pi4extraValue2 { get; set; }
        public string psFinishOrderDate { get; set; }
        public string psCreationDate { get; set; }
        public string psSignatureVector { get; set; }
        public string pslPuStatus { get; set; }
        public string psSigner { get; set; }
        public string psSignerReceipient { get; set; }
        public string psSignatureReceipient { get; set; }
        public string psSignerDriver { get; set; }
        public string psSignatureDriver { get; set; }
        public string psReason { get; set; }
        public int pi4TourStopOId { get; set; }
        /// <summary>
        /// Created empty by the constructor so entries can be added without a null check; keys and
        /// values are both ints.
        /// </summary>
        public Dictionary<int, int> dictPostionChange { get; set; }
 
        public InternSLTransStatus()
        {
            dictPostionChange = new Dictionary<int, int>();
        }
    }

    public class PIGeoCoordinateData
    {
        public double psLongitude { get; set; }
        public double psLatitude { get; set; }
        public string psSite { get; set; }

        /// <summary>
        /// A float, unlike the integer accuracy field kept in InternSLTransStatus.
        /// </summary>
        public float pfAccuracy { get; set; }

        public int piProviderType { get; set; }

    }
}
