// Stand-in for the SysKobo framework's colour settings dialog; it writes [Color] BackColor of the form's INI file.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SysKobo.Forms
{
    public partial class formCustom : formBase
    {
        public Button buttonColor, buttonOK, buttonCancel;
        public Color backColor = Color.Empty;

        public formCustom()
        {
            Text = "色の設定";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(260, 90);
            buttonColor = new Button { Text = "背景色...", Location = new Point(10, 10), Width = 110 };
            buttonOK = new Button { Text = "OK", Location = new Point(60, 50), DialogResult = DialogResult.OK };
            buttonCancel = new Button { Text = "キャンセル", Location = new Point(150, 50), DialogResult = DialogResult.Cancel };
            buttonColor.Click += (s, e) => { using (var d = new ColorDialog()) if (d.ShowDialog(this) == DialogResult.OK) backColor = d.Color; };
            buttonOK.Click += (s, e) => Save();
            Controls.AddRange(new Control[] { buttonColor, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        /// <summary>Writes the chosen colour into the INI file.</summary>
        public void Save()
        {
            if (!backColor.IsEmpty)
                iniFile.WriteIniString("Color", "BackColor", ColorTranslator.ToHtml(backColor));
        }
    }
}
