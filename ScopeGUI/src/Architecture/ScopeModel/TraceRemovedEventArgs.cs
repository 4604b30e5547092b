/*
 * Event arguments holding a single read-only trace id, set at construction.
 */
using System;

namespace ScopeGUI.Architecture.ScopeModel {
		public class TraceRemovedEventArgs : EventArgs {
				private readonly string traceId;

				public TraceRemovedEventArgs( string traceId ) {
						this.traceId = traceId;
				}

				public string TraceId {
						get { return traceId; }
				}
		}
}
