using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Input;

namespace mom10
{
    /// <summary>
    /// ツリーから選ぶドロップダウン（DropDownFormClassName = "mom10.frmDropDownList"）。AddItem で項目を足し、
    /// 選んだ項目の Tag を持ち主の Value に、項目名を Text に入れて閉じる。持ち主の Value がコードで変えられた
    /// ときも、その Tag の項目名を Text に出す（frmReceipt の費目欄は TextDetached）。
    /// </summary>
    public class frmDropDownList : DropDownForm
    {
        private TreeView tvList;
        bool ownerHooked = false;

        public frmDropDownList()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            tvList = new TreeView { Name = "tvList", Dock = DockStyle.Fill, HideSelection = false, FullRowSelect = true, BorderStyle = BorderStyle.FixedSingle };
            tvList.NodeMouseClick += new TreeNodeMouseClickEventHandler(tvList_NodeMouseClick);
            tvList.KeyDown += new KeyEventHandler(tvList_KeyDown);
            Controls.Add(tvList);
            ClientSize = new Size(200, 300);
            Name = "frmDropDownList";
        }

        public void AddItem(TreeNode node)
        {
            if (!ownerHooked && OwnerControl != null)
            {
                OwnerControl.ValueChanged += new EventHandler(Owner_ValueChanged);
                ownerHooked = true;
            }
            tvList.Nodes.Add(node);
        }

        // Tag の文字列が一致する項目（子も探す）
        private TreeNode FindNode(TreeNodeCollection nodes, string tag)
        {
            foreach (TreeNode n in nodes)
            {
                if (Convert.ToString(n.Tag) == tag) return n;
                TreeNode c = FindNode(n.Nodes, tag);
                if (c != null) return c;
            }
            return null;
        }

        private void Owner_ValueChanged(object sender, EventArgs e)
        {
            TreeNode n = FindNode(tvList.Nodes, Convert.ToString(OwnerControl.Value));
            tvList.SelectedNode = n;
            OwnerControl.Text = n == null ? "" : n.Text;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible || OwnerControl == null) return;
            // 持ち主より狭くならないように
            if (Width < OwnerControl.Width) Width = OwnerControl.Width;
            tvList.SelectedNode = FindNode(tvList.Nodes, Convert.ToString(OwnerControl.Value));
            tvList.SelectedNode?.EnsureVisible();
            tvList.Focus();
        }

        private void Choose(TreeNode node)
        {
            if (node == null) return;
            if (OwnerControl != null) OwnerControl.Value = node.Tag;
            CloseDropDown();
        }

        private void tvList_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // ＋／－の開閉ボタンのクリックでは選ばない
            TreeViewHitTestLocations l = tvList.HitTest(e.Location).Location;
            if (e.Button == MouseButtons.Left && l != TreeViewHitTestLocations.PlusMinus) Choose(e.Node);
        }

        private void tvList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                Choose(tvList.SelectedNode);
            }
        }
    }
}
