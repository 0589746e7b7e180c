/*
 * Loads a saved receipt into the entry grid and manages per-line tax rates, the item picker and
 * the attached image. get_receiptdata fills the form from the data layer, then hands off to
 * tax2_up, which sets the shop rate in ShopRTax2, and to calc_all, which writes subtotal, tax and
 * total into the three rows of ssscTaxmo. MakeTaxString1 picks each row's tax label from
 * ShopRTax2, the row's stored value and the receipt date, so tax2_up must run before it when the
 * shop or date changes. footerdisp places the overlay controls on the grid footer after any change
 * to column or footer visibility.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using FarPoint.Win.Spread;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using C1.Win.C1Input;
using C1.C1Report;

namespace mom10
{
	public partial class frmReceipt : Form
	{

		/// <summary>
		/// Builds the form for receipt rid, or resets it when rid is 0. Line items (rday 0) fill
		/// the grid, and the rday 1 row supplies the tax line's komoku, its id in taxkid and its
		/// stored tax. The stored tax replaces the one calc_all computes. receiptedit is cleared
		/// last, because filling the cells counts as editing.
		/// </summary>
		private void get_receiptdata(int rid)
		{
			set_newreceipt(false);

			receiptno = rid;

			mnuReceiptDel.Enabled = rid != 0;
			mnuDupli.Enabled = rid != 0;
			btnDel.Visible = rid != 0;

			if (rid > 0)
			{
				DataTable tmp = M10.m10d.getReceiptTable(rid);
				if (tmp.Rows.Count>0)
				{
					// The memo goes into the comment box only if it has no trailing spaces.
					string sCmt = (string)tmp.Rows[0]["memo"];
					if (sCmt.TrimEnd(' ') == sCmt)
					{
						cmbComment3.Text = sCmt;
					}
				}
				
				tmp = M10.m10d.getReceiptKakeiTable(rid);
				if (tmp.Rows.Count>0)
				{
					txShop2.Enabled = false;
					txShop2.Text = (string)tmp.Rows[0]["shop"];
					txShop2.Enabled = true;
					SetupCmbBank(0);

					itemBank bk = M10.m10d.getBank((int)(tmp.Rows[0]["bank"]));
					cmbBank.SelectedValue = bk.bank;

					// A null SelectedValue means the bank is not in the list. The list is rebuilt
					// to include it, and editing is switched off.
					if (cmbBank.SelectedValue == null)
					{
						SetupCmbBank(bk.bank);
						cmbBank.SelectedValue = bk.bank;
						SetupEditEnable(false);
					}

					dteIday.Value = (DateTime)tmp.Rows[0]["idate"];

					// Collects rates that the standard menu lacks, skipping the tax row,
					// tax-included (1) and both standard rates. For example, a stored 5 becomes
					// the extra menu entry "5%".
					List<string> taxlist = new List<string>();
					foreach (DataRow r in tmp.Rows)
					{
						if ((int)r["rday"] == 1) continue;
						int t = (int)r["tax"];
						if (t == 1) continue;
						if (t== M10.m10d.Tax1 *100) continue;
						if (t == M10.m10d.Tax2 * 100) continue;
						taxlist.Add(t.ToString() + "%");
					}
					tax2_up(taxlist.ToArray());

					int row = 0;
					int outs = 0;
					sssInput.Rows.Count = tmp.Rows.Count + 5;
					foreach (DataRow r in tmp.Rows)
					{
						if ((int)r["rday"]==0)
						{
							sssInput.Cells[row, ColHinmei].Text = (string)r["memo"];
							sssInput.Cells[row, ColUnit].Value = (decimal)r["price"];
							sssInput.Cells[row, ColQuantity].Value =  (float)r["quantity"];
							sssInput.Cells[row, ColOutGo].Value = (decimal)r["money"];
							sssInput.Cells[row, ColKomoku].Value = r["komoku"];
							SetupUtiwake(row, ColUtiwake, (int)r["komoku"], (string)r["utiwake"]);
							// Passing -9 takes the stored-data branch of MakeTaxString1: 1 gives
							// tax-included, and any other value gives its own rate or the date
							// default.
							sssInput.Cells[row, ColTax].Text = MakeTaxString1(-9,(int)r["tax"]);
							SetupComment(row);
							sssInput.Cells[row, ColComment].Text = (string)r["comment"];
							sssInput.Rows[row].Tag = r["id"];

							dteCday.Value = (DateTime)r["cdate"];

							row++;
							if (sssInput.Rows.Count < row + 5)
							{
								sssInput.Rows.Count = row + 5;
							}
						}
						else
						{
							if ((int)r["rday"] == 1)
							{	// 消費税行
								cmbTaxKomoku.Text = (string)r["komokuname"];
								taxkid = (int)r["id"];
								outs = Convert.ToInt32(r["money"]);
							}
						}
					}
					// Computes the subtotal first; the lines after it replace the tax with the
					// stored amount and rebuild the total from that.
					calc_all(false);
					ssscTaxmo.Cells[1, 0].Value = outs;
					ssscTaxmo.Cells[2, 0].Value = outs + Convert.ToInt32(ssscTaxmo.Cells[0, 0].Value);
					setTaxColumn();
				}
				if (sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data) >= 0)
				{
					sssInput.Cells[0, 0, sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data), sssInput.Columns.Count - 1].BackColor = Color.FromArgb(192, 255, 255);
				}

			}

			// Runs even when rid is 0, so the image state is reset on a new receipt too.
			DataTable dt = M10.m10d.getReceiptCG(rid);
			if (dt.Rows.Count > 0)
			{
				try
				{
					cgdata = (byte[])dt.Rows[0]["cgdata"];
					using (MemoryStream ms = new MemoryStream(cgdata))
					{
						try
						{
							picCG.Image = Image.FromStream(ms);
						}
						catch (Exception e)
						{
							picCG.Image = mom10.Properties.Resources.no_image_unknown;
							M10.m10d.MsgBoard("画像の読み込みに失敗しました。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_none, 2000);
						}
					}
				}
				catch (Exception e)
				{
					picCG.Image = mom10.Properties.Resources.no_image_unknown;
					M10.m10d.MsgBoard("画像の読み込みに失敗しました。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_none, 2000);
				}
				mnuPopupCGDel.Enabled = true;
				cgnew = true;
			}
			else
			{
				mnuPopupCGDel.Enabled = false;
				cgnew = false;
			}

			receiptedit = false;
		}

		/// <summary>
		/// Adds one hidden tab per label returned for mid. The colour uses the low 24 bits of
		/// LabelColor, half transparent when unselected and opaque when selected. setHinmeiList
		/// decides later which tabs to show.
		/// </summary>
		private void setSubHinmeiList(int mid)
		{
			DataTable tmp = M10.m10d.GetLabelTable(-1, mid);
			for (int i=0; i < tmp.Rows.Count; i++)
			{
				zTabCtrl.TabPage ztp = new zTabCtrl.TabPage();
				DataRow row = tmp.Rows[i];
				ztp.Tag = row;
				ztp.Text = (string)row["LabelName"];
				ztp.TabBackColor = Color.FromArgb(128, Color.FromArgb((int)row["LabelColor"] & 0xffffff));
				ztp.TabBackColorSelected = Color.FromArgb(255, Color.FromArgb((int)row["LabelColor"] & 0xffffff));
				ztp.TabIndent = 1;
				ztp.TabVisible = false;
				zTabHinmei.TabPages.Add(ztp);
			}
		}

		/// <summary>
		/// n is a menu tag such as "HinmeiSort2". Every item whose tag contains n is checked, and
		/// the number after the prefix (2 here) is saved as the receipt sort order before the list
		/// is reloaded.
		/// </summary>
		private void setHinmeiSort(string n)
		{
			foreach (ToolStripMenuItem m in mnuSort.DropDownItems)
			{
				m.Checked = false;
				if (((string)m.Tag).IndexOf(n) >= 0)
				{
					m.Checked = true;
				}
			}

			foreach (object m in mnuPopupHinmei.Items)
			{
				if (m.GetType() == typeof(ToolStripMenuItem))
				{
					ToolStripMenuItem m1 = (ToolStripMenuItem)m;
					m1.Checked = false;
					if (m1.Tag != null && ((string)m1.Tag).IndexOf(n) >= 0)
					{
						m1.Checked = true;
					}
				}
			}

			M10.m10d.setHinmeiSort(int.Parse(n.Substring("HinmeiSort".Length)),"Receipt");
			setHinmeiList();
		}

		/// <summary>
		/// Does nothing until a komoku is chosen and a tab is selected. The query uses the tab's
		/// LabelID, while cid takes Label2 when it is non-zero. Only tabs with a non-zero Label2
		/// are shown or hidden: a tab stays visible when its Label2 equals cid, so selecting parent
		/// X shows the children whose Label2 is X, and selecting a child keeps its siblings.
		/// </summary>
		private void setHinmeiList()
		{
			int cid = 0;
			int sid = 0;
			int kid = 0;

			if (drpKomoku.Text == "") return;
			if (zTabHinmei.SelectedTab == null) return;

			DataRow t = (DataRow)zTabHinmei.SelectedTab.Tag;
			if (t != null)
			{
				cid = (int)t["LabelID"];
				sid = cid;
				if ((int)t["Label2"] != 0)
				{
					cid = (int)t["Label2"];
				}

			}
			kid = Convert.ToInt32(drpKomoku.Value);
			string shop = "";
			if (chkShopOnly.Checked)
			{
				// Restricts the item list to the current shop only when the checkbox is on.
				shop = txShop2.Text;
			}
			DataTable dt = M10.m10d.GetHinmeiTable(sid, kid, txtFind.Text, shop, "Receipt");

			lstHinmei.DataSource = dt;
			lstHinmei.DisplayMember = "memo";
			lstHinmei.ValueMember = "ID";

			for (int i = 0; i < zTabHinmei.TabPages.Count; i++)
			{

				if (((zTabCtrl.TabPage)zTabHinmei.TabPages[i]).Tag != null)
				{
					DataRow trw = (DataRow)((zTabCtrl.TabPage)zTabHinmei.TabPages[i]).Tag;
					if ((int)trw["Label2"] != 0)
					{
						if ((int)trw["Label2"] != cid)
						{
							zTabHinmei.SetTabVisible(i,false);
						}
						else
						{
							zTabHinmei.SetTabVisible(i,true);
						}
					}
				}
			}
			zTabHinmei.UpdateDraw();


		}

		/// <summary>
		/// Copies the selected list item into the grid. With mnuTransNew checked it goes after the
		/// last data row, adding one row if the grid is full; otherwise it overwrites the active
		/// row. With mnuTransMoney off, the amounts reset to 0, 0 and quantity 1.
		/// </summary>
		private void addHinmeiRow()
		{
			int row1 = 0;
			if (lstHinmei.SelectedIndex >= 0)
			{

				DataRow r = ((System.Data.DataRowView)lstHinmei.SelectedItem).Row;

				if (mnuTransNew.Checked)
				{
					row1 = sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data)+1;
					if (sssInput.Rows.Count <= row1)
					{
						sssInput.Rows.Count = sssInput.Rows.Count + 1;
					}
				}
				else
				{
					row1 = sssInput.ActiveRowIndex;
				}

				sssInput.Cells[row1, ColHinmei].Text = (string)r["memo"];
				if (mnuTransMoney.Checked)
				{
					sssInput.Cells[row1, ColOutGo].Value = (decimal)r["money"];
					sssInput.Cells[row1, ColUnit].Value = (decimal)r["price"];
					sssInput.Cells[row1, ColQuantity].Value = (float)r["quantity"];
				}
				else
				{
					sssInput.Cells[row1, ColOutGo].Value = 0;
					sssInput.Cells[row1, ColUnit].Value = 0;
					sssInput.Cells[row1, ColQuantity].Value = 1;
				}
				sssInput.Cells[row1, ColKomoku].Value = r["komoku"];
				sssInput.Cells[row1, ColUtiwake].Text = (string)r["utiwake"];
				sssInput.Cells[row1, ColTax].Text = MakeTaxString1(row1, (int)r["tax"]);
				sssInput.Cells[row1, ColComment].Text = "";

				M10.SetSSUtiwakeList(sssInput, (int)r["komoku"], row1, ColUtiwake);

				// Editing starts on the unit price when that column is shown, otherwise on the
				// amount.
				int activecol = 0;
				if (sssInput.Columns[ColUnit].Visible)
				{
					activecol =ColUnit;
				}else{
					activecol =ColOutGo;
				}

				SetupComment(row1);

				calc_all(false);

				sssInput.SetActiveCell(row1, activecol);
				ssInput.Focus();
				ssInput.EditMode = true;
				SetReceiptEditFlag();
			}
		}

		/// <summary>
		/// Totals the amount column over all data rows and groups the amounts by the numeric rate
		/// in the tax text. Tax-included and blank rows add to the subtotal only. Each rate's tax
		/// is rate×sum/100, rounded by TaxRound. For example, 1000 at 10% and 500 at 8% give 100 +
		/// 40 = 140, so the total is 1640. With NoReTax set, the tax already in footer row 1 is
		/// kept.
		/// </summary>
		private void calc_all(bool NoReTax = false)
		{
			long[] taxmo = new long[100];
			for (int i = 0; i < 100; i++)
			{
				taxmo[i] = 0;
			}

			long outs = 0;
			for (int r = 0; r <= ssInput.ActiveSheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data); r++)
			{
				if (sssInput.Cells[r, ColOutGo].Text != "")
				{
					int o = Convert.ToInt32(sssInput.Cells[r, ColOutGo].Value);
					outs += o;

					if (sssInput.Cells[r, ColTax].Text != null
						&& sssInput.Cells[r, ColTax].Text != "税込" 
						&& sssInput.Cells[r, ColTax].Text != ""
					) {
						// Turns a label such as "10%" into 10, which is used as the bucket index.
						int tx = Convert.ToInt32(sssInput.Cells[r, ColTax].Text.Replace("%", ""));

						taxmo[tx] += o;
					}
				}
			}

			long tax = 0;
			for (int i = 1; i < taxmo.Length; i++)
			{
				if (taxmo[i] != 0)
				{
					double t = i * taxmo[i] / 100.0;
					tax += M10.m10d.TaxRound(t);
				}
			}

			ssscTaxmo.Cells[0, 0].Value = outs;
			if (NoReTax)
			{
				tax = Convert.ToInt32(ssscTaxmo.Cells[1, 0].Value);
			}
			else
			{
				ssscTaxmo.Cells[1, 0].Value = tax;
			}
			ssscTaxmo.Cells[2, 0].Value = outs + tax;

			// Keeps at least five spare rows below the last data row.
			if (sssInput.Rows.Count < sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data) + 5)
			{
				sssInput.Rows.Count = sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data) + 5;
			}
		}

		/// <summary>
		/// Gives row r a tax label; r below 0 means the active row. A blank cell gets the default
		/// only while the tax column is shown. When the column is hidden, the row is forced to
		/// tax-included whatever it held.
		/// </summary>
		private void InitLineTax(int r = -1)
		{
			if (r < 0)
			{
				r = sssInput.ActiveRowIndex;
			}

			if (sssInput.Columns[ColTax].Visible)
			{
				if (sssInput.Cells[r, ColTax].Text == "")
				{
					sssInput.Cells[r, ColTax].Text = MakeTaxString1(r, -1);
				}
			}else{
				sssInput.Cells[r, ColTax].Text = "税込";
			}
		}

		/// <summary>
		/// Decides whether the tax column and the first two footer rows are shown. With
		/// mnuTaxColHidden checked, they are shown only if some row's tax text is not tax-included.
		/// An explicit shop rate (0 or above 1) always shows them. tax2_up runs first so that
		/// ShopRTax2 matches the current shop.
		/// </summary>
		private void setTaxColumn()
		{
			bool f = false;
			if (mnuTaxColHidden.Checked)
			{
				for (int r = 0; r <= sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data); r++)
				{
					if (sssInput.Cells[r, ColTax].Text != null
						&& sssInput.Cells[r, ColTax].Text != "税込" )
					{
						f = true;
					}
				}
			}
			else
			{
				f = true;
			}

			tax2_up(new string[0]);
			if (ShopRTax2 == 0 || ShopRTax2> 1)
			{
				f = true;
			}

			sssInput.Columns[ColTax].Visible = f;
			if (f)
			{
				M10.getColW(ssInput, (-1));
				// Widens the column, never narrows it, so the tax-included label and the dropdown
				// arrow fit. The new width is saved.
				if (sssInput.Columns[ColTax].Width < M10.getTextWidth("税込　▼"))
				{
					sssInput.Columns[ColTax].Width = M10.getTextWidth("税込　▼");
					M10.WriteColW(ssInput);
				}
			}

			sssInput.ColumnFooter.Rows[0].Visible = f;
			sssInput.ColumnFooter.Rows[1].Visible = f;
			ssscTaxmo.Rows[0].Visible = f;
			ssscTaxmo.Rows[1].Visible = f;

			footerdisp();

		}

		/// <summary>
		/// Shows or hides the unit price and quantity columns together, then repositions the footer
		/// overlays.
		/// </summary>
		private void setUnitColumn()
		{
			bool v = mnuUnitVisible.Checked;

			sssInput.Columns[ColUnit].Visible = v;
			sssInput.Columns[ColUnit].Resizable = v;
			sssInput.Columns[ColQuantity].Visible = v;
			sssInput.Columns[ColQuantity].Resizable = v;

			footerdisp();
		}

		/// <summary>
		/// Returns tax-included, the two standard rates and the date's default rate. The default is
		/// added only when it differs from those three, so the list has three or four entries.
		/// </summary>
		private string[] MakeTaxList()
		{
			DateTime iday = (DateTime)dteIday.Value;

			List<string> taxs = new List<string>();

			taxs.Add("税込");
			taxs.Add((M10.m10d.Tax1 * 100).ToString() + "%");
			taxs.Add((M10.m10d.Tax2 * 100).ToString() + "%");

			string t = MakeTaxString(iday);
			bool f = true;
			foreach (string n in taxs)
			{
				if (n == t)
				{
					f = false;
				}
			}
			if (f) taxs.Add(t);

			return taxs.ToArray();

		}

		/// <summary>
		/// Starts from Tax1 and steps down to older fixed rates through three date thresholds,
		/// checked from latest to earliest. A day earlier than all three gets "3%".
		/// </summary>
		private string MakeTaxString(DateTime d)
		{
			string rt = (M10.m10d.Tax1 * 100).ToString() + "%";
			if (new DateTime(2019, 10, 1) > d)
			{
				rt = "8%";
			}

			if (new DateTime(2014, 4, 1) > d)
			{
				rt = "5%";
			}

			if (new DateTime(1997, 4, 1) > d)
			{
				rt = "3%";
			}

			return rt;
		}

		/// <summary>
		/// r below -1 means the value comes from stored data. Otherwise the label comes from a 3×3
		/// table. The shop index is 2 for no shop (-1), 1 for a tax-included shop and 0 for an
		/// explicit rate, which also shows the column. The row index is 1 for hv 1, 0 for hv 0 or
		/// above 1, and 2 for a negative hv. For example, hv -1 with no shop gives index 8, which
		/// is 2, so the row copies the rate of the row above.
		/// </summary>
		private string MakeTaxString1(int r, int hv)
		{
			int s = 0;
			int sh = 0;
			int sv = 0;

			if (r < -1)
			{
				if (hv == 1)
				{
					s = 1;
				}
				else
				{
					s = 0;
				}
			}
			else
			{
				if (ShopRTax2 == (-1))
				{
					sh = 2;
				}
				else
					if (ShopRTax2 == 1)
				{
					sh = 1;
				}
				else
					if (ShopRTax2 == 0 || ShopRTax2 > 1)
				{
					sh = 0;
					sssInput.Columns[ColTax].Visible = true;
				}

				if (hv == 1)
				{
					sv = 1;
				}
				else
					if (hv == 0 || hv > 1)
				{
					sv = 0;
				}
				else
				{
					sv = 2;
				}

				// Result codes: 0 gives hv's own rate or the date default, 1 gives tax-included, 2
				// copies the row above, and 3 works like 0 unless the tax column is hidden.
				s = new int[9] { 0, 1, 3, 1, 1, 1, 2, 1, 2 }[sv * 3 + sh];

			}

			string st = "";
			switch (s)
			{
				case 1:
					st = "税込";
					break;
				case 0:
					if (hv > 1)
					{
						st = hv.ToString() + "%";
					}else{
						st = MakeTaxString((DateTime)(dteIday.Value));
					}
					break;
				case 2:
					// Copies the rate of the row above; row 0 falls back to an empty
					// string, which becomes tax-included below.
					if (r <= 0)
					{
						st = "";
					}
					else
					{
						st = sssInput.Cells[r - 1, ColTax].Text;
					}
					break;
				case 3:
					if (!sssInput.Columns[ColTax].Visible)
					{
						st = "税込";
					}
					else
					{
						if (hv > 1)
						{
							st = hv.ToString() + "%";
						}
						else
						{
							st = MakeTaxString((DateTime)(dteIday.Value));
						}
					}
					break;
			}
			if (st == "")
			{
				st = "税込";
			}

			return st;
		}

		/// <summary>
		/// Sets ShopRTax2 from the shop record: -1 with no record, 1 (tax-included) when tax is
		/// null, and the date default when it is 0. It then rebuilds the tax popup, checking the
		/// shop's own rate. Entries in s are added to the popup only if they are not already in the
		/// standard list; the grid's dropdown gets the standard list only.
		/// </summary>
		private void tax2_up(string[] s)
		{
			string tax2 = "";
			DataTable ds = M10.m10d.GetShopTable(txShop2.Text);
			if (ds.Rows.Count > 0)
			{
				if ((ds.Rows[0]["tax"])== System.DBNull.Value)
				{
					ShopRTax2 = 1;
				}
				else
				{
					ShopRTax2 = Convert.ToInt32(ds.Rows[0]["tax"]);
				}
				if (ShopRTax2 == 0)
				{
					ShopRTax2 = int.Parse(MakeTaxString((DateTime)(dteIday.Value)).Replace("%", ""));
				}
				tax2 = ShopRTax2.ToString() + "%";
			}
			else
			{
				ShopRTax2 = -1;
				tax2 = "";
			}
			// A stored rate of 1 means tax-included, so the label is changed to match the menu
			// text.
			if (tax2 == "1%")
			{
				tax2 = "税込";
			}


			string[] taxlist = MakeTaxList();

			mnuPopupTax.Items.Clear();

			foreach (string t in taxlist)
			{
				ToolStripMenuItem m = new ToolStripMenuItem();
				m.Text = t;
				m.Click += new EventHandler(this.mnuTaxItem_Click);
				if (t == tax2)
				{
					m.Checked = true;
				}
				mnuPopupTax.Items.Add(m);
			}


			foreach (string t in s)
			{
				bool f = true;
				foreach (string n in taxlist)
				{
					if (t == n)
					{
						f = false;
					}
				}
				if (f)
				{
					ToolStripMenuItem m = new ToolStripMenuItem();
					m.Text = t;
					m.Click += new EventHandler(this.mnuTaxItem_Click);
					if (t == tax2)
					{
						m.Checked = true;
					}
					mnuPopupTax.Items.Add(m);
				}
			}

			ComboBoxCellType tcl = new ComboBoxCellType();
			tcl.ListWidth = (int)ssInput.ActiveSheet.Columns[ColTax].Width;
			tcl.Editable = false;
			tcl.Items = taxlist;
			tcl.ItemData = taxlist;
			tcl.EditorValue = EditorValue.ItemData;
			ssInput.ActiveSheet.Columns[ColTax].CellType = tcl;


			// Shows the tax column if any row from index 1 on holds a value other than
			// tax-included.
			bool f1 = false;
			for (int r = 1; r < sssInput.Rows.Count; r++)
			{
				if (sssInput.Cells[r, ColTax].Value != null
					&& (string)sssInput.Cells[r, ColTax].Value != "税込")
				{
					f1 = true;
					break;
				}
			}
			if (f1)
			{
				sssInput.Columns[ColTax].Visible = true;
			}

		}

		/// <summary>
		/// Reads the whole file into cgdata and decodes it into picCG. Either failure shows a
		/// message and returns before cgnew, cgext and the delete menu are updated.
		/// </summary>
		private void cgread(string filename)
		{

			try
			{
				using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
				{
					cgdata = new byte[fs.Length];
					fs.Read(cgdata, 0, cgdata.Length);
					fs.Close();
				}
			}
			catch (Exception e1)
			{
				M10.m10d.MsgBox("画像ファイルの読み込みに失敗しました。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな, MessageBoxDefaultButton.Button1);
				return;
			}

			using (MemoryStream ms = new MemoryStream(cgdata))
			{
				try
				{
					picCG.Image = Image.FromStream(ms);
					ms.Close();
				}
				catch (Exception e1)
				{
					M10.m10d.MsgBox("画像ファイルの読み込みに失敗しました。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな, MessageBoxDefaultButton.Button1);
					return;
				}
				cgnew = true;
				cgext = Path.GetExtension(filename);
			}
			mnuPopupCGDel.Enabled = true;
		}

		/// <summary>
		/// Positions the controls that overlay the grid footer. t1 is the footer's top inside the
		/// grid, for example a height of 300 with three visible 20-pixel rows and a 17-pixel
		/// scrollbar gives 300-60-17-1 = 222. w adds the visible column widths from the left
		/// viewport column up to the amount column, and the overlays are placed at that offset.
		/// </summary>
		private void footerdisp()
		{
			float fheight = 0;

			foreach (FarPoint.Win.Spread.Row r in sssInput.ColumnFooter.Rows)
			{
				if (r.Visible)
				{
					fheight = fheight + r.Height;
				}
			}

			int t1 = ssInput.Height - (int)fheight - (int)ssInput.HorizontalScrollBar.Size.Height - 1;

			float w = 0;
			for (int c = ssInput.GetViewportLeftColumn(0); c < ColOutGo; c++)
			{
				{
					if (sssInput.Columns[c].Visible)
					{
						w += sssInput.Columns[c].Width;
					}
				}
			}

			sscTaxmo.Location = new Point(ssInput.Left + (int)w + 1, ssInput.Top + t1 + 2);
			sscTaxmo.Size = new Size((int)sssInput.ColumnFooter.Columns[ColOutGo].Width, (int)fheight - 2);
			ssscTaxmo.Columns[0].Width = sscTaxmo.Width;

			w += sssInput.ColumnFooter.Columns[ColOutGo].Width;

			// The tax komoku combo sits in footer row 1 and is shown only while that row is
			// visible.
			if (sssInput.ColumnFooter.Rows[1].Visible)
			{
				cmbTaxKomoku.Location = new Point(ssInput.Left + (int)w, ssInput.Top + t1 + (int)sssInput.ColumnFooter.Rows[0].Height);
				cmbTaxKomoku.Size = new Size((int)sssInput.ColumnFooter.Columns[ColKomoku].Width, M10.m10d.sfont.Height);
			}
			cmbTaxKomoku.Visible = sssInput.ColumnFooter.Rows[1].Visible;
			if (cmbTaxKomoku.Visible)
			{
				cmbTaxKomoku.BringToFront();
				// Brings the shop panel back to the front so the combo does not cover it.
				if (pnlShop.Visible)
				{
					pnlShop.BringToFront();
					pnlShop.Refresh();
				}
			}

			w += sssInput.ColumnFooter.Columns[ColKomoku].Width;

			if (sssInput.ColumnFooter.Rows[1].Visible)
			{
				cmbComment3.Location = new Point(ssInput.Left + (int)w,
					ssInput.Top + t1 + (int)sssInput.ColumnFooter.Rows[0].Height + (int)sssInput.ColumnFooter.Rows[1].Height);
			}
			else
			{
				cmbComment3.Location = new Point(ssInput.Left + (int)w, ssInput.Top + t1 + 1);
			}
			cmbComment3.Size = new Size((int)sssInput.ColumnFooter.Columns[ColUtiwake].Width, (int)(sssInput.ColumnFooter.Rows[2].Height));

			// Row 0 of the totals grid holds the computed subtotal, so focus is moved to the tax
			// row.
			if (ssscTaxmo.ActiveCell.Row.Index == 0)
			{
				ssscTaxmo.SetActiveCell(1, 0);
			}

			sssInput.ColumnFooter.Cells[1, ColKomoku].ForeColor = Color.Black;
			sssInput.ColumnFooter.Cells[1, ColKomoku].LockForeColor = Color.Black;
			sssInput.ColumnFooter.Cells[1, ColKomoku].Locked = false;

			sssInput.ColumnFooter.DefaultStyle.Border = new LineBorder(M10.m10d.HeadColor);

		}

		/// <summary>
		/// Applies the chosen rate label to every data row, leaves only that menu item checked, and
		/// recomputes the totals with the tax recalculated.
		/// </summary>
		private void mnuTaxItem_Click(object sender, EventArgs e)
		{
			foreach (var t in mnuPopupTax.Items)
			{
				((ToolStripMenuItem)t).Checked = false;
			}
			((ToolStripMenuItem)sender).Checked = true;
			string tx = ((ToolStripMenuItem)sender).Text;

			for (int r = 0; r <= sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data); r++)
			{
				sssInput.Cells[r, ColTax].Text = tx;
			}

			calc_all(false);
		}

		/// <summary>
		/// Asks for confirmation, adding a warning when the grid already has data, then reloads the
		/// receipt whose id is stored in the menu item's Tag.
		/// </summary>
		private void mnuHistoryItem_Click(object sender, EventArgs e)
		{
			string msg = "『" + ((ToolStripMenuItem)sender).Text + "』\nの明細を再現します。";
			if (sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data) >= 0)
			{
				msg = msg + "\n（現在編集中のデータは無効となります。）";
			}

			if (M10.m10d.MsgBox(msg, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_これでいい, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Cancel)
			{
				return;
			};
			int rid = (int)(((ToolStripMenuItem)sender).Tag);
			get_receiptdata(rid);

		}

	}
}
