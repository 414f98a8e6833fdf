using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace net.taltaza
// client proxy for the portal web service
{
  [WebServiceBinding(Name="SkyPortalSoap", Namespace="SkyPortal.taltaza.net")]
  [DesignerCategory("code")]
  [DebuggerStepThrough]
  public class PProx : SoapHttpClientProtocol
  {
    public RunIDHeader RunIDHeaderValue;

    public PProx(string url)
    {
      this.Url=url;
    }

    [SoapHeader("RunIDHeaderValue")]
    [SoapDocumentMethod("SkyPortal.taltaza.net/SubmitPlan", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public VOData SubmitPlan(ExecPlan ep)
    {
      object[] results=this.Invoke("SubmitPlan",new object[] {ep});
      return (VOData)results[0];
    }

    public IAsyncResult BeginSubmitPlan(ExecPlan ep,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("SubmitPlan",new object[] {ep},callback,asyncState);
    }

    public VOData EndSubmitPlan(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (VOData)results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/MakePlan", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public ExecPlan MakePlan(string qry,long planid,string outputType)
    {
      object[] results=this.Invoke("MakePlan",new object[] {qry,planid,outputType});
      return (ExecPlan)results[0];
    }

    public IAsyncResult BeginMakePlan(string qry,long planid,string outputType,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("MakePlan",new object[] {qry,planid,outputType},callback,asyncState);
    }

    public ExecPlan EndMakePlan(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (ExecPlan)results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/SubmitDistributedQuery", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    [SoapHeader("RunIDHeaderValue")]
    public VOData SubmitDistributedQuery(string qry,string outputType)
    {
      object[] results=this.Invoke("SubmitDistributedQuery",new object[] {qry,outputType});
      return (VOData)results[0];
    }

    public IAsyncResult BeginSubmitDistributedQuery(string qry,string outputType,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("SubmitDistributedQuery",new object[] {qry,outputType},callback,asyncState);
    }

    public VOData EndSubmitDistributedQuery(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (VOData)results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/SubmitDistributedQuerySigma", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    [SoapHeader("RunIDHeaderValue")]
    public VOData SubmitDistributedQuerySigma(string qry,string outputType,double MyDataSigma)
    {
      object[] results=this.Invoke("SubmitDistributedQuerySigma",new object[] {qry,outputType,MyDataSigma});
      return (VOData)results[0];
    }

    public IAsyncResult BeginSubmitDistributedQuerySigma(string qry,string outputType,double MyDataSigma,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("SubmitDistributedQuerySigma",new object[] {qry,outputType,MyDataSigma},callback,asyncState);
    }

    public VOData EndSubmitDistributedQuerySigma(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (VOData)results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/SubmitQuery", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public VOData SubmitQuery(string qry,string node,string format)
    {
      object[] results=this.Invoke("SubmitQuery",new object[] {qry,node,format});
      return (VOData)results[0];
    }

    public IAsyncResult BeginSubmitQuery(string qry,string node,string format,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("SubmitQuery",new object[] {qry,node,format},callback,asyncState);
    }

    public VOData EndSubmitQuery(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (VOData)results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/GetAllSkyNodesVOTable", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    [return: XmlElement(Namespace="http://vizier.u-strasbg.fr/xml/VOTable-1.1.xsd")]
    public net.taltaza.VOTable.VOTABLE GetAllSkyNodesVOTable()
    {
      object[] results=this.Invoke("GetAllSkyNodesVOTable",new object[0]);
      return (net.taltaza.VOTable.VOTABLE)results[0];
    }

    public IAsyncResult BeginGetAllSkyNodesVOTable(AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("GetAllSkyNodesVOTable",new object[0],callback,asyncState);
    }

    public net.taltaza.VOTable.VOTABLE EndGetAllSkyNodesVOTable(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (net.taltaza.VOTable.VOTABLE)results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/GetAllSkyNodes", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public DataSet GetAllSkyNodes()
    {
      object[] results=this.Invoke("GetAllSkyNodes",new object[0]);
      return (DataSet)results[0];
    }

    public IAsyncResult BeginGetAllSkyNodes(AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("GetAllSkyNodes",new object[0],callback,asyncState);
    }

    public DataSet EndGetAllSkyNodes(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (DataSet)results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/GetSomeSkyNodes", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public DataSet GetSomeSkyNodes(string param)
    {
      object[] results=this.Invoke("GetSomeSkyNodes",new object[] {param});
      return (DataSet)results[0];
    }

    public IAsyncResult BeginGetSomeSkyNodes(string param,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("GetSomeSkyNodes",new object[] {param},callback,asyncState);
    }

    public DataSet EndGetSomeSkyNodes(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (DataSet)results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/GetTables", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public MetaTable[] GetTables(string node)
    {
      object[] results=this.Invoke("GetTables",new object[] {node});
      return (MetaTable[])results[0];
    }

    public IAsyncResult BeginGetTables(string node,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("GetTables",new object[] {node},callback,asyncState);
    }

    public MetaTable[] EndGetTables(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (MetaTable[])results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/GetMetaColumns", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public MetaColumn[] GetMetaColumns(string node,string table)
    {
      object[] results=this.Invoke("GetMetaColumns",new object[] {node,table});
      return (MetaColumn[])results[0];
    }

    public IAsyncResult BeginGetMetaColumns(string node,string table,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("GetMetaColumns",new object[] {node,table},callback,asyncState);
    }

    public MetaColumn[] EndGetMetaColumns(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (MetaColumn[])results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/NodeContainsColumn", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public bool NodeContainsColumn(string node,string table,string column)
    {
      object[] results=this.Invoke("NodeContainsColumn",new object[] {node,table,column});
      return (bool)results[0];
    }

    public IAsyncResult BeginNodeContainsColumn(string node,string table,string column,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("NodeContainsColumn",new object[] {node,table,column},callback,asyncState);
    }

    public bool EndNodeContainsColumn(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (bool)results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/UploadTable", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public string UploadTable(VOData data,int format)
    {
      object[] results=this.Invoke("UploadTable",new object[] {data,format});
      return (string)results[0];
    }

    public IAsyncResult BeginUploadTable(VOData data,int format,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("UploadTable",new object[] {data,format},callback,asyncState);
    }

    public string EndUploadTable(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (string)results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/GetColumns", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public string[] GetColumns(string node,string table)
    {
      object[] results=this.Invoke("GetColumns",new object[] {node,table});
      return (string[])results[0];
    }

    public IAsyncResult BeginGetColumns(string node,string table,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("GetColumns",new object[] {node,table},callback,asyncState);
    }

    public string[] EndGetColumns(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (string[])results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/GetTableInfo", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public MetaTable GetTableInfo(string node,string table)
    {
      object[] results=this.Invoke("GetTableInfo",new object[] {node,table});
      return (MetaTable)results[0];
    }

    public IAsyncResult BeginGetTableInfo(string node,string table,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("GetTableInfo",new object[] {node,table},callback,asyncState);
    }

    public MetaTable EndGetTableInfo(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (MetaTable)results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/GetMetaTables", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public MetaTable[] GetMetaTables(string node)
    {
      object[] results=this.Invoke("GetMetaTables",new object[] {node});
      return (MetaTable[])results[0];
    }

    public IAsyncResult BeginGetMetaTables(string node,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("GetMetaTables",new object[] {node},callback,asyncState);
    }

    public MetaTable[] EndGetMetaTables(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (MetaTable[])results[0];
    }

    [SoapDocumentMethod("SkyPortal.taltaza.net/GetColumnInfo", RequestNamespace="SkyPortal.taltaza.net", ResponseNamespace="SkyPortal.taltaza.net", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    public MetaColumn GetColumnInfo(string node,string table,string column)
    {
      object[] results=this.Invoke("GetColumnInfo",new object[] {node,table,column});
      return (MetaColumn)results[0];
    }

    public IAsyncResult BeginGetColumnInfo(string node,string table,string column,AsyncCallback callback,object asyncState)
    {
      return this.BeginInvoke("GetColumnInfo",new object[] {node,table,column},callback,asyncState);
    }

    public MetaColumn EndGetColumnInfo(IAsyncResult asyncResult)
    {
      object[] results=this.EndInvoke(asyncResult);
      return (MetaColumn)results[0];
    }
  }
}
