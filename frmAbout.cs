/*
 * バージョン情報（mnuAbout）。製品名、バージョン（GetAppVersion）、ライセンス（体験版なら使用期限）と
 * ホームページのアドレス。アドレスを押すと OpenUrl で開く。
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace mom10
{
    public class frmAbout : Form
    {
        private PictureBox picIcon;
        private Label lblTitle, lblVersion, lblLicense;
        private LinkLabel lnkHome;
        private Button btnOK;

        public frmAbout()
        {
            InitializeComponent();
            lblTitle.Text = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute))).Title;
            lblVersion.Text = "バージョン " + M10.GetAppVersion();
            lblLicense.Text = M10.LicenseType == M10.LicenseTypeEnum.Trial ? M10.LicenseTitle + "　使用期限 " + M10.m10d.LicenseDate.ToString("yyyy/MM/dd") : "製品版";
            lnkHome.Text = M10.HomePageURL;
            if (M10.myicon != null) picIcon.Image = M10.myicon.ToBitmap();
        }

        private void InitializeComponent()
        {
            picIcon = new PictureBox { Location = new Point(12, 12), Size = new Size(64, 64), SizeMode = PictureBoxSizeMode.Zoom };
            lblTitle = new Label { Name = "lblTitle", Location = new Point(90, 12), Size = new Size(250, 24), Font = new Font(Font.FontFamily, 12f, FontStyle.Bold) };
            lblVersion = new Label { Name = "lblVersion", Location = new Point(90, 40), Size = new Size(250, 20) };
            lblLicense = new Label { Name = "lblLicense", Location = new Point(90, 62), Size = new Size(250, 20) };
            lnkHome = new LinkLabel { Name = "lnkHome", Location = new Point(90, 86), Size = new Size(250, 20) };
            btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(265, 116), Size = new Size(75, 26), DialogResult = DialogResult.OK };
            lnkHome.LinkClicked += (s, e) => M10.OpenUrl(M10.HomePageURL);
            Controls.AddRange(new Control[] { picIcon, lblTitle, lblVersion, lblLicense, lnkHome, btnOK });
            AcceptButton = CancelButton = btnOK;
            ClientSize = new Size(352, 154);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmAbout";
            Text = "バージョン情報";
        }
    }
}
