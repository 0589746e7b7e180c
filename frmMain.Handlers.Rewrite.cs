/*
 * Handles events for the main form's item grid (fgMain), its account subtotal grid (fgSub), the
 * calendar sheet, menus and toolbar. Typing in fgMain calls SetDirectInput, which lays the numeric
 * editor nmeMoney over the cell and records the target in the edit* fields. When the editor loses
 * focus, AfterEvent defers DirectKakeiInput to a timer tick. That method either writes an account
 * entry (weekly mode) or calls BudgetsEdit, which stores the budget and pushes the change up to
 * the parent row, the subtotal row and the balance in fgSub. Most other handlers forward to open*
 * dialogs, save ini settings or open URLs.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using C1.Win.C1FlexGrid;

namespace mom10
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region イベントハンドラ（フレックスグリッド系）

		/// <summary>
		/// A left click on the top-left header cell works as outline buttons, and the button is
		/// chosen from the click position. A right click on a data column selects the cell and
		/// shows the popup menu.
		/// </summary>
		private void fgMain_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// アウトライン
				if (this.fgMain.MouseCol == 0 && this.fgMain.MouseRow == 0)
				{
					// Integer division picks the button. For example, with a node image 16 px
					// wide, e.X 40 gives 2 (expand all), and e.X 20 gives 1 (toggle level 1).
					long col = e.X / this.fgMain.Tree.NodeImageCollapsed.Width;
					switch ((int)col)
					{
						case 2:
							// 全展開
							for (int i = 1; i < this.fgMain.Rows.Count; i++)
							{
								this.fgMain.Rows[i].Node.Collapsed = false;
							}
							break;
						case 1:
						case 0:
							// 階層ごと
							bool jy = false;
							bool mi = false;
							for (int i = 1; i < this.fgMain.Rows.Count; i++)
							{
								if (this.fgMain.Rows[i].Node.Level == col)
								{
									if (this.fgMain.Rows[i].Node.Collapsed)
									{
										mi = true;
									}
									else
									{
										jy = true;
									}
								}
							}
							// The level is collapsed only when every node at it is expanded and
							// none collapsed. If none are expanded, or the level is mixed, jy ends
							// false and every node is expanded.
							if (!jy)
							{
								jy = false;
							}
							else if (mi)
							{
								jy = false;
							}
							else
							{
								jy = true;
							}
							for (int i = 1; i < this.fgMain.Rows.Count; i++)
							{
								if (this.fgMain.Rows[i].Node.Level == col)
								{
									this.fgMain.Rows[i].Node.Collapsed = jy;
								}
							}
							break;
					}
				}
			}
			else if (e.Button == MouseButtons.Right)
			{
				if (this.fgMain.MouseCol < 1)
				{
					return;
				}

				// The row follows the mouse only at or below kinout[0]. The column always follows,
				// so the popup acts on the clicked column.
				if (this.fgMain.MouseRow >= kinout[0])
				{
					this.fgMain.Row = this.fgMain.MouseRow;
				}
				this.fgMain.Col = this.fgMain.MouseCol;
				Point pt = System.Windows.Forms.Cursor.Position;
				mnuPopupFunc.Show(pt);
			}
		}

		/// <summary>
		/// 内容変更イベント
		/// </summary>
		private void fgMain_ChangeEdit(object sender, System.EventArgs e)
		{
		}

		private void fgMain_AfterEdit(object sender, RowColEventArgs e)
		{
			switch ((int)mainmode)
			{
				case (int)M10data.MainModeNum.週計:
					break;
			}
		}

		/// <summary>
		/// 予算登録
		/// </summary>
		/// <param name="mo"></param>
		private void BudgetsEdit(long mo)
		{
			// Uses the cell captured by SetDirectInput rather than the grid's current cell, which
			// may have moved by the time the timer runs this.
			DateTime day = this.editdate;
			int row = this.editrow;
			int col = this.editcol;
			// Escape in nmeMoney disables it, so a cancelled edit stores nothing.
			if (this.nmeMoney.Enabled == false)
			{
				return;
			}

			itemKomoku it = M10.m10d.getKomoku(this.editkomoku);
			if (it.ctype == itemKomoku.Ctype.INCOME || it.ctype == itemKomoku.Ctype.EXPENSE)
			{
				// For an income or expense row with dsprow2 0, the value cannot go below the sum
				// of budgets whose komoku2 is this item. For example, if those sum to 5000 and
				// 3000 is typed, 5000 is stored.
				if (it.dsprow2 == 0)
				{
					// 正しい保存値（2つの合計値をはみ出しているとき）を探す
					long budget = M10.m10d.GetBudgetsSum(day, "komoku2", it.komoku);
					if (mo < budget)
					{
						mo = budget;
					}
				}
			}
			// データ保存
			if (mo == 0)
			{
				// A zero value deletes the record and blanks the cell instead of storing 0.
				M10.m10d.DeleteBudgets(day, row);
				this.fgMain[row, col] = null;
			}
			else
			{
				this.setmoneycell(this.fgMain, row, col, mo);
				M10.m10d.WriteBudgets(day, row, mo);
			}


			if (it.ctype == itemKomoku.Ctype.INCOME || it.ctype == itemKomoku.Ctype.EXPENSE)
			{
				// For a row with dsprow2 set, the loop walks up to the nearest row whose item has
				// komoku2 0 and adjusts that row to match.
				if (it.dsprow2 != 0)
				{
					long tolal3 = M10.m10d.GetBudgetsSum(day, "komoku2", it.komoku2);
					do
					{
						row--;
						it = M10.m10d.getKomoku(Convert.ToInt32(this.fgMain.Rows[row].UserData));
					} while (it.komoku2 != 0);
					long old0 = 0;
					if (this.fgMain[row, col] != null)
					{
						long.TryParse(this.fgMain[row, col].ToString(),
							System.Globalization.NumberStyles.Currency, System.Globalization.NumberFormatInfo.CurrentInfo, out old0);
					}
					bool blnUpd = false;
					// If the value did not shrink, the upper row is raised to the total only when
					// the total exceeds its old value. If it shrank, the upper row drops by the
					// same amount. For example, editmo 3000, mo 1000 and old0 10000 give 8000.
					if (this.editmo <= mo)
					{
						if (tolal3 > old0)
						{
							mo = tolal3;
							blnUpd = true;
						}
					}
					else
					{
						mo = old0 - (editmo - mo);
						blnUpd = true;
					}
					if (blnUpd)
					{
						// The upper row is rewritten while any budget with komoku2 equal to its
						// item remains; otherwise it is deleted and blanked.
						if (M10.m10d.GetBudgetsCount(day, "komoku2", it.komoku) > 0)
						{
							M10.m10d.WriteBudgets(day, row, mo);
							setmoneycell(this.fgMain, row, col, mo);
						}
						else
						{
							M10.m10d.DeleteBudgets(day, row);
							this.fgMain[row, col] = null;
						}
					}
				}

				// 小計と残差（収入、支出）
				long total2 = 0;
				// Sums top-level budgets of ctype 0 or 1. The loop then walks up to the nearest
				// SUBIN/SUBOUT row, writing the sum there when total2 is positive and clearing it
				// otherwise.
				if (it.ctype == itemKomoku.Ctype.INCOME)
				{
					mo = M10.m10d.GetBudgetsSum(day, "komoku2=0 AND ctype", 0);
					total2 = M10.m10d.GetBudgetsCount(day, "komoku2=0 AND ctype", 0);
				}
				else
				{
					mo = M10.m10d.GetBudgetsSum(day, "komoku2=0 AND ctype", 1);
					total2 = M10.m10d.GetBudgetsSum(day, "komoku2=0 AND ctype", 1);
				}
				do
				{
					row--;
					it = M10.m10d.getKomoku(Convert.ToInt32(this.fgMain.Rows[row].UserData));
				} while (it.ctype != itemKomoku.Ctype.SUBIN && it.ctype != itemKomoku.Ctype.SUBOUT);

				if (total2 > 0)
				{
					M10.m10d.WriteBudgets(day, row, mo);
					this.setmoneycell(this.fgMain, row, col, mo);
				}
				else
				{
					M10.m10d.DeleteBudgets(day, row);
					this.fgMain[row, col] = null;
				}
				// 残差（収支）
				if (M10.m10d.GetBudgetsCount(day, "ctype>", 0) > 0)
				{
					// The balance is row kinout[0] minus row kinout[1] in the same column, shown
					// in fgSub row 0. For example, 300000 and 250000 give 50000.
					long gensa = Convert.ToInt64(this.fgMain[this.kinout[0], col]) - Convert.ToInt64(this.fgMain[this.kinout[1], col]);
					this.setmoneycell(this.fgSub, 0, col, gensa);
				}
				else
				{
					this.fgSub[0, col] = null;
				}
				// 予算残高の設定
				switch ((int)this.mainmode)
				{
					// In budget mode, every later column whose caption has 年 after its first
					// character is rebuilt by setmonthdata. In diagnosis mode the view is
					// refreshed by set_shindan.
					case (int)M10data.MainModeNum.予算:
						for (int i = col + 1; i < this.fgMain.Cols.Count; i++)
						{
							string caption = this.fgMain.Cols[i].Caption;
							int idx = caption.IndexOf("年");
							if (idx > 0)
							{
								DateTime cutmon = (DateTime)this.fgMain.Cols[i].UserData;
								this.setmonthdata(i, cutmon, M10.m10d.getCalendarYearString(cutmon, "", "年") + "度計", 6, null);
							}
						}
						break;
					case (int)M10data.MainModeNum.診断:
						set_shindan();
						break;
				}
			}
		}

		/// <summary>
		/// Replaces the current column's month budget with figures summed by dsprow from GetCalc.
		/// All that month's budgets are deleted first, then each nonzero row total is written. Mode
		/// 2 sums twelve months, starting one year before the column's month, then averages them
		/// with truncating division. For example, 120005 over 12 gives 10000.
		/// </summary>
		private void BudgetsCopy(int mode, DateTime eday)
		{
			int col = this.fgMain.Col;
			DateTime day = (DateTime)this.fgMain.Cols[col].UserData;

			M10.m10d.DeleteBudgets(day);
			int cnt = 1;
			int kbn = 2;
			switch (mode)
			{
				case 0:
					// 平均（現在までの全部）
					kbn = 2;
					break;
				case 1:
					// サイクル集計
					kbn = 1;
					break;
				case 2:
					// 前年度集計
					eday = day.AddYears(-1);
					kbn = 1;
					cnt = 12;
					break;
			}

			// Indexed by display row, so every dsprow returned by GetCalc must be below the grid's
			// row count.
			long[] total = new long[this.fgMain.Rows.Count];

			int jj = cnt;
			do
			{
				DataTable dt = M10.m10d.GetCalc(eday, kbn);
				foreach (DataRow dr in dt.Rows)
				{
					int kin = Convert.ToInt32(dr["Money"]);
					total[Convert.ToInt32(dr["dsprow"])] += kin;
				}
				eday = eday.AddMonths(1);
				jj--;
			} while (jj > 0);
			if (mode == 2)
			{
				// 前年計
				for (int i = 1; i < total.Length; i++)
				{
					total[i] = total[i] / cnt;
				}
			}

			for (int row = 1; row < total.Length; row++)
			{
				// Zero rows are only blanked in the grid, since DeleteBudgets(day) already removed
				// their records.
				if (total[row] == 0)
				{
					this.fgMain[row, col] = "";
				}
				else
				{
					this.fgMain[row, col] = total[row];
					M10.m10d.WriteBudgets(day, row, total[row]);
				}
			}
		}

		#region チェック列の処理
		private void fgMain_CellChecked(object sender, RowColEventArgs e)
		{
			// Ticking a check cell opens the budget copy dialog.
			openBudgetsCopy();
		}
		#endregion

		#region ヒント関連の処理

		private void mnuLine_Click(object sender, System.EventArgs e)
		{
			openImport("LINE");
		}

		private void fgMain_BeforeRowColChange(object sender, RangeEventArgs e)
		{
		}

		/// <summary>
		/// Moves the marker image in column 0 from the old row to the new one, skipping header row
		/// 0. Any exception is swallowed.
		/// </summary>
		private void fgMain_AfterRowColChange(object sender, RangeEventArgs e)
		{
			try
			{
				// マーク消去と設定
				if (e.OldRange.r1 != 0)
				{
					// セルの画像はRow/ColではなくR1/C1を使うように（20070709）
					this.fgMain.SetCellImage(e.OldRange.r1, 0, null);
				}
				if (e.NewRange.r1 != 0)
				{
					this.fgMain.SetCellImage(e.NewRange.r1, 0, this.cellMarker);
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
		#endregion

		#region イベントハンドラ（メニュー・ツールバー系）

		private void mnuToolbarShow_Click(object sender, EventArgs e)
		{
			// The arrow text shows the toolbar's new state: ∧ when visible, ∨ when hidden.
			this.tsToolbar.Visible = !this.tsToolbar.Visible;
			if (this.tsToolbar.Visible)
			{
				this.mnuToolbarShow.Text = "∧";
			}
			else
			{
				this.mnuToolbarShow.Text = "∨";
			}
		}

		private void tbLine_Click(object sender, System.EventArgs e)
		{
			openImport("LINE");
		}

		// 目次
		private void mnuHelpIndex_Click(object sender, EventArgs e)
		{
			M10.HelpView("目次");
		}

		// 新規登録
		private void mnuUserRegst_Click(object sender, EventArgs e)
		{
			// A RegstCheck value of 2 is reported as already registered.
			if ((int)M10.m10d.getIniNum("Guide", "RegstCheck", 0) == 2)
			{
				M10.m10d.MsgBox("登録済みです。", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, M10data.SoundItem.Talk_おかしいな, MessageBoxDefaultButton.Button1);
				return;
			}
			string Serial = M10.GetLicenseSerial();
			if (Serial == "")
			{
				Serial = "Trial";
			}
			// Only serials starting with activateProduct pass. An empty serial becomes "Trial" and
			// is checked the same way.
			if (Serial.Substring(0, M10.activateProduct.Length) != M10.activateProduct)
			{
				M10.m10d.MsgBox("体験版では登録できません。", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, M10data.SoundItem.Talk_それはできないよ, MessageBoxDefaultButton.Button1);
				return;
			}
			// The last six characters are parsed as a number, XORed with a fixed constant and
			// written in hex. The hex is sent after the serial's first seven characters, with the
			// stored e-mail, where "@@@" counts as none.
			string sno6 = Serial.Substring(Serial.Length - 6, 6);
			long sno = 0;
			if (long.TryParse(sno6, out sno))
			{
				sno ^= 3550155939;
				string bin = sno.ToString("X");
				string chk = "";
				Random rnd = new Random();
				for (int i = 1; i < bin.Length; i++)
				{
					chk += ((char)(rnd.Next(0, 15) + 'A')).ToString() + bin.Substring(i, 1);
				}
				string mail = M10.GetLicenseKeyReg("EMail");
				if (mail == "@@@")
				{
					mail = "";
				}
				string data = "?P=mom10" + "&sx=" + Serial.Substring(0, "KT10-0X".Length) + bin + "&mx=" + mail;
				M10.OpenUrl(M10.RegstryBaseURL + data);
			}
		}

		// UPDATE CHECK
		private void mnuAutoUpdate_Click(object sender, EventArgs e)
		{
			this.mnuAutoUpdate.Checked = !this.mnuAutoUpdate.Checked;
			// Stores -1 when checked and 0 when not.
			M10.m10d.writeIniNum("Setup", "AutoUpdate", (this.mnuAutoUpdate.Checked ? -1 : 0));
		}

		// ホームページ
		private void mnuHomepage_Click(object sender, EventArgs e)
		{
			M10.OpenUrl(M10.HomePageURL);
		}

		// ホームページ（FAQ）

		private void mnuHomepageQA_Click(object sender, EventArgs e)
		{
			M10.OpenUrl(M10.HomePageQAURL);
		}

		private void mnuExport_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.DialogResult retValue;

			// Only a Yes answer opens the modal export dialog.
			retValue = M10.m10d.MsgBox("家計データまたは日記をテキスト形式で書き出します。\nよろしいですか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする, MessageBoxDefaultButton.Button1);
			if (retValue == System.Windows.Forms.DialogResult.Yes)
			{
				frmDataExport frm1 = new frmDataExport();
				frm1.ShowDialog(this);
				frm1 = null;
			}
		}

		#region 画面リサイズの処理
		/// <summary>
		/// フォームをリサイズした
		/// </summary>
		private void fgMain_Resize(object sender, EventArgs e)
		{
			// In monthly, yearly and budget modes, set_main rebuilds the grid when spare width
			// exceeds column 1's width or fgSub shows a horizontal scrollbar. The scrollbar counts
			// as shown when the bounds height exceeds the client height by at least the scrollbar
			// height.
			if (this.mainmode == M10data.MainModeNum.月計 ||
				this.mainmode == M10data.MainModeNum.年計 ||
				this.mainmode == M10data.MainModeNum.予算)
			{
				// 合計列幅
				int wid = 0;
				foreach (C1.Win.C1FlexGrid.Column cc in this.fgMain.Cols)
				{
					if (cc.IsVisible)
					{
						wid += cc.WidthDisplay;
					}
				}
				// スクロールバーの幅を確認して
				int wc = this.fgMain.Cols[1].WidthDisplay;
				int sh = SystemInformation.HorizontalScrollBarHeight;
				Rectangle rc1 = this.fgSub.Bounds;
				Rectangle rc2 = this.fgSub.ClientRectangle;
				bool fHBar = (rc1.Height - rc2.Height) >= sh;

				if (((this.fgMain.Width - wid) > wc) | fHBar)
				{
					set_main();
				}
			}
			if (this.fgMain.Visible)
			{
				SetFocusLine();
			}
		}
		#endregion

		private void ssCalen_LeaveCell(object sender, LeaveCellEventArgs e)
		{
			// Skipped when the new cell has a negative index. Otherwise the active flag moves to
			// the new calendar cell, whose date drives the event date, the monthly totals and
			// atday.
			if (e.NewRow >= 0 && e.NewColumn >= 0)
			{
				((clsCalenCell)this.ssCalen.ActiveSheet.Cells[e.Row, e.Column].Value).active = false;
				clsCalenCell cc = (clsCalenCell)this.ssCalen.ActiveSheet.Cells[e.NewRow, e.NewColumn].Value;
				cc.active = true;
				M10.SetEventDate(0, cc.diary.date, this);
				this.set_calencalc(cc.diary.date);	// 月計
				this.atday = cc.diary.date;
			}

		}

		/// <summary>
		/// The click's height within the cell picks the target. Within the first two text lines it
		/// opens the account book; below that it opens the diary on the timer. For example, with
		/// text height 12, py 20 is under 24 and opens the account book.
		/// </summary>
		private void ssCalen_CellDoubleClick(object sender, CellClickEventArgs e)
		{
			if (this.ssCalen.ActiveSheet.Cells[e.Row, e.Column].CellType is clsCalenCell)
			{
				clsCalenCell cc = (clsCalenCell)this.ssCalen.ActiveSheet.Cells[e.Row, e.Column].CellType;
				FarPoint.Win.Spread.Model.CellRange cr = this.ssCalen.GetCellFromPixel(0, 0, e.X, e.Y);
				Rectangle rc1 = this.ssCalen.GetCellRectangle(0, 0, cr.Row, cr.Column);
				// 日記か家計簿か
				int py = e.Y - rc1.Top - 2;
				int ht = M10.getTextHeight(this.ssCalen.ActiveSheet.Cells[e.Row, e.Column].Font);
				if (py < ht * 2)
				{
					openAccBook(0, 0);
				}
				else
				{
					this.AfterEvent("openDiary");
				}
			}
		}

		private void AfterEvent(string str)
		{
			// The action name rides in the timer's Tag and is run by timAfterEvent_Tick.
			this.timAfterEvent.Tag = str;
			this.timAfterEvent.Enabled = true;
			this.timAfterEvent.Start();
		}

		private void timAfterEvent_Tick(object sender, EventArgs e)
		{
			// Stopping first makes each request run once. An unknown Tag runs nothing but still
			// clears directeditInjob.
			this.timAfterEvent.Enabled = false;
			this.timAfterEvent.Stop();
			switch (((string)this.timAfterEvent.Tag))
			{
				case "openDiary":
					this.openDiary();
					break;
				case "DirectKakeiInput":
					this.DirectKakeiInput();
					break;
			}
			this.directeditInjob = false;
		}

		#region メニューの処理
		private void mnuPrintScreen_Click(object sender, EventArgs e)
		{
			openPrint(0);
		}

		private void mnuPrintMonth_Click(object sender, EventArgs e)
		{
			openPrint(1);
		}

		private void mnuPrintYear_Click(object sender, EventArgs e)
		{
			openPrint(2);
		}
		#endregion

		#region 家計簿ダイレクト入力
		private void SetDirectInput(int num)
		{
			// The last grid row and rows styled "inout" never get the editor.
			if (this.fgMain.Row >= this.fgMain.Rows.Count - 1)
			{
				return;	// スプレッドシート列はスルー
			}
			if (this.fgMain.Rows[this.fgMain.Row].Style.Name == "inout")
			{
				return;
			}

			this.directeditInjob = true;
			Rectangle rc = this.fgMain.GetCellRect(this.fgMain.Row, this.fgMain.Col);
			// wx is the part of nmeMoney outside its edit area, added so the edit area itself
			// covers the cell.
			int wx = this.nmeMoney.Width - this.nmeMoney.GetEditWidth();
			this.nmeMoney.Enabled = true;
			this.nmeMoney.Location = new Point(rc.Left + 2, rc.Top + 2);
			this.nmeMoney.Size = new Size(rc.Width + 4 + wx, rc.Height + 2);
			this.nmeMoney.Value = num;
			this.nmeMoney.Visible = true;
			this.nmeMoney.BringToFront();
			this.nmeMoney.Focus();
			// With 0, everything is selected so typing replaces it; with a typed digit, the caret
			// goes after it so input continues.
			if (num == 0)
			{
				this.nmeMoney.AllSelect();
			}
			else
			{
				this.nmeMoney.SelectStart = 1;
			}

			editmainmode = this.mainmode;
			editkomoku = Convert.ToInt32(this.fgMain.Rows[this.fgMain.Row].UserData);
			editdate = (DateTime)this.fgMain.Cols[this.fgMain.Col].UserData;
			editcol = this.fgMain.Col;
			editrow = this.fgMain.Row;
			// editmo is the cell's previous value parsed as currency, or 0 when empty or
			// unparsable. BudgetsEdit compares it with the new value to tell growth from
			// shrinkage.
			editmo = 0;
			if (this.fgMain[this.fgMain.Row, this.fgMain.Col] != null)
			{
				int.TryParse(this.fgMain[this.fgMain.Row, this.fgMain.Col].ToString(),
					System.Globalization.NumberStyles.Currency, System.Globalization.NumberFormatInfo.CurrentInfo, out editmo);
			}
		}

		private void fgMain_KeyPress(object sender, KeyPressEventArgs e)
		{
			char ch = e.KeyChar;
			string KeyP = ch.ToString();
			int idx = -1;
			// Defaults to one year before Startdate, so a column without a date fails the cutoff
			// checks below.
			DateTime uday = M10.m10d.Startdate.AddYears(-1);
			if (this.fgMain.Cols[this.fgMain.Col].UserData != null &&
				this.fgMain.Cols[this.fgMain.Col].UserData.GetType() == typeof(DateTime))
			{
				uday = (DateTime)this.fgMain.Cols[this.fgMain.Col].UserData;
			}
			idx = Convert.ToInt32(this.fgMain.Rows[this.fgMain.Row].UserData);

			// Space or Enter opens the budget editor with 0 in budget mode, the diary for UserData
			// -1 rows in weekly mode, or the account book otherwise.
			if (ch == ' ' || ch == (char)13)
			{
				e.Handled = true;
				if (this.fgMain.Col > 7 && (int)this.mainmode == (int)M10data.MainModeNum.週計)
				{
					return;
				}

				if (idx == -1)
				{
					if (this.mainmode == M10data.MainModeNum.週計)
					{
						openDiary();
					}
					return;
				}
				if (this.mainmode == M10data.MainModeNum.予算)
				{
					// Year-total columns and months before the start month are not editable.
					if (this.fgMain.Cols[this.fgMain.Col].Caption.IndexOf("年") > 0)
					{
						return;
					}
					if (uday < M10.m10d.getCutmon(M10.m10d.Startdate))
					{
						return;
					}
					this.SetDirectInput(0);
				}
				else
				{
					openAccBook();
				}
				return;
			}
			// A digit key opens the editor seeded with that digit, but never on subtotal rows.
			if (ch >= '0' && e.KeyChar <= '9')	// 数字
			{
				// 入力しない行ならスルー
				itemKomoku it = M10.m10d.getKomoku(idx);
				if (it.ctype == itemKomoku.Ctype.SUBIN ||
					it.ctype == itemKomoku.Ctype.SUBOUT ||
					it.ctype == itemKomoku.Ctype.SUBMOVE)
				{
					return;
				}

				// 入力画面
				if (this.mainmode == M10data.MainModeNum.週計)
				{
					// 科目チェック（口座系はスルー）
					if (it.ctype == itemKomoku.Ctype.ACCIN ||
						it.ctype == itemKomoku.Ctype.ACCOUT ||
						it.ctype == itemKomoku.Ctype.ACCEX ||
						it.ctype == itemKomoku.Ctype.CHARGE)
					{
						return;
					}

					// ゼロ以上に数字を押した
					if (this.fgMain.Col > 0 && this.fgMain.Col <= 7)
					{
						if (this.fgMain.Rows[this.fgMain.Row].Style.Name == "komoku" ||
							this.fgMain.Rows[this.fgMain.Row].Style.Name == "utiwake")
						{
							if (uday < M10.m10d.getCutday(M10.m10d.Startdate))
							{
								return;
							}
							this.SetDirectInput(int.Parse(KeyP));
						}
					}
				}
				// 予算入力
				if (this.mainmode == M10data.MainModeNum.予算)
				{
					if (this.fgMain.Cols[this.fgMain.Col].Caption.IndexOf("年") > 0)
					{
						return;
					}
					if (uday < M10.m10d.getCutmon(M10.m10d.Startdate))
					{
						return;
					}
					this.SetDirectInput(int.Parse(KeyP));
					return;
				}
				// 診断関係の集計情報０
				if (this.mainmode == M10data.MainModeNum.診断)
				{
					// In diagnosis mode only column 4 is editable.
					if (this.fgMain.Col == 4)
					{
						this.SetDirectInput(int.Parse(KeyP));
						return;
					}
				}
			}
		}
		#endregion

		private void tsToolbar_DoubleClick(object sender, EventArgs e)
		{
			this.openToolbarSetup();
		}

		private void mnuHelp_Click(object sender, EventArgs e)
		{
		}

		private void tbExit_Click(object sender, System.EventArgs e)
		{
			this.all_close(true);
		}

		#region スプリッタイベント
		private void splMain_SplitterMoved(object sender, SplitterEventArgs e)
		{
			// The split is saved as fgSub's height.
			M10.m10d.writeIniNum("Window", "MainSplit", this.fgSub.Height);
		}
		#endregion

		private void mnuUpdate_Click(object sender, EventArgs e)
		{
			// A true result closes the whole application.
			bool ret = M10.CheckUpdateNow();
			if (ret == true)
			{
				this.all_close(true);
				return;
			}
		}

		#region フレックスグリッドのポップアップメニュー
		private void fgSub_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// Does nothing in budget and diagnosis modes.
				if (mainmode == M10data.MainModeNum.予算 || mainmode == M10data.MainModeNum.診断)
				{
					return;
				}
				// 右クリックで行選択
				if (this.fgSub.MouseCol < 1)
				{
					return;
				}
				this.fgMain.Col = this.fgSub.MouseCol;
				// The popup handlers read fgSub.Row, so the row must be selected before the menu
				// shows.
				this.fgSub.Row = this.fgSub.MouseRow;
				this.fgSub.Focus();
				itemBank bn = (itemBank)this.fgSub.Rows[this.fgSub.Row].UserData;
				this.mnuPopupBankDetail.Enabled = true;
				// The bank detail item is disabled for the cash account.
				if (bn.bank == M10.m10d.GenkinNo)
				{
					this.mnuPopupBankDetail.Enabled = false;
				}
				Point pt = System.Windows.Forms.Cursor.Position;
				mnuPopupSubTotal.Show(pt);
			}
		}

		private void mnuPopupBankDetail_Click(object sender, EventArgs e)
		{
			itemBank bn = (itemBank)this.fgSub.Rows[this.fgSub.Row].UserData;
			this.openBankDetail(bn.bank);
		}
		private void mnuPopupZanset_Click(object sender, EventArgs e)
		{
			itemBank bn = (itemBank)this.fgSub.Rows[this.fgSub.Row].UserData;
			this.openZanset(bn.bank);
		}
		#endregion

		#region メニューの処理
		//月度サイクルI/F
		private void mnuMonthDispFix_Click(object sender, EventArgs e)
		{
			this.mnuMonthDispFix.Checked = !this.mnuMonthDispFix.Checked;
			// Saved as the text "True" or "False". Only monthly and budget views are redrawn.
			M10.m10d.writeIniString("Setup", "Month12", this.mnuMonthDispFix.Checked.ToString());
			if (this.mainmode == M10data.MainModeNum.月計 || this.mainmode == M10data.MainModeNum.予算)
			{
				this.set_main();
			}
		}
		#endregion

		#region ダイレクト入力
		private void nmeMoney_Leave(object sender, System.EventArgs e)
		{
			if (this.nmeMoney.Value == 1)
			{
				Console.WriteLine("ah");
			}
			this.fgMain.Focus();
			// The commit runs on the next timer tick rather than inside Leave.
			this.AfterEvent("DirectKakeiInput");
		}

		private void DirectKakeiInput()
		{
			// Acts on editmainmode, the mode when editing began, not the current mode.
			this.nmeMoney.Visible = false;
			int mo = Convert.ToInt32(this.nmeMoney.Value);
			if (this.editmainmode == M10data.MainModeNum.週計)
			{
				// A cancelled editor or a zero amount writes nothing in weekly mode.
				if (this.nmeMoney.Enabled == false || mo == 0)
				{
					return;
				}
				itemKomoku it = M10.m10d.getKomoku(this.editkomoku);
				itemKakei kk = new itemKakei();
				kk.iday = this.editdate;
				// 科目がダブるので訂正・追加[原本：10-01-19]
				if (it.komoku2 != 0)
				{
					kk.komoku = it.komoku2;
					kk.utiwake = it.komokuname;
				}
				else
				{
					kk.komoku = it.komoku;
				}
				kk.money = mo;
				kk.cday = this.editdate;
				// Direct entries always go to the cash account. Subtotals are recalculated from
				// the new record's id, then the week view is redrawn.
				kk.bank = M10.m10d.GenkinNo;
				kk.id = M10.m10d.WriteKakei(kk);
				M10.m10d.CalcSubtotal(kk.id);
				kk = null;
				it = null;
				set_weekmode();
			}

			if (this.editmainmode == M10data.MainModeNum.予算 || this.editmainmode == M10data.MainModeNum.診断)
			{
				// In budget and diagnosis modes a zero amount reaches BudgetsEdit, where it
				// deletes the budget.
				this.BudgetsEdit(mo);
				return;
			}
		}

		private void nmeMoney_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)13)
			{
				// Enter moves focus to the grid, which fires nmeMoney_Leave and commits the value.
				this.fgMain.Focus();
				e.Handled = true;
				return;
			}
			if (e.KeyChar == (char)27)
			{
				// Escape disables the editor before leaving, so DirectKakeiInput and BudgetsEdit
				// skip the commit.
				this.nmeMoney.Enabled = false;
				this.fgMain.Focus();
			}
		}
		#endregion

		#region 予算残高計算
		/// <summary>
		/// 予算残高の列を設定
		/// </summary>
		private void setbudgetszan(int col, int col0, DateTime cutmondate)
		{
			// Fills column col with the remaining budget for cutmondate from the budgets in col0,
			// skipping row 0. Rows above kinout[1] get budget minus actual, and others actual
			// minus budget. For example, budget 50000 and actual 30000 give 20000 above and -20000
			// below.
			this.fgMain.Cols[col].TextAlignFixed = TextAlignEnum.CenterCenter;
			this.fgMain.Cols[col].Caption = "予算残高";
			this.fgMain.Cols[col].UserData = cutmondate;
			long mo;
			DataTable dt = M10.m10d.GetCalc(cutmondate, 2);
			foreach (DataRow dr in dt.Rows)
			{
				int row = Convert.ToInt32(dr["dsprow"]);
				if (row != 0)
				{
					mo = 0;
					if (this.fgMain[row, col0] != null)
					{
						mo = (long)this.fgMain[row, col0];
					}
					if (row < this.kinout[1])
					{
						mo -= Convert.ToInt64(dr["money"]);
					}
					else
					{
						mo = Convert.ToInt64(dr["money"]) - mo;
					}
					this.setmoneycell(this.fgMain, row, col, mo);
				}
			}
			dt.Dispose();
		}
		#endregion
		#endregion
	}
}
