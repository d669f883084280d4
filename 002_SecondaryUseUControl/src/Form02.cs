/*
 * Edits a launcher button's name in a dialog. Load shows the current name from the INI key built
 * from inino. OK writes the edited text back to that key, copies it into Text for the caller and
 * closes with OK. Cancel closes through CancelButton without writing. inino must be set before the
 * form is shown, because Load uses it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SysKobo.Forms;
using UseDBAccess;

namespace SecondaryUse.UControl
{
    /// <summary>
    /// Renames launcher button inino: the new name is kept in the INI file (key Text{inino} of
    /// section strAppName) and returned in Text.
    /// </summary>
    public class Form02 : formBase
    {
        public string inino = string.Empty;
        public TextBox textBox1;
        private Button buttonOK;
        private Button buttonCancel;

        public Form02()
        {
            this.textBox1 = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.textBox1.Location = new Point(12, 12);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(260, 19);
            this.buttonOK.Location = new Point(116, 44);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // With this DialogResult, the Cancel button closes the dialog by itself, without a
            // handler.
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(197, 44);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = "キャンセル";
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(284, 79);
            this.Controls.AddRange(new Control[] { this.textBox1, this.buttonOK, this.buttonCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form02";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "名前の変更";
            this.Load += new EventHandler(this.Form02_Load);
        }

        private void Form02_Load(object sender, EventArgs e)
        {
            // The key is LParam.KeyName[0] followed by inino; when the key is missing, the box
            // starts empty.
            this.textBox1.Text = this.iniFile.GetIniString(this.strAppName, LParam.KeyName[0] + this.inino, string.Empty);
        }

        public void buttonOK_Click(object sender, EventArgs e)
        {
            this.iniFile.WriteIniString(this.strAppName, LParam.KeyName[0] + this.inino, this.textBox1.Text);
            // The caller reads the new name from the form's Text, which also becomes the title.
            this.Text = this.textBox1.Text;
            this.DialogResult = DialogResult.OK;
        }
    }
}
