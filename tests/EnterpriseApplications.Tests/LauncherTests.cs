/*
 * Tests the launcher panel that a shown MainForm hosts, by clicking its buttons and context-menu
 * items and then checking the results. The results checked are the stub log of started programs,
 * the main form's tabs, the launcher's ini entries and its DBB_LAUNCHER/DBB_PARAM data. The
 * constructor builds a fresh MainForm and finds the launcher inside it, and Dispose closes and
 * disposes that form. Tests that change the data file or the ini put the values back before they
 * end, so later launchers start from the shipped settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SecondaryUse;
using SecondaryUse.UControl;
using SysKobo.Forms;
using SysKobo.Stdlib;
using UseDBAccess;
using Xunit;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// Sharing the "UI" collection makes xUnit run these tests one after another with the other
    /// classes in it, since they share the stub log, the ini file and the data file.
    /// </summary>
    [Collection("UI")]
    public class LauncherTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own shown MainForm.
        /// </summary>
        readonly MainForm main;
        readonly formBase launcher;

        public LauncherTests()
        {
            ProgramFixture.Init();
            // The stubs log is cleared so that checks in this test see only programs started after
            // this point.
            File.Delete(ProgramFixture.StubsLog);
            main = new MainForm();
            main.Show();
            // The launcher is found by its runtime type name inside the main form's control tree.
            launcher = ProgramFixture.Find<formBase>(main, f => f.GetType().Name == "UserControl05");
        }

        public void Dispose()
        {
            // Closing before disposing also closes the hosted launcher between tests.
            main.Close();
            main.Dispose();
        }

        Button LauncherButton(string text)
        {
            return ProgramFixture.Find<Button>(launcher, b => b.Text == text);
        }

        /// <summary>The launcher's row of button SID, as read from DBB_LAUNCHER.</summary>
        DataRow Row(int sid)
        {
            // Reads the launcher's private gdSet through the fixture. Rows.Find looks up by the
            // table's primary key and gives null for an unknown SID. Changes to the returned row
            // reach the launcher's next click without a reload.
            return ProgramFixture.Field<DataSet>(launcher, "gdSet").Tables[0].Rows.Find(sid);
        }

        /// <summary>An owner that keeps the title of each program it is asked to take in.</summary>
        class InFormOwner : formBase
        {
            /// <summary>
            /// Stands in as the launcher's owner: ShowInForm records the title and reports success
            /// without taking in any window.
            /// </summary>
            public readonly List<string> Titles = new List<string>();

            public bool ShowInForm(string text, string tooltip, Process p)
            {
                Titles.Add(text);
                return true;
            }
        }

        ToolStripMenuItem ContextItem(string text)
        {
            // First throws if no menu item has this text, which fails the test at that step;
            // separators are skipped by OfType.
            return launcher.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == text);
        }

        [Fact]
        public void Start_ShowsMenuTabsAndButtonsFromTheDataFile()
        {
            Assert.Same(main, launcher.Owner);
            TabControl menus = ProgramFixture.Find<TabControl>(launcher, t => t.Name == "tabControl1");
            Assert.Equal(7, menus.TabCount);
            Assert.Equal("メニュー1", menus.TabPages[0].Text);
            Assert.True(LauncherButton("フォルダを開く").Enabled);
            Assert.NotNull(LauncherButton("サブメニュー").ContextMenuStrip);
            Assert.NotNull(ProgramFixture.Find<DBBrowser.Controls.UserBrowser>(launcher, b => true));

            // The per-tab count of DBB_PARAM: 25 reads SID 150 and puts it on the seventh tab;
            // zero keeps the default of 20.
            string db = Path.Combine(ProgramFixture.AppPath, "SecondaryUse.db");
            // Adds a button row with SID 150 so the per-tab count decides where, or whether, it
            // appears.
            ProgramFixture.Sql(db, "insert into DBB_LAUNCHER (SID, TEXT, prg) values (150, 'SID150', 'explorer.exe')");
            try
            {
                foreach (string count in new[] { "25", "0" })
                {
                    ProgramFixture.Sql(db, "update DBB_PARAM set VALUE1 = @p0 where PKEY = 'lmenu_cnt'", count);
                    // A new MainForm is built for each count, so its launcher is made after the
                    // DBB_PARAM update.
                    using (MainForm other = new MainForm())
                    {
                        other.Show();
                        formBase l = ProgramFixture.Find<formBase>(other, f => f.GetType().Name == "UserControl05");
                        // With 25, 150 / 25 = 6, the index of the seventh tab, matches the
                        // expected parent メニュー7. With 0 no SID150 button is found, so ?. yields
                        // null.
                        Assert.Equal(count == "25" ? "メニュー7" : null, ProgramFixture.Find<Button>(l, b => b.Text == "SID150")?.Parent.Text);
                        // The existing folder button appears with either count.
                        Assert.NotNull(ProgramFixture.Find<Button>(l, b => b.Text == "フォルダを開く"));
                        other.Close();
                    }
                }
            }
            finally
            {
                // Puts the data file back to its shipped state so that later launchers do not see
                // SID 150 or a changed count.
                ProgramFixture.Sql(db, "delete from DBB_LAUNCHER where SID = 150; update DBB_PARAM set VALUE1 = '20' where PKEY = 'lmenu_cnt'");
                // Writing null for a key is how these tests remove an ini entry they may have
                // changed.
                launcher.iniFile.WriteIniString(launcher.strAppName, "Tab", null);
            }
        }

        [Fact]
        public void ExternalProgramButton_StartsTheProgramWithItsParameters()
        {
            LauncherButton("フォルダを開く").PerformClick();
            // The expected log line is the program name followed by its parameter, here the
            // application folder.
            ProgramFixture.AssertLogged("explorer.exe " + Tool.GetAppPath());
            // With tab duplication on, an open tab of the same name does not stop it.
            File.Delete(ProgramFixture.StubsLog);
            // Turns on tab duplication for SID 0 in memory, the row the next click reads.
            Row(0)["tabdup"] = 1;
            // A tab with the button's title is opened first, so the duplicate check has something
            // to find.
            main.tabControl1.TabPages.Add("フォルダを開く");
            LauncherButton("フォルダを開く").PerformClick();
            ProgramFixture.AssertLogged("explorer.exe " + Tool.GetAppPath());
        }

        [Fact]
        public void ExternalProgramInForm_GoesThroughShowInForm()
        {
            // The tab count is taken before the click so that the click can be shown to add no
            // tab.
            int before = main.tabControl1.TabCount;
            LauncherButton("フォルダ(画面内)").PerformClick();
            ProgramFixture.AssertLogged("explorer.exe " + Tool.GetAppPath());
            // A program without a window is not taken into a tab.
            Assert.Equal(before, main.tabControl1.TabCount);
            // An in-form sub-menu entry is offered to the owner under its own title.
            InFormOwner owner = new InFormOwner();
            // Sets the recording owner so that in-form launches report their title instead of
            // taking a window.
            launcher.SetOwner(owner, main.tabControl1);
            // Marks SID 3 as in-form so its sub-menu entry goes to the owner's ShowInForm.
            Row(3)["inform"] = 1000;
            LauncherButton("サブメニュー").ContextMenuStrip.Items[0].PerformClick();
            Assert.Equal(new[] { "ホームフォルダ" }, owner.Titles);
        }

        [Fact]
        public void UrlButton_OpensABrowserTab()
        {
            LauncherButton("ポータル").PerformClick();
            TabPage tab = main.tabControl1.SelectedTab;
            Assert.Equal("ポータル", tab.Text);
            Assert.NotNull(ProgramFixture.Find<DBBrowser.Controls.UserBrowser>(tab, b => true));
            // Without tab duplication the second click only selects the open tab.
            LauncherButton("ポータル").PerformClick();
            // Counting by text shows that the second click added no second ポータル tab.
            Assert.Equal(1, main.tabControl1.TabPages.Cast<TabPage>().Count(t => t.Text == "ポータル"));
        }

        [Fact]
        public void SubMenu_ListsItsEntriesAndEachLaunchesItsOwn()
        {
            ToolStripItemCollection items = LauncherButton("サブメニュー").ContextMenuStrip.Items;
            Assert.Equal(new[] { "ホームフォルダ", "ポータル" }, items.Cast<ToolStripItem>().Select(i => i.Text));
            items[0].PerformClick();
            // The expected parameter is the value of HOME, so the entry's parameter is expanded
            // from the environment.
            ProgramFixture.AssertLogged("explorer.exe " + Environment.GetEnvironmentVariable("HOME"));
            items[1].PerformClick();
            Assert.Equal("ポータル", main.tabControl1.SelectedTab.Text);
        }

        [Fact]
        public void Rename_KeepsTheNewNameInTheIni()
        {
            Button button = LauncherButton("サブメニュー");
            using (Form02 form = new Form02())
            {
                form.form_Init(launcher.iniFile.iniFileName, true);
                form.strAppName = launcher.strAppName;
                // The button's Tag is the number that keys its ini entries, such as "Text" + Tag.
                form.inino = button.Tag.ToString();
                form.Show();
                form.textBox1.Text = "新しい名前";
                // The OK handler is called directly; its sender is not used by this check.
                form.buttonOK_Click(null, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("新しい名前", form.Text);
            }
            LParam lp = new LParam();
            // Reading the button's entries back through LParam shows that the new name reached the
            // ini.
            lp.GetIniString(button, launcher.strAppName, launcher.iniFile.iniFileName);
            Assert.Equal("新しい名前", lp.strTitle);
            launcher.iniFile.WriteIniString(launcher.strAppName, "Text" + button.Tag, null);
        }

        [Fact]
        public void DroppedFile_BecomesAUserButtonKeptInTheIni()
        {
            // A button with empty text is a free slot that accepts a dropped file.
            Button button = ProgramFixture.Find<Button>(launcher, b => b.Text == string.Empty);
            string file = Path.Combine(Tool.GetAppPath(), "SecondaryUse.ini");
            var data = new DataObject(DataFormats.FileDrop, new[] { file });
            // OnDragDrop is protected, so the fixture calls it with a FileDrop holding one path.
            ProgramFixture.Call(button, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));
            // The button takes the file name without its extension.
            Assert.Equal("SecondaryUse", button.Text);
            LParam lp = new LParam();
            lp.GetIniString(button, launcher.strAppName, launcher.iniFile.iniFileName);
            Assert.Equal(file, lp.strPrg);
            launcher.iniFile.WriteIniString(launcher.strAppName, "Text" + button.Tag, null);
            launcher.iniFile.WriteIniString(launcher.strAppName, "Prg" + button.Tag, null);
        }

        [Fact]
        public void ContextMenu_TopMostTabMenuAndSelectedTab()
        {
            // The Opening handler is called first, as a right-click would, before any item is
            // clicked.
            ProgramFixture.Call(launcher, "contextMenuStrip1_Opening", launcher.ContextMenuStrip, new System.ComponentModel.CancelEventArgs());
            ContextItem("常に手前に表示する").PerformClick();
            Assert.True(main.TopMost);

            SplitContainer split = ProgramFixture.Find<SplitContainer>(launcher, s => true);
            ContextItem("タブメニューの非表示").PerformClick();
            Assert.True(split.Panel1Collapsed);
            ContextItem("タブメニューの非表示").PerformClick();
            // A second click of the same item shows the tab menu again.
            Assert.False(split.Panel1Collapsed);

            ContextItem("TOPを表示").PerformClick();
            TabControl menus = ProgramFixture.Find<TabControl>(launcher, t => t.Name == "tabControl1");
            // The handler call stores the selected tab's index under Tab.
            ProgramFixture.Call(launcher, "tabControl1_SelectedIndexChanged", menus, EventArgs.Empty);
            Assert.Equal(menus.SelectedIndex.ToString(), launcher.iniFile.GetIniString(launcher.strAppName, "Tab", ""));
        }

        /// <summary>Answers the next InputBox with the given text.</summary>
        static Dialogs AnswerInputBox(string answer)
        {
            // The handler fills the first TextBox of the next dialog and presses its AcceptButton;
            // disposing the returned Dialogs stops the answering.
            return new Dialogs().On<Form>(f => { ProgramFixture.Find<TextBox>(f, t => true).Text = answer; f.AcceptButton.PerformClick(); });
        }

        [Fact]
        public void ContextMenu_RenamesTheTabAndChangesTheHomePage()
        {
            TabControl menus = ProgramFixture.Find<TabControl>(launcher, t => t.Name == "tabControl1");
            using (AnswerInputBox("よく使う"))
                ContextItem("タブの名前変更").PerformClick();
            Assert.Equal("よく使う", menus.SelectedTab.Text);
            // TABPAGE0 holds the name of the tab at index 0, which is the selected one here.
            Assert.Equal("よく使う", launcher.iniFile.GetIniString(launcher.strAppName, "TABPAGE0", ""));
            using (AnswerInputBox("http://localhost/home"))
                ContextItem("初期表示画面の変更").PerformClick();
            Assert.Equal("http://localhost/home", launcher.iniFile.GetIniString(launcher.strAppName, "URL", ""));
            // Removes both keys so later tests see the default tab name and home page.
            launcher.iniFile.WriteIniString(launcher.strAppName, "TABPAGE0", null);
            launcher.iniFile.WriteIniString(launcher.strAppName, "URL", null);
        }
    }
}
