#pragma warning disable 1591

namespace GUILayer.LANTEBEXComServiceX {
    public partial class CMTCComServiceCrX : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// This overload takes a caller-chosen userState, which is handed back unchanged in the
        /// completion event args. Callers can use it to tell apart several SetAlriraStatus
        /// calls that are in flight on the same proxy.
        /// </summary>
        public void SetAlriraStatusAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLTransportStatus SLTransStatus, string xsCultureInfoName, object userState) {
            // The completion delegate is created only on the first asynchronous call and then
            // reused. Every later call posts back through the same
            // OnSetAlriraStatusOperationCompleted handler.
            if ((this.SetAlriraStatusOperationCompleted == null)) {
                // No lock guards the null check. Two threads making their first call at the same
                // moment may each create a delegate, and both delegates point at the same handler.
                this.SetAlriraStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetAlriraStatusOperationCompleted);
            }
            // InvokeAsync returns at once and runs the request in the background. A SOAP fault or
            // transport failure is not thrown here; it arrives later in the Error property of the
            // completion args. The string names the synchronous operation whose SOAP attributes
            // describe the message, and the array must follow that method's parameter order.
            this.InvokeAsync("SetAlriraStatus", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLTransStatus,
                        xsCultureInfoName}, this.SetAlriraStatusOperationCompleted, userState);
        }
        
        /// <summary>
        /// The base class runs this through the SendOrPostCallback on the SynchronizationContext
        /// that was current when InvokeAsync was called. In a UI application, subscribers therefore
        /// run on the UI thread.
        /// </summary>
        private void OnSetAlriraStatusOperationCompleted(object arg) {
            // With no subscriber the outcome is dropped without notice, including any error.
            // Subscribe to SetAlriraStatusCompleted before starting the call.
            if ((this.SetAlriraStatusCompleted != null)) {
                // The base class passes an InvokeCompletedEventArgs here. Its Results array holds
                // the response values in order, with the return value at index 0. It carries no
                // usable reply when Error is set or Cancelled is true.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The sender is this proxy. UserState is the object given to the long Async
                // overload, so one handler can tell several calls apart.
                this.SetAlriraStatusCompleted(this, new SetAlriraStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Document/literal wrapped binding. The request body is a SendUnloadingScanXMLMTC element
        /// in the tempuri.org namespace with one child per serialized parameter, and the first
        /// string goes out as the SOAPAction header. The Async methods below reuse this metadata
        /// because they pass the same name to InvokeAsync.
        /// </summary>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/SendUnloadingScanXMLMTC", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SendUnloadingScanXMLMTC(int i4ObjCtrlReloadCounter, [global::System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // Invoke blocks until the reply arrives and finds this method's metadata by the name
            // given, so renaming the method without changing the string breaks the call. The bool
            // marked XmlIgnore is not sent as its own element. By the XmlSerializer Specified
            // convention it decides whether i4ObjCtrlReloadCounter is written: (42, false, ...)
            // sends no counter, while (42, true, ...) sends 42.
            object[] results = this.Invoke("SendUnloadingScanXMLMTC", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName});
            // The return element is nullable, so a nil reply comes back as null, while an empty
            // element comes back as an empty string.
            return ((string)(results[0]));
        }
        
        public void SendUnloadingScanXMLMTCAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName) {
            // This overload passes a null userState. Completions from overlapping calls started
            // this way cannot be told apart by UserState.
            this.SendUnloadingScanXMLMTCAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// The base class's CancelAsync also takes userState. Passing a distinct object for each
        /// call lets one in-flight call be cancelled on its own.
        /// </summary>
        public void SendUnloadingScanXMLMTCAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName, object userState) {
            if ((this.SendUnloadingScanXMLMTCOperationCompleted == null)) {
                this.SendUnloadingScanXMLMTCOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendUnloadingScanXMLMTCOperationCompleted);
            }
            // The values must follow the order of the synchronous SendUnloadingScanXMLMTC
            // signature, because the base class matches them by position to that method's
            // parameters.
            this.InvokeAsync("SendUnloadingScanXMLMTC", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName}, this.SendUnloadingScanXMLMTCOperationCompleted, userState);
        }
        
        /// <summary>
        /// The subscriber check happens when the reply arrives, not when the call starts. A handler
        /// attached after InvokeAsync but before completion still receives the result.
        /// </summary>
        private void OnSendUnloadingScanXMLMTCOperationCompleted(object arg) {
            if ((this.SendUnloadingScanXMLMTCCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendUnloadingScanXMLMTCCompleted(this, new SendUnloadingScanXMLMTCCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The binding is the same as for SendUnloadingScanXMLMTC, but the message carries an extra
        /// SLTransStatus element after SLDriver. The parameter order here fixes the element order
        /// in the request.
        /// </summary>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/SendLoadingScanXMLMTC", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SendLoadingScanXMLMTC(int i4ObjCtrlReloadCounter, [global::System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLTransportStatus SLTransStatus, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // Both object parameters are marked IsNullable. A null SLDriver or SLTransStatus is
            // therefore sent as an element with xsi:nil rather than being left out of the request.
            object[] results = this.Invoke("SendLoadingScanXMLMTC", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLTransStatus,
                        xsCultureInfoName});
            // A fault returned by the service surfaces from Invoke as a SoapException, and a
            // transport failure as a WebException. In either case this cast is never reached.
            return ((string)(results[0]));
        }
        
        public void SendLoadingScanXMLMTCAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLTransportStatus SLTransStatus, string xsCultureInfoName) {
            this.SendLoadingScanXMLMTCAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLTransStatus, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// Five values go into this array, matching the five-parameter synchronous method. Leaving
        /// SLTransStatus out of this list would shift xsCultureInfoName into its slot.
        /// </summary>
        public void SendLoadingScanXMLMTCAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLTransportStatus SLTransStatus, string xsCultureInfoName, object userState) {
            if ((this.SendLoadingScanXMLMTCOperationCompleted == null)) {
                this.SendLoadingScanXMLMTCOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendLoadingScanXMLMTCOperationCompleted);
            }
            this.InvokeAsync("SendLoadingScanXMLMTC", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLTransStatus,
                        xsCultureInfoName}, this.SendLoadingScanXMLMTCOperationCompleted, userState);
        }
        
        private void OnSendLoadingScanXMLMTCOperationCompleted(object arg) {
            // An exception thrown by a subscriber is not caught here. It surfaces on whatever
            // thread runs the callback, not in the code that started the call.
            if ((this.SendLoadingScanXMLMTCCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendLoadingScanXMLMTCCompleted(this, new SendLoadingScanXMLMTCCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the same five arguments as SendLoadingScanXMLMTC and also returns a string. Only
        /// the wrapper element name and the SOAPAction differ, and the service tells the two
        /// operations apart by these.
        /// </summary>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/InsertScanMessageFromDeviceAutomotive", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string InsertScanMessageFromDeviceAutomotive(int i4ObjCtrlReloadCounter, [global::System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLTransportStatus SLTransStatus, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // The proxy's Timeout property limits this blocking call. When it runs out, a
            // WebException is thrown instead of a result.
            object[] results = this.Invoke("InsertScanMessageFromDeviceAutomotive", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLTransStatus,
                        xsCultureInfoName});
            return ((string)(results[0]));
        }
        
        public void InsertScanMessageFromDeviceAutomotiveAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLTransportStatus SLTransStatus, string xsCultureInfoName) {
            this.InsertScanMessageFromDeviceAutomotiveAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, SLTransStatus, xsCultureInfoName, null);
        }
        
        public void InsertScanMessageFromDeviceAutomotiveAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, CMTCSLTransportStatus SLTransStatus, string xsCultureInfoName, object userState) {
            if ((this.InsertScanMessageFromDeviceAutomotiveOperationCompleted == null)) {
                this.InsertScanMessageFromDeviceAutomotiveOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInsertScanMessageFromDeviceAutomotiveOperationCompleted);
            }
            // Calling CancelAsync with the same userState makes the completion arrive with
            // Cancelled set to true instead of a result.
            this.InvokeAsync("InsertScanMessageFromDeviceAutomotive", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        SLTransStatus,
                        xsCultureInfoName}, this.InsertScanMessageFromDeviceAutomotiveOperationCompleted, userState);
        }
        
        /// <summary>
        /// There is one event per operation on each proxy. Every subscriber sees every
        /// InsertScanMessageFromDeviceAutomotive completion on this instance, not only the calls it
        /// started itself.
        /// </summary>
        private void OnInsertScanMessageFromDeviceAutomotiveOperationCompleted(object arg) {
            if ((this.InsertScanMessageFromDeviceAutomotiveCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InsertScanMessageFromDeviceAutomotiveCompleted(this, new InsertScanMessageFromDeviceAutomotiveCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Four-argument form without SLTransStatus, the same shape as SendUnloadingScanXMLMTC. The
        /// wrapper element and SOAPAction use the AddBMSInformations name.
        /// </summary>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/AddBMSInformations", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string AddBMSInformations(int i4ObjCtrlReloadCounter, [global::System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // The method has no out or ref parameters, so the returned array carries only the
            // return value at index 0.
            object[] results = this.Invoke("AddBMSInformations", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName});
            return ((string)(results[0]));
        }
        
        public void AddBMSInformationsAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName) {
            this.AddBMSInformationsAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// A second AddBMSInformations call may start before the first completes. Both completions
        /// raise the same event, so pass a different userState object to each to tell them apart.
        /// </summary>
        public void AddBMSInformationsAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName, object userState) {
            if ((this.AddBMSInformationsOperationCompleted == null)) {
                this.AddBMSInformationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddBMSInformationsOperationCompleted);
            }
            this.InvokeAsync("AddBMSInformations", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName}, this.AddBMSInformationsOperationCompleted, userState);
        }
        
        private void OnAddBMSInformationsOperationCompleted(object arg) {
            if ((this.AddBMSInformationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AddBMSInformationsCompleted(this, new AddBMSInformationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The reply is returned as a plain string. Any meaning in its content is for the caller to
        /// work out.
        /// </summary>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/IsUpdateAvailable", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string IsUpdateAvailable(int i4ObjCtrlReloadCounter, [global::System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            object[] results = this.Invoke("IsUpdateAvailable", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName});
            return ((string)(results[0]));
        }
        
        public void IsUpdateAvailableAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName) {
            this.IsUpdateAvailableAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName, null);
        }
        
        public void IsUpdateAvailableAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName, object userState) {
            if ((this.IsUpdateAvailableOperationCompleted == null)) {
                this.IsUpdateAvailableOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsUpdateAvailableOperationCompleted);
            }
            this.InvokeAsync("IsUpdateAvailable", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName}, this.IsUpdateAvailableOperationCompleted, userState);
        }
        
        /// <summary>
        /// The handler runs once for each completed IsUpdateAvailable call, including failed and
        /// cancelled ones. Subscribers see errors only through the Error value of the event args.
        /// </summary>
        private void OnIsUpdateAvailableOperationCompleted(object arg) {
            if ((this.IsUpdateAvailableCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsUpdateAvailableCompleted(this, new IsUpdateAvailableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// RequestNamespace and ResponseNamespace set the namespace of the request and response
        /// wrapper elements. Both must agree with the service contract for the operation to be
        /// matched.
        /// </summary>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/IsDriverAllowDynAssign", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string IsDriverAllowDynAssign(int i4ObjCtrlReloadCounter, [global::System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            object[] results = this.Invoke("IsDriverAllowDynAssign", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName});
            return ((string)(results[0]));
        }
        
        public void IsDriverAllowDynAssignAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName) {
            this.IsDriverAllowDynAssignAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName, null);
        }
        
        /// <summary>
        /// Each operation has its own callback field. The IsDriverAllowDynAssign callback is
        /// created on its first use, whether or not other operations on this proxy have been
        /// called.
        /// </summary>
        public void IsDriverAllowDynAssignAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName, object userState) {
            if ((this.IsDriverAllowDynAssignOperationCompleted == null)) {
                this.IsDriverAllowDynAssignOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsDriverAllowDynAssignOperationCompleted);
            }
            this.InvokeAsync("IsDriverAllowDynAssign", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName}, this.IsDriverAllowDynAssignOperationCompleted, userState);
        }
        
        private void OnIsDriverAllowDynAssignOperationCompleted(object arg) {
            if ((this.IsDriverAllowDynAssignCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsDriverAllowDynAssignCompleted(this, new IsDriverAllowDynAssignCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/SendFailedToDoData", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SendFailedToDoData(int i4ObjCtrlReloadCounter, [global::System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // SLDriver is serialized during this blocking call. Another thread must not change it
            // until Invoke returns, or the request may carry a mix of old and new values.
            object[] results = this.Invoke("SendFailedToDoData", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName});
            return ((string)(results[0]));
        }
        
        public void SendFailedToDoDataAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName) {
            this.SendFailedToDoDataAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName, null);
        }
        
        public void SendFailedToDoDataAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName, object userState) {
            if ((this.SendFailedToDoDataOperationCompleted == null)) {
                this.SendFailedToDoDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendFailedToDoDataOperationCompleted);
            }
            this.InvokeAsync("SendFailedToDoData", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName}, this.SendFailedToDoDataOperationCompleted, userState);
        }
        
        private void OnSendFailedToDoDataOperationCompleted(object arg) {
            if ((this.SendFailedToDoDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendFailedToDoDataCompleted(this, new SendFailedToDoDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Nothing in the proxy checks xsCultureInfoName. Any string, including null (sent as a nil
        /// element), reaches the service.
        /// </summary>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/IsDriverRelNoValid", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string IsDriverRelNoValid(int i4ObjCtrlReloadCounter, [global::System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            object[] results = this.Invoke("IsDriverRelNoValid", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName});
            return ((string)(results[0]));
        }
        
        public void IsDriverRelNoValidAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName) {
            this.IsDriverRelNoValidAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName, null);
        }
        
        public void IsDriverRelNoValidAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName, object userState) {
            if ((this.IsDriverRelNoValidOperationCompleted == null)) {
                this.IsDriverRelNoValidOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsDriverRelNoValidOperationCompleted);
            }
            this.InvokeAsync("IsDriverRelNoValid", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName}, this.IsDriverRelNoValidOperationCompleted, userState);
        }
        
        private void OnIsDriverRelNoValidOperationCompleted(object arg) {
            if ((this.IsDriverRelNoValidCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsDriverRelNoValidCompleted(this, new IsDriverRelNoValidCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Adding a parameter to this operation means adding it in the same position to this
        /// signature, to both Async overloads, and to both object arrays.
        /// </summary>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/InsertDataForMMScan", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string InsertDataForMMScan(int i4ObjCtrlReloadCounter, [global::System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            object[] results = this.Invoke("InsertDataForMMScan", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName});
            return ((string)(results[0]));
        }
        
        public void InsertDataForMMScanAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName) {
            this.InsertDataForMMScanAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName, null);
        }
        
        public void InsertDataForMMScanAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName, object userState) {
            if ((this.InsertDataForMMScanOperationCompleted == null)) {
                this.InsertDataForMMScanOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInsertDataForMMScanOperationCompleted);
            }
            this.InvokeAsync("InsertDataForMMScan", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName}, this.InsertDataForMMScanOperationCompleted, userState);
        }
        
        private void OnInsertDataForMMScanOperationCompleted(object arg) {
            if ((this.InsertDataForMMScanCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InsertDataForMMScanCompleted(this, new InsertDataForMMScanCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Apart from the counter and the culture name, all input to this operation travels inside
        /// the serialized SLDriver.
        /// </summary>
        [global::System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IMTCComServiceCrX/IsDriverValidForPhoneNumberLogin", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string IsDriverValidForPhoneNumberLogin(int i4ObjCtrlReloadCounter, [global::System.Xml.Serialization.XmlIgnoreAttribute()] bool i4ObjCtrlReloadCounterSpecified, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] CMTCSLDriver SLDriver, [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string xsCultureInfoName) {
            // Invoke blocks the calling thread. Called from a UI thread, this freezes the
            // interface until the reply or the timeout; the Async overloads below avoid that.
            object[] results = this.Invoke("IsDriverValidForPhoneNumberLogin", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName});
            return ((string)(results[0]));
        }
        
        public void IsDriverValidForPhoneNumberLoginAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName) {
            this.IsDriverValidForPhoneNumberLoginAsync(i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName, null);
        }
        
        public void IsDriverValidForPhoneNumberLoginAsync(int i4ObjCtrlReloadCounter, bool i4ObjCtrlReloadCounterSpecified, CMTCSLDriver SLDriver, string xsCultureInfoName, object userState) {
            if ((this.IsDriverValidForPhoneNumberLoginOperationCompleted == null)) {
                this.IsDriverValidForPhoneNumberLoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsDriverValidForPhoneNumberLoginOperationCompleted);
            }
            this.InvokeAsync("IsDriverValidForPhoneNumberLogin", new object[] {
                        i4ObjCtrlReloadCounter,
                        i4ObjCtrlReloadCounterSpecified,
                        SLDriver,
                        xsCultureInfoName}, this.IsDriverValidForPhoneNumberLoginOperationCompleted, userState);
        }
        
        /// <summary>
        /// The subscriber check runs only when the reply arrives. Unsubscribing while a call is
        /// pending means its result is dropped.
        /// </summary>
        private void OnIsDriverValidForPhoneNumberLoginOperationCompleted(object arg) {
            if ((this.IsDriverValidForPhoneNumberLoginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsDriverValidForPhoneNumberLoginCompleted(this, new IsDriverValidForPhoneNumberLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}

#pragma warning restore 1591
