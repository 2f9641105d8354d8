namespace ALDANIX.ZalnoDex.LIMSService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="BasicHttp_ILIMSWebService", Namespace="http://www.thermo.com/informatics/xmlns/limswebservice")]
    public partial class LIMSWebService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback ProcessOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckAuthOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllLogFilesOperationCompleted;
        
        private System.Threading.SendOrPostCallback EraseAllLogFilesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSingleLogFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback LogSOAPMessagesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ViewLogStatusOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public LIMSWebService() {
            this.Url = global::ALDANIX.ZalnoDex.Properties.Settings.Default.ALDANIX_ZalnoDex_LIMSService_LIMSWebService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event ProcessCompletedEventHandler ProcessCompleted;
        
        /// <remarks/>
        public event CheckAuthCompletedEventHandler CheckAuthCompleted;
        
        /// <remarks/>
        public event GetAllLogFilesCompletedEventHandler GetAllLogFilesCompleted;
        
        /// <remarks/>
        public event EraseAllLogFilesCompletedEventHandler EraseAllLogFilesCompleted;
        
        /// <remarks/>
        public event GetSingleLogFileCompletedEventHandler GetSingleLogFileCompleted;
        
        /// <remarks/>
        public event LogSOAPMessagesCompletedEventHandler LogSOAPMessagesCompleted;
        
        /// <remarks/>
        public event ViewLogStatusCompletedEventHandler ViewLogStatusCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.thermo.com/informatics/xmlns/limswebservice/Process", RequestNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", ResponseNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Process([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string request) {
            object[] results = this.Invoke("Process", new object[] {
                        request});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void ProcessAsync(string request) {
            this.ProcessAsync(request, null);
        }
        
        /// <remarks/>
        public void ProcessAsync(string request, object userState) {
            if ((this.ProcessOperationCompleted == null)) {
                this.ProcessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnProcessOperationCompleted);
            }
            this.InvokeAsync("Process", new object[] {
                        request}, this.ProcessOperationCompleted, userState);
        }
        
        private void OnProcessOperationCompleted(object arg) {
            if ((this.ProcessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ProcessCompleted(this, new ProcessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.thermo.com/informatics/xmlns/limswebservice/CheckAuth", RequestNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", ResponseNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CheckAuth() {
            object[] results = this.Invoke("CheckAuth", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void CheckAuthAsync() {
            this.CheckAuthAsync(null);
        }
        
        /// <remarks/>
        public void CheckAuthAsync(object userState) {
            if ((this.CheckAuthOperationCompleted == null)) {
                this.CheckAuthOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckAuthOperationCompleted);
            }
            this.InvokeAsync("CheckAuth", new object[0], this.CheckAuthOperationCompleted, userState);
        }
        
        private void OnCheckAuthOperationCompleted(object arg) {
            if ((this.CheckAuthCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckAuthCompleted(this, new CheckAuthCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.thermo.com/informatics/xmlns/limswebservice/GetAllLogFiles", RequestNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", ResponseNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public object GetAllLogFiles() {
            object[] results = this.Invoke("GetAllLogFiles", new object[0]);
            return ((object)(results[0]));
        }
        
        /// <remarks/>
        public void GetAllLogFilesAsync() {
            this.GetAllLogFilesAsync(null);
        }
        
        /// <remarks/>
        public void GetAllLogFilesAsync(object userState) {
            if ((this.GetAllLogFilesOperationCompleted == null)) {
                this.GetAllLogFilesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllLogFilesOperationCompleted);
            }
            this.InvokeAsync("GetAllLogFiles", new object[0], this.GetAllLogFilesOperationCompleted, userState);
        }
        
        private void OnGetAllLogFilesOperationCompleted(object arg) {
            if ((this.GetAllLogFilesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllLogFilesCompleted(this, new GetAllLogFilesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.thermo.com/informatics/xmlns/limswebservice/EraseAllLogFiles", RequestNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", ResponseNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string EraseAllLogFiles() {
            object[] results = this.Invoke("EraseAllLogFiles", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void EraseAllLogFilesAsync() {
            this.EraseAllLogFilesAsync(null);
        }
        
        /// <remarks/>
        public void EraseAllLogFilesAsync(object userState) {
            if ((this.EraseAllLogFilesOperationCompleted == null)) {
                this.EraseAllLogFilesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEraseAllLogFilesOperationCompleted);
            }
            this.InvokeAsync("EraseAllLogFiles", new object[0], this.EraseAllLogFilesOperationCompleted, userState);
        }
        
        private void OnEraseAllLogFilesOperationCompleted(object arg) {
            if ((this.EraseAllLogFilesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EraseAllLogFilesCompleted(this, new EraseAllLogFilesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.thermo.com/informatics/xmlns/limswebservice/GetSingleLogFile", RequestNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", ResponseNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public object GetSingleLogFile([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string transaction, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string direction) {
            object[] results = this.Invoke("GetSingleLogFile", new object[] {
                        transaction,
                        direction});
            return ((object)(results[0]));
        }
        
        /// <remarks/>
        public void GetSingleLogFileAsync(string transaction, string direction) {
            this.GetSingleLogFileAsync(transaction, direction, null);
        }
        
        /// <remarks/>
        public void GetSingleLogFileAsync(string transaction, string direction, object userState) {
            if ((this.GetSingleLogFileOperationCompleted == null)) {
                this.GetSingleLogFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSingleLogFileOperationCompleted);
            }
            this.InvokeAsync("GetSingleLogFile", new object[] {
                        transaction,
                        direction}, this.GetSingleLogFileOperationCompleted, userState);
        }
        
        private void OnGetSingleLogFileOperationCompleted(object arg) {
            if ((this.GetSingleLogFileCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSingleLogFileCompleted(this, new GetSingleLogFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.thermo.com/informatics/xmlns/limswebservice/LogSOAPMessages", RequestNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", ResponseNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void LogSOAPMessages(bool logging, [System.Xml.Serialization.XmlIgnoreAttribute()] bool loggingSpecified, out bool LogSOAPMessagesResult, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool LogSOAPMessagesResultSpecified) {
            object[] results = this.Invoke("LogSOAPMessages", new object[] {
                        logging,
                        loggingSpecified});
            LogSOAPMessagesResult = ((bool)(results[0]));
            LogSOAPMessagesResultSpecified = ((bool)(results[1]));
        }
        
        /// <remarks/>
        public void LogSOAPMessagesAsync(bool logging, bool loggingSpecified) {
            this.LogSOAPMessagesAsync(logging, loggingSpecified, null);
        }
        
        /// <remarks/>
        public void LogSOAPMessagesAsync(bool logging, bool loggingSpecified, object userState) {
            if ((this.LogSOAPMessagesOperationCompleted == null)) {
                this.LogSOAPMessagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLogSOAPMessagesOperationCompleted);
            }
            this.InvokeAsync("LogSOAPMessages", new object[] {
                        logging,
                        loggingSpecified}, this.LogSOAPMessagesOperationCompleted, userState);
        }
        
        private void OnLogSOAPMessagesOperationCompleted(object arg) {
            if ((this.LogSOAPMessagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LogSOAPMessagesCompleted(this, new LogSOAPMessagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.thermo.com/informatics/xmlns/limswebservice/ViewLogStatus", RequestNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", ResponseNamespace="http://www.thermo.com/informatics/xmlns/limswebservice", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ViewLogStatus(out bool ViewLogStatusResult, [System.Xml.Serialization.XmlIgnoreAttribute()] out bool ViewLogStatusResultSpecified) {
            object[] results = this.Invoke("ViewLogStatus", new object[0]);
            ViewLogStatusResult = ((bool)(results[0]));
            ViewLogStatusResultSpecified = ((bool)(results[1]));
        }
        
        /// <remarks/>
        public void ViewLogStatusAsync() {
            this.ViewLogStatusAsync(null);
        }
        
        /// <remarks/>
        public void ViewLogStatusAsync(object userState) {
            if ((this.ViewLogStatusOperationCompleted == null)) {
                this.ViewLogStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnViewLogStatusOperationCompleted);
            }
            this.InvokeAsync("ViewLogStatus", new object[0], this.ViewLogStatusOperationCompleted, userState);
        }
        
        private void OnViewLogStatusOperationCompleted(object arg) {
            if ((this.ViewLogStatusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ViewLogStatusCompleted(this, new ViewLogStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
