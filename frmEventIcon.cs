/*
 * 行事アイコンのパレット(非モーダル)。メイン画面のツールバー「イベント」とカレンダー見出しの「イベント」ボタンから開く。
 * アイコンをクリックすると M10.SetEventDate で決まった日(カレンダーで選んだ日)の日記に付け、カレンダーの日へ
 * ドラッグしてもその日に付く。「消す」(番号 100)は最後に付けたアイコンを外す。並びは setup の
 * EventIcon<組×100+順>(組み込み、0 か無しで組の終わり)、EventOrgIcon1..40(自作、1001 以上)、
 * EventIconHis0..15(最近使ったもの)。
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    public class frmEventIcon : Form
    {
        /// <summary>ドラッグで渡すアイコン番号(int)の形式名</summary>
        public const string DataFormat = "mom10.EventIcon";

        private Label lblDate;
        private ComboBox cmbGroup;
        private ListView lvIcon;
        private ImageList imlIcon;

        public frmEventIcon()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lblDate = new Label();
            cmbGroup = new ComboBox();
            lvIcon = new ListView();
            imlIcon = new ImageList();
            SuspendLayout();
            lblDate.Name = "lblDate";
            lblDate.Location = new Point(8, 8);
            lblDate.Size = new Size(150, 20);
            cmbGroup.Name = "cmbGroup";
            cmbGroup.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cmbGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbGroup.Location = new Point(160, 6);
            cmbGroup.Size = new Size(132, 23);
            cmbGroup.Items.AddRange(new object[] { "最近使ったもの", "アイコン1", "アイコン2", "アイコン3", "アイコン4", "アイコン5", "アイコン6", "アイコン7", "オリジナル" });
            cmbGroup.SelectedIndexChanged += new EventHandler(cmbGroup_SelectedIndexChanged);
            imlIcon.ColorDepth = ColorDepth.Depth32Bit;
            imlIcon.ImageSize = new Size(32, 32);
            lvIcon.Name = "lvIcon";
            lvIcon.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvIcon.LargeImageList = imlIcon;
            lvIcon.Location = new Point(8, 34);
            lvIcon.MultiSelect = false;
            lvIcon.Size = new Size(284, 250);
            lvIcon.MouseClick += new MouseEventHandler(lvIcon_MouseClick);
            lvIcon.ItemDrag += new ItemDragEventHandler(lvIcon_ItemDrag);
            ClientSize = new Size(300, 292);
            Controls.AddRange(new Control[] { lblDate, cmbGroup, lvIcon });
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "frmEventIcon";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "イベント";
            Load += new EventHandler(frmEventIcon_Load);
            ResumeLayout(false);
        }

        private void frmEventIcon_Load(object sender, EventArgs e)
        {
            ShowDate();
            // 使ったものがなければ最初の組から
            cmbGroup.SelectedIndex = M10.m10d.getEventIconHistory(0) > 0 ? 0 : 1;
        }

        /// <summary>アイコンを付ける日を表示する(M10.SetEventDate から)</summary>
        public void ShowDate()
        {
            lblDate.Text = M10.EventDate.ToString("yyyy/MM/dd") + " に付ける";
        }

        /// <summary>日 d の日記の p 番目(0 = 空き)にアイコン n を付け(100 は外す)、最近使ったものに残す</summary>
        public static void PutEvent(DateTime d, int p, int n)
        {
            itemDiary dy = M10.m10d.getDiary(d);
            dy.AddEvent(p, n);
            M10.m10d.WriteDiary(dy);
            if (n != 100) M10.m10d.writeEventIconHistory(n);
        }

        private void cmbGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            int g = cmbGroup.SelectedIndex;
            var nums = new List<int> { 100 };
            for (int i = 0; i < 40; i++)
            {
                int n;
                if (g == 0) n = i < 16 ? M10.m10d.getEventIconHistory(i) : 0;
                else if (g == 8) n = (int)M10.m10d.getDefNum("EventOrgIcon" + (i + 1).ToString(), 0);
                else n = (int)M10.m10d.getDefNum("EventIcon" + (g * 100 + i + 1).ToString(), 0);
                if (g == 8 ? n > 1000 : n > 0) nums.Add(n);
                else if (g != 8) break;
            }
            lvIcon.BeginUpdate();
            lvIcon.Items.Clear();
            imlIcon.Images.Clear();
            foreach (int n in nums)
            {
                imlIcon.Images.Add(M10.m10d.getEventIconPicture(n) ?? new Bitmap(32, 32));
                string s = M10.m10d.getEventIconCaption(n);
                if (string.IsNullOrEmpty(s)) s = n == 100 ? "消す" : n.ToString();
                lvIcon.Items.Add(new ListViewItem(s, imlIcon.Images.Count - 1) { Tag = n });
            }
            lvIcon.EndUpdate();
        }

        private void lvIcon_MouseClick(object sender, MouseEventArgs e)
        {
            ListViewItem it = lvIcon.GetItemAt(e.X, e.Y);
            if (it == null) return;
            PutEvent(M10.EventDate, M10.EventPos, (int)it.Tag);
            (M10.EventOwner as frmMain)?.RefreshDay(M10.EventDate);
        }

        private void lvIcon_ItemDrag(object sender, ItemDragEventArgs e)
        {
            lvIcon.DoDragDrop(new DataObject(DataFormat, (int)((ListViewItem)e.Item).Tag), DragDropEffects.Copy);
        }
    }
}
