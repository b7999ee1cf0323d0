/*
 * Client-side calls for the service's diagnostics and logging operations: memory, thread, assembly
 * and server information queries, a forced garbage collection, long-running-request settings, log
 * level control, log file access, a reload counter and geo compound mappings. Operations follow a
 * repeated pattern: a synchronous method that hands its arguments to SoapHttpClientProtocol.Invoke
 * and casts the returned object array, a pair of Async overloads in which the short form forwards
 * a null user state, and a private completion handler. The Async form creates one
 * SendOrPostCallback per operation on first use, keeps it in that operation's field and reuses it,
 * and InvokeAsync routes the finished call to it. The handler then raises the operation's
 * Completed event, so a caller must subscribe to see the outcome. Most operations send a username
 * and password first, and value-type parameters travel with an XmlIgnore'd Specified flag.
 */
using System.ComponentModel;
using System.Threading;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace GUILayer.LANTEBEXComServiceX
{
    /// <summary>
    /// SOAP client for the diagnostics and logging operations of the service
    /// </summary>
    public partial class CMTCComServiceCrX : SoapHttpClientProtocol
    {
        /// <summary>
        /// Completion handler for the SetStateTimer operation: InvokeAsync passes an
        /// InvokeCompletedEventArgs, which is rewrapped as a plain AsyncCompletedEventArgs carrying
        /// only Error, Cancelled and the caller's UserState, because this operation returns no
        /// value.
        /// </summary>
        private void OnSetStateTimerOperationCompleted(object arg)
        {
            // With no subscriber the completion, including any Error it carries, is dropped here
            // and nothing is thrown to the caller.
            if (SetStateTimerCompleted != null)
            {
                // The cast holds because InvokeAsync hands its InvokeCompletedEventArgs to the
                // callback as the single object argument.
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                SetStateTimerCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Set the timer for long running requests
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/SetLongRunRequestTimer", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetLongRunRequestTimer
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword,
            int i4Seconds,
            [XmlIgnore] bool i4SecondsSpecified
        )
        {
            // Invoke looks up the SOAP metadata by the method name string, so it must match this
            // method's name, and the array must list the arguments in parameter order. Null
            // strings go out as nil elements because of IsNullable; when i4SecondsSpecified is
            // false the serializer leaves i4Seconds out. The call blocks until the reply arrives,
            // and a SOAP fault is thrown as a SoapException.
            Invoke("SetLongRunRequestTimer", new object[] { xsUsername, xsPassword, i4Seconds, i4SecondsSpecified });
        }

        /// <summary>
        /// Forwards a null user state, so completions of several overlapping calls made this way
        /// cannot be told apart by UserState.
        /// </summary>
        public void SetLongRunRequestTimerAsync(string xsUsername, string xsPassword, int i4Seconds, bool i4SecondsSpecified)
        {
            SetLongRunRequestTimerAsync(xsUsername, xsPassword, i4Seconds, i4SecondsSpecified, null);
        }

        /// <summary>
        /// userState is carried unchanged into the completed event's UserState and is the key that
        /// CancelAsync accepts to cancel this particular call.
        /// </summary>
        public void SetLongRunRequestTimerAsync(string xsUsername, string xsPassword, int i4Seconds, bool i4SecondsSpecified, object userState)
        {
            // The callback delegate is built on first use and stored, so later calls reuse the
            // same instance instead of allocating a new one.
            if (SetLongRunRequestTimerOperationCompleted == null)
            {
                SetLongRunRequestTimerOperationCompleted = new SendOrPostCallback(OnSetLongRunRequestTimerOperationCompleted);
            }
            // Returns at once; the reply is delivered to the stored callback through the
            // synchronization context in effect at this call, so on a UI thread the Completed
            // event is raised on that thread.
            InvokeAsync("SetLongRunRequestTimer", new object[] { xsUsername, xsPassword, i4Seconds, i4SecondsSpecified }, SetLongRunRequestTimerOperationCompleted, userState);
        }

        /// <summary>
        /// Rewraps the outcome of SetLongRunRequestTimer as AsyncCompletedEventArgs; there is no
        /// result array to pass on because the operation returns nothing.
        /// </summary>
        private void OnSetLongRunRequestTimerOperationCompleted(object arg)
        {
            if (SetLongRunRequestTimerCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                SetLongRunRequestTimerCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Set the criteria for long running requests
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/SetLongRunRequestCriteria", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetLongRunRequestCriteria
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword,
            int i4Seconds,
            [XmlIgnore] bool i4SecondsSpecified
        )
        {
            // Sends the criteria in the same i4Seconds element and with the same credentials as
            // the timer call; only the operation name and SOAP action differ.
            Invoke("SetLongRunRequestCriteria", new object[] { xsUsername, xsPassword, i4Seconds, i4SecondsSpecified });
        }

        public void SetLongRunRequestCriteriaAsync(string xsUsername, string xsPassword, int i4Seconds, bool i4SecondsSpecified)
        {
            // Short form with a null user state, like the other short overloads.
            SetLongRunRequestCriteriaAsync(xsUsername, xsPassword, i4Seconds, i4SecondsSpecified, null);
        }

        public void SetLongRunRequestCriteriaAsync(string xsUsername, string xsPassword, int i4Seconds, bool i4SecondsSpecified, object userState)
        {
            if (SetLongRunRequestCriteriaOperationCompleted == null)
            {
                SetLongRunRequestCriteriaOperationCompleted = new SendOrPostCallback(OnSetLongRunRequestCriteriaOperationCompleted);
            }
            // When i4SecondsSpecified is false the request carries no seconds value at all, which
            // is different from sending zero.
            InvokeAsync("SetLongRunRequestCriteria", new object[] { xsUsername, xsPassword, i4Seconds, i4SecondsSpecified }, SetLongRunRequestCriteriaOperationCompleted, userState);
        }

        private void OnSetLongRunRequestCriteriaOperationCompleted(object arg)
        {
            // Only raised when someone has subscribed; otherwise the outcome of the criteria call
            // is discarded.
            if (SetLongRunRequestCriteriaCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                SetLongRunRequestCriteriaCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Show memory overview
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/ShowMemoryOverview", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string ShowMemoryOverview
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword
        )
        {
            // The return value is element 0 of the result array; an absent or nil return element
            // comes back as null, which the string cast lets through.
            return (string)Invoke("ShowMemoryOverview", new object[] { xsUsername, xsPassword })[0];
        }

        public void ShowMemoryOverviewAsync(string xsUsername, string xsPassword)
        {
            ShowMemoryOverviewAsync(xsUsername, xsPassword, null);
        }

        public void ShowMemoryOverviewAsync(string xsUsername, string xsPassword, object userState)
        {
            // Same lazy creation of the stored callback as the other Async methods.
            if (ShowMemoryOverviewOperationCompleted == null)
            {
                ShowMemoryOverviewOperationCompleted = new SendOrPostCallback(OnShowMemoryOverviewOperationCompleted);
            }
            // Only the two credential strings are sent; the overview text comes back through
            // ShowMemoryOverviewCompleted.
            InvokeAsync("ShowMemoryOverview", new object[] { xsUsername, xsPassword }, ShowMemoryOverviewOperationCompleted, userState);
        }

        private void OnShowMemoryOverviewOperationCompleted(object arg)
        {
            if (ShowMemoryOverviewCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // Unlike the void operations, the raw Results array is handed to a result-bearing
                // args type; element 0 of that array is the returned string.
                ShowMemoryOverviewCompleted(this, new ShowMemoryOverviewCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Show memory details of a master control
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/ShowDetailMemory", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string ShowDetailMemory
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword,
            int i4Ctrl,
            [XmlIgnore] bool i4CtrlSpecified
        )
        {
            // i4Ctrl picks the control whose memory is shown; with i4CtrlSpecified false the
            // element is omitted and the server receives no control number.
            return (string)Invoke("ShowDetailMemory", new object[] { xsUsername, xsPassword, i4Ctrl, i4CtrlSpecified })[0];
        }

        public void ShowDetailMemoryAsync(string xsUsername, string xsPassword, int i4Ctrl, bool i4CtrlSpecified)
        {
            ShowDetailMemoryAsync(xsUsername, xsPassword, i4Ctrl, i4CtrlSpecified, null);
        }

        public void ShowDetailMemoryAsync(string xsUsername, string xsPassword, int i4Ctrl, bool i4CtrlSpecified, object userState)
        {
            if (ShowDetailMemoryOperationCompleted == null)
            {
                ShowDetailMemoryOperationCompleted = new SendOrPostCallback(OnShowDetailMemoryOperationCompleted);
            }
            // Sends the same four values as the synchronous call, in the same order.
            InvokeAsync("ShowDetailMemory", new object[] { xsUsername, xsPassword, i4Ctrl, i4CtrlSpecified }, ShowDetailMemoryOperationCompleted, userState);
        }

        private void OnShowDetailMemoryOperationCompleted(object arg)
        {
            if (ShowDetailMemoryCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // Passes Results on so subscribers can read the detail string from
                // ShowDetailMemoryCompletedEventArgs.
                ShowDetailMemoryCompleted(this, new ShowDetailMemoryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Process assembly versions
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/ShowAssemblyInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string ShowAssemblyInfo
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword
        )
        {
            // Element 0 of the result array is the assembly information string, or null if the
            // reply held no element.
            return (string)Invoke("ShowAssemblyInfo", new object[] { xsUsername, xsPassword })[0];
        }

        public void ShowAssemblyInfoAsync(string xsUsername, string xsPassword)
        {
            ShowAssemblyInfoAsync(xsUsername, xsPassword, null);
        }

        public void ShowAssemblyInfoAsync(string xsUsername, string xsPassword, object userState)
        {
            if (ShowAssemblyInfoOperationCompleted == null)
            {
                ShowAssemblyInfoOperationCompleted = new SendOrPostCallback(OnShowAssemblyInfoOperationCompleted);
            }
            // Takes only credentials; the result reaches ShowAssemblyInfoCompleted.
            InvokeAsync("ShowAssemblyInfo", new object[] { xsUsername, xsPassword }, ShowAssemblyInfoOperationCompleted, userState);
        }

        private void OnShowAssemblyInfoOperationCompleted(object arg)
        {
            if (ShowAssemblyInfoCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // The Results array goes to ShowAssemblyInfoCompletedEventArgs along with Error,
                // Cancelled and UserState.
                ShowAssemblyInfoCompleted(this, new ShowAssemblyInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Show server information
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/ShowInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string ShowInfo
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword
        )
        {
            // Returns the server information string from element 0 of the result array.
            return (string)Invoke("ShowInfo", new object[] { xsUsername, xsPassword })[0];
        }

        public void ShowInfoAsync(string xsUsername, string xsPassword)
        {
            ShowInfoAsync(xsUsername, xsPassword, null);
        }

        public void ShowInfoAsync(string xsUsername, string xsPassword, object userState)
        {
            if (ShowInfoOperationCompleted == null)
            {
                ShowInfoOperationCompleted = new SendOrPostCallback(OnShowInfoOperationCompleted);
            }
            // Asynchronous form of ShowInfo; the string arrives through ShowInfoCompleted.
            InvokeAsync("ShowInfo", new object[] { xsUsername, xsPassword }, ShowInfoOperationCompleted, userState);
        }

        private void OnShowInfoOperationCompleted(object arg)
        {
            if (ShowInfoCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // Without a subscriber to ShowInfoCompleted the returned string is never read.
                ShowInfoCompleted(this, new ShowInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Force a garbage collection on the server
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/ForceGC", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void ForceGC
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword
        )
        {
            // No value is read back; the call returns once the server has replied, or throws if
            // the reply is a fault.
            Invoke("ForceGC", new object[] { xsUsername, xsPassword });
        }

        public void ForceGCAsync(string xsUsername, string xsPassword)
        {
            ForceGCAsync(xsUsername, xsPassword, null);
        }

        public void ForceGCAsync(string xsUsername, string xsPassword, object userState)
        {
            if (ForceGCOperationCompleted == null)
            {
                ForceGCOperationCompleted = new SendOrPostCallback(OnForceGCOperationCompleted);
            }
            // Completion is reported through ForceGCCompleted with no result payload.
            InvokeAsync("ForceGC", new object[] { xsUsername, xsPassword }, ForceGCOperationCompleted, userState);
        }

        private void OnForceGCOperationCompleted(object arg)
        {
            if (ForceGCCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // Plain AsyncCompletedEventArgs, since ForceGC returns no value.
                ForceGCCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Show valid Thread count + Pool + Priority
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/ShowThreads", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string ShowThreads
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword
        )
        {
            // Returns the thread description string from element 0.
            return (string)Invoke("ShowThreads", new object[] { xsUsername, xsPassword })[0];
        }

        public void ShowThreadsAsync(string xsUsername, string xsPassword)
        {
            ShowThreadsAsync(xsUsername, xsPassword, null);
        }

        public void ShowThreadsAsync(string xsUsername, string xsPassword, object userState)
        {
            if (ShowThreadsOperationCompleted == null)
            {
                ShowThreadsOperationCompleted = new SendOrPostCallback(OnShowThreadsOperationCompleted);
            }
            // Asynchronous form; the string arrives through ShowThreadsCompleted.
            InvokeAsync("ShowThreads", new object[] { xsUsername, xsPassword }, ShowThreadsOperationCompleted, userState);
        }

        private void OnShowThreadsOperationCompleted(object arg)
        {
            if (ShowThreadsCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // Results are passed on so the thread string can be read from
                // ShowThreadsCompletedEventArgs.
                ShowThreadsCompleted(this, new ShowThreadsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Set the server log level
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/SetLogLevel", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetLogLevel
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword,
            uint ui4LogLevel,
            [XmlIgnore] bool ui4LogLevelSpecified
        )
        {
            // The level is an unsigned integer; with ui4LogLevelSpecified false the serializer
            // leaves it out and the request holds only credentials.
            Invoke("SetLogLevel", new object[] { xsUsername, xsPassword, ui4LogLevel, ui4LogLevelSpecified });
        }

        public void SetLogLevelAsync(string xsUsername, string xsPassword, uint ui4LogLevel, bool ui4LogLevelSpecified)
        {
            SetLogLevelAsync(xsUsername, xsPassword, ui4LogLevel, ui4LogLevelSpecified, null);
        }

        public void SetLogLevelAsync(string xsUsername, string xsPassword, uint ui4LogLevel, bool ui4LogLevelSpecified, object userState)
        {
            if (SetLogLevelOperationCompleted == null)
            {
                SetLogLevelOperationCompleted = new SendOrPostCallback(OnSetLogLevelOperationCompleted);
            }
            // Sends the same level and flag as the synchronous call.
            InvokeAsync("SetLogLevel", new object[] { xsUsername, xsPassword, ui4LogLevel, ui4LogLevelSpecified }, SetLogLevelOperationCompleted, userState);
        }

        private void OnSetLogLevelOperationCompleted(object arg)
        {
            if (SetLogLevelCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // Setting the level returns nothing, so only Error, Cancelled and UserState are
                // reported.
                SetLogLevelCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Get the server log level
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/GetLogLevel", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void GetLogLevel
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword,
            out uint GetLogLevelResult,
            [XmlIgnore] out bool GetLogLevelResultSpecified
        )
        {
            // The response's out values come back in declaration order: element 0 is the level,
            // element 1 the flag saying whether the reply contained it.
            object[] results = Invoke("GetLogLevel", new object[] { xsUsername, xsPassword });
            // Unboxing to uint requires element 0 to hold a boxed uint; check
            // GetLogLevelResultSpecified before using it, because when that flag is false the
            // level is not a value the server sent.
            GetLogLevelResult = (uint)results[0];
            // Element 1 is a boxed bool filled from the response, not something the caller
            // supplied.
            GetLogLevelResultSpecified = (bool)results[1];
        }

        public void GetLogLevelAsync(string xsUsername, string xsPassword)
        {
            GetLogLevelAsync(xsUsername, xsPassword, null);
        }

        public void GetLogLevelAsync(string xsUsername, string xsPassword, object userState)
        {
            if (GetLogLevelOperationCompleted == null)
            {
                GetLogLevelOperationCompleted = new SendOrPostCallback(OnGetLogLevelOperationCompleted);
            }
            // Asynchronous form; the level and its flag arrive through GetLogLevelCompleted.
            InvokeAsync("GetLogLevel", new object[] { xsUsername, xsPassword }, GetLogLevelOperationCompleted, userState);
        }

        private void OnGetLogLevelOperationCompleted(object arg)
        {
            if (GetLogLevelCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // The whole Results array, level and Specified flag together, goes to
                // GetLogLevelCompletedEventArgs.
                GetLogLevelCompleted(this, new GetLogLevelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        ///  this will flush out our LOG
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/FlushLog", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void FlushLog
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword
        )
        {
            // Sends credentials only; the call blocks until the server replies and returns
            // nothing.
            Invoke("FlushLog", new object[] { xsUsername, xsPassword });
        }

        public void FlushLogAsync(string xsUsername, string xsPassword)
        {
            FlushLogAsync(xsUsername, xsPassword, null);
        }

        public void FlushLogAsync(string xsUsername, string xsPassword, object userState)
        {
            if (FlushLogOperationCompleted == null)
            {
                FlushLogOperationCompleted = new SendOrPostCallback(OnFlushLogOperationCompleted);
            }
            // Completion is reported through FlushLogCompleted with no payload.
            InvokeAsync("FlushLog", new object[] { xsUsername, xsPassword }, FlushLogOperationCompleted, userState);
        }

        private void OnFlushLogOperationCompleted(object arg)
        {
            if (FlushLogCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // Plain AsyncCompletedEventArgs, since FlushLog returns no value.
                FlushLogCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Get the content of a server log file
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/GetLog", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetLog
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword,
            [XmlElement(IsNullable = true)] string xsLogFileName,
            int i4LastLines,
            [XmlIgnore] bool i4LastLinesSpecified
        )
        {
            // xsLogFileName names the file and may be sent as nil; i4LastLines goes out only when
            // i4LastLinesSpecified is true. The log content is element 0 of the result array.
            return (string)Invoke("GetLog", new object[] { xsUsername, xsPassword, xsLogFileName, i4LastLines, i4LastLinesSpecified })[0];
        }

        public void GetLogAsync(string xsUsername, string xsPassword, string xsLogFileName, int i4LastLines, bool i4LastLinesSpecified)
        {
            GetLogAsync(xsUsername, xsPassword, xsLogFileName, i4LastLines, i4LastLinesSpecified, null);
        }

        public void GetLogAsync(string xsUsername, string xsPassword, string xsLogFileName, int i4LastLines, bool i4LastLinesSpecified, object userState)
        {
            if (GetLogOperationCompleted == null)
            {
                GetLogOperationCompleted = new SendOrPostCallback(OnGetLogOperationCompleted);
            }
            // The five values are sent in the same order as the synchronous call.
            InvokeAsync("GetLog", new object[] { xsUsername, xsPassword, xsLogFileName, i4LastLines, i4LastLinesSpecified }, GetLogOperationCompleted, userState);
        }

        private void OnGetLogOperationCompleted(object arg)
        {
            if (GetLogCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // Results are handed on so the log text can be read from GetLogCompletedEventArgs.
                GetLogCompleted(this, new GetLogCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Get the list of server log files
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/GetLogFiles", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetLogFiles
        (
            [XmlElement(IsNullable = true)] string xsUsername,
            [XmlElement(IsNullable = true)] string xsPassword
        )
        {
            // Returns the log file list as one string in element 0, not as an array; its layout is
            // set by the server.
            return (string)Invoke("GetLogFiles", new object[] { xsUsername, xsPassword })[0];
        }

        public void GetLogFilesAsync(string xsUsername, string xsPassword)
        {
            GetLogFilesAsync(xsUsername, xsPassword, null);
        }

        public void GetLogFilesAsync(string xsUsername, string xsPassword, object userState)
        {
            if (GetLogFilesOperationCompleted == null)
            {
                GetLogFilesOperationCompleted = new SendOrPostCallback(OnGetLogFilesOperationCompleted);
            }
            // Asynchronous form; the list string arrives through GetLogFilesCompleted.
            InvokeAsync("GetLogFiles", new object[] { xsUsername, xsPassword }, GetLogFilesOperationCompleted, userState);
        }

        private void OnGetLogFilesOperationCompleted(object arg)
        {
            if (GetLogFilesCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // The result array goes to GetLogFilesCompletedEventArgs along with the error and
                // cancel state.
                GetLogFilesCompleted(this, new GetLogFilesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Initialize the object control reload counter
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IWCFService/InitObjCtrlReloadCounter", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void InitObjCtrlReloadCounter
        (
            out int InitObjCtrlReloadCounterResult,
            [XmlIgnore] out bool InitObjCtrlReloadCounterResultSpecified
        )
        {
            // Sends no credentials and no arguments, but Invoke still needs an array, so an empty
            // one is passed. The reply holds the counter in element 0 and its Specified flag in
            // element 1.
            object[] results = Invoke("InitObjCtrlReloadCounter", new object[0]);
            // Unboxing to int requires a boxed int in element 0; trust it only when the flag below
            // is true.
            InitObjCtrlReloadCounterResult = (int)results[0];
            InitObjCtrlReloadCounterResultSpecified = (bool)results[1];
        }

        public void InitObjCtrlReloadCounterAsync()
        {
            InitObjCtrlReloadCounterAsync(null);
        }

        public void InitObjCtrlReloadCounterAsync(object userState)
        {
            if (InitObjCtrlReloadCounterOperationCompleted == null)
            {
                InitObjCtrlReloadCounterOperationCompleted = new SendOrPostCallback(OnInitObjCtrlReloadCounterOperationCompleted);
            }
            // Same empty argument array as the synchronous call.
            InvokeAsync("InitObjCtrlReloadCounter", new object[0], InitObjCtrlReloadCounterOperationCompleted, userState);
        }

        private void OnInitObjCtrlReloadCounterOperationCompleted(object arg)
        {
            if (InitObjCtrlReloadCounterCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // The counter and its flag reach subscribers through the Results array in
                // InitObjCtrlReloadCounterCompletedEventArgs.
                InitObjCtrlReloadCounterCompleted(this, new InitObjCtrlReloadCounterCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Get the geo compound mappings
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/IMTCComServiceCrX/GetLANTEBEXGeoCompoundMappings", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetLANTEBEXGeoCompoundMappings
        (
            int i4ObjCtrlReloadCounter,
            [XmlIgnore] bool i4ObjCtrlReloadCounterSpecified,
            [XmlElement(IsNullable = true)] CMTCSLDriver SLDriver,
            [XmlElement(IsNullable = true)] string xsCultureInfoName
        )
        {
            // The SOAP action names the IMTCComServiceCrX contract rather than IWCFService, so the
            // server dispatches this call under that contract, and no credentials are sent. The
            // counter goes first and is omitted when its flag is false; SLDriver is serialized as
            // a nested element or nil; the mapping string is element 0 of the result array.
            return (string)Invoke("GetLANTEBEXGeoCompoundMappings", new object[] { i4ObjCtrlReloadCounter, i4ObjCtrlReloadCounterSpecified, SLDriver, xsCultureInfoName })[0];
        }
    }
}
