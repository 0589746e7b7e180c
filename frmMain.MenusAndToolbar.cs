/*
 * The main window's wired handlers and helpers that no other piece holds: frmMain_Shown, the
 * menu and toolbar handlers whose menu twin or launcher is present (they forward to it), and the
 * helpers all_close, CheckFormExist, set_colwidth, setToolbar and setYearDispMode.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace mom10
{
    public partial class frmMain : Form
    {
        //--------------------------
        // フォームのイベント
        //--------------------------



        /* 画面が表示されたらスプラッシュを閉じる */
        private void frmMain_Shown(object sender, EventArgs e)
        {
            // Shown is raised only the first time the window is displayed, so the splash is
            // dismissed once, after the main window is already on screen.
            Splash.SplashOut();
        }

        //--------------------------
        // メニュー
        //--------------------------

        private void mnuAccBook_Click(object sender, EventArgs e)
        {
            // Same call as tbMeisai_Click, so this menu item and that toolbar button open the same
            // screen with the same two arguments.
            openAccBook(0, 0);
        }

        /// <summary>
        /// Each menu handler in this group forwards to the same opener as its toolbar twin below,
        /// so a change to an opener affects both entry points.
        /// </summary>
        private void mnuBankTotal_Click(object sender, EventArgs e)
        {
            openBank();
        }

        private void mnuCardCheck_Click(object sender, EventArgs e)
        {
            openCardcheck();
        }


        private void mnuIncome_Click(object sender, EventArgs e)
        {
            openIncome();
        }

        private void mnuMove_Click(object sender, EventArgs e)
        {
            openMove();
        }


        private void mnuReceipt_Click(object sender, EventArgs e)
        {
            openReceipt();
        }

        private void mnuSalary_Click(object sender, EventArgs e)
        {
            openSalary();
        }
        /* 環境設定を tab のページで開く。変更があったら（OK）画面を作り直す */
        private void openSystem(frmSystem.Tab tab)
        {
            // Only a result of OK triggers datawakeup; Cancel or any other result leaves the main
            // window as it is.
            if (M10.frmSystemOpen(tab, this) == DialogResult.OK) datawakeup();
        }
        /// <summary>
        /// Each settings menu item opens the dialog on its own tab; the toolbar button passes
        /// Tab.None instead of a specific page.
        /// </summary>
        private void mnuSystemAny_Click(object sender, EventArgs e) { openSystem(frmSystem.Tab.Any); }
        private void mnuSystemBank_Click(object sender, EventArgs e) { openSystem(frmSystem.Tab.Bank); }
        private void mnuSystemCard_Click(object sender, EventArgs e) { openSystem(frmSystem.Tab.Card); }
        private void mnuSystemData_Click(object sender, EventArgs e) { openSystem(frmSystem.Tab.Data); }
        private void mnuSystemEmoney_Click(object sender, EventArgs e) { openSystem(frmSystem.Tab.Emoney); }
        private void mnuSystemHinmei_Click(object sender, EventArgs e) { openSystem(frmSystem.Tab.Hinmei); }
        private void mnuSystemKomoku_Click(object sender, EventArgs e) { openSystem(frmSystem.Tab.Komoku); }
        private void mnuSystemShop_Click(object sender, EventArgs e) { openSystem(frmSystem.Tab.Shop); }

        //--------------------------
        // ツールバー
        //--------------------------

        private void tbBank_Click(object sender, EventArgs e)
        {
            openBank();
        }

        private void tbCardcheck_Click(object sender, EventArgs e)
        {
            openCardcheck();
        }

        private void tbIncome_Click(object sender, EventArgs e)
        {
            openIncome();
        }

        private void tbMeisai_Click(object sender, EventArgs e)
        {
            openAccBook(0, 0);
        }

        private void tbReceipt_Click(object sender, EventArgs e)
        {
            openReceipt();
        }

        private void tbSalary_Click(object sender, EventArgs e)
        {
            openSalary();
        }
        private void tbSystem_Click(object sender, EventArgs e) { openSystem(frmSystem.Tab.None); }

        private void tbTrans_Click(object sender, EventArgs e)
        {
            openMove();
        }

        //--------------------------
        // 補助処理
        //--------------------------

        /* 子画面（口座残高など非モーダルの画面）を閉じる。exit のときはメイン画面も閉じて終了する */
        private void all_close(bool exit)
        {
            // The open forms are copied into an array first, because closing a form while
            // enumerating Application.OpenForms would change the collection under the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                // The main window, the splash, any modal dialog and the progress and message-board
                // windows stay open; every other open form is closed.
                if (f == this || f == Splash || f.Modal || f is frmProgress || f is frmMessageBoard) continue;
                f.Close();
            }
            // The main window is closed only after the child windows, and only when exit is true.
            if (exit)
            {
                Close();
            }
        }


        /* 同じ種類の画面が開いていれば前に出して true */
        private bool CheckFormExist(string formTypeName)
        {
            // Compares only the runtime type's short name, without its namespace, and activates
            // the first match.
            foreach (Form f in Application.OpenForms)
            {
                if (f.GetType().Name == formTypeName)
                {
                    f.Activate();
                    return true;
                }
            }
            // No open form has a type with that name.
            return false;
        }



        /* 0列以外の列幅（INI [Style] Main_CW_n、未保存なら金額の標準幅）。下の小計グリッドも同じ幅にそろえる */
        private void set_colwidth()
        {
            // The default width is computed once and reused for every column that has no saved
            // width.
            int defw = getcoldefwidth();
            // Starts at 1, so column 0 keeps its current width here; mnuColWInit_Click sizes it
            // separately with AutoSizeCol.
            for (int c = 1; c < fgMain.Cols.Count; c++)
            {
                int w = (int)M10.m10d.getIniColWidth("Main", c);
                // A stored 0 means no saved width: a column with no saved value gets defw, and one
                // saved as 120 gets 120.
                fgMain.Cols[c].Width = (w == 0) ? defw : w;
            }
            // Bounded by both grids' counts, so fgSub copies column 0 as well, and a column that
            // exists in only one grid is left alone.
            for (int c = 0; c < fgSub.Cols.Count && c < fgMain.Cols.Count; c++)
            {
                fgSub.Cols[c].Width = fgMain.Cols[c].Width;
            }
        }


        /* ツールバーのボタンを INI [ToolBar] POS_n の順に並べる。Space は区切り線、載っていないボタンは隠す。
           表示方法 ToolbarType: 0 なし、1 アイコン、2 アイコンと文字 */
        private void setToolbar()
        {
            int tbtype = M10.m10d.ToolbarType;
            mnuToolbarNon.Checked = (tbtype == 0);
            mnuToolbarIcon.Checked = (tbtype == 1);
            mnuToolbarW.Checked = (tbtype == 2);
            // With type 0 the whole strip is hidden, but the buttons are still rearranged below so
            // they are ready when it is shown again.
            tsToolbar.Visible = (tbtype != 0);

            // Layout stays suspended until ResumeLayout at the end, so the many removals and
            // inserts lay the strip out only once.
            tsToolbar.SuspendLayout();
            // Walks backwards because RemoveAt shifts the later indices; separators added by an
            // earlier call are removed, while tbSeparator and every button are only hidden.
            for (int i = tsToolbar.Items.Count - 1; i >= 0; i--)
            {
                ToolStripItem t = tsToolbar.Items[i];
                if (t is ToolStripSeparator && t != tbSeparator) tsToolbar.Items.RemoveAt(i);
                else t.Visible = false;
            }
            // pos is the next insert index, so the listed items end up at the front of the strip
            // in list order, with the hidden items after them.
            int pos = 0;
            foreach (string name in M10.m10d.ToolbarList)
            {
                ToolStripItem t = null;
                if (name == "Space")
                {
                    // Each "Space" entry gets a new separator; the next call's backward loop
                    // removes it again.
                    t = new ToolStripSeparator();
                }
                else
                {
                    foreach (ToolStripItem ti in tsToolbar.Items)
                    {
                        // The name match ignores case; a name that matches no item is skipped by
                        // the continue below.
                        if (string.Compare(ti.Name, name, true) == 0) { t = ti; break; }
                    }
                    if (t == null) continue;
                    // Removing and reinserting at pos moves an existing item; for a list of
                    // tbBank, Space, tbIncome the strip becomes tbBank at 0, a new separator at 1
                    // and tbIncome at 2.
                    tsToolbar.Items.Remove(t);
                    // Type 2 gives image and text; type 1 gives image only, and type 0 also gives
                    // image only while the strip is hidden.
                    t.DisplayStyle = (tbtype == 2) ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
                    t.TextImageRelation = TextImageRelation.ImageAboveText;
                }
                tsToolbar.Items.Insert(pos++, t);
                t.Visible = true;
            }
            tsToolbar.ResumeLayout();
        }

        /* 年計で見る年数（5/7/10）のメニューにチェックを付け、設定に残す */
        private void setYearDispMode(int yearLine)
        {
            // A value other than 5, 7 or 10 leaves all three items unchecked but is still stored
            // below.
            mnuYearDisp5.Checked = (yearLine == 5);
            mnuYearDisp7.Checked = (yearLine == 7);
            mnuYearDisp10.Checked = (yearLine == 10);
            // set_yearmode reads YearLine as the number of year columns to draw.
            M10.m10d.YearLine = yearLine;
        }

    }
}
