/*
 * Pairs a display name with a ListView View mode; ToString shows the name, or the type name when
 * the name is null.
 */
using System;
using System.Windows.Forms;

namespace BelveMex
	{
	public class CView
	{
		string m_szName;
		View m_vType;

		public CView(string szName, View vType)
		{
			m_szName = szName;
			m_vType = vType;
		}

		public override string ToString()
		{
			if (m_szName != null)
				return m_szName;
			else
				return base.ToString();
		}

		public View Type { get { return m_vType; } }
		}
	}
