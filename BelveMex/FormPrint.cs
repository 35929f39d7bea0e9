using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Print preview of a list of logins or safe notes: one entry a row, its name in the first
	/// of MaxCol columns and its data in the others. The preview is drawn on page images, so it
	/// shows even where no printer is installed.
	/// </summary>
	public class FormPrint : BelveMex.CustomDialog
	{
		private string m_szTitle;
		private int m_nMaxCol = 2;
		private ArrayList m_arrEntries = new ArrayList();	// string[2]: name, data
		private int m_nNextEntry;

		private System.Drawing.Printing.PrintDocument printDocument;
		private System.Windows.Forms.FlowLayoutPanel panelPages;

		public FormPrint(INFO_TYPE type)
		{
			InitializeComponent();
			m_szTitle = type == INFO_TYPE.LOGIN ? "Logins" : "Safe notes";
			Text = "Print " + m_szTitle.ToLower();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.printDocument = new System.Drawing.Printing.PrintDocument();
			this.panelPages = new System.Windows.Forms.FlowLayoutPanel();
			this.panelBackground.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBackground
			// 
			this.panelBackground.Controls.Add(this.panelPages);
			this.panelBackground.Size = new System.Drawing.Size(640, 600);
			// 
			// printDocument
			// 
			this.printDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument_BeginPrint);
			this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
			// 
			// panelPages
			// 
			this.panelPages.AutoScroll = true;
			this.panelPages.BackColor = System.Drawing.Color.Gray;
			this.panelPages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelPages.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.panelPages.Name = "panelPages";
			this.panelPages.TabIndex = 0;
			this.panelPages.WrapContents = false;
			// 
			// Applay
			// 
			this.Applay.Text = "&Print";
			this.Applay.Click += new System.EventHandler(this.Applay_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Text = "&Close";
			// 
			// FormPrint
			// 
			this.ClientSize = new System.Drawing.Size(640, 647);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.Name = "FormPrint";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.FormPrint_Load);
			this.panelBackground.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public int MaxCol
		{
			get { return m_nMaxCol; }
			set { m_nMaxCol = value; }
		}

		public void AddLoginData(string loginName, string site, string user1, string user2, string pass1, string pass2, string note)
		{
			string szData = string.Empty;
			szData += Line("Site", site);
			szData += Line("User name", user1);
			szData += Line("Second user name", user2);
			szData += Line("Password", pass1);
			szData += Line("Second password", pass2);
			szData += Line("Note", note);
			m_arrEntries.Add(new string[] { loginName, szData });
		}

		public void AddSafeNoteData(string name, string text)
		{
			m_arrEntries.Add(new string[] { name, text });
		}

		// An empty value gives no line.
		private static string Line(string szLabel, string szValue)
		{
			return (szValue == null || szValue.Length == 0) ? string.Empty : szLabel + ": " + szValue + Environment.NewLine;
		}

		private void FormPrint_Load(object sender, System.EventArgs e)
		{
			// Letter pages at 100 dpi with one-inch margins, as PrintDocument's defaults.
			PrintPageEventArgs page;
			m_nNextEntry = 0;
			do
			{
				Bitmap bmp = new Bitmap(850, 1100);
				using(Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					page = new PrintPageEventArgs(g, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null);
					printDocument_PrintPage(this, page);
				}
				PictureBox pb = new PictureBox();
				pb.Image = bmp;
				pb.Size = bmp.Size;
				panelPages.Controls.Add(pb);
			} while(page.HasMorePages);
		}

		private void printDocument_BeginPrint(object sender, PrintEventArgs e)
		{
			m_nNextEntry = 0;
		}

		private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
			Rectangle rcPage = e.MarginBounds;
			int nColWidth = rcPage.Width / m_nMaxCol;
			float y = rcPage.Top;
			using(Font fontText = new Font(FontFamily.GenericSansSerif, 10f))
			using(Font fontName = new Font(fontText, FontStyle.Bold))
			{
				if(m_nNextEntry == 0)
				{
					e.Graphics.DrawString(m_szTitle, fontName, Brushes.Black, rcPage.Left, y);
					y += 2 * fontText.GetHeight(e.Graphics);
				}
				for(; m_nNextEntry < m_arrEntries.Count; m_nNextEntry++)
				{
					string[] aEntry = (string[])m_arrEntries[m_nNextEntry];
					SizeF sizeName = e.Graphics.MeasureString(aEntry[0], fontName, nColWidth);
					SizeF sizeData = e.Graphics.MeasureString(aEntry[1], fontText, rcPage.Width - nColWidth);
					float fHeight = Math.Max(sizeName.Height, sizeData.Height);
					// An entry that doesn't fit goes to the next page, unless it starts a page.
					if(y + fHeight > rcPage.Bottom && y > rcPage.Top)
					{
						e.HasMorePages = true;
						return;
					}
					e.Graphics.DrawString(aEntry[0], fontName, Brushes.Black, new RectangleF(rcPage.Left, y, nColWidth, fHeight));
					e.Graphics.DrawString(aEntry[1], fontText, Brushes.Black, new RectangleF(rcPage.Left + nColWidth, y, rcPage.Width - nColWidth, fHeight));
					y += fHeight + fontText.GetHeight(e.Graphics);
				}
			}
		}

		private void Applay_Click(object sender, System.EventArgs e)
		{
			try
			{
				printDocument.Print();
			}
			catch(InvalidPrinterException ex)
			{
				ControlPanelMessage.ShowErrorDialog(ex.Message);
			}
		}
	}
}
