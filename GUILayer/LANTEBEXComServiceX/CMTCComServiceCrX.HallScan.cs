#pragma warning disable 1591

namespace GUILayer.LANTEBEXComServiceX {
    public partial class CMTCComServiceCrX : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Convenience overload that passes null as userState. The handler of
        /// GetAllScanProcForDriverKMCompleted then sees a null UserState, so overlapping calls of
        /// this operation cannot be told apart by that token.
        /// </summary>
        public void GetAllScanProcForDriverKMAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName) {
            this.GetAllScanProcForDriverKMAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// Returns at once instead of waiting for the reply. The outcome comes later through
        /// GetAllScanProcForDriverKMCompleted, and a fault from the remote call is delivered in
        /// that event's Error instead of being thrown here.
        /// </summary>
        public void GetAllScanProcForDriverKMAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName, object userState) {
            // Lazy, one-time setup of the completion callback. For example, three back-to-back
            // calls build one delegate on the first call and reuse it for the next two, so the
            // event wiring stays the same for every call.
            if ((this.GetAllScanProcForDriverKMOperationCompleted == null)) {
                this.GetAllScanProcForDriverKMOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllScanProcForDriverKMOperationCompleted);
            }
            // The operation name tells the protocol class which SOAP-attributed method's metadata
            // shapes the request, and the array must follow that method's parameter order. The
            // Specified flag is passed so the serializer can decide whether the counter element is
            // written at all; with false the counter is left out of the request.
            this.InvokeAsync("GetAllScanProcForDriverKM", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName}, this.GetAllScanProcForDriverKMOperationCompleted, userState);
        }
        
        /// <summary>
        /// InvokeAsync posts this callback to the synchronization context captured at the start of
        /// the call, so with a UI context the event handlers run on that thread.
        /// </summary>
        private void OnGetAllScanProcForDriverKMOperationCompleted(object arg) {
            // With no subscriber, the reply and any error or cancellation are dropped without
            // notice.
            if ((this.GetAllScanProcForDriverKMCompleted != null)) {
                // The cast holds because InvokeAsync hands this callback an
                // InvokeCompletedEventArgs.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are passed unchanged into the typed
                // args. The typed args get the raw object[] in the same order that the blocking
                // method unpacks.
                this.GetAllScanProcForDriverKMCompleted(this, new GetAllScanProcForDriverKMCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Blocking call: the thread waits for the whole HTTP round trip, and a SOAP fault or
        /// transport failure surfaces as an exception. The int result is returned through an out
        /// parameter together with its Specified companion, and the method itself returns nothing.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/CloseHallScanKM", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CloseHallScanKM(int i4ObjCtrlReloadCounter, [System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLScanProc SLScanProc, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName, out int CloseHallScanKMResult, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool CloseHallScanKMResultSpecified) {
            // Parameters marked IsNullable=true are sent as nil elements when null instead of
            // being left out. A null SLScanProc therefore still appears in the request.
            object[] results = this.Invoke("CloseHallScanKM", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLScanProc,
                        xsCultureInfoName});
            // The reply is unpacked by position, so results[0] must be the int result.
            CloseHallScanKMResult = ((int)(results[0]));
            // The second reply slot holds the Specified companion. Under the XmlSerializer
            // Specified convention, false means the reply carried no result element, so callers
            // should check this flag before trusting CloseHallScanKMResult.
            CloseHallScanKMResultSpecified = ((bool)(results[1]));
        }
        
        /// <summary>
        /// Passes null as userState, so its completion carries no caller token.
        /// </summary>
        public void CloseHallScanKMAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLScanProc SLScanProc, string xsCultureInfoName) {
            this.CloseHallScanKMAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLScanProc, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// Same lazy callback and argument order as the blocking CloseHallScanKM. The int result
        /// and its flag reach the caller only through CloseHallScanKMCompletedEventArgs.
        /// </summary>
        public void CloseHallScanKMAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLScanProc SLScanProc, string xsCultureInfoName, object userState) {
            if ((this.CloseHallScanKMOperationCompleted == null)) {
                this.CloseHallScanKMOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCloseHallScanKMOperationCompleted);
            }
            // The five arguments keep the blocking method's order: counter, flag, driver, scan
            // process, culture name.
            this.InvokeAsync("CloseHallScanKM", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLScanProc,
                        xsCultureInfoName}, this.CloseHallScanKMOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises CloseHallScanKMCompleted only if someone has subscribed; otherwise the outcome is
        /// lost.
        /// </summary>
        private void OnCloseHallScanKMOperationCompleted(object arg) {
            if ((this.CloseHallScanKMCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CloseHallScanKMCompleted(this, new CloseHallScanKMCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Returns the reply as a string. Because the return element is nullable, a nil reply
        /// arrives as null, so callers must handle null as well as empty text.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/GetHubsHallScanKM", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string GetHubsHallScanKM(int i4ObjCtrlReloadCounter, [System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // Four arguments: unlike CloseHallScanKM, no scan process is sent, only the driver and
            // culture name around the counter pair.
            object[] results = this.Invoke("GetHubsHallScanKM", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName});
            // This is a reference cast, not a conversion, so a null reply element passes through
            // as null.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState to the five-argument overload.
        /// </summary>
        public void GetHubsHallScanKMAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName) {
            this.GetHubsHallScanKMAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// The completed event reached by this call is GetHubsHallScanKMCompleted. The callback
        /// field it creates on first use is shared by all later async calls of this operation.
        /// </summary>
        public void GetHubsHallScanKMAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName, object userState) {
            if ((this.GetHubsHallScanKMOperationCompleted == null)) {
                this.GetHubsHallScanKMOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetHubsHallScanKMOperationCompleted);
            }
            // The argument list must match the blocking GetHubsHallScanKM one for one, because the
            // request is built from that method's metadata.
            this.InvokeAsync("GetHubsHallScanKM", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName}, this.GetHubsHallScanKMOperationCompleted, userState);
        }
        
        /// <summary>
        /// Wraps the framework args into GetHubsHallScanKMCompletedEventArgs; when Error is set,
        /// the results in that object are not a valid reply.
        /// </summary>
        private void OnGetHubsHallScanKMOperationCompleted(object arg) {
            if ((this.GetHubsHallScanKMCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetHubsHallScanKMCompleted(this, new GetHubsHallScanKMCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Sends a Pu object right after the driver, with no scan process, and returns the reply as
        /// a possibly null string.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/HallScanKMChangePckg", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string HallScanKMChangePckg(int i4ObjCtrlReloadCounter, [System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLPu SLPu, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // Order sent: counter, flag, driver, SLPu, culture name. Swapping SLPu and the culture
            // name would break the positional match with the parameters above.
            object[] results = this.Invoke("HallScanKMChangePckg", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLPu,
                        xsCultureInfoName});
            // A nil reply element gives null here.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState overload for HallScanKMChangePckg.
        /// </summary>
        public void HallScanKMChangePckgAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLPu SLPu, string xsCultureInfoName) {
            this.HallScanKMChangePckgAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLPu, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// The callback is built once and then reused. The outcome arrives in
        /// HallScanKMChangePckgCompleted, on the context that was current when this call started.
        /// </summary>
        public void HallScanKMChangePckgAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLPu SLPu, string xsCultureInfoName, object userState) {
            if ((this.HallScanKMChangePckgOperationCompleted == null)) {
                this.HallScanKMChangePckgOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHallScanKMChangePckgOperationCompleted);
            }
            // Same five arguments in the same order as the blocking HallScanKMChangePckg.
            this.InvokeAsync("HallScanKMChangePckg", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLPu,
                        xsCultureInfoName}, this.HallScanKMChangePckgOperationCompleted, userState);
        }
        
        /// <summary>
        /// Only fires HallScanKMChangePckgCompleted when a handler is attached.
        /// </summary>
        private void OnHallScanKMChangePckgOperationCompleted(object arg) {
            if ((this.HallScanKMChangePckgCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HallScanKMChangePckgCompleted(this, new HallScanKMChangePckgCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the driver and a scan-process object and returns the reply as a possibly null
        /// string. The parameter list matches RequestFreeScanProcHallScanKM, so only the operation
        /// name keeps the two calls apart.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/HallScanKMGetOpenShipments", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string HallScanKMGetOpenShipments(int i4ObjCtrlReloadCounter, [System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLScanProc SLScanProc, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // The name string must be HallScanKMGetOpenShipments. Another operation's name with
            // the same parameter list would route the request to that operation without any error.
            object[] results = this.Invoke("HallScanKMGetOpenShipments", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLScanProc,
                        xsCultureInfoName});
            // Null when the reply element is nil.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes null as userState, so handlers get no token for this call.
        /// </summary>
        public void HallScanKMGetOpenShipmentsAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLScanProc SLScanProc, string xsCultureInfoName) {
            this.HallScanKMGetOpenShipmentsAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLScanProc, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// Lazy callback set-up; the outcome is delivered through
        /// HallScanKMGetOpenShipmentsCompleted.
        /// </summary>
        public void HallScanKMGetOpenShipmentsAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLScanProc SLScanProc, string xsCultureInfoName, object userState) {
            if ((this.HallScanKMGetOpenShipmentsOperationCompleted == null)) {
                this.HallScanKMGetOpenShipmentsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHallScanKMGetOpenShipmentsOperationCompleted);
            }
            // Arguments follow the blocking signature: counter, flag, driver, scan process,
            // culture name.
            this.InvokeAsync("HallScanKMGetOpenShipments", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLScanProc,
                        xsCultureInfoName}, this.HallScanKMGetOpenShipmentsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Hands the raw results, error, cancel flag and user state to
        /// HallScanKMGetOpenShipmentsCompletedEventArgs.
        /// </summary>
        private void OnHallScanKMGetOpenShipmentsOperationCompleted(object arg) {
            if ((this.HallScanKMGetOpenShipmentsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HallScanKMGetOpenShipmentsCompleted(this, new HallScanKMGetOpenShipmentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The widest request here, with six arguments: the driver, scan process and Pu objects
        /// together. Like CloseHallScanKM, it returns an int through an out parameter paired with a
        /// Specified flag.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/HallScanKMStornoScan", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void HallScanKMStornoScan(int i4ObjCtrlReloadCounter, [System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLScanProc SLScanProc, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLPu SLPu, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName, out int HallScanKMStornoScanResult, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool HallScanKMStornoScanResultSpecified) {
            // The three object parameters are nullable and go out as nil elements when null. The
            // positions must match the parameter list above.
            object[] results = this.Invoke("HallScanKMStornoScan", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLScanProc,
                        SLPu,
                        xsCultureInfoName});
            // The first reply slot is the int result.
            HallScanKMStornoScanResult = ((int)(results[0]));
            // The second slot tells whether that int was present in the reply; read it before
            // using HallScanKMStornoScanResult.
            HallScanKMStornoScanResultSpecified = ((bool)(results[1]));
        }
        
        /// <summary>
        /// Null userState overload; all six request values are forwarded unchanged.
        /// </summary>
        public void HallScanKMStornoScanAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLScanProc SLScanProc, CMTCSLPu SLPu, string xsCultureInfoName) {
            this.HallScanKMStornoScanAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLScanProc, SLPu, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// One callback per operation, built on the first async call. Its result pair reaches
        /// callers only through HallScanKMStornoScanCompleted.
        /// </summary>
        public void HallScanKMStornoScanAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLScanProc SLScanProc, CMTCSLPu SLPu, string xsCultureInfoName, object userState) {
            if ((this.HallScanKMStornoScanOperationCompleted == null)) {
                this.HallScanKMStornoScanOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHallScanKMStornoScanOperationCompleted);
            }
            // Six arguments in the blocking method's order, with SLPu between the scan process and
            // the culture name.
            this.InvokeAsync("HallScanKMStornoScan", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLScanProc,
                        SLPu,
                        xsCultureInfoName}, this.HallScanKMStornoScanOperationCompleted, userState);
        }
        
        /// <summary>
        /// Skips raising HallScanKMStornoScanCompleted when nothing is subscribed.
        /// </summary>
        private void OnHallScanKMStornoScanOperationCompleted(object arg) {
            if ((this.HallScanKMStornoScanCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HallScanKMStornoScanCompleted(this, new HallScanKMStornoScanCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the same six inputs as HallScanKMStornoScan but returns a nullable string instead
        /// of an int pair.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/InsertHallScanKM", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string InsertHallScanKM(int i4ObjCtrlReloadCounter, [System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLScanProc SLScanProc, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLPu SLPu, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // Argument order: counter, flag, driver, scan process, Pu, culture name.
            object[] results = this.Invoke("InsertHallScanKM", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLScanProc,
                        SLPu,
                        xsCultureInfoName});
            // A nil reply element yields null.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with null userState.
        /// </summary>
        public void InsertHallScanKMAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLScanProc SLScanProc, CMTCSLPu SLPu, string xsCultureInfoName) {
            this.InsertHallScanKMAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLScanProc, SLPu, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// Lazy callback; the reply comes back through InsertHallScanKMCompleted, with faults
        /// delivered in Error.
        /// </summary>
        public void InsertHallScanKMAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLScanProc SLScanProc, CMTCSLPu SLPu, string xsCultureInfoName, object userState) {
            if ((this.InsertHallScanKMOperationCompleted == null)) {
                this.InsertHallScanKMOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInsertHallScanKMOperationCompleted);
            }
            // Must mirror the blocking InsertHallScanKM argument order.
            this.InvokeAsync("InsertHallScanKM", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLScanProc,
                        SLPu,
                        xsCultureInfoName}, this.InsertHallScanKMOperationCompleted, userState);
        }
        
        /// <summary>
        /// Builds InsertHallScanKMCompletedEventArgs from the framework's completion data.
        /// </summary>
        private void OnInsertHallScanKMOperationCompleted(object arg) {
            if ((this.InsertHallScanKMCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InsertHallScanKMCompleted(this, new InsertHallScanKMCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Driver and scan process in, nullable string out; the shape is the same as
        /// HallScanKMGetOpenShipments.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/RequestFreeScanProcHallScanKM", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string RequestFreeScanProcHallScanKM(int i4ObjCtrlReloadCounter, [System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLScanProc SLScanProc, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // Five arguments; the operation name is the only thing that tells this request apart
            // from HallScanKMGetOpenShipments.
            object[] results = this.Invoke("RequestFreeScanProcHallScanKM", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLScanProc,
                        xsCultureInfoName});
            // Null when the reply element is nil.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes null as userState.
        /// </summary>
        public void RequestFreeScanProcHallScanKMAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLScanProc SLScanProc, string xsCultureInfoName) {
            this.RequestFreeScanProcHallScanKMAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLScanProc, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// The callback field is filled on the first async call and reused; the outcome is
        /// delivered through RequestFreeScanProcHallScanKMCompleted.
        /// </summary>
        public void RequestFreeScanProcHallScanKMAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLScanProc SLScanProc, string xsCultureInfoName, object userState) {
            if ((this.RequestFreeScanProcHallScanKMOperationCompleted == null)) {
                this.RequestFreeScanProcHallScanKMOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRequestFreeScanProcHallScanKMOperationCompleted);
            }
            // Same argument order as the blocking RequestFreeScanProcHallScanKM.
            this.InvokeAsync("RequestFreeScanProcHallScanKM", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLScanProc,
                        xsCultureInfoName}, this.RequestFreeScanProcHallScanKMOperationCompleted, userState);
        }
        
        /// <summary>
        /// Fires only when a handler is attached.
        /// </summary>
        private void OnRequestFreeScanProcHallScanKMOperationCompleted(object arg) {
            if ((this.RequestFreeScanProcHallScanKMCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RequestFreeScanProcHallScanKMCompleted(this, new RequestFreeScanProcHallScanKMCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends only the shared four values (counter, flag, driver, culture name) and returns a
        /// nullable string.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/RegisterDeviceStdX", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string RegisterDeviceStdX(int i4ObjCtrlReloadCounter, [System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // The same four-value list is used by UpdateDeviceNumberX, so the name string alone
            // selects the remote operation.
            object[] results = this.Invoke("RegisterDeviceStdX", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName});
            // A nil reply element gives null.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Null userState overload.
        /// </summary>
        public void RegisterDeviceStdXAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName) {
            this.RegisterDeviceStdXAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// Lazy callback set-up; the reply is delivered in RegisterDeviceStdXCompleted.
        /// </summary>
        public void RegisterDeviceStdXAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName, object userState) {
            if ((this.RegisterDeviceStdXOperationCompleted == null)) {
                this.RegisterDeviceStdXOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterDeviceStdXOperationCompleted);
            }
            // Matches the blocking RegisterDeviceStdX argument order.
            this.InvokeAsync("RegisterDeviceStdX", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName}, this.RegisterDeviceStdXOperationCompleted, userState);
        }
        
        /// <summary>
        /// Wraps the framework's completion data into RegisterDeviceStdXCompletedEventArgs.
        /// </summary>
        private void OnRegisterDeviceStdXOperationCompleted(object arg) {
            if ((this.RegisterDeviceStdXCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisterDeviceStdXCompleted(this, new RegisterDeviceStdXCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same four inputs and nullable string result as RegisterDeviceStdX; only the SOAP action
        /// and operation name differ.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/UpdateDeviceNumberX", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string UpdateDeviceNumberX(int i4ObjCtrlReloadCounter, [System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // The name string must match this method, or the request is built from another
            // method's metadata.
            object[] results = this.Invoke("UpdateDeviceNumberX", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName});
            // Null when the reply element is nil.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with null userState.
        /// </summary>
        public void UpdateDeviceNumberXAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName) {
            this.UpdateDeviceNumberXAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// The callback is created on first use; the outcome arrives through
        /// UpdateDeviceNumberXCompleted.
        /// </summary>
        public void UpdateDeviceNumberXAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName, object userState) {
            if ((this.UpdateDeviceNumberXOperationCompleted == null)) {
                this.UpdateDeviceNumberXOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateDeviceNumberXOperationCompleted);
            }
            // Four arguments, in the same order as the blocking UpdateDeviceNumberX.
            this.InvokeAsync("UpdateDeviceNumberX", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName}, this.UpdateDeviceNumberXOperationCompleted, userState);
        }
        
        /// <summary>
        /// Only raises UpdateDeviceNumberXCompleted when someone is subscribed.
        /// </summary>
        private void OnUpdateDeviceNumberXOperationCompleted(object arg) {
            if ((this.UpdateDeviceNumberXCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateDeviceNumberXCompleted(this, new UpdateDeviceNumberXCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a transport-status object in place of a scan process and returns the reply as a
        /// nullable string. A null SLTransStatus goes out as a nil element.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/SetAlriraStatus", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SetAlriraStatus(int i4ObjCtrlReloadCounter, [System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLTransportStatus SLTransStatus, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // SLTransStatus must stay in the fourth slot to match the parameter order of
            // SetAlriraStatus.
            object[] results = this.Invoke("SetAlriraStatus", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLTransStatus,
                        xsCultureInfoName});
            // This reference cast lets a nil reply element arrive as null.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This forwards a null userState. The completion is raised through the event that belongs
        /// to SetAlriraStatus.
        /// </summary>
        public void SetAlriraStatusAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLTransportStatus SLTransStatus, string xsCultureInfoName) {
            // With null as userState, a SetAlriraStatus completion handler cannot match a reply to
            // this particular call by its UserState.
            this.SetAlriraStatusAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLTransStatus, xsCultureInfoName, null);
        }
    }
}

#pragma warning restore 1591
