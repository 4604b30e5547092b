/*
 * Event data carrying a trace id and the points added in one update, as raised by
 * TraceData.ReadTracePoints.
 */
using System.Collections.Generic;
using System;

namespace ScopeGUI.Architecture.ScopeModel {
		public class TraceDataUpdateEventArgs : EventArgs {
				private readonly string traceId;
				private readonly Dictionary<double,double> data;

				public TraceDataUpdateEventArgs( string traceId, Dictionary<double,double> data ) {
						this.traceId = traceId;
						// Keeps the caller's dictionary reference, so handlers see the same
						// instance the caller built.
						this.data = data;
				}

				public string TraceId {
						get { return traceId; }
				}

				public Dictionary<double, double> Data {
						get { return data; }
				}
		}
}
