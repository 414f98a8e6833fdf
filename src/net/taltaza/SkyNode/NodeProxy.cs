/*
 * A SOAP client for a remote node's web service, bound to whatever URL the constructor receives.
 * Every synchronous method packs its arguments, in parameter order, into an object array for
 * Invoke under the operation name, then casts the first element of the reply to its return type.
 * Each Begin/End pair does the same through BeginInvoke and EndInvoke. The public RunIDHeaderValue
 * field is shared state: PerformQuery, ExecutePlan and QueryCost send it as a SOAP header, so it
 * must be set before those calls, and it stays on the instance for every later call.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using net.taltaza.adql;
using System.Xml;
namespace net.taltaza.SkyNode {
    /// <summary>
    /// The binding attribute names the SOAP binding and the XML namespace that requests are built
    /// for. Together with the per-method action strings, these must match what the service
    /// publishes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SkyNodeSoap", Namespace="SkyNode.taltaza.net")]
    public class NodeProxy : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
		/// <summary>
		/// Sent only by methods marked with a SoapHeaderAttribute that names this field. Those
		/// attributes refer to it by name, so renaming the field means changing them too.
		/// </summary>
		public RunIDHeader RunIDHeaderValue;
        /// <summary>
        /// The URL has no default, so every instance is bound to one endpoint at construction; the
        /// inherited Url property can still change it later.
        /// </summary>
        public NodeProxy(string url) 
		{
            this.Url = url;
			// Timeout is in milliseconds (3,600,000 ms); a synchronous call that runs longer fails
			// with a WebException on the caller's thread.
			Timeout = 3600000;  // one hour should be plenty.
        }
        
		/// <summary>
		/// With literal, wrapped document style the parameter names become the XML element names of
		/// the request, so renaming data or format here changes the message the service receives.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/ImportVOData", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ImportVOData(VOData data, int format) {
           
            // The format is sent as an int here, unlike the string format of PerformQuery and
            // PerformSql; the reply's single string is returned unchanged.
            object[] results = this.Invoke("ImportVOData", new object[] {
                        data,
                        format});
            return ((string)(results[0]));
        }
        
		/// <summary>
		/// Has no return value, so Invoke's result is discarded; a server-side failure arrives as a
		/// SoapException thrown from Invoke.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/DropImportTable", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DropImportTable(string tableName) {
            this.Invoke("DropImportTable", new object[] {
                        tableName});
        }
        
		/// <summary>
		/// Returns every column description of the named table, whereas Column returns a single
		/// entry and has no Begin/End pair.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/Columns", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MetaColumn[] Columns(string table) {
            object[] results = this.Invoke("Columns", new object[] {
                        table});
            return ((MetaColumn[])(results[0]));
        }
        
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/Column", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MetaColumn Column(string table, string column) {
            object[] results = this.Invoke("Column", new object[] {
                        table,
                        column});
            return ((MetaColumn)(results[0]));
        }
        
        /// <summary>
        /// Returns at once and the callback fires when the reply arrives. The IAsyncResult must
        /// then be handed to EndColumns, which blocks until completion and rethrows any fault.
        /// </summary>
        public System.IAsyncResult BeginColumns(string table, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Columns", new object[] {
                        table}, callback, asyncState);
        }
        
        public MetaColumn[] EndColumns(System.IAsyncResult asyncResult) {
            // EndInvoke yields the same object array that Invoke would, so the reply is again at
            // index 0.
            object[] results = this.EndInvoke(asyncResult);
            return ((MetaColumn[])(results[0]));
        }
        
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/Functions", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MetaFunction[] Functions() {
            // The operation takes no arguments, so an empty object array is passed.
            object[] results = this.Invoke("Functions", new object[0]);
            return ((MetaFunction[])(results[0]));
        }
        
        public System.IAsyncResult BeginFunctions(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Functions", new object[0], callback, asyncState);
        }
        
        public MetaFunction[] EndFunctions(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MetaFunction[])(results[0]));
        }
        
		/// <summary>
		/// Returns the list of format names the service reports, as plain strings.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/Formats", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] Formats() {
            object[] results = this.Invoke("Formats", new object[0]);
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BeginFormats(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Formats", new object[0], callback, asyncState);
        }
        
        public string[] EndFormats(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
		/// <summary>
		/// The SoapHeaderAttribute attaches RunIDHeaderValue to this request. The
		/// XmlElementAttribute on Select serializes the query in the ADQL namespace rather than the
		/// service namespace, so the server reads it against the ADQL schema.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/PerformQuery", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		[System.Web.Services.Protocols.SoapHeaderAttribute("RunIDHeaderValue")]
        public VOData PerformQuery([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.taltaza.net/xml/ADQL/v0.9")] net.taltaza.adql.selectType Select, string format) { 
            object[] results = this.Invoke("PerformQuery", new object[] {
                        Select,
                        format});
            return ((VOData)(results[0]));
        }
        
        /// <summary>
        /// This Begin method carries no attributes of its own. BeginInvoke looks up the metadata of
        /// the synchronous method named PerformQuery, so the header and namespace settings apply
        /// here too, and renaming that method breaks this one.
        /// </summary>
        public System.IAsyncResult BeginPerformQuery(net.taltaza.adql.selectType Select, string format, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PerformQuery", new object[] {
                        Select,
                        format}, callback, asyncState);
        }
        
        public VOData EndPerformQuery(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((VOData)(results[0]));
        }
        
		/// <summary>
		/// Sends a raw SQL string instead of an ADQL select, and carries no RunID header, unlike
		/// PerformQuery.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/PerformSql", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VOData PerformSql(string qry, string format) {
            object[] results = this.Invoke("PerformSql", new object[] {
                        qry,
                        format});
            return ((VOData)(results[0]));
        }
        
        public System.IAsyncResult BeginPerformSql(string qry, string format, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PerformSql", new object[] {
                        qry,
                        format}, callback, asyncState);
        }
        
        public VOData EndPerformSql(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((VOData)(results[0]));
        }
        
		/// <summary>
		/// Takes no arguments and returns the service's Availability object.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/HeartBeat", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Availability HeartBeat() {
            object[] results = this.Invoke("HeartBeat", new object[0]);
            return ((Availability)(results[0]));
        }
        
        public System.IAsyncResult BeginHeartBeat(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("HeartBeat", new object[0], callback, asyncState);
        }
        
        public Availability EndHeartBeat(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Availability)(results[0]));
        }
        
		/// <summary>
		/// Returns all table descriptions; Table below fetches one by name and, unlike Tables, has
		/// no Begin/End pair.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/Tables", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MetaTable[] Tables() {
            object[] results = this.Invoke("Tables", new object[0]);
            return ((MetaTable[])(results[0]));
        }
        
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/Table", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MetaTable Table(string table) {
            object[] results = this.Invoke("Table", new object[] {
                        table});
            return ((MetaTable)(results[0]));
        }
        
        /// <summary>
        /// Async form of Tables; pair each call with exactly one EndTables on the returned
        /// IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginTables(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Tables", new object[0], callback, asyncState);
        }
        
        public MetaTable[] EndTables(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MetaTable[])(results[0]));
        }
        
		/// <summary>
		/// Sends the ExecPlan object in one request together with the RunID header, and returns one
		/// VOData.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/ExecutePlan", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		[System.Web.Services.Protocols.SoapHeaderAttribute("RunIDHeaderValue")]
        public VOData ExecutePlan(ExecPlan plan) {
            object[] results = this.Invoke("ExecutePlan", new object[] {
                        plan});
            return ((VOData)(results[0]));
        }
        
        /// <summary>
        /// Like BeginPerformQuery, this relies on ExecutePlan's attributes, so the RunID header is
        /// sent here as well.
        /// </summary>
        public System.IAsyncResult BeginExecutePlan(ExecPlan plan, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ExecutePlan", new object[] {
                        plan}, callback, asyncState);
        }
        
        public VOData EndExecutePlan(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((VOData)(results[0]));
        }
        
		/// <summary>
		/// Takes a plan id and an ADQL select in the ADQL namespace, attaches the RunID header, and
		/// returns a float.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/QueryCost", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		[System.Web.Services.Protocols.SoapHeaderAttribute("RunIDHeaderValue")]
		public float QueryCost(long planid, [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.taltaza.net/xml/ADQL/v0.9")] net.taltaza.adql.selectType Select) {
            object[] results = this.Invoke("QueryCost", new object[] {
                        planid,
                        Select});
            // The cast unboxes, which succeeds only if the deserialized value is exactly a float,
            // so this return type must match the service's declared type.
            return ((float)(results[0]));
        }
        
        public System.IAsyncResult BeginQueryCost(long planid, net.taltaza.adql.selectType Select, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("QueryCost", new object[] {
                        planid,
                        Select}, callback, asyncState);
        }
        
        public float EndQueryCost(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((float)(results[0]));
        }

		/// <summary>
		/// Sends one ADQL select together with an array of VOData tables in a single request; no
		/// RunID header is attached.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("SkyNode.taltaza.net/XMatch", RequestNamespace="SkyNode.taltaza.net", ResponseNamespace="SkyNode.taltaza.net", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public VOData XMatch([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.taltaza.net/xml/ADQL/v0.9")] net.taltaza.adql.selectType Select, VOData[] votables) {
			object[] results = this.Invoke("XMatch", new object[] {
						Select,
						votables});
			return ((VOData)(results[0]));
		}
        
		public System.IAsyncResult BeginXMatch(net.taltaza.adql.selectType Select, VOData[] votables, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("XMatch", new object[] {
						Select,
						votables}, callback, asyncState);
		}
        
		/// <summary>
		/// Blocks until the XMatch reply arrives and returns its single VOData; faults from the
		/// service are rethrown here rather than in BeginXMatch.
		/// </summary>
		public VOData EndXMatch(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((VOData)(results[0]));
		}
		

}
}
