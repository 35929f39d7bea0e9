/*
 * An owner-drawn menu item that paints its own background, a fixed-width icon band on the left,
 * and the caption, with any shortcut text after a tab. The size pass and the paint pass build the
 * same text with GetRealText and use the same font and tab settings, so the measured width matches
 * what is drawn. An icon comes either from a file path given to the constructor or from the Icon
 * property.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using EldaFen;

namespace BelveMex
{
	public class IconMenuItem : System.Windows.Forms.MenuItem
	{
		/// <summary>
		/// These colors are shared by all items: cbr and cpen give the selected fill and border,
		/// ctext the text, cMeniu the normal fill, and cBanda the icon band.
		/// </summary>
		static Color cbr = ColorTranslator.FromOle (15395562);
		static Color cpen = ColorTranslator.FromOle (6956042);
		static Color ctext = ColorTranslator.FromOle (13395456);
		static Color cMeniu = ColorTranslator.FromOle (16448250);
		static Color cBanda = ColorTranslator.FromOle (15657449);
		static Font m_Font = SystemFonts.MenuFont;
		
		Icon m_Icon;

		public IconMenuItem() : this(string.Empty, null, null, Shortcut.None)
		{ }
		
		public IconMenuItem(string text, string FileName, System.EventHandler onClick, Shortcut shortcut) : base(text, onClick, shortcut)
		{	
			// OwnerDraw makes Windows Forms raise OnMeasureItem and OnDrawItem for this item
			// instead of drawing it itself.
			this.OwnerDraw = true;
			
			// A null path or a missing file leaves the item without an icon.
			if(FileName != null)
				if(System.IO.File.Exists(FileName))
					m_Icon = new Icon(FileName);
		}

		public void Dispose()
		{
			// Disposes whichever icon the item holds at that moment, including one set through the
			// Icon property.
			if (m_Icon != null)
				m_Icon.Dispose();
			base.Dispose();
		}

		public Icon Icon
		{
			get { return (m_Icon); }
			set { m_Icon = value; }
		}
		
		protected override void OnMeasureItem( MeasureItemEventArgs e )
		{
			using (StringFormat strFormat = new StringFormat())
			{

				strFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

				// OnDrawItem repeats the same StringFormat settings, so measurement and drawing
				// agree.
				strFormat.SetTabStops( 60.0f, new float[]{ 0 } );
				base.OnMeasureItem( e );
				// Fixed 20-pixel height fits the 16x16 icon plus a 2-pixel margin on each side.
				// The 25 added to the width reserves the icon band and the gap before the text.
				e.ItemHeight = 20;
				// The cast truncates: text measuring 80.6 wide gives an item width of 80 + 25 =
				// 105.
				e.ItemWidth = (int) e.Graphics.MeasureString( this.GetRealText(), m_Font, 10000, strFormat ).Width + 25;
			}
		}
		
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);

			Brush opBrush;
			Pen opPen;

			Rectangle ItemBackground = e.Bounds;
			// The band covers the full item height at the left edge and is painted in every state.
			Rectangle IconBackground = new Rectangle(e.Bounds.Left, e.Bounds.Top, 20, e.Bounds.Height);

			if( (e.State & DrawItemState.Selected) != 0 )
			{
				opBrush = new SolidBrush(cbr);
				opPen = new Pen(cpen, 1);
			}
			else
			{
				// Unselected, the fill starts after the band so the band stays visible; a selected
				// item's fill and border cover the band too.
				ItemBackground.X += IconBackground.Width;
				opBrush = new SolidBrush(cMeniu);
				opPen = new Pen(cMeniu, 1);
			}
			
			// Both gradient ends use the same color, so the band is painted flat.
			using (Brush IconBrush = new System.Drawing.Drawing2D.LinearGradientBrush(IconBackground, cBanda, cBanda, 0f))
				e.Graphics.FillRectangle(IconBrush, IconBackground);
			
			e.Graphics.FillRectangle( opBrush, ItemBackground );
			e.Graphics.DrawRectangle( opPen, ItemBackground.X, ItemBackground.Y, ItemBackground.Width-1, ItemBackground.Height-1 );

			// The icon is drawn after both fills, so it stays on top of the selection color.
			if(m_Icon != null)
				e.Graphics.DrawIcon( m_Icon, new Rectangle( IconBackground.X + 2, IconBackground.Y + 2, 16, 16 ) );


			// The background brush is disposed here; opBrush is reused for the text brush just
			// below.
			opBrush.Dispose();

			opBrush = null;

			using( StringFormat strFormat = new StringFormat() )
			{
				strFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
				strFormat.SetTabStops( 60.0f, new float[]{ 0 } );

				using( opBrush = new SolidBrush(ctext) )
				{
					// The text starts 25 pixels in, past the 20-pixel band, and 2 pixels down.
					e.Graphics.DrawString( this.GetRealText(), m_Font, opBrush,
						e.Bounds.Left + 25, e.Bounds.Top+2, strFormat);
				}	
			}

			opPen.Dispose();
			opPen = null;

		}

		/// <summary>
		/// When a shortcut is set and shown, appends a tab and the shortcut's display name,
		/// converted from its Keys value; otherwise returns Text unchanged.
		/// </summary>
		private string GetRealText()
		{
			String str = this.Text;
			if( this.ShowShortcut && (this.Shortcut != Shortcut.None) )
			{
				Keys keys = (Keys) this.Shortcut;
				str = str + "\t" + TypeDescriptor.GetConverter( typeof(Keys)).ConvertToString( keys);
			}
			return str;
		}

	}
}
