/*
 * Client-side SOAP proxy, built on SoapHttpClientProtocol, that lets a node call a remote portal
 * service over HTTP. Each remote operation is offered three ways: a blocking method that calls
 * Invoke, and a Begin/End pair that calls BeginInvoke and EndInvoke. Every method passes the
 * operation name and an object array of its arguments. Operations that return data read the first
 * element of the result array and convert it to the declared type. The only state this class sets
 * itself is the endpoint URL given in the constructor.
 */
namespace net.taltaza.SkyNode {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    
    
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these members instead of into them.
    /// DesignerCategory "code" keeps design tools from opening the class in a designer. The binding
    /// attribute names the SOAP binding and XML namespace this proxy speaks.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Portal JobsSoap", Namespace="SkyPortal.taltaza.net")]
    public class PortalProxy : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// No default endpoint exists, so every instance must be given the service address here.
        /// Url is the inherited property that Invoke and BeginInvoke post to.
        /// </summary>
        public PortalProxy(string url) {
            this.Url = url;
        }
        
        /// <summary>
        /// Document/literal, wrapped style: the first string is the SOAPAction header, and the
        /// request and response elements are named after the operation in the given namespace. The
        /// same settings repeat on every operation below.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/NewPlan", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long NewPlan() {
            // The argument array is empty because the operation takes none. results[0] holds the
            // return value, which is deserialized according to this method's long return type and
            // then unboxed.
            object[] results = this.Invoke("NewPlan", new object[0]);
            return ((long)(results[0]));
        }
        
        /// <summary>
        /// Starts the same call without blocking. callback runs when the response arrives, and
        /// asyncState is handed back through the returned IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginNewPlan(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NewPlan", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Must be given the IAsyncResult that BeginNewPlan returned. EndInvoke waits for the
        /// response and rethrows any failure of the call before the id is unboxed.
        /// </summary>
        public long EndNewPlan(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((long)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/CheckSyntax", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CheckSyntax(string qry) {
            // Nothing is returned, so a SOAP fault from the service reaches the caller only as an
            // exception thrown by Invoke.
            this.Invoke("CheckSyntax", new object[] {
                        qry});
        }
        
        public System.IAsyncResult BeginCheckSyntax(string qry, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CheckSyntax", new object[] {
                        qry}, callback, asyncState);
        }
        
        /// <summary>
        /// This must still be called even though it returns nothing, because EndInvoke is where an
        /// exception from the call is raised.
        /// </summary>
        public void EndCheckSyntax(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/SetPlan", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SetPlan(long planid, ExecPlan plan, bool isJustUpdate) {
            // Each array entry is matched by position to a parameter of this method, so the array
            // must follow the signature exactly: planid, plan, isJustUpdate. plan is serialized to
            // XML inside the request.
            this.Invoke("SetPlan", new object[] {
                        planid,
                        plan,
                        isJustUpdate});
        }
        
        public System.IAsyncResult BeginSetPlan(long planid, ExecPlan plan, bool isJustUpdate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetPlan", new object[] {
                        planid,
                        plan,
                        isJustUpdate}, callback, asyncState);
        }
        
        public void EndSetPlan(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// Sends the same fields as UpdateStatus, with the message string placed between
        /// status and rows.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/UpdateStatusWithMessage", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateStatusWithMessage(long planid, string fromNode, string status, string message, int rows) {
            this.Invoke("UpdateStatusWithMessage", new object[] {
                        planid,
                        fromNode,
                        status,
                        message,
                        rows});
        }
        
        /// <summary>
        /// Asynchronous form. It is finished by EndUpdateStatusWithMessage, which must receive this
        /// return value.
        /// </summary>
        public System.IAsyncResult BeginUpdateStatusWithMessage(long planid, string fromNode, string status, string message, int rows, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateStatusWithMessage", new object[] {
                        planid,
                        fromNode,
                        status,
                        message,
                        rows}, callback, asyncState);
        }
        
        public void EndUpdateStatusWithMessage(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <summary>
        /// Differs from UpdateStatusWithMessage only in having no message part. Both send rows as a 32-bit
        /// int, so a row count above int.MaxValue cannot be reported.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/UpdateStatus", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateStatus(long planid, string fromNode, string status, int rows) {
            this.Invoke("UpdateStatus", new object[] {
                        planid,
                        fromNode,
                        status,
                        rows});
        }
        
        public System.IAsyncResult BeginUpdateStatus(long planid, string fromNode, string status, int rows, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateStatus", new object[] {
                        planid,
                        fromNode,
                        status,
                        rows}, callback, asyncState);
        }
        
        public void EndUpdateStatus(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/FailPlan", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void FailPlan(long planid, string message) {
            // Sends only the plan id and a message string, and reads no reply value.
            this.Invoke("FailPlan", new object[] {
                        planid,
                        message});
        }
        
        public System.IAsyncResult BeginFailPlan(long planid, string message, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("FailPlan", new object[] {
                        planid,
                        message}, callback, asyncState);
        }
        
        public void EndFailPlan(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/CompletePlan", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CompletePlan(long planid, VOData result) {
            // result is serialized whole into the request body, so its size sets the size of the
            // message posted to the portal.
            this.Invoke("CompletePlan", new object[] {
                        planid,
                        result});
        }
        
        public System.IAsyncResult BeginCompletePlan(long planid, VOData result, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CompletePlan", new object[] {
                        planid,
                        result}, callback, asyncState);
        }
        
        public void EndCompletePlan(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/CompletePlanWithStatus", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CompletePlanWithStatus(long planid, string message, string status, VOData result) {
            // Here message comes before status, the reverse of UpdateStatusWithMessage. Each array
            // must follow its own method's signature.
            this.Invoke("CompletePlanWithStatus", new object[] {
                        planid,
                        message,
                        status,
                        result});
        }
        
        public System.IAsyncResult BeginCompletePlanWithStatus(long planid, string message, string status, VOData result, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CompletePlanWithStatus", new object[] {
                        planid,
                        message,
                        status,
                        result}, callback, asyncState);
        }
        
        public void EndCompletePlanWithStatus(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/NodeLog", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void NodeLog(long planid, string node, string status, string log) {
            // Same shape as UpdateStatus, but with a log string in place of the int row count.
            this.Invoke("NodeLog", new object[] {
                        planid,
                        node,
                        status,
                        log});
        }
        
        public System.IAsyncResult BeginNodeLog(long planid, string node, string status, string log, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NodeLog", new object[] {
                        planid,
                        node,
                        status,
                        log}, callback, asyncState);
        }
        
        public void EndNodeLog(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/FetchLog", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet FetchLog(string node, int howmany) {
            // node and howmany are sent as given, with no checks on this side.
            object[] results = this.Invoke("FetchLog", new object[] {
                        node,
                        howmany});
            // This is a reference cast, not an unbox. A null DataSet in the response comes back as
            // null rather than throwing.
            return ((System.Data.DataSet)(results[0]));
        }
        
        public System.IAsyncResult BeginFetchLog(string node, int howmany, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("FetchLog", new object[] {
                        node,
                        howmany}, callback, asyncState);
        }
        
        public System.Data.DataSet EndFetchLog(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/FetchPlanLog", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet FetchPlanLog(string node, long id) {
            // The order here is node, then id. That is the opposite of the other plan calls, which
            // start with planid.
            object[] results = this.Invoke("FetchPlanLog", new object[] {
                        node,
                        id});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public System.IAsyncResult BeginFetchPlanLog(string node, long id, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("FetchPlanLog", new object[] {
                        node,
                        id}, callback, asyncState);
        }
        
        public System.Data.DataSet EndFetchPlanLog(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Same cast as FetchPlanLog. It must get the IAsyncResult from BeginFetchPlanLog.
            return ((System.Data.DataSet)(results[0]));
        }
    }
}
