/*
 * Acts as a SOAP client for a remote service in the SkyPortal.taltaza.net namespace. Each local
 * call is turned into an HTTP request by the base SoapHttpClientProtocol, and the first value of
 * the reply is cast to the declared return type. Every remote operation comes in three forms: a
 * blocking call, a Begin call that starts it and returns an IAsyncResult, and an End call that
 * finishes it and unpacks the result. Callers build an instance with the service address,
 * optionally set RunIDHeaderValue, and then call; Url and the header field are instance state
 * shared by every call, including async calls still running. The operations plan and submit
 * queries, list nodes, read table and column metadata, and upload a table.
 */
#pragma warning disable 1591

namespace net.taltaza {

    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Data;
    using System.Xml.Serialization;
    using net.taltaza.VOTable;
    
    
    /// <summary>
    /// The debugger steps over these members rather than into them. The binding attribute names the
    /// SOAP binding and namespace, but each method below repeats the namespace in its own action
    /// and request and response settings, so a namespace change has to be made in all of them
    /// together.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SkyPortalSoap", Namespace="SkyPortal.taltaza.net")]
    public class PProx : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Written into the SOAP envelope by the operations whose SoapHeader attribute names this
        /// field: SubmitPlan, SubmitDistributedQuery and SubmitDistributedQuerySigma. The base
        /// class ties the Begin and End forms to the same operation metadata, so they send it too.
        /// With the default header direction it is only sent, never filled from the reply. It is
        /// read when each request is built, so threads sharing one instance share one value.
        /// </summary>
        public RunIDHeader RunIDHeaderValue;
        
        /// <summary>
        /// No default address is set anywhere, so the URL given here is where Invoke and
        /// BeginInvoke post every request until Url is changed.
        /// </summary>
        public PProx(string url)
        {
            this.Url = url;
        }
        
        /// <summary>
        /// Literal use with the Wrapped parameter style puts one element named after the operation
        /// in the request body, holding each parameter as a child element, and the reply is
        /// unwrapped the same way. The SoapHeader attribute adds RunIDHeaderValue to the envelope.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("RunIDHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/SubmitPlan", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VOData SubmitPlan(ExecPlan ep) {
            // Invoke matches this array to the method's parameters by position, so the order must
            // follow the signature. It blocks until the reply is read, and a fault returned by the
            // server is raised here as a SoapException.
            object[] results = this.Invoke("SubmitPlan", new object[] {
                        ep});
            // The return value is the first element of the results array. The cast throws
            // InvalidCastException if deserialization produced some other type.
            return ((VOData)(results[0]));
        }
        
        /// <summary>
        /// Sends the same request without blocking. The callback, if one is given, runs when the
        /// reply arrives, and asyncState is handed back through the returned IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginSubmitPlan(ExecPlan ep, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitPlan", new object[] {
                        ep}, callback, asyncState);
        }
        
        public VOData EndSubmitPlan(System.IAsyncResult asyncResult) {
            // EndInvoke waits for the call begun by BeginSubmitPlan if it has not yet finished and
            // rethrows any fault or transport error from it. An async call's failure therefore
            // shows up here, not in the Begin call.
            object[] results = this.EndInvoke(asyncResult);
            return ((VOData)(results[0]));
        }
        
        /// <summary>
        /// There is no SoapHeader attribute on this operation, so RunIDHeaderValue is not sent with
        /// it even when set.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/MakePlan", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ExecPlan MakePlan(string qry, long planid, string outputType) {
            // qry, planid as a long, and outputType are sent in that order. The reply is read as
            // an ExecPlan, the same type SubmitPlan accepts, so a plan returned here can be passed
            // on to SubmitPlan.
            object[] results = this.Invoke("MakePlan", new object[] {
                        qry,
                        planid,
                        outputType});
            return ((ExecPlan)(results[0]));
        }
        
        /// <summary>
        /// Asynchronous form of MakePlan, with its three arguments in the same order as the
        /// blocking call.
        /// </summary>
        public System.IAsyncResult BeginMakePlan(string qry, long planid, string outputType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MakePlan", new object[] {
                        qry,
                        planid,
                        outputType}, callback, asyncState);
        }
        
        /// <summary>
        /// Unpacks the ExecPlan from a call started by BeginMakePlan and rethrows that call's
        /// error, if there was one.
        /// </summary>
        public ExecPlan EndMakePlan(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ExecPlan)(results[0]));
        }
        
        /// <summary>
        /// Carries RunIDHeaderValue like SubmitPlan, but takes the query text directly instead of
        /// an ExecPlan, and no node name.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("RunIDHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/SubmitDistributedQuery", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VOData SubmitDistributedQuery(string qry, string outputType) {
            object[] results = this.Invoke("SubmitDistributedQuery", new object[] {
                        qry,
                        outputType});
            return ((VOData)(results[0]));
        }
        
        /// <summary>
        /// Same two arguments as the blocking form, sent without waiting for the reply.
        /// </summary>
        public System.IAsyncResult BeginSubmitDistributedQuery(string qry, string outputType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitDistributedQuery", new object[] {
                        qry,
                        outputType}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends a call started by BeginSubmitDistributedQuery and returns its VOData.
        /// </summary>
        public VOData EndSubmitDistributedQuery(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((VOData)(results[0]));
        }

        /// <summary>
        /// Same request shape as SubmitDistributedQuery plus a third argument, the double
        /// MyDataSigma. It has its own action and wrapper element, so the two operations are told
        /// apart by name and not by argument count.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("RunIDHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/SubmitDistributedQuerySigma", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VOData SubmitDistributedQuerySigma(string qry, string outputType, double MyDataSigma) {
            // MyDataSigma is boxed into the array after qry and outputType, matching its place in
            // the signature.
            object[] results = this.Invoke("SubmitDistributedQuerySigma", new object[] {
                        qry,
                        outputType,
                        MyDataSigma});
            return ((VOData)(results[0]));
        }

        public System.IAsyncResult BeginSubmitDistributedQuerySigma(string qry, string outputType, double MyDataSigma, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitDistributedQuerySigma", new object[] {
                        qry,
                        outputType,
                        MyDataSigma}, callback, asyncState);
        }

        /// <summary>
        /// Ends a call begun by BeginSubmitDistributedQuerySigma. Pairing it with a result from any
        /// other Begin method is not matched to this operation.
        /// </summary>
        public VOData EndSubmitDistributedQuerySigma(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((VOData)(results[0]));
        }

        /// <summary>
        /// Takes a node name directly and sends no header, unlike SubmitDistributedQuery, which
        /// carries RunIDHeaderValue and names no node.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/SubmitQuery", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VOData SubmitQuery(string qry, string node, string format) {
            object[] results = this.Invoke("SubmitQuery", new object[] {
                        qry,
                        node,
                        format});
            return ((VOData)(results[0]));
        }
        
        /// <summary>
        /// The node and format strings travel in the same positions as in SubmitQuery.
        /// </summary>
        public System.IAsyncResult BeginSubmitQuery(string qry, string node, string format, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SubmitQuery", new object[] {
                        qry,
                        node,
                        format}, callback, asyncState);
        }
        
        public VOData EndSubmitQuery(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((VOData)(results[0]));
        }
        
        /// <summary>
        /// The return attribute places the result element in the VOTable schema namespace instead
        /// of the service namespace, so the reply is read as a VOTABLE from that namespace.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/GetAllSkyNodesVOTable", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(Namespace="http://vizier.u-strasbg.fr/xml/VOTable-1.1.xsd")]
        public net.taltaza.VOTable.VOTABLE GetAllSkyNodesVOTable() {
            // The operation takes no parameters, so an empty array is passed and the wrapper
            // element goes out with no children.
            object[] results = this.Invoke("GetAllSkyNodesVOTable", new object[0]);
            return ((net.taltaza.VOTable.VOTABLE)(results[0]));
        }
        
        public System.IAsyncResult BeginGetAllSkyNodesVOTable(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAllSkyNodesVOTable", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Ends a call begun by BeginGetAllSkyNodesVOTable and returns the VOTABLE from the reply.
        /// </summary>
        public net.taltaza.VOTable.VOTABLE EndGetAllSkyNodesVOTable(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((net.taltaza.VOTable.VOTABLE)(results[0]));
        }
        
        /// <summary>
        /// Returns the node list as a DataSet, which the XML serializer rebuilds together with its
        /// schema from the reply. This is a separate remote operation from the VOTABLE form above.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/GetAllSkyNodes", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetAllSkyNodes() {
            object[] results = this.Invoke("GetAllSkyNodes", new object[0]);
            return ((System.Data.DataSet)(results[0]));
        }
        
        public System.IAsyncResult BeginGetAllSkyNodes(System.AsyncCallback callback, object asyncState) {
            // Empty argument array, as in the blocking form.
            return this.BeginInvoke("GetAllSkyNodes", new object[0], callback, asyncState);
        }
        
        public System.Data.DataSet EndGetAllSkyNodes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <summary>
        /// The single param string is sent unchanged, and which nodes it selects is decided on the
        /// server.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/GetSomeSkyNodes", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetSomeSkyNodes(string param) {
            object[] results = this.Invoke("GetSomeSkyNodes", new object[] {
                        param});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public System.IAsyncResult BeginGetSomeSkyNodes(string param, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSomeSkyNodes", new object[] {
                        param}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends a call begun by BeginGetSomeSkyNodes and returns its DataSet.
        /// </summary>
        public System.Data.DataSet EndGetSomeSkyNodes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <summary>
        /// GetTables and GetMetaTables further down share the signature and the MetaTable array
        /// result but use distinct SOAP actions, so each one reaches its own server operation.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/GetTables", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MetaTable[] GetTables(string node) {
            object[] results = this.Invoke("GetTables", new object[] {
                        node});
            return ((MetaTable[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetTables(string node, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTables", new object[] {
                        node}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends a call begun by BeginGetTables and returns the MetaTable array.
        /// </summary>
        public MetaTable[] EndGetTables(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MetaTable[])(results[0]));
        }
        
        /// <summary>
        /// Returns full MetaColumn entries for one table of one node. GetColumns takes the same two
        /// strings but returns column names only as a string array.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/GetMetaColumns", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MetaColumn[] GetMetaColumns(string node, string table) {
            object[] results = this.Invoke("GetMetaColumns", new object[] {
                        node,
                        table});
            return ((MetaColumn[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetMetaColumns(string node, string table, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMetaColumns", new object[] {
                        node,
                        table}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends a call begun by BeginGetMetaColumns and returns its MetaColumn array.
        /// </summary>
        public MetaColumn[] EndGetMetaColumns(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MetaColumn[])(results[0]));
        }
        
        /// <summary>
        /// The node, table and column strings go out in that order, and the single result is
        /// unboxed to bool.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/NodeContainsColumn", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NodeContainsColumn(string node, string table, string column) {
            object[] results = this.Invoke("NodeContainsColumn", new object[] {
                        node,
                        table,
                        column});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNodeContainsColumn(string node, string table, string column, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NodeContainsColumn", new object[] {
                        node,
                        table,
                        column}, callback, asyncState);
        }
        
        /// <summary>
        /// Unboxes the bool from a call begun by BeginNodeContainsColumn.
        /// </summary>
        public bool EndNodeContainsColumn(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Here format is an int, while the other operations take format or outputType as a string.
        /// The string from the reply is returned as it is.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/UploadTable", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UploadTable(VOData data, int format) {
            object[] results = this.Invoke("UploadTable", new object[] {
                        data,
                        format});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// data and format are sent in the same order as in UploadTable.
        /// </summary>
        public System.IAsyncResult BeginUploadTable(VOData data, int format, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadTable", new object[] {
                        data,
                        format}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends a call begun by BeginUploadTable and returns the string from the reply.
        /// </summary>
        public string EndUploadTable(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Same arguments as GetMetaColumns, but the reply is cast to a plain string array.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/GetColumns", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetColumns(string node, string table) {
            object[] results = this.Invoke("GetColumns", new object[] {
                        node,
                        table});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetColumns(string node, string table, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetColumns", new object[] {
                        node,
                        table}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends a call begun by BeginGetColumns and returns the string array.
        /// </summary>
        public string[] EndGetColumns(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// Single-table counterpart of the array operations, returning one MetaTable for the named
        /// node and table.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/GetTableInfo", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MetaTable GetTableInfo(string node, string table) {
            object[] results = this.Invoke("GetTableInfo", new object[] {
                        node,
                        table});
            return ((MetaTable)(results[0]));
        }
        
        public System.IAsyncResult BeginGetTableInfo(string node, string table, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTableInfo", new object[] {
                        node,
                        table}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends a call begun by BeginGetTableInfo and returns the single MetaTable.
        /// </summary>
        public MetaTable EndGetTableInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MetaTable)(results[0]));
        }

        /// <summary>
        /// Same inputs and result type as GetTables, under its own SOAP action.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/GetMetaTables", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MetaTable[] GetMetaTables(string node) {
            object[] results = this.Invoke("GetMetaTables", new object[] {
                        node});
            return ((MetaTable[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetMetaTables(string node, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMetaTables", new object[] {
                        node}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends a call begun by BeginGetMetaTables and returns its MetaTable array.
        /// </summary>
        public MetaTable[] EndGetMetaTables(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MetaTable[])(results[0]));
        }

        /// <summary>
        /// Single-column counterpart of GetMetaColumns, naming node, table and column in that
        /// order.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyPortal.taltaza.net/GetColumnInfo", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MetaColumn GetColumnInfo(string node, string table, string column) {
            object[] results = this.Invoke("GetColumnInfo", new object[] {
                        node,
                        table,
                        column});
            return ((MetaColumn)(results[0]));
        }
        
        public System.IAsyncResult BeginGetColumnInfo(string node, string table, string column, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetColumnInfo", new object[] {
                        node,
                        table,
                        column}, callback, asyncState);
        }
        
        /// <summary>
        /// Ends a call begun by BeginGetColumnInfo, rethrowing any error from it, and returns the
        /// single MetaColumn.
        /// </summary>
        public MetaColumn EndGetColumnInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MetaColumn)(results[0]));
        }
    }
}

#pragma warning restore 1591
