using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelveMex;
using EldaFen;
using WRCommunication;
using Xunit;

namespace Tests
{
	// Form-filler profiles (J47-J49) through the page and the dialogs, on a copy of the template.
	// Nothing here reaches a modal dialog: adding a section instance is what btnAdd_Click does
	// once FormAddSectionInst (modal) has given its name.
	[Collection("Database")]
	public class ProfilesTests : IDisposable
	{
		private readonly DBInterface db = DBStaticMbr.dbinterface;
		private readonly Form host = new Form();
		private FormProfileProperties dlg;

		public ProfilesTests()
		{
			bool bInvalidPwd;
			Assert.True(db.OpenDatabase(TestDb.FreshCopy(), "", out bInvalidPwd));
		}

		public void Dispose()
		{
			if (dlg != null)
				dlg.Dispose();
			host.Dispose();
			db.CloseDatabase();
		}

		// The page's Add opens FormAddProfile; a profile for the United Kingdom gets that country's
		// sections (two of those with a second default name) with empty values, and the page lists it.
		[Fact]
		public void AddedProfileGetsTheSectionsOfItsCountryAndIsListed()
		{
			LinkFFProfiles page = new LinkFFProfiles();
			host.Controls.Add(page);
			host.Show();
			Field<Button>(page, "btnAdd").PerformClick();
			FormAddProfile add = Application.OpenForms.OfType<FormAddProfile>().Single();
			Field<TextBox>(add, "txtName").Text = "Home";
			Field<ComboBox>(add, "cboxCountry").SelectedItem = "United Kingdom";
			Field<Button>(add, "Applay").PerformClick();

			ListView list = Field<ListView>(page, "listViewProfiles");
			Assert.Equal("Home", list.SelectedItems.Cast<ListViewItem>().Single().Text);
			int nProfileID = ((ProfileInfo)list.SelectedItems[0].Tag).ProfileID;
			DataSetSections sections = db.GetSections(nProfileID);
			Assert.Equal(new[] { "Personal", "Home address", "Work address", "Home phone", "Mobile phone", "Credit card" },
				Rows<DataSetSections.SectionInstRow>(sections.SectionInst).Select(s => s.Name));
			DataSetTokens tokens = db.GetTokens(sections.SectionInst[1].SectionInstID);
			Assert.Equal(new[] { "Street", "Town", "County", "Postcode" }, Rows<DataSetTokens.TokensRow>(tokens.Tokens).Select(t => t.TokenDefName));
			Assert.True(Rows<DataSetTokens.TokensRow>(tokens.Tokens).All(t => t.IsValueNull()));
		}

		// A value typed into the section's editor and the new name are saved; the host is told
		// UPDATE_PROFILE with the profile's id.
		[Fact]
		public void EditedValueIsSavedAndTheHostIsTold()
		{
			int nProfileID = AddProfile();
			int nRefreshed = 0;
			ShowProfile(nProfileID, n => nRefreshed = n);
			Field<TextBox>(dlg, "textProfileName").Text = "Family";
			UsrCtrlFFDsg editor = ((SectionInstInfo)Field<ListView>(dlg, "listViewSections").SelectedItems[0].Tag).control;
			editor.Controls.OfType<TextBox>().First().Text = "Ann";
			string log = Path.Combine(Environment.GetEnvironmentVariable("WR_HOST"), "log");
			int nLines = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
			Field<Button>(dlg, "Applay").PerformClick();

			Assert.Equal(nProfileID, nRefreshed);
			Assert.Equal("Family", db.GetProfiles(nProfileID).Profiles[0].Name);
			DataSetTokens.TokensRow first = db.GetTokens(db.GetSections(nProfileID).SectionInst[0].SectionInstID).Tokens[0];
			Assert.Equal(new object[] { "First name", "Ann" }, new object[] { first.TokenDefName, first.Value });
			// Tests running beside this one may write to the log too.
			Assert.Contains(String.Format("PostMessage \"BelveMex to WebReplay comm msg\" {0} {1}", (int)E_UI_2_WR_COMMUNICATION.E_UI_2_WR_UPDATE_PROFILE, nProfileID),
				File.ReadAllLines(log).Skip(nLines));
		}

		// A second address can be added and deleted again; the fixed Personal section can't be deleted.
		[Fact]
		public void AddedSectionInstanceCanBeDeletedButAFixedOneCannot()
		{
			int nProfileID = AddProfile();
			DBStaticMbr.transaction = db.ConnectionStorage.BeginTransaction();
			int nSectionInstID = db.AddSectionInstAndValues(DBStaticMbr.transaction, "Holiday address", nProfileID, 12);
			DBStaticMbr.transaction.Commit();
			Assert.Equal(4, db.GetTokens(nSectionInstID).Tokens.Count);

			ShowProfile(nProfileID, null);
			ListView list = Field<ListView>(dlg, "listViewSections");
			Button btnDel = Field<Button>(dlg, "btnDel");
			Assert.Equal("Personal", list.SelectedItems[0].Text);
			Assert.False(btnDel.Enabled);
			list.Items.Cast<ListViewItem>().Single(i => i.Text == "Holiday address").Selected = true;
			Assert.True(btnDel.Enabled);
			btnDel.PerformClick();

			Assert.DoesNotContain("Holiday address", Rows<DataSetSections.SectionInstRow>(db.GetSections(nProfileID).SectionInst).Select(s => s.Name));
			Assert.Equal(6, list.Items.Count);
			Assert.Equal(0, db.GetTokens(nSectionInstID).Tokens.Count);
		}

		// A United States profile, as FormAddProfile adds it.
		private int AddProfile()
		{
			DBStaticMbr.transaction = db.ConnectionStorage.BeginTransaction();
			int nProfileID = db.AddProfile(DBStaticMbr.transaction, "Home", 1, 1);
			DBStaticMbr.transaction.Commit();
			return nProfileID;
		}

		// Opened as EditDlgMgr opens it for the page and the host's VIEW_PROFILE.
		private void ShowProfile(int nProfileID, CALLBACK refresh)
		{
			dlg = new FormProfileProperties(nProfileID);
			Assert.True(dlg.InitDialogFromProfileID());
			dlg.Callback = refresh;
			dlg.Show();
		}

		private static System.Collections.Generic.IEnumerable<T> Rows<T>(System.Data.DataTable table)
		{
			return table.Rows.Cast<T>();
		}

		private static T Field<T>(object obj, string name)
		{
			for (Type type = obj.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (field != null)
					return (T)field.GetValue(obj);
			}
			throw new MissingFieldException(obj.GetType().Name, name);
		}
	}
}
