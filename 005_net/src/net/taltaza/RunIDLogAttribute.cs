namespace net.taltaza {
	using System;
	using System.Web.Services.Protocols;

	[AttributeUsage(AttributeTargets.Method)]
	public class RunIDLogAttribute : SoapExtensionAttribute {
		public override Type ExtensionType { get { throw new NotImplementedException("issue 7: RunIDLogAttribute"); } }
		public override int Priority { get { return 1; } set { } }
	}
}
