/*
 * Builds the row layout of two tree grids from stored data. The main grid gets one row per
 * komokuTBL record, placed at that record's dsprow and styled by its ctype, followed by a trailing
 * diary row. The side grid is rebuilt only when no grid is passed in; it gets total rows followed
 * by bank and e-money account rows. Saved collapse states are reapplied to both trees, then row
 * visibility, heights and a header-colored marker bitmap are set. set_diaryrow controls the last
 * main row, and setsheetcolor gives every header cell its own colored style.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using C1.Win.C1FlexGrid;
using C1.Win.C1Input;
using System.Text.Json;
using System.Windows.Forms;
using GrapeCity.Win.PluginInputMan;

namespace mom10
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// With fgM1 null the form's own fgMain is rebuilt, along with fgSub, the menu checks and
		/// the header image; with a grid passed in, only that grid's rows are built. fgSub's font
		/// is set in both cases.
		/// </summary>
		private void setup_row(C1.Win.C1FlexGrid.C1FlexGrid fgM1 = null)
		{
			C1FlexGrid fgMain;

			if (fgM1 == null) fgMain = this.fgMain;
			else fgMain = fgM1;


			int easyno, no;
			Bitmap leaf = mom10.Properties.Resources.FILE_leaf;
			// Ordering by dsprow puts the largest dsprow last, which sizes the grid below. The
			// table must hold at least one row, because its last row is read.
			DataTable dt = M10.m10d.GetTable("SELECT * FROM komokuTBL ORDER BY komokuTBL.dsprow");

			fgMain.BeginUpdate();
			fgMain.Enabled = false;
			// A count of 1 keeps only the fixed header row, so each call starts from an empty
			// tree.
			fgMain.Rows.Count = 1;
			fgMain.Tree.Column = 0;
			// Styles are added only when missing, so repeated calls reuse them. Their colors are
			// reassigned on every call, so color setting changes take effect. The "0" variants
			// style column 0 with centered text and vertical borders.
			if (!fgMain.Styles.Contains("inout")) fgMain.Styles.Add("inout");
			if (!fgMain.Styles.Contains("komoku")) fgMain.Styles.Add("komoku");
			if (!fgMain.Styles.Contains("utiwake")) fgMain.Styles.Add("utiwake");
			fgMain.Styles["inout"].BackColor = M10.m10d.InoutColor;
			fgMain.Styles["komoku"].BackColor = M10.m10d.KomokuColor;
			fgMain.Styles["utiwake"].BackColor = M10.m10d.UtiwakeColor;
			if (!fgMain.Styles.Contains("inout0")) fgMain.Styles.Add("inout0");
			if (!fgMain.Styles.Contains("komoku0")) fgMain.Styles.Add("komoku0");
			if (!fgMain.Styles.Contains("utiwake0")) fgMain.Styles.Add("utiwake0");
			fgMain.Styles["inout0"].BackColor = M10.m10d.InoutColor;
			fgMain.Styles["komoku0"].BackColor = M10.m10d.KomokuColor;
			fgMain.Styles["utiwake0"].BackColor = M10.m10d.UtiwakeColor;
			fgMain.Styles["inout0"].Border.Direction = C1.Win.C1FlexGrid.BorderDirEnum.Vertical;
			fgMain.Styles["komoku0"].Border.Direction = C1.Win.C1FlexGrid.BorderDirEnum.Vertical;
			fgMain.Styles["utiwake0"].Border.Direction = C1.Win.C1FlexGrid.BorderDirEnum.Vertical;
			fgMain.Styles["inout0"].TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
			fgMain.Styles["komoku0"].TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
			fgMain.Styles["utiwake0"].TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
			fgMain.Font = M10.m10d.sfont;
			fgSub.Font = M10.m10d.sfont;

			easyno = 0;
			no = 0;
			// Sizing the grid to the highest dsprow plus one lets each record be written straight
			// to its own index. With dsprows 1 to 40 the grid has 41 rows, and any skipped dsprow
			// stays an empty row.
			fgMain.Rows.Count = (int)dt.Rows[dt.Rows.Count - 1]["dsprow"] + 1;
			foreach (DataRow dr in dt.Rows)
			{
				easyno = (int)dr["komoku"];
				no = System.Convert.ToInt32(dr["dsprow"]);
				fgMain[no, 0] = dr["komokuname"];
				fgMain.Rows[no].UserData = easyno;
				// ctype 0 or 1 gives a level-1 node when komoku2 is 0, otherwise a plain detail
				// row. ctype 2 to 5 gives a leaf row with the leaf image. ctype 8, 9 or 16 gives a
				// level-0 group. Any other ctype gets only its name and UserData.
				switch ((int)dr["ctype"])
				{
					case 0:
					case 1:
						if (System.Convert.ToInt32(dr["komoku2"]) == 0)
						{ //この部分は階層に対応できない
							fgMain.Rows[no].IsNode = true;
							fgMain.Rows[no].Node.Level = 1;
							fgMain.Rows[no].Style = fgMain.Styles["komoku"];
							var cr1 = fgMain.GetCellRange(no, 0);
							cr1.Style = fgMain.Styles["komoku0"];
						}
						else
						{
							fgMain.Rows[no].Style = fgMain.Styles["utiwake"];
							var cr1 = fgMain.GetCellRange(no, 0);
							cr1.Style = fgMain.Styles["utiwake0"];
						}
						break;
					case 2:
					case 3:
					case 4:
					case 5:
						fgMain.SetCellImage(no, 0, leaf);
						fgMain.Rows[no].Style = fgMain.Styles["komoku"];
						var cr2 = fgMain.GetCellRange(no, 0);
						cr2.Style = fgMain.Styles["komoku0"];
						break;
					case 8:
					case 9:
					case 16:
						fgMain.Rows[System.Convert.ToInt32(dr["dsprow"])].IsNode = true;
						fgMain.Rows[System.Convert.ToInt32(dr["dsprow"])].Node.Level = 0;
						fgMain.Rows[no].Style = fgMain.Styles["inout"];
						var cr3 = fgMain.GetCellRange(no, 0);
						cr3.Style = fgMain.Styles["inout0"];
						// ctype 8 and 9 store their row in kinout[0] and kinout[1]; ctype 16 sets
						// MoveTopRow instead.
						if ((int)dr["ctype"] != 16) kinout[(int)dr["ctype"] - 8] = no;
						else MoveTopRow = no;
						break;
				}
			}
			// Every node is collapsed first and level-0 rows are then reopened, so groups start
			// open and categories start closed until saved states are applied.
			for (int i = 1; i < fgMain.Rows.Count; i++)
			{
				if (fgMain.Rows[i].Node.Level > 0) fgMain.SetCellImage(i, 0, leaf);
				if (fgMain.Rows[i].IsNode) fgMain.Rows[i].Node.Collapsed = true;
				if (fgMain.Rows[i].Node.Level == 0)
				{
					fgMain.Rows[i].Node.Collapsed = false;
				}
			}
			dt.Dispose();
			// no still holds the last record's dsprow, which is Rows.Count - 1 before Add, so no++
			// points at the new row. With a last dsprow of 40, the diary row is row 41. UserData
			// -1 keeps it apart from real komoku numbers.
			fgMain.Rows.Add();
			no++;
			fgMain[no, 0] = "日記";
			fgMain.Rows[no].IsNode = true;
			fgMain.Rows[no].Node.Level = 0;
			fgMain.Rows[no].UserData = -1;
			fgMain.Rows[no].Style = fgMain.Styles["inout"];
			var cr5 = fgMain.GetCellRange(no, 0);
			cr5.Style = fgMain.Styles["inout"];

			itemKomoku[] ik;
			// A saved dsprow2 of 0 means collapsed. Saved entries whose dsprow is beyond the
			// current row count are ignored.
			ik = M10.m10d.GetKomokuTreeCollapse();
			for (int b = 0; b < ik.Length; b++)
			{
				if (fgMain.Rows.Count > ik[b].dsprow)
				{
					if (fgMain.Rows[ik[b].dsprow].Node != null)
					{
						fgMain.Rows[ik[b].dsprow].Node.Collapsed = ik[b].dsprow2 == 0;
					}
				}
			}

			if (fgM1 == null)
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
				fgSub.Styles["inout0"].Border.Direction = C1.Win.C1FlexGrid.BorderDirEnum.Vertical;
				fgSub.Styles["komoku0"].Border.Direction = C1.Win.C1FlexGrid.BorderDirEnum.Vertical;
				easyno = 0;
				no = 0;
				//合計
				fgSub.Rows.Add();
				fgSub[no, 0] = "収支合計";
				// itemBank(-1) marks the income-and-expense total row. Its visibility setting
				// depends on whether the main mode is WALLET.
				fgSub.Rows[no].UserData = new itemBank(-1);
				fgSub.Rows[no].IsNode = true;
				fgSub.Rows[no].Node.Level = 0;
				fgSub.Rows[no].Style = fgSub.Styles["inout"];
				var cr = fgSub.GetCellRange(no, 0);
				cr.Style = fgSub.Styles["inout0"];
				fgSub.Rows[no].Visible = (mainmode == M10data.MainModeNum.WALLET) ? M10.m10d.DispInOutTotalW : M10.m10d.DispInOutTotal;
				inouttotalRow = no;
				//現金合計
				no++;
				fgSub.Rows.Add();
				fgSub[no, 0] = "現金残高";
				fgSub.Rows[no].UserData = M10.m10d.getBank(M10.m10d.GenkinNo);
				fgSub.Rows[no].IsNode = true;
				fgSub.Rows[no].Node.Level = 0;
				fgSub.Rows[no].Style = fgSub.Styles["inout"];
				cr = fgSub.GetCellRange(no, 0);
				cr.Style = fgSub.Styles["inout0"];
				fgSub.Rows[no].Visible = M10.m10d.DispGenkinTotal;
				//銀行
				no++;

				// Each pass adds one level-0 header tagged itemBank(-2), followed by that type's
				// accounts.
				itemBank.SelectBtype[] btyps = new itemBank.SelectBtype[] { itemBank.SelectBtype.BANK, itemBank.SelectBtype.EMONEY };
				string[] btitles = new string[] { "全口座残高", "全電子マネー残高" };
				for (int i = 0; i < btyps.Length; i++)
				{
					var bt = M10.m10d.getBankTable(btyps[i], 0, false);

					fgSub.Rows.Add();
					fgSub[no, 0] = btitles[i];
					fgSub.Rows[no].UserData = new itemBank(-2);
					fgSub.Rows[no].IsNode = true;
					fgSub.Rows[no].Node.Level = 0;
					fgSub.Rows[no].Style = fgSub.Styles["inout"];
					cr = fgSub.GetCellRange(no, 0);
					cr.Style = fgSub.Styles["inout0"];
					if (i == 0)
						fgSub.Rows[no].Visible = M10.m10d.DispBankTotal;
					else
						fgSub.Rows[no].Visible = M10.m10d.DispFelicaTotal;
					// Accounts nest at level 1 only under a visible header. Under a hidden header
					// they stay at level 0, so they are not tucked inside a hidden parent.
					int lv = (fgSub.Rows[no].Visible) ? 1 : 0;
					no++;
					foreach (DataRow dr in bt.Rows)
					{
						// The per-account setting "Bank_<id>" defaults to 1; a stored 0 hides that
						// account.
						int dsp = (int)M10.m10d.getDefNum("Bank_" + dr["bank"]?.ToString(), 1);
						fgSub.Rows.Add();
						fgSub[no, 0] = dr["bankname2"];
						fgSub.Rows[no].UserData = M10.m10d.getBank((int)dr["bank"]);
						fgSub.Rows[no].IsNode = true;
						fgSub.Rows[no].Node.Level = lv;
						fgSub.Rows[no].Style = fgSub.Styles["komoku"];
						cr = fgSub.GetCellRange(no, 0);
						cr.Style = fgSub.Styles["komoku0"];
						fgSub.Rows[no].Visible = (dsp != 0);
						no++;
					}
					bt.Dispose();
				}
				//全部
				fgSub.Rows.Add();
				fgSub[no, 0] = "すべての残高";
				fgSub.Rows[no].UserData = new itemBank(-2);
				fgSub.Rows[no].Style = fgSub.Styles["inout"];
				cr = fgSub.GetCellRange(no, 0);
				cr.Style = fgSub.Styles["inout"];
				fgSub.Rows[no].IsNode = true;
				fgSub.Rows[no].Node.Level = 0;
				fgSub.Rows[no].Visible = M10.m10d.DispAllTotal;
				no++;

				// Starting at row 2 leaves the income-and-expense total and cash rows uncollapsed.
				for (int i = 2; i < fgSub.Rows.Count; i++)
				{
					if (fgSub.Rows[i].Node.Level > 0) fgSub.SetCellImage(i, 0, leaf);
					if (fgSub.Rows[i].IsNode) fgSub.Rows[i].Node.Collapsed = true;
				}

				itemBank[] ib;

				// States are matched by bank id, and a bank2 of 0 means collapsed. Both total
				// headers carry id -2, so they receive the same saved state.
				ib = M10.m10d.GetBankTreeCollapse();
				if (ib.Length > 0)
				{
					for (int b = 0; b < ib.Length; b++)
					{
						for (int i = 0; i < fgSub.Rows.Count; i++)
						{
							if ((fgSub.Rows[i].UserData as itemBank).bank == ib[b].bank)
							{
								fgSub.Rows[i].Node.Collapsed = ib[b].bank2 == 0;
							}
						}
					}
				}
				else
				{
					// In this older form, bank holds a row index. Only rows tagged with a negative
					// id take the saved state, and each one is written back through
					// WriteBankTreeCollapse keyed by its bank id.
					ib = M10.m10d.GetBankTreeCollapseOld();
					if (ib.Length > 0)
					{
						for (int b = 0; b < ib.Length; b++)
						{
							int n = ib[b].bank;
							if ((fgSub.Rows[n].UserData as itemBank).bank < 0)
							{
								fgSub.Rows[n].Node.Collapsed = ib[b].bank2 == 0;
								M10.m10d.WriteBankTreeCollapse((fgSub.Rows[n].UserData as itemBank).bank, !fgSub.Rows[n].Node.Collapsed);
							}
						}
					}
				}

				//すべての非表示設定
				fgSub.AutoSizeRows(0, 0, 0, 0, 0, AutoSizeFlags.None);
				// Visible side rows get a fixed height of the text height plus 2.
				int rh = M10.getTextHeight() + 2;
				bool isdsp = true;
				// Each level-0 node sets isdsp from its own collapse state, and the deeper node
				// rows after it are hidden when isdsp is false. Heights and visibility are
				// assigned only when they differ.
				for (int i = 0; i < fgSub.Rows.Count; i++)
				{
					bool v = fgSub.Rows[i].Visible;
					if (fgSub.Rows[i].IsNode)
					{
						if (fgSub.Rows[i].Node.Level == 0)
						{
							isdsp = !fgSub.Rows[i].Node.Collapsed;
						}
						else
						{
							if (!isdsp) v = false;
						}
					}
					if (v == false)
					{
						if (fgSub.Rows[i].HeightDisplay != 0)
							fgSub.Rows[i].Visible = false;
					}
					if (v == true)
					{
						if (fgSub.Rows[i].HeightDisplay != rh)
							fgSub.Rows[i].HeightDisplay = rh;
					}
				}

				fgSub.Enabled = true;
				fgSub.EndUpdate();
			}

			cellMarker?.Dispose();
			// The marker is recreated on every call at row 1's height, so row 1 must exist. Alpha
			// rises by 20 per column: column 0 gets 255 - 9*20 = 75, column 9 gets 255. Hue and
			// value come from HeadColor, with saturation forced to full.
			cellMarker = new Bitmap(10, fgMain.Rows[1].HeightDisplay);
			int cH, cS, cV;
			M10.RGB2HSV(M10.m10d.HeadColor.ToArgb(), out cH, out cS, out cV);
			for (int i = 0; i < cellMarker.Width; i++)
			{
				var c = Color.FromArgb((255 - (cellMarker.Width - 1 - i) * 20), Color.FromArgb(M10.HSV2RGB(cH, 255, cV)));
				for (int j = 0; j < cellMarker.Height; j++)
					cellMarker.SetPixel(i, j, c);
			}
			fgMain.Cols[0].ImageAlign = C1.Win.C1FlexGrid.ImageAlignEnum.CenterCenter;
			var cr4 = fgMain.GetCellRange(0, 0, fgMain.Rows.Count - 1, 0);
			cr4.Image = null;
			fgMain.AutoSizeRows(0, 0, fgMain.Rows.Count - 1, fgMain.Cols.Count - 1, 0, AutoSizeFlags.None);
			// The header row is made 2 pixels taller than the first data row.
			fgMain.Rows[0].Height = fgMain.Rows[1].HeightDisplay + 2;
			// This runs after AutoSizeRows so that the diary row's height is not overwritten by
			// auto-sizing.
			set_diaryrow();
			fgMain.Enabled = true;
			fgMain.EndUpdate();

			if (fgM1 == null)
			{
				//メニュー設定
				mnuAllTotal.Checked = M10.m10d.DispAllTotal;
				mnuInoutTotalA.Checked = M10.m10d.DispInOutTotal;
				mnuInoutTotalW.Checked = M10.m10d.DispInOutTotalW;
				mnuGenkinTotal.Checked = M10.m10d.DispGenkinTotal;
				mnuAllBankTotal.Checked = M10.m10d.DispBankTotal;
				mnuAllEmoney.Checked = M10.m10d.DispFelicaTotal;
				mnuDiaryDisp.Checked = M10.m10d.DispDiary;
				//fgMainのKomokuカラムヘッダー設定。各列をしたいように。
				//単純に四角にしているだけです。
				var bmp = new Bitmap(fgMain.Tree.NodeImageCollapsed.Width * 3, fgMain.Rows[0].HeightDisplay - 2);
				Graphics g = Graphics.FromImage(bmp);
				g.FillRectangle(SystemBrushes.Control, 0, 0, bmp.Width, bmp.Height);
				g.DrawRectangle(Pens.Black, 0, 0, bmp.Width / 3, bmp.Height);
				g.DrawRectangle(Pens.Black, bmp.Width / 3, 0, bmp.Width / 3, bmp.Height);
				g.DrawRectangle(Pens.Black, bmp.Width * 2 / 3, 0, bmp.Width / 3, bmp.Height);
				g.Dispose();
				fgMain.SetCellImage(0, 0, bmp);
			}
		}

		/// <summary>
		/// Uses the last row, which setup_row leaves as the diary row. In WALLET mode with
		/// DispDiary on, it is shown at twice row 1's height; otherwise it is hidden with height 0.
		/// </summary>
		private void set_diaryrow()
		{
			int i = fgMain.Rows.Count - 1;
			if (M10.m10d.DispDiary && mainmode == M10data.MainModeNum.WALLET)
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
			// Each column gets its own style named "fgcolhead" plus the column index. The style is
			// created and attached to the header cell on first use, and its colors are refreshed
			// on every call so HeadColor changes show.
			for (int i = 0; i < fgMain.Cols.Count; i++)
			{
				if (fgMain.Styles["fgcolhead" + i.ToString()] == null)
				{
					CellStyle cs = fgMain.Styles.Add("fgcolhead" + i.ToString());
					var cr = fgMain.GetCellRange(0, i);
					cr.Style = cs;
				}
				fgMain.Styles["fgcolhead" + i.ToString()].BackColor = M10.m10d.HeadColor;
				fgMain.Styles["fgcolhead" + i.ToString()].ForeColor = System.Drawing.Color.Black;
				var cr1 = fgMain.GetCellRange(0, i);
				cr1.Style = fgMain.Styles["fgcolhead" + i.ToString()];
			}
		}
	}
}
