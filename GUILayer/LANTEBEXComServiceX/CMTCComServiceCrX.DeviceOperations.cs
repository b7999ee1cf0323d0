/*
 * Blocking SOAP calls for the device service, plus the XML-mapped enums, completion delegates and
 * completion event argument types of that service. Each operation packs its arguments into an
 * object array in signature order and passes it, with the operation name, to
 * SoapHttpClientProtocol.Invoke. Invoke serializes them as literal, wrapped document XML and
 * returns the deserialized reply, whose first slot holds the string answer. The event argument
 * classes hold the result array of an asynchronous call and guard every read with
 * RaiseExceptionIfNecessary, so a failed or cancelled call throws instead of yielding a value.
 * Missing-documentation warnings are off for the whole file and restored at its end.
 */
#pragma warning disable 1591

namespace GUILayer.LANTEBEXComServiceX {
    using System.ComponentModel;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// The blocking operations that PIDevice calls, in the form of the generated ones beside them:
    /// counter and its Specified flag, the driver, the operation's own object if it has one, and
    /// the culture name, answered by one string (cipher text of ELCryptograph, except where the
    /// caller sends and reads plain text). The contract of these operations is IMTCComServiceCrX.
    /// </summary>
    public partial class CMTCComServiceCrX : SoapHttpClientProtocol {

        /// <summary>
        /// Returns true only for a URL whose host is localhost, in any letter case, and whose port
        /// is 1024 or higher; null or empty gives false, and a string the Uri constructor rejects
        /// throws. Example: a localhost URL on port 8080 gives true, while one with no port uses
        /// the scheme default, 80 for http, and gives false.
        /// </summary>
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The first attribute argument is the SOAPAction header the server dispatches on. The
        /// request wrapper element is named after the operation, and its children follow the
        /// parameter order below, written literally by XmlSerializer.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetUpdateOrdersForDriverWithTourStop", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetUpdateOrdersForDriverWithTourStop(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Invoke finds this method's SOAP mapping by the name string, so it must equal the C#
            // method name. The array must list the arguments in signature order, Specified flag
            // included; the serializer reads that flag to decide whether to write the counter
            // element.
            object[] results = this.Invoke("GetUpdateOrdersForDriverWithTourStop", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            // The reply has no out parameters, so slot 0 holds the whole answer; a nil return
            // element arrives as null.
            return ((string)(results[0]));
        }

        /// <summary>
        /// TrailerChange sends SLTrailer between the driver and the culture name, matching the
        /// parameter order; because of IsNullable, a null trailer is written as a nil element
        /// instead of being left out.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/TrailerChange", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string TrailerChange(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] CMTCSLTrailer SLTrailer, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Blocks the calling thread until the reply arrives or the protocol's Timeout runs
            // out; a SOAP fault comes back as a SoapException and a transport failure as a
            // WebException.
            object[] results = this.Invoke("TrailerChange", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLTrailer, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// SetPrivacyStatementToLANTEBEX adds an SLPrivacy element after the driver element, in the
        /// same position as the other single-object operations.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/SetPrivacyStatementToLANTEBEX", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string SetPrivacyStatementToLANTEBEX(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] CMTCSLPrivacy SLPrivacy, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Each slot is written as the element of the parameter at the same position, so the
            // array order must match the five-parameter signature.
            object[] results = this.Invoke("SetPrivacyStatementToLANTEBEX", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLPrivacy, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// InsertPuStatusFromDevice carries no object of its own; the request holds only the
        /// counter, the driver and the culture name.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/InsertPuStatusFromDevice", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string InsertPuStatusFromDevice(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // When i4ObjCtrlReloadCounterSpecified is false, the counter element is left out of
            // the request whatever value i4ObjCtrlReloadCounter holds.
            object[] results = this.Invoke("InsertPuStatusFromDevice", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// Like the other four-argument operations, the request body holds only the counter, what
        /// SLDriver serializes to and the culture name.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/LANTEBEXLogAppPermissions", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string LANTEBEXLogAppPermissions(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // The cast meets only a string or null, since the return value is deserialized as the
            // declared string return type.
            object[] results = this.Invoke("LANTEBEXLogAppPermissions", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// GetMobileTrackSettings uses the same four-element request; the answer is returned
        /// untouched as the string the server sent, with no parsing here.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetMobileTrackSettings", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetMobileTrackSettings(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // A null SLDriver is still sent, as a nil element, since the parameter is marked
            // IsNullable.
            object[] results = this.Invoke("GetMobileTrackSettings", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// The operation name GetStoragemeans appears in the action, the Invoke call and the method
        /// name, and all three must use the same spelling.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetStoragemeans", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetStoragemeans(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Any exception from Invoke, fault or network, passes straight to the caller; nothing
            // here catches or retries.
            object[] results = this.Invoke("GetStoragemeans", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// GetHandlingInstructionImages sends an SLHandlingInstruction element after the driver
        /// element; either may be sent as nil.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetHandlingInstructionImages", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetHandlingInstructionImages(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] CMTCSLHandlingInstruction SLHandlingInstruction, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Slot order is counter, flag, driver, instruction, culture, exactly as declared.
            object[] results = this.Invoke("GetHandlingInstructionImages", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLHandlingInstruction, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// SetMessageToLANTEBEX and GetDriverMessages share the CMTCSLMessage parameter type, so a
        /// change to that type alters the request of both operations.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/SetMessageToLANTEBEX", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string SetMessageToLANTEBEX(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] CMTCSLMessage SLMessage, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Invoke serializes the request, posts it to the Url set on the protocol and
            // deserializes the reply before returning.
            object[] results = this.Invoke("SetMessageToLANTEBEX", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLMessage, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// GetHandlingInstructions has the plain four-element request, while
        /// GetHandlingInstructionImages also takes an instruction object.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetHandlingInstructions", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetHandlingInstructions(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Slot 0 is null when the server returns a nil element, so the caller must test for
            // null before using it.
            object[] results = this.Invoke("GetHandlingInstructions", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// The literal and wrapped settings fix the element layout of the body; the request and
        /// response namespaces come from this attribute as well.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetDriverOUSetting", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetDriverOUSetting(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // The name passed to Invoke selects both the action header and the parameter mapping
            // built from this method's attributes.
            object[] results = this.Invoke("GetDriverOUSetting", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// SendDeviceStateInfoToLANTEBEX sends an SLDeviceStateInfo element after the driver; as
        /// with the other object parameters, null is written as nil.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/SendDeviceStateInfoToLANTEBEX", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string SendDeviceStateInfoToLANTEBEX(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] CMTCSLDeviceStateInfo SLDeviceStateInfo, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // The reply text is returned as received; this class neither checks nor decodes it.
            object[] results = this.Invoke("SendDeviceStateInfoToLANTEBEX", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLDeviceStateInfo, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// The namespaces in this attribute, not the XmlType namespaces of the enums below, set the
        /// namespace of the request and response wrapper elements.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetDemoDataOU", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetDemoDataOU(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Slot 0 goes through a reference cast, so a null answer passes through instead of
            // throwing.
            object[] results = this.Invoke("GetDemoDataOU", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// The operation name is also the wrapper element name, so it must match the contract's
        /// spelling exactly, letter case included.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetLANTEBEXAppBinarySettingGeneral", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetLANTEBEXAppBinarySettingGeneral(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Blocks until the reply is read; called from the UI thread, it holds that thread for
            // the whole round trip.
            object[] results = this.Invoke("GetLANTEBEXAppBinarySettingGeneral", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// UpdateDeviceNumber and RegisterDeviceStd below share the four-element request with no
        /// extra object.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/UpdateDeviceNumber", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string UpdateDeviceNumber(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // The Specified flag is in the array for Invoke but marked XmlIgnore, so it never
            // appears as an element of its own.
            object[] results = this.Invoke("UpdateDeviceNumber", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// RegisterDeviceByPhoneNumberX further down is a separate operation, with its own action
        /// and the same four parameters.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/RegisterDeviceStd", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string RegisterDeviceStd(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // A SOAP fault from the server surfaces here as a SoapException carrying the fault
            // text.
            object[] results = this.Invoke("RegisterDeviceStd", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// StornoTourStop takes no tour stop object; the request holds only the counter, the driver
        /// and the culture name.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/StornoTourStop", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string StornoTourStop(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // The counter value is sent as given; this method neither reads nor changes any stored
            // counter.
            object[] results = this.Invoke("StornoTourStop", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// ChangeTourStopOrder sends a CMTCSLTransportOrder after the driver;
        /// GetTransportOrderWithNumber and UpdateOrdersForDriver take the same type in the same
        /// position.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/ChangeTourStopOrder", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string ChangeTourStopOrder(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] CMTCSLTransportOrder SLTransportOrder, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Each entry is written as the element of the parameter at its position, so the driver
            // and order entries must not change places.
            object[] results = this.Invoke("ChangeTourStopOrder", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLTransportOrder, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// GetDriverMessages sends a CMTCSLMessage next to the driver, the same type that
        /// SetMessageToLANTEBEX sends.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetDriverMessages", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetDriverMessages(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] CMTCSLMessage SLMessage, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // A nil answer is returned as null rather than as an empty string.
            object[] results = this.Invoke("GetDriverMessages", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLMessage, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// AddGeoTrackingCoordinates sends an SLGeoTrack after the driver; each call is one
        /// blocking round trip.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/AddGeoTrackingCoordinates", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string AddGeoTrackingCoordinates(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] CMTCSLGeoTrack SLGeoTrack, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // A transport failure, for example no network, throws a WebException out of this call.
            object[] results = this.Invoke("AddGeoTrackingCoordinates", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLGeoTrack, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// SendLogfileToLANTEBEX has no log file parameter; the request is counter, driver and
        /// culture name only.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/SendLogfileToLANTEBEX", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string SendLogfileToLANTEBEX(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // The returned string is the only result; the reply array holds no out values.
            object[] results = this.Invoke("SendLogfileToLANTEBEX", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// RegisterDeviceByPhoneNumberX uses the four-element request like RegisterDeviceStd; the
        /// two differ only in action and operation name.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/RegisterDeviceByPhoneNumberX", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string RegisterDeviceByPhoneNumberX(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // The operation name given to Invoke must match the method name, or Invoke cannot find
            // the mapping to serialize with.
            object[] results = this.Invoke("RegisterDeviceByPhoneNumberX", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// GetOrdersForDriverWithTourStop and GetUpdateOrdersForDriverWithTourStop share the same
        /// four parameters but are separate operations with separate actions.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetOrdersForDriverWithTourStop", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetOrdersForDriverWithTourStop(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Returns whatever string the server wrote, or null for a nil element.
            object[] results = this.Invoke("GetOrdersForDriverWithTourStop", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// GetTransportOrderWithNumber sends the order object after the driver; null for either
        /// goes out as a nil element.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetTransportOrderWithNumber", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetTransportOrderWithNumber(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] CMTCSLTransportOrder SLTransportOrder, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // The five entries follow the declared parameter order, with the order object fourth.
            object[] results = this.Invoke("GetTransportOrderWithNumber", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLTransportOrder, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// In the wrapped request, the element for the status object is named after the parameter
        /// SLTransStatus, so that name must match the contract.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/InsertStatusFromDevice", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string InsertStatusFromDevice(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] CMTCSLTransportStatus SLTransStatus, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Server faults and transport errors are thrown to the caller unhandled.
            object[] results = this.Invoke("InsertStatusFromDevice", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLTransStatus, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// GetMessageFromLANTEBEX has no message parameter, unlike GetDriverMessages, which also
        /// sends a CMTCSLMessage.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetMessageFromLANTEBEX", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetMessageFromLANTEBEX(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Only slot 0 of the reply is read, since the operation declares a single string
            // return.
            object[] results = this.Invoke("GetMessageFromLANTEBEX", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// InsertBackupToLANTEBEX carries no backup object of its own; the request is counter,
        /// driver and culture name.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/InsertBackupToLANTEBEX", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string InsertBackupToLANTEBEX(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // The call is synchronous and returns only after the full reply has been deserialized.
            object[] results = this.Invoke("InsertBackupToLANTEBEX", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// UpdateOrdersForDriver sends a CMTCSLTransportOrder after the driver, like
        /// ChangeTourStopOrder and GetTransportOrderWithNumber.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/UpdateOrdersForDriver", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string UpdateOrdersForDriver(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] CMTCSLTransportOrder SLTransportOrder, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // A change to the parameter list must be made in the signature and in this array
            // together, in the same order.
            object[] results = this.Invoke("UpdateOrdersForDriver", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLTransportOrder, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// InsertShipmentImageToLANTEBEX sends an SLImage after the driver; everything the image
        /// object holds is serialized into this one request.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/InsertShipmentImageToLANTEBEX", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string InsertShipmentImageToLANTEBEX(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] CMTCSLImage SLImage, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // The image goes out in one blocking request, so the call lasts as long as the upload
            // and is bounded by the protocol's Timeout.
            object[] results = this.Invoke("InsertShipmentImageToLANTEBEX", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLImage, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// GetDriverWithOU has the four-element request, like the other driver operations here.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetDriverWithOU", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetDriverWithOU(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // The counter flag decides whether the counter element is written at all; the driver
            // element is written even when it is null.
            object[] results = this.Invoke("GetDriverWithOU", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// The name IsDriverAuhorized appears in the action, the Invoke call and the method name,
        /// and all three must stay identical.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/IsDriverAuhorized", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string IsDriverAuhorized(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // The answer is a string, not a bool; its meaning is left to the caller.
            object[] results = this.Invoke("IsDriverAuhorized", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// UpdateMessagesForDriver takes no message object, unlike SetMessageToLANTEBEX; its
        /// request is counter, driver and culture name.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/UpdateMessagesForDriver", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string UpdateMessagesForDriver(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Returns the reply string as received, or null for a nil element.
            object[] results = this.Invoke("UpdateMessagesForDriver", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }

        /// <summary>
        /// GetAllScanProcForDriverKM also has a completed-event delegate with its own event
        /// argument type below, whose Result reads the same single string.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetAllScanProcForDriverKM", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetAllScanProcForDriverKM(int i4ObjCtrlReloadCounter, [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified, [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver, [XmlElement(IsNullable = true)] string xsCultureInfoName) {
            // Slot 0 is the operation's string return; the flag in slot 1 of the request array is
            // never sent as an element.
            object[] results = this.Invoke("GetAllScanProcForDriverKM", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName });
            return ((string)(results[0]));
        }
    }

    /// <summary>
    /// Maps a nested enum of the service contract by its dotted XML type name and the data contract
    /// namespace; XmlSerializer writes the member names, NoError or Error, not their numbers.
    /// </summary>
    [XmlType(TypeName = "CMTCSLPVTMUser.eErrCodes", Namespace = "http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public enum CMTCSLPVTMUsereErrCodes { NoError, Error }

    /// <summary>
    /// Member names are what travel on the wire, so renaming Insert, Update or Delete changes the
    /// XML, while reordering them does not.
    /// </summary>
    [XmlType(TypeName = "CMTCSLPVTMUser.ePVTMMode", Namespace = "http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public enum CMTCSLPVTMUserePVTMMode { Insert, Update, Delete }

    /// <summary>
    /// Driver and Dispatcher must match the contract's member names exactly, letter case included,
    /// or reading a reply that holds them fails.
    /// </summary>
    [XmlType(TypeName = "CMTCSLPVTMUser.eUserRole", Namespace = "http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public enum CMTCSLPVTMUsereUserRole { Driver, Dispatcher }

    /// <summary>
    /// Has the same three modes as CMTCSLPVTMUserePVTMMode but is a distinct XML type, so neither
    /// enum can stand in for the other in serialization.
    /// </summary>
    [XmlType(TypeName = "CMTCSLPVTMOU.ePVTMMode", Namespace = "http://schemas.datacontract.org/2004/07/Fennenix.LANTEBEXComServiceCrX")]
    public enum CMTCSLPVTMOUePVTMMode { Insert, Update, Delete }

    // The events of operations without an Async form are never raised; their handlers take the plain AsyncCompletedEventArgs.
    public delegate void AddBMSInformationsCompletedEventHandler(object sender, AddBMSInformationsCompletedEventArgs e);
    public delegate void AddGeoTrackingCoordinatesCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void AddGeoTrackingOfflineListCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void ChangeTourStopOrderCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    /// <summary>
    /// CloseHallScanKM handlers receive an int result with its Specified flag rather than a string.
    /// </summary>
    public delegate void CloseHallScanKMCompletedEventHandler(object sender, CloseHallScanKMCompletedEventArgs e);
    public delegate void DisableDBPerformanceMeasureCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void DisablePerRequestLoggingCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void EnableDBPerformanceMeasureCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void EnablePerRequestLoggingCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void FlushLogCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void ForceGCCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    /// <summary>
    /// Pairs with GetAllScanProcForDriverKMCompletedEventArgs, whose Result gives the same string
    /// that the blocking GetAllScanProcForDriverKM returns.
    /// </summary>
    public delegate void GetAllScanProcForDriverKMCompletedEventHandler(object sender, GetAllScanProcForDriverKMCompletedEventArgs e);
    public delegate void GetClosestCompoundListCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetDemoDataOUCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetDriverMessagesCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetDriverOUSettingCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetDriverWithOUCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetDriverWithOUScanCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetHEREMapRequestUrlCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetHandlingInstructionImagesCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetHandlingInstructionsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetHubsHallScanKMCompletedEventHandler(object sender, GetHubsHallScanKMCompletedEventArgs e);
    public delegate void GetLANTEBEXAppBinarySettingGeneralCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetLANTEBEXGeoCompoundMappingsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetLatestRouteCalculationCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    /// <summary>
    /// GetLog and GetLogFiles handlers read a string Result; GetLogLevel below reads an unsigned
    /// int with a Specified flag.
    /// </summary>
    public delegate void GetLogCompletedEventHandler(object sender, GetLogCompletedEventArgs e);
    public delegate void GetLogFilesCompletedEventHandler(object sender, GetLogFilesCompletedEventArgs e);
    public delegate void GetLogLevelCompletedEventHandler(object sender, GetLogLevelCompletedEventArgs e);
    public delegate void GetManuellOrderForDriverCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetMessageFromLANTEBEXCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetMobileTrackSettingsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetOrdersForDriverCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetOrdersForDriverWithTourStopCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetRollXMLForTruckLoadingLANTEBEXCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetSignersForOUCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetSignersForOUAndTransportOrderCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetStatusCodeIconsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetStoragemeansCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetTransportOrderWithNumberCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void GetUpdateOrdersForDriverWithTourStopCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    /// <summary>
    /// The three HallScanKM handlers differ: ChangePckg and GetOpenShipments read a string Result,
    /// while StornoScan reads an int with a Specified flag.
    /// </summary>
    public delegate void HallScanKMChangePckgCompletedEventHandler(object sender, HallScanKMChangePckgCompletedEventArgs e);
    public delegate void HallScanKMGetOpenShipmentsCompletedEventHandler(object sender, HallScanKMGetOpenShipmentsCompletedEventArgs e);
    public delegate void HallScanKMStornoScanCompletedEventHandler(object sender, HallScanKMStornoScanCompletedEventArgs e);
    public delegate void HasOpenScanProcForDriverKMCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    /// <summary>
    /// InitObjCtrlReloadCounter handlers read an int result and its Specified flag from slots 0 and
    /// 1.
    /// </summary>
    public delegate void InitObjCtrlReloadCounterCompletedEventHandler(object sender, InitObjCtrlReloadCounterCompletedEventArgs e);
    public delegate void InsertBackupToLANTEBEXCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void InsertDataForMMScanCompletedEventHandler(object sender, InsertDataForMMScanCompletedEventArgs e);
    public delegate void InsertDataForViasitScanCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void InsertHallScanKMCompletedEventHandler(object sender, InsertHallScanKMCompletedEventArgs e);
    public delegate void InsertPuStatusFromDeviceCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void InsertScanMessageFromDeviceAutomotiveCompletedEventHandler(object sender, InsertScanMessageFromDeviceAutomotiveCompletedEventArgs e);
    public delegate void InsertShipmentImageToLANTEBEXCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void InsertStatusFromDeviceCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void InsertVehicleScanPorscheCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    /// <summary>
    /// Handlers for IsDriverAllowDynAssign, IsDriverRelNoValid and IsDriverValidForPhoneNumberLogin
    /// get a string Result, not a bool.
    /// </summary>
    public delegate void IsDriverAllowDynAssignCompletedEventHandler(object sender, IsDriverAllowDynAssignCompletedEventArgs e);
    public delegate void IsDriverAuhorizedCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void IsDriverRelNoValidCompletedEventHandler(object sender, IsDriverRelNoValidCompletedEventArgs e);
    public delegate void IsDriverValidForPhoneNumberLoginCompletedEventHandler(object sender, IsDriverValidForPhoneNumberLoginCompletedEventArgs e);
    /// <summary>
    /// IsUpdateAvailable likewise answers with a string Result that the handler has to interpret.
    /// </summary>
    public delegate void IsUpdateAvailableCompletedEventHandler(object sender, IsUpdateAvailableCompletedEventArgs e);
    public delegate void LANTEBEXLogAppPermissionsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void LoginDriverWithoutPushCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void PVTMOUManagementMDMCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void PVTMUserDriverManagementMDMCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void RegisterDeviceCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void RegisterDeviceByPhoneNumberXCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void RegisterDeviceStdCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    /// <summary>
    /// Only the X form of RegisterDeviceStd has its own event argument type with a Result.
    /// </summary>
    public delegate void RegisterDeviceStdXCompletedEventHandler(object sender, RegisterDeviceStdXCompletedEventArgs e);
    public delegate void ReloadAllObjCtrlCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void RequestFreeScanProcHallScanKMCompletedEventHandler(object sender, RequestFreeScanProcHallScanKMCompletedEventArgs e);
    public delegate void SendDeviceStateInfoToLANTEBEXCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void SendDivisXMLMTCCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    /// <summary>
    /// SendFailedToDoData, SendLoadingScanXMLMTC and SendUnloadingScanXMLMTC handlers read a string
    /// Result, while SendScanXMLMTC and SendDivisXMLMTC get none.
    /// </summary>
    public delegate void SendFailedToDoDataCompletedEventHandler(object sender, SendFailedToDoDataCompletedEventArgs e);
    public delegate void SendLoadingScanXMLMTCCompletedEventHandler(object sender, SendLoadingScanXMLMTCCompletedEventArgs e);
    public delegate void SendLogfileToLANTEBEXCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void SendScanXMLMTCCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void SendUnloadingScanXMLMTCCompletedEventHandler(object sender, SendUnloadingScanXMLMTCCompletedEventArgs e);
    public delegate void SetAlriraStatusCompletedEventHandler(object sender, SetAlriraStatusCompletedEventArgs e);
    public delegate void SetLogLevelCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void SetLongRunRequestCriteriaCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void SetLongRunRequestTimerCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void SetMessageToLANTEBEXCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void SetPrivacyStatementToLANTEBEXCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void SetStateTimerCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    /// <summary>
    /// The Show handlers all get a string Result; reading it for a failed or cancelled call throws.
    /// </summary>
    public delegate void ShowAssemblyInfoCompletedEventHandler(object sender, ShowAssemblyInfoCompletedEventArgs e);
    public delegate void ShowDetailMemoryCompletedEventHandler(object sender, ShowDetailMemoryCompletedEventArgs e);
    public delegate void ShowInfoCompletedEventHandler(object sender, ShowInfoCompletedEventArgs e);
    public delegate void ShowMemoryOverviewCompletedEventHandler(object sender, ShowMemoryOverviewCompletedEventArgs e);
    public delegate void ShowThreadsCompletedEventHandler(object sender, ShowThreadsCompletedEventArgs e);
    public delegate void StopPushForDriverCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void StopPushForScanProcCloseCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void StornoTourStopCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void TrailerChangeCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpdateDeviceNumberCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    /// <summary>
    /// UpdateDeviceNumberX has its own event argument type with a string Result; the
    /// UpdateDeviceNumber handler does not.
    /// </summary>
    public delegate void UpdateDeviceNumberXCompletedEventHandler(object sender, UpdateDeviceNumberXCompletedEventArgs e);
    public delegate void UpdateMessagesForDriverCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpdateOrdersForDriverCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpdateOrdersForDriverTemporaryCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public partial class AddBMSInformationsCompletedEventArgs : AsyncCompletedEventArgs {
        /// <summary>
        /// Holds the reply array of the completed call, stored by reference without a copy; the
        /// Result properties index into it.
        /// </summary>
        private object[] results;
        /// <summary>
        /// The error, cancel flag and user state go to the base class, which the getters consult
        /// before reading any slot.
        /// </summary>
        internal AddBMSInformationsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// RaiseExceptionIfNecessary throws a TargetInvocationException wrapping Error when the
        /// call failed, or an InvalidOperationException when it was cancelled, so a value is
        /// returned only for a completed call.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class CloseHallScanKMCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal CloseHallScanKMCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Slot 0 holds the int and slot 1 whether the server sent it; read the int only when the
        /// flag is true, since a missing element leaves the default.
        /// </summary>
        public int CloseHallScanKMResult { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[0])); } }
        /// <summary>
        /// The flag is guarded by the same check, so it too throws for a failed or cancelled call.
        /// </summary>
        public bool CloseHallScanKMResultSpecified { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[1])); } }
    }

    public partial class GetAllScanProcForDriverKMCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetAllScanProcForDriverKMCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Gives the same string the blocking GetAllScanProcForDriverKM returns, here read from
        /// slot 0 of the asynchronous reply.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class GetHubsHallScanKMCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetHubsHallScanKMCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Each read repeats the error check, so catching the exception once does not make later
        /// reads succeed.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class GetLogCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetLogCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// The cast is a reference cast, so a null slot comes back as null.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class GetLogFilesCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetLogFilesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class GetLogLevelCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal GetLogLevelCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Slot 0 is unboxed as uint, so the reply must carry an unsigned value in that slot.
        /// </summary>
        public uint GetLogLevelResult { get { this.RaiseExceptionIfNecessary(); return ((uint)(this.results[0])); } }
        /// <summary>
        /// False means the server left the level out, and the uint above is then not a value it
        /// sent.
        /// </summary>
        public bool GetLogLevelResultSpecified { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[1])); } }
    }

    public partial class HallScanKMChangePckgCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal HallScanKMChangePckgCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class HallScanKMGetOpenShipmentsCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal HallScanKMGetOpenShipmentsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Like the other string results, this one needs no Specified flag, because a string can be
        /// null.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class HallScanKMStornoScanCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal HallScanKMStornoScanCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// HallScanKMStornoScan answers with an int in slot 0 and its Specified flag in slot 1,
        /// both read after the same error check.
        /// </summary>
        public int HallScanKMStornoScanResult { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[0])); } }
        public bool HallScanKMStornoScanResultSpecified { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[1])); } }
    }

    public partial class InitObjCtrlReloadCounterCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal InitObjCtrlReloadCounterCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Slot 0 is the int counter result, unboxed after the error check.
        /// </summary>
        public int InitObjCtrlReloadCounterResult { get { this.RaiseExceptionIfNecessary(); return ((int)(this.results[0])); } }
        /// <summary>
        /// True only when the server wrote the counter element.
        /// </summary>
        public bool InitObjCtrlReloadCounterResultSpecified { get { this.RaiseExceptionIfNecessary(); return ((bool)(this.results[1])); } }
    }

    public partial class InsertDataForMMScanCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        /// <summary>
        /// The internal constructor lets only code in this assembly create these arguments.
        /// </summary>
        internal InsertDataForMMScanCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class InsertHallScanKMCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal InsertHallScanKMCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class InsertScanMessageFromDeviceAutomotiveCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal InsertScanMessageFromDeviceAutomotiveCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Holds the string result in slot 0; a value of another type there would make the cast
        /// throw an InvalidCastException.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class IsDriverAllowDynAssignCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal IsDriverAllowDynAssignCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// IsDriverAllowDynAssign answers with text, so any yes or no meaning is parsed by the
        /// handler.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class IsDriverRelNoValidCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal IsDriverRelNoValidCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Throws on a failed call before touching slot 0, so a handler that wants no exception
        /// checks Error and Cancelled first.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class IsDriverValidForPhoneNumberLoginCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal IsDriverValidForPhoneNumberLoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class IsUpdateAvailableCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal IsUpdateAvailableCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Update availability is reported as a string; this class does not compare or parse it.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class RegisterDeviceStdXCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal RegisterDeviceStdXCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// RegisterDeviceStdX, unlike RegisterDeviceStd, has a typed result here.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class RequestFreeScanProcHallScanKMCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal RequestFreeScanProcHallScanKMCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class SendFailedToDoDataCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal SendFailedToDoDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class SendLoadingScanXMLMTCCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal SendLoadingScanXMLMTCCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class SendUnloadingScanXMLMTCCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal SendUnloadingScanXMLMTCCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Loading and unloading scan replies use the same single-string layout.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class SetAlriraStatusCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal SetAlriraStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Holds a single string in slot 0, read only after the base check.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class ShowAssemblyInfoCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal ShowAssemblyInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class ShowDetailMemoryCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal ShowDetailMemoryCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class ShowInfoCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal ShowInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class ShowMemoryOverviewCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal ShowMemoryOverviewCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// Reading Result for a cancelled call throws InvalidOperationException instead of
        /// returning null.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class ShowThreadsCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal ShowThreadsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }

    public partial class UpdateDeviceNumberXCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        internal UpdateDeviceNumberXCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) { this.results = results; }
        /// <summary>
        /// UpdateDeviceNumberX delivers its answer here as a string, while the blocking
        /// UpdateDeviceNumber returns its string directly.
        /// </summary>
        public string Result { get { this.RaiseExceptionIfNecessary(); return ((string)(this.results[0])); } }
    }
}

#pragma warning restore 1591
