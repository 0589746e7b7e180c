/*
 * The main window's import entries: File ▸ Import (CSV, OFX, LINE, FeliCa) and the
 * FeliCa toolbar button. The menu items carry the kind in their Tag; openImport opens the import
 * window (frmImport) for that kind.
 */
using System;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmMain : Form
    {
        private void mnuCsvimport_Click(object sender, EventArgs e)
        {
            openImport((string)mnuCsvimport.Tag);
        }

        private void mnuOfxImport_Click(object sender, EventArgs e)
        {
            openImport((string)mnuOfxImport.Tag);
        }

        private void mnuFelica_Click(object sender, EventArgs e)
        {
            openImport((string)mnuFelica.Tag);
        }

        private void tbFelica_Click(object sender, EventArgs e)
        {
            openImport((string)mnuFelica.Tag);
        }

        /* 取り込み画面を開く。tag は "CSV" "OFX" "LINE" "FeliCa" */
        private void openImport(string tag)
        {
            int banks = M10.m10d.getBankList(itemBank.SelectBtype.ALL).Length;
            frmImport fm = new frmImport(tag);
            fm.ShowDialog(this);
            fm.Dispose();
            // 口座が増えたとき（FeliCa）は口座の行とメニューから作り直す
            if (M10.m10d.getBankList(itemBank.SelectBtype.ALL).Length != banks) datawakeup(false);
            else checkEditChange();
        }
    }
}
