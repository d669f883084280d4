/*
 * Tests how Sta.MainFormTabAdd treats a page whose text matches a tab already open in the
 * TabControl it is given.
 */
using System.Windows.Forms;
using UseDBAccess;
using Xunit;

namespace EnterpriseApplications.Tests
{
    [Collection("UI")]
    public class ProgramRulesTests
    {
        public ProgramRulesTests()
        {
            ProgramFixture.Init();
        }

        [Fact]
        public void MainFormTabAdd_WithoutDuplicationSelectsTheOpenTab()
        {
            var tabs = new TabControl();
            Sta.MainFormTabAdd(new TabPage("A"), tabs, false);
            Sta.MainFormTabAdd(new TabPage("B"), tabs, false);
            // With the flag false, adding a second "A" keeps the count at 2 and selects the open
            // "A" tab; with true, the repeat is added as a third tab.
            Sta.MainFormTabAdd(new TabPage("A"), tabs, false);
            Assert.Equal(2, tabs.TabCount);
            Assert.Equal("A", tabs.SelectedTab.Text);
            Sta.MainFormTabAdd(new TabPage("A"), tabs, true);
            Assert.Equal(3, tabs.TabCount);
        }
    }
}
