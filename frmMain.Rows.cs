/*
 * Rebuilds the main category grid from komokuTBL, placing each record at the row index given by
 * its dsprow, styling it by ctype, appending a diary row and restoring saved collapse states. When
 * no grid is passed in, it also rebuilds the fgSub balance list (totals plus one row per bank or
 * e-money account), restores that list's collapse states, sizes its rows and syncs the menu
 * checks. It shares row indexes with the rest of the form through kinout, MoveTopRow and
 * inouttotalRow. set_diaryrow depends on the diary row being the last row of fgMain. setsheetcolor
 * paints header cells with the configured header colour.
 */
namespace mom10;

using System;
using System.Drawing;
using System.Data;
using System.Linq;
using C1.Win.C1FlexGrid;

public partial class frmMain : System.Windows.Forms.Form
{
    // メニューの状態に合わせて表示する行を設定する
    private void setup_row(C1FlexGrid fgM1 = null)
    {
        // The fgSub rebuild, the menu sync and the header image only run when no grid is passed
        // in, so passing fgMain explicitly refreshes only the main grid.
        var fgM = fgM1 ?? this.fgMain;

        int komoku;
        int k, i;

        var bm = Properties.Resources.FILE_leaf;
        DataTable tb = M10.m10d.GetTable("SELECT * FROM komokuTBL ORDER BY komokuTBL.dsprow");
        fgM.BeginUpdate();
        fgM.Enabled = false;
        // Setting the count to 1 drops every data row but keeps header row 0.
        fgM.Rows.Count = 1;
        fgM.Tree.Column = 0;
        // Styles are created only when missing, so repeated calls reuse them, but their colours
        // are set again on every call so changed settings take effect.
        if (!fgM.Styles.Contains("inout")) fgM.Styles.Add("inout");
        if (!fgM.Styles.Contains("komoku")) fgM.Styles.Add("komoku");
        if (!fgM.Styles.Contains("utiwake")) fgM.Styles.Add("utiwake");
        fgM.Styles["inout"].BackColor = M10.m10d.InoutColor;
        fgM.Styles["komoku"].BackColor = M10.m10d.KomokuColor;
        fgM.Styles["utiwake"].BackColor = M10.m10d.UtiwakeColor;

        // The styles ending in 0 are applied only to column 0 cells, giving the name column a
        // vertical border and left alignment.
        if (!fgM.Styles.Contains("inout0")) fgM.Styles.Add("inout0");
        if (!fgM.Styles.Contains("komoku0")) fgM.Styles.Add("komoku0");
        if (!fgM.Styles.Contains("utiwake0")) fgM.Styles.Add("utiwake0");
        fgM.Styles["inout0"].BackColor = M10.m10d.InoutColor;
        fgM.Styles["komoku0"].BackColor = M10.m10d.KomokuColor;
        fgM.Styles["utiwake0"].BackColor = M10.m10d.UtiwakeColor;

        fgM.Styles["inout0"].Border.Direction = BorderDirEnum.Vertical;
        fgM.Styles["komoku0"].Border.Direction = BorderDirEnum.Vertical;
        fgM.Styles["utiwake0"].Border.Direction = BorderDirEnum.Vertical;
        fgM.Styles["inout0"].TextAlign = TextAlignEnum.LeftCenter;
        fgM.Styles["komoku0"].TextAlign = TextAlignEnum.LeftCenter;
        fgM.Styles["utiwake0"].TextAlign = TextAlignEnum.LeftCenter;

        fgM.Font = M10.m10d.sfont;
        fgSub.Font = M10.m10d.sfont;

        k = 0;
        i = 0;

        // The query is ordered by dsprow, so the last record holds the largest dsprow and the grid
        // gets exactly enough rows to index it. The table must not be empty, and dsprow values
        // missing from the table leave blank rows.
        fgM.Rows.Count = (int)tb.Rows[tb.Rows.Count - 1]["dsprow"] + 1;

        foreach (DataRow r in tb.Rows)
        {
            komoku = (int)r["komoku"];
            // Each record goes to the grid row equal to its dsprow, not its position in the loop.
            // After the loop, i still holds the largest dsprow, which the diary row below relies
            // on.
            i = Convert.ToInt32(r["dsprow"]);

            fgM[i, 0] = r["komokuname"];
            // The row keeps its komoku id so later code can map a grid row back to its item.
            fgM.Rows[i].UserData = komoku;
            switch ((int)r["ctype"])
            {
                // 収支項目
                case 0:
                case 1:
                    // A komoku2 of 0 marks a category, which becomes a level-1 tree node. Other
                    // income and expense rows are breakdown rows that stay plain rows under the
                    // preceding node.
                    if (Convert.ToInt32(r["komoku2"]) == 0)
                    {
                        fgM.Rows[i].IsNode = true;
                        fgM.Rows[i].Node.Level = 1;
                        fgM.Rows[i].Style = fgM.Styles["komoku"];
                        CellRange k1 = fgM.GetCellRange(i, 0);
                        k1.Style = fgM.Styles["komoku0"];
                    }
                    else
                    {
                        fgM.Rows[i].Style = fgM.Styles["utiwake"];
                        CellRange k2 = fgM.GetCellRange(i, 0);
                        k2.Style = fgM.Styles["utiwake0"];
                    }

                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                    // Types 2 to 5 get the leaf image and category styling but are not made tree
                    // nodes.
                    fgM.SetCellImage(i, 0, bm);
                    fgM.Rows[i].Style = fgM.Styles["komoku"];
                    CellRange k3 = fgM.GetCellRange(i, 0);
                    k3.Style = fgM.Styles["komoku0"];

                    break;
                // 現金他
                case 8:
                case 9:
                case 16:
                    // Types 8, 9 and 16 become level-0 nodes, the top of the tree.
                    fgM.Rows[Convert.ToInt32(r["dsprow"])].IsNode = true;
                    fgM.Rows[Convert.ToInt32(r["dsprow"])].Node.Level = 0;
                    fgM.Rows[i].Style = fgM.Styles["inout"];
                    CellRange k4 = fgM.GetCellRange(i, 0);
                    k4.Style = fgM.Styles["inout0"];

                    if ((int)r["ctype"] != 16)
                    {
                        // Type 8 stores its row index in kinout[0] and type 9 in kinout[1]. Type
                        // 16 is remembered as MoveTopRow instead.
                        kinout[(int)r["ctype"] - 8] = i;
                    }
                    else
                    {
                        MoveTopRow = i;
                    }

                    break;
            }
        }

        // By default, nodes below level 0 start collapsed and level-0 nodes start expanded. The
        // saved states applied further down override this.
        for (int q = 1; q < fgM.Rows.Count; q++)
        {
            if (fgM.Rows[q].Node.Level > 0) fgM.SetCellImage(q, 0, bm);
            if (fgM.Rows[q].IsNode) fgM.Rows[q].Node.Collapsed = true;
            if (fgM.Rows[q].Node.Level == 0) fgM.Rows[q].Node.Collapsed = false;
        }

        tb.Dispose();

        // The row count equals the largest dsprow plus 1, so the added row's index is that dsprow
        // plus 1. For example, a largest dsprow of 40 gives 41 rows, then 42, and the diary row
        // lands at i = 41. UserData -1 marks it as not being an item.
        fgM.Rows.Add();
        i++;
        fgM[i, 0] = "日記";
        fgM.Rows[i].IsNode = true;
        fgM.Rows[i].Node.Level = 0;
        fgM.Rows[i].UserData = -1;
        fgM.Rows[i].Style = fgM.Styles["inout"];
        CellRange k5 = fgM.GetCellRange(i, 0);
        k5.Style = fgM.Styles["inout"];

        var tb2 = M10.m10d.GetKomokuTreeCollapse();
        for (i = 0; i < tb2.Length; i++)
        {
            // Saved states are keyed by dsprow. Entries past the end of the grid are skipped, and
            // a dsprow2 of 0 means collapsed.
            if (fgM.Rows.Count > tb2[i].dsprow && fgM.Rows[tb2[i].dsprow].Node is not null) fgM.Rows[tb2[i].dsprow].Node.Collapsed = tb2[i].dsprow2 == 0;
        }

        if (fgM1 is null)
        {
            fgSub.BeginUpdate();
            fgSub.Enabled = false;
            fgSub.Rows.Count = 0;
            fgSub.Tree.Column = 0;

            fgSub.Styles.Add("inout");
            fgSub.Styles.Add("komoku");
            fgSub.Styles["inout"].BackColor = M10.m10d.InoutColor;
            fgSub.Styles["komoku"].BackColor = M10.m10d.KomokuColor;

            fgSub.Styles.Add("inout0");
            fgSub.Styles.Add("komoku0");
            fgSub.Styles.Add("utiwake0");
            fgSub.Styles["inout0"].BackColor = M10.m10d.InoutColor;
            fgSub.Styles["komoku0"].BackColor = M10.m10d.KomokuColor;
            fgSub.Styles["inout0"].Border.Direction = BorderDirEnum.Vertical;
            fgSub.Styles["komoku0"].Border.Direction = BorderDirEnum.Vertical;

            k = 0;
            i = 0;

            // Row 0 is the income and expense total. Its visibility setting depends on mainmode,
            // with mode 0 using the W variant. Its index is kept in inouttotalRow.
            fgSub.Rows.Add();
            fgSub[k, 0] = "収支合計";
            fgSub.Rows[k].UserData = new itemBank(-1);
            fgSub.Rows[k].IsNode = true;
            fgSub.Rows[k].Node.Level = 0;
            fgSub.Rows[k].Style = fgSub.Styles["inout"];
            CellRange k6 = fgSub.GetCellRange(k, 0);
            k6.Style = fgSub.Styles["inout0"];
            if (mainmode == 0)
            {
                fgSub.Rows[k].Visible = M10.m10d.DispInOutTotalW;
            }
            else
            {
                fgSub.Rows[k].Visible = M10.m10d.DispInOutTotal;
            }

            inouttotalRow = k;

            k++;
            fgSub.Rows.Add();
            fgSub[k, 0] = "現金残高";
            fgSub.Rows[k].UserData = M10.m10d.getBank(M10.m10d.GenkinNo);
            fgSub.Rows[k].IsNode = true;
            fgSub.Rows[k].Node.Level = 0;
            fgSub.Rows[k].Style = fgSub.Styles["inout"];
            CellRange k7 = fgSub.GetCellRange(k, 0);
            k7.Style = fgSub.Styles["inout0"];
            fgSub.Rows[k].Visible = M10.m10d.DispGenkinTotal;

            k++;

            // Each pass adds one group: a header row marked itemBank(-2), followed by one row per
            // account of that type.
            var btype = new itemBank.SelectBtype[] { itemBank.SelectBtype.BANK, itemBank.SelectBtype.EMONEY };
            var name = new string[] { "全口座残高", "全電子マネー残高" };

            for (int p = 0; p < btype.Length; p++)
            {
                DataTable tbl = M10.m10d.getBankTable(btype[p], 0, false);
                fgSub.Rows.Add();
                fgSub[k, 0] = name[p];
                fgSub.Rows[k].UserData = new itemBank(-2);
                fgSub.Rows[k].IsNode = true;
                fgSub.Rows[k].Node.Level = 0;
                fgSub.Rows[k].Style = fgSub.Styles["inout"];
                CellRange k8 = fgSub.GetCellRange(k, 0);
                k8.Style = fgSub.Styles["inout0"];
                if (p == 0)
                {
                    fgSub.Rows[k].Visible = M10.m10d.DispBankTotal;
                }
                else
                {
                    fgSub.Rows[k].Visible = M10.m10d.DispFelicaTotal;
                }

                // If the group header is hidden, its account rows become level 0 and stand alone.
                // Otherwise they sit one level under the header.
                var sublevel = fgSub.Rows[k].Visible ? 1 : 0;

                k++;
                foreach (DataRow r in tbl.Rows)
                {
                    // Each account's display flag is read from the setting named "Bank_" plus its
                    // bank id, defaulting to 1 (shown).
                    int disp =(int)M10.m10d.getDefNum("Bank_" + r["bank"], 1);
                    fgSub.Rows.Add();
                    fgSub[k, 0] = r["bankname2"];
                    fgSub.Rows[k].UserData = M10.m10d.getBank((int)r["bank"]);
                    fgSub.Rows[k].IsNode = true;
                    fgSub.Rows[k].Node.Level = sublevel;
                    fgSub.Rows[k].Style = fgSub.Styles["komoku"];
                    CellRange k1 = fgSub.GetCellRange(k, 0);
                    k1.Style = fgSub.Styles["komoku0"];
                    fgSub.Rows[k].Visible = disp != 0;
                    k++;
                }

                tbl.Dispose();
            }

            fgSub.Rows.Add();
            fgSub[k, 0] = "すべての残高";
            fgSub.Rows[k].UserData = new itemBank(-2);
            fgSub.Rows[k].Style = fgSub.Styles["inout"];
            CellRange k2 = fgSub.GetCellRange(k, 0);
            k2.Style = fgSub.Styles["inout"];
            fgSub.Rows[k].IsNode = true;
            fgSub.Rows[k].Node.Level = 0;
            fgSub.Rows[k].Visible = M10.m10d.DispAllTotal;
            k++;

            // The scan starts at 2, so the income and expense total and the cash row are neither
            // given the leaf image nor collapsed by default.
            for (i = 2; i < fgSub.Rows.Count; i++)
            {
                if (fgSub.Rows[i].Node.Level > 0)
                    fgSub.SetCellImage(i, 0, bm);

                if (fgSub.Rows[i].IsNode)
                    fgSub.Rows[i].Node.Collapsed = true;
            }

            // Saved states are matched by the bank id in each row's UserData, and every saved
            // entry is compared against every row. The group headers and the all-balances row all
            // carry id -2, so one saved entry for -2 sets all three rows.
            var btree = M10.m10d.GetBankTreeCollapse();
            if (btree.Length != 0)
            {
                for (int ii = 0; ii < btree.Length; ii++)
                {
                    for (int jj = 0; jj < fgSub.Rows.Count; jj++)
                    {
                        if ((fgSub.Rows[jj].UserData as itemBank).bank == btree[ii].bank)
                            fgSub.Rows[jj].Node.Collapsed = btree[ii].bank2 == 0;
                    }
                }
            }
            else
            {
                // The older saved form is keyed by row index. Only rows with a negative bank id
                // (total and header rows) are restored, and each is written back in the bank-keyed
                // form.
                var bbtree = M10.m10d.GetBankTreeCollapseOld();
                if (bbtree.Length != 0)
                {
                    for (int ii = 0; ii < bbtree.Length; ii++)
                    {
                        var d = bbtree[ii].bank;

                        if ((fgSub.Rows[d].UserData as itemBank).bank < 0)
                        {
                            fgSub.Rows[d].Node.Collapsed = bbtree[ii].bank2 == 0;
                            M10.m10d.WriteBankTreeCollapse((fgSub.Rows[d].UserData as itemBank).bank, !fgSub.Rows[d].Node.Collapsed);

                        }
                    }
                }
            }

            // tf tracks whether the most recent level-0 node is expanded, and deeper nodes under a
            // collapsed one are hidden. For example, a collapsed all-accounts header hides its
            // account rows. Shown rows are set to the text height plus 2.
            fgSub.AutoSizeRows(0, 0, 0, 0, 0, AutoSizeFlags.None);
            var nh = M10.getTextHeight() + 2;
            bool tf = true;
            for (int j = 0; j < fgSub.Rows.Count; j++)
            {
                var v = fgSub.Rows[j].Visible;

                if (fgSub.Rows[j].IsNode)
                {
                    if (fgSub.Rows[j].Node.Level == 0)
                    {
                        tf = !fgSub.Rows[j].Node.Collapsed;
                    }
                    else
                    {
                        if (!tf) v = false;
                    }
                }

                if (!v && fgSub.Rows[j].HeightDisplay != 0)
                    fgSub.Rows[j].Visible = false;
                if (v && fgSub.Rows[j].HeightDisplay != nh)
                    fgSub.Rows[j].HeightDisplay = nh;
            }
            fgSub.Enabled = true;
            fgSub.EndUpdate();
        }

        // The marker is 10 px wide and as tall as row 1. Its colour uses the header colour's hue
        // and value at full saturation. Alpha rises by 20 per column toward the right edge, from
        // 75 at w = 0 to 255 at w = 9.
        cellMarker = new Bitmap(10, fgM.Rows[1].HeightDisplay);

        M10.RGB2HSV(M10.m10d.HeadColor.ToArgb(), out int hue, out int sat, out int val);
        for (int w = 0; w < cellMarker.Width; w++)
        {
            var c = Color.FromArgb((255 - ((cellMarker.Width - 1 - w) * 20)), Color.FromArgb(M10.HSV2RGB(hue, 255, val)));
            for (int h = 0; h < cellMarker.Height; h++)
            {
                cellMarker.SetPixel(w, h, c);
            }
        }

        fgM.Cols[0].ImageAlign = ImageAlignEnum.RightCenter;

        CellRange cr2 = fgM.GetCellRange(0, 0, 0, 0);
        cr2.Image = null;

        fgM.AutoSizeRows(0, 0, fgM.Rows.Count - 1, fgM.Cols.Count - 1, 0, AutoSizeFlags.None);
        // The header is made 2 px taller than row 1, so the grid needs at least one data row here.
        fgM.Rows[0].Height = fgM.Rows[1].HeightDisplay + 2;
        // The diary row's visibility is applied while the grid is still in update mode.
        set_diaryrow();
        fgM.Enabled = true;
        fgM.EndUpdate();

        if (fgM1 is null)
        {
            mnuAllTotal.Checked = M10.m10d.DispAllTotal;
            mnuInoutTotalA.Checked = M10.m10d.DispInOutTotal;
            mnuInoutTotalW.Checked = M10.m10d.DispInOutTotalW;
            mnuGenkinTotal.Checked = M10.m10d.DispGenkinTotal;
            mnuAllBankTotal.Checked = M10.m10d.DispBankTotal;
            mnuAllEmoney.Checked = M10.m10d.DispFelicaTotal;
            mnuDiaryDisp.Checked = M10.m10d.DispDiary;

            // The header cell image is three outlined boxes side by side, each as wide as the
            // collapsed node image.
            var image = new Bitmap(fgM.Tree.NodeImageCollapsed.Width * 3, fgM.Rows[0].HeightDisplay - 2);
            var gra = Graphics.FromImage(image);
            gra.FillRectangle(SystemBrushes.Control, 0, 0, image.Width, image.Height);
            gra.DrawRectangle(Pens.Black, 0, 0, image.Width / 3, image.Height);
            gra.DrawRectangle(Pens.Black, image.Width / 3, 0, image.Width / 3, image.Height);
            gra.DrawRectangle(Pens.Black, image.Width * 2 / 3, 0, image.Width / 3, image.Height);
            gra.Dispose();
            fgM.SetCellImage(0, 0, image);
        }
    }

    // 日記行の表示制御
    private void set_diaryrow()
    {
        // The diary row is always the last row, as appended in setup_row. It is shown at twice the
        // height of row 1 only when the diary setting is on and mainmode is 0. Otherwise it is
        // hidden with zero height.
        var i = fgMain.Rows.Count - 1;
        if (M10.m10d.DispDiary && mainmode == 0)
        {
            fgMain.Rows[i].Visible = true;
            fgMain.Rows[i].HeightDisplay = fgMain.Rows[1].HeightDisplay * 2;
        }
        else
        {
            fgMain.Rows[i].Visible = false;
            fgMain.Rows[i].HeightDisplay = 0;
        }
    }

    private void setsheetcolor()
    {
        // Each column gets its own header style named fgcolhead plus the column index. The style
        // is created and attached only the first time. Its colours are refreshed and reassigned on
        // every call, so a changed header colour is applied.
        for (int i = 0; i < fgMain.Cols.Count; i++)
        {
            string k = "fgcolhead" + i;
            if (fgMain.Styles[k] == null)
            {
                CellStyle style = fgMain.Styles.Add(k);
                CellRange cr = fgMain.GetCellRange(0, i);
                cr.Style = style;
            }

            fgMain.Styles[k].BackColor = M10.m10d.HeadColor;
            fgMain.Styles[k].ForeColor = Color.Black;
            CellRange cr2 = fgMain.GetCellRange(0, i);
            cr2.Style = fgMain.Styles[k];
        }
    }
}
