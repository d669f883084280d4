/*
 * Each button calls one CryptographyConversion.DES method, with the two text boxes as input and
 * output. The create and import buttons refresh the version label afterwards.
 */
using System;
using System.Windows.Forms;
using CryptographyConversion;

namespace Cryptography
{
    /// <summary>
    /// 暗号変換：キー作成・エクスポート・インポート、暗号化・デコード
    /// </summary>
    public partial class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            ShowVersion();
        }

        private void ShowVersion()
        {
            // A null DESSetting._DesKey shows the no-key notice instead of _Ver; export does not
            // change the key, so it skips this refresh.
            lblVer.Text = DESSetting._DesKey == null ? "キーがありません" : DESSetting._Ver;
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            CryptographyConversion.DES.KeyCreate(true);
            ShowVersion();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            CryptographyConversion.DES.KeyExport();
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            CryptographyConversion.DES.KeyImport();
            ShowVersion();
        }

        private void btnEncode_Click(object sender, EventArgs e)
        {
            txtEncode.Text = CryptographyConversion.DES.Encode(txtDecode.Text);
        }

        private void btnDecode_Click(object sender, EventArgs e)
        {
            txtDecode.Text = CryptographyConversion.DES.Decode(txtEncode.Text);
        }
    }
}
