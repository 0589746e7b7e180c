/*
 * ファイルメニュー: 新規データ、データ削除、データフォルダ、バックアップ、復元、復元ポイント、再計算、終了。
 * 復元と復元ポイントは restoreData でデータフォルダのデータとして開き直す。開いていたデータに戻すときは
 * 今の内容を CopyDB(2) でバックアップ名に残し、開けなければ CopyDB(3) で元に戻す。
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmMain : Form
    {
        private void mnuNewData_Click(object sender, EventArgs e)
        {
            openNewdata();
        }

        /* 開いていないデータを選んで削除する */
        private void mnuDataDel_Click(object sender, EventArgs e)
        {
            if (M10.ShowDialog(new frmDataDel(), this) == DialogResult.OK)
            {
                setDataListMenu();
            }
        }

        /* データフォルダを変える。今までのデータは聞いてから新しいフォルダへ移す。
           新しいフォルダで開けるデータが無ければ元のフォルダに戻す */
        private void mnuDataFolder_Click(object sender, EventArgs e)
        {
            // The old folder and data name are read before the dialog, because newfolder is read
            // back from the same property after the dialog returns OK.
            string oldfolder = M10.m10d.DataFolder;
            string name = M10.m10d.DataName;
            if (M10.ShowDialog(new frmDataFolder(), this) != DialogResult.OK) return;
            string newfolder = M10.m10d.DataFolder;
            // The comparison ignores case, so a path that differs only in letter case counts as
            // unchanged and nothing is closed.
            if (string.Compare(oldfolder, newfolder, true) == 0) return;

            all_close(false);
            // 閉じるとき（復元ポイント）は元のフォルダのデータとして扱う
            M10.m10d.DataFolder = oldfolder;
            M10.m10d.CloseDB(false);
            M10.m10d.DataFolder = newfolder;
            if (M10.m10d.MsgBox("今までのデータを新しいフォルダへ移動しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                foreach (string f in Directory.GetFiles(oldfolder, "*" + M10data.DataEXT))
                {
                    // newfolder is joined to the file name by plain concatenation, so the folder
                    // string must already end with a directory separator.
                    string dst = newfolder + Path.GetFileName(f);
                    // A file whose name already exists in the new folder stays in the old folder
                    // instead of being overwritten.
                    if (!File.Exists(dst)) File.Move(f, dst);
                }
            }
            // The same data name is tried first in the new folder. Only when it is missing or
            // fails to open does the user pick one with frmDataSelect.
            if (!M10.m10d.ExistsDB(name) || !M10.m10d.OpenDB(name, true))
            {
                frmDataSelect fds = new frmDataSelect();
                fds.SetupStat(true, false);
                // An empty folder skips the selection dialog. A cancelled selection or a failed
                // open also falls back to the old folder.
                if (Directory.GetFiles(newfolder, "*" + M10data.DataEXT).Length == 0 || M10.ShowDialog(fds, this) != DialogResult.OK || !M10.m10d.OpenDB(fds.selectedname, true))
                {
                    M10.m10d.MsgBox("新しいフォルダに開けるデータがないので、元のフォルダに戻します。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                    M10.m10d.setDataFolder(oldfolder);
                    M10.m10d.OpenDB(name, true);
                }
            }
            // datawakeup runs on every path that gets past the two early returns, including the
            // fallback to the old folder.
            datawakeup();
        }

        private void mnuDataBackup_Click(object sender, EventArgs e)
        {
            all_close(false);
            M10.m10d.openBackup();
        }

        private void tbBackup_Click(object sender, EventArgs e)
        {
            mnuDataBackup_Click(sender, e);
        }

        private void mnuRestore_Click(object sender, EventArgs e)
        {
            openRestore();
        }

        /* バックアップ・旧バージョンのデータを復元する。起動時（データが開いていない）にも呼ばれ、
           復元して開けたら OK、やめたか失敗したら Cancel */
        private DialogResult openRestore()
        {
            frmRestore f = new frmRestore();
            // A cancelled dialog returns Cancel without calling restoreData.
            if (M10.ShowDialog(f, this) != DialogResult.OK || !restoreData(f.restorefile, f.NewDataName, false))
            {
                return DialogResult.Cancel;
            }
            M10.m10d.MsgBox("データの復元は正常に終了しました。", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, M10data.SoundItem.Talk_出来ました);
            return DialogResult.OK;
        }

        /* 閉じたときに作られた復元ポイントに戻す。今日の復元ポイントを今の内容で上書きしないよう、閉じるときは作らない */
        private void mnuRPoint_Click(object sender, EventArgs e)
        {
            frmRPoint f = new frmRPoint();
            // Passing the open data's name makes keep true in restoreData, and nobackup true makes
            // the close that follows skip its restore point.
            if (M10.ShowDialog(f, this) == DialogResult.OK && restoreData(f.selectedfile, M10.m10d.DataName, true))
            {
                M10.m10d.MsgBox("復元ポイントの時点に戻しました。", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, M10data.SoundItem.Talk_出来ました);
            }
        }

        /* src（ファイル、またはマム1のデータフォルダ）をデータフォルダのデータ name にして開く */
        private bool restoreData(string src, string name, bool nobackup)
        {
            // oldname stays empty when no data is open. A failed restore then has nothing to
            // reopen and returns false.
            string oldname = M10.m10d.CheckOpenDB() ? M10.m10d.DataName : "";
            string dst = M10.m10d.DataFolder + name + M10data.DataEXT;
            // For example, restoring into "家計" while "家計" is open gives keep=true. Restoring into
            // any other name gives false, and the target file is new.
            bool keep = (name == oldname);
            all_close(false);
            M10.m10d.CloseDB(nobackup);
            // The current file is set aside only after CloseDB, and only when it is about to be
            // overwritten.
            if (keep) M10.m10d.CopyDB(name, 2);
            bool ok;
            try
            {
                if (Directory.Exists(src))
                {
                    // ok needs CreateDB to return false and import_mom1 to return true. The folder
                    // path gets a trailing separator before the import.
                    ok = !M10.m10d.CreateDB(name, M10.m10d.GetDataTemplate().DocumentElement) && M10.m10d.import_mom1(src + Path.DirectorySeparatorChar);
                }
                else
                {
                    // The overwrite flag replaces any existing file at dst.
                    File.Copy(src, dst, true);
                    ok = M10.m10d.OpenDB(name, true);
                    // マム5/6 の日記データは同じ名前の .mdd にある
                    string mdd = Path.ChangeExtension(src, ".mdd");
                    // The .mdd diary data is appended only after the copied data opened
                    // successfully.
                    if (ok && File.Exists(mdd)) M10.m10d.append56mdd(mdd);
                }
            }
            catch (Exception)
            {
                // Any exception from the copy, open or import becomes ok=false, so the cleanup
                // below still runs.
                ok = false;
            }
            if (!ok)
            {
                M10.m10d.CloseDB(true);
                // With keep, CopyDB(3) puts back the content saved by CopyDB(2). Otherwise the
                // newly copied file is deleted.
                if (keep) M10.m10d.CopyDB(name, 3);
                else File.Delete(dst);
                M10.m10d.MsgBox("データを復元できませんでした。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                // After a failure, if the previous data reopens, execution continues to datawakeup
                // and still returns false.
                if (oldname == "" || !M10.m10d.OpenDB(oldname, true)) return false;
            }
            datawakeup();
            return ok;
        }

        /* すべての集計をデータから計算し直す */
        private void mnuRecalc_Click(object sender, EventArgs e)
        {
            if (M10.m10d.MsgBox("すべての集計を計算し直します。\nよろしいですか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button1) != DialogResult.Yes) return;
            M10.ShowDialog(new frmRecalc(), this);
            // set_main runs whatever frmRecalc returns, as long as the user confirmed.
            set_main();
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            all_close(true);
        }

        /* 閉じるときは子画面を閉じ、画面位置と表示モード、開いているデータ名を次回起動用に残してデータを閉じる
           （閉じるときに復元ポイントが作られる） */
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            all_close(false);
            // The window position and mode are saved only while the form is visible.
            if (Visible)
            {
                M10.m10d.writeWinPos(this);
                M10.m10d.writeIniNum("Setup", "mainmode", (int)mainmode);
            }
            if (M10.m10d.CheckOpenDB())
            {
                // The name is read before CloseDB and stored as LastDataName afterwards.
                string name = M10.m10d.DataName;
                M10.m10d.CloseDB(false);
                M10.m10d.LastDataName = name;
            }
        }
    }
}
