using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BelveMex
{
	/// <summary>
	/// Edits the token values of one section instance: a row per field (CFieldMgr), a box per
	/// token (CTokenMgr). Type 0 is a text box, type 1 a list of the DefaultValues separated by
	/// ';'. A value that does not match the token's Validate expression is shown in red.
	/// </summary>
	public class UsrCtrlFFDsg : UserControl
	{
		private ArrayList m_arrFields;

		public UsrCtrlFFDsg(ArrayList records)
		{
			InitializeComponent();
			m_arrFields = records;
			if (records == null)
				return;
			int y = 8;
			foreach (CFieldMgr field in records)
			{
				AddLabel(field.FieldDefName, 8, y);
				int x = 136;
				foreach (CTokenMgr token in field.Tokens)
				{
					// A token named like its field needs no label of its own.
					if (token.TokenDefName != null && token.TokenDefName != field.FieldDefName)
						x += AddLabel(token.TokenDefName, x, y).PreferredWidth + 4;
					Control box;
					if (token.Type == 1)
					{
						ComboBox list = new ComboBox();
						list.DropDownStyle = ComboBoxStyle.DropDownList;
						if (token.DefaultValues != null)
							list.Items.AddRange(token.DefaultValues.Split(';'));
						list.SelectedItem = token.Value.ToString();
						list.SelectedIndexChanged += new EventHandler(OnValueChanged);
						box = list;
					}
					else
					{
						TextBox text = new TextBox();
						if (token.MaxChar > 0)
							text.MaxLength = token.MaxChar;
						text.Text = token.Value.ToString();
						text.TextChanged += new EventHandler(OnValueChanged);
						box = text;
					}
					// Length is the width of the box in characters.
					box.Tag = token;
					box.Location = new Point(x, y);
					box.Width = TextRenderer.MeasureText(new string('0', Math.Max(token.Length, 1)), Font).Width + 24;
					Controls.Add(box);
					x += box.Width + 8;
				}
				y += 30;
			}
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// UsrCtrlFFDsg
			// 
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.White;
			this.Name = "UsrCtrlFFDsg";
			this.Size = new System.Drawing.Size(544, 441);
			this.ResumeLayout(false);
		}
		#endregion

		public ArrayList Fields
		{
			get { return m_arrFields; }
		}

		private Label AddLabel(string szText, int x, int y)
		{
			Label label = new Label();
			label.AutoSize = true;
			label.Location = new Point(x, y + 3);
			label.Text = szText;
			Controls.Add(label);
			return label;
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			Control box = (Control)sender;
			CTokenMgr token = (CTokenMgr)box.Tag;
			token.Value.Value = box.Text;
			box.ForeColor = (token.Validate == null || box.Text.Length == 0 || Regex.IsMatch(box.Text, token.Validate)) ? SystemColors.WindowText : Color.Red;
		}
	}
}
