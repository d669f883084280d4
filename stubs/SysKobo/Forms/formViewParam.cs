// Stand-in for the SysKobo framework's SQL parameter dialog: asks a value for each <p>name</p> of the SQL.
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SysKobo.Forms
{
    public partial class formViewParam : formBase
    {
        static readonly Regex Marker = new Regex("<p>(.*?)</p>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>The SQL; after OK its markers are replaced by the values.</summary>
        public string sql = string.Empty;

        /// <summary>The row of the parameter arrays this dialog fills.</summary>
        public int idx;

        /// <summary>The title shown above the parameters.</summary>
        public string idstring = string.Empty;

        readonly TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
        readonly TextBox[] boxes = new TextBox[8];

        public formViewParam()
        {
            Text = "パラメータ入力";
            StartPosition = FormStartPosition.CenterParent;
            Width = 400;
            Height = 320;
            var ok = new Button { Text = "OK", Dock = DockStyle.Right, DialogResult = DialogResult.None };
            var cancel = new Button { Text = "キャンセル", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
            ok.Click += buttonOK_Click;
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            bottom.Controls.Add(ok);
            bottom.Controls.Add(cancel);
            Controls.Add(panel);
            Controls.Add(bottom);
            AcceptButton = ok;
            CancelButton = cancel;
            Load += (s, e) => SetArrayParam();
        }

        /// <summary>Puts the distinct marker names of the SQL (8 at most) into pName[idx, n] and one input box per name.</summary>
        public void SetArrayParam()
        {
            if (pName == null) CreateKeyData(idx + 1);
            panel.Controls.Clear();
            if (idstring.Length > 0)
                Text = idstring;
            int n = 0;
            foreach (Match m in Marker.Matches(sql))
            {
                string name = m.Groups[1].Value;
                bool known = false;
                for (int i = 0; i < n; i++) known |= pName[idx, i] == name;
                if (known || n >= 8) continue;
                pName[idx, n] = name;
                boxes[n] = new TextBox { Text = pValue[idx, n] ?? string.Empty, Width = 200 };
                panel.Controls.Add(new Label { Text = name, AutoSize = true }, 0, n);
                panel.Controls.Add(boxes[n], 1, n);
                n++;
            }
        }

        /// <summary>Replaces every marker by its value; bAuto keeps the values already in pValue.</summary>
        public void ReplaceSql(bool bAuto)
        {
            for (int i = 0; i < 8; i++)
            {
                if (pName[idx, i] == null) continue;
                if (!bAuto && boxes[i] != null) pValue[idx, i] = boxes[i].Text;
                sql = Regex.Replace(sql, "<p>" + Regex.Escape(pName[idx, i]) + "</p>", (pValue[idx, i] ?? string.Empty).Replace("$", "$$"), RegexOptions.IgnoreCase);
            }
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            ReplaceSql(false);
            DialogResult = DialogResult.OK;
        }
    }
}
