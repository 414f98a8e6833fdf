namespace net.taltaza {
	using System;
	using System.Diagnostics;

	/// <summary>One run's id, carried from call to call in a RunIDHeader, and its log lines.</summary>
	public class RunID {
		public RunIDHeader RID;

		public RunID(RunIDHeader header, string id) {
			RID = header;
			if (RID == null) {
				RID = new RunIDHeader();
				RID.ID = id != null ? id : DateTime.Now.Ticks.ToString();
			}
		}
		public void BeginLog() {
			Write("BEGIN");
		}
		public void WriteQuery(string qry) {
			Write("QUERY " + qry);
		}
		public void WriteError(string error) {
			Write("ERROR " + error);
		}
		public void EndLog() {
			Write("END");
		}
		private void Write(string line) {
			Trace.WriteLine("RUN " + RID.ID + ": " + line);
		}
	}
}
