/*
 * Ties RunID logging to web method calls through the SOAP extension pipeline: the attribute names
 * RunIDLogExtension, which ASP.NET runs at each message stage. The run begins after the request is
 * deserialized, before the method runs, and ends after the response is serialized. rid carries the
 * run between those two stages, and no initializer is used.
 */
namespace net.taltaza {
	using System;
	using System.Web.Services.Protocols;

	/// <summary>Marks a web method whose calls write RunID BEGIN/END lines around them.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class RunIDLogAttribute : SoapExtensionAttribute {
		public override Type ExtensionType { get { return typeof(RunIDLogExtension); } }
		public override int Priority { get { return 1; } set { } }
	}

	public class RunIDLogExtension : SoapExtension {
		RunID rid;
		public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute) { return null; }
		public override object GetInitializer(Type serviceType) { return null; }
		public override void Initialize(object initializer) { }
		public override void ProcessMessage(SoapMessage message) {
			if (message.Stage == SoapMessageStage.AfterDeserialize) {
				rid = new RunID(null, null);
				rid.BeginLog();
			} else if (message.Stage == SoapMessageStage.AfterSerialize && rid != null)
				rid.EndLog();
		}
	}
}
