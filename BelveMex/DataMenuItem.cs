/*
 * A menu item carrying an integer tag, with ampersands in the caption doubled so they show
 * literally instead of marking a mnemonic key.
 */
using System;

namespace BelveMex
{
	public class DataMenuItem : IconMenuItem
	{
		int m_nItemData;

		public DataMenuItem( int nData, string strName, System.EventHandler evClickHandler ) : base()
		{
			string szName = strName.Replace("&", "&&");
			m_nItemData = nData;
			Text = szName;
			if( evClickHandler != null )
				Click += evClickHandler;
		}
		public int	ItemData
		{
			get { return m_nItemData; }
			set { m_nItemData = value; }
		}
	}
}
