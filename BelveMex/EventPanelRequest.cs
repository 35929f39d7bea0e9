/*
 * Event arguments carrying one REQUESTS value, fixed at construction and read-only afterward.
 */
using System;

namespace BelveMex
{
	public class EventPanelRequest : EventArgs
	{
		REQUESTS m_request;
		public EventPanelRequest(REQUESTS request)
		{
			m_request = request;
		}
		public REQUESTS Request { get { return m_request; } }
	
	}

	
}
