// Stand-in for the SysKobo framework's pick-one dialog: lists column TABLE_NAME of dSet's first table.
using System;
using System.Data;
using System.Windows.Forms;

namespace SysKobo.Forms
{
    public partial class formSelect : formBase
    {
        /// <summary>The choices: Tables[0], column TABLE_NAME.</summary>
        public DataSet dSet = new DataSet();

        /// <summary>The chosen name and its row.</summary>
        public string strSelect = string.Empty;
        public int nSelect = -1;

        readonly ListBox list = new ListBox { Dock = DockStyle.Fill };

        public formSelect()
        {
            StartPosition = FormStartPosition.CenterParent;
            Width = 300;
            Height = 300;
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += buttonOK_Click;
            list.DoubleClick += buttonOK_Click;
            Controls.Add(list);
            Controls.Add(ok);
            AcceptButton = ok;
            Load += formSelect_Load;
        }

        void formSelect_Load(object sender, EventArgs e)
        {
            list.Items.Clear();
            if (dSet.Tables.Count > 0)
                foreach (DataRow r in dSet.Tables[0].Rows)
                    list.Items.Add(r["TABLE_NAME"].ToString());
            if (list.Items.Count > 0) list.SelectedIndex = 0;
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            if (list.SelectedIndex < 0) return;
            nSelect = list.SelectedIndex;
            strSelect = list.SelectedItem.ToString();
            DialogResult = DialogResult.OK;
        }
    }
}
