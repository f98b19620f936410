// Stand-in for the Infragistics v11.1 tree control (namespace Infragistics.Win.UltraWinTree), built on the
// WinForms TreeView. It holds only the members the suite calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
	public enum NodePosition { First = 0, Last = 1, Next = 2, Previous = 3 }

	public enum UltraTreeAction { EnterEditMode = 0, ExitEditMode = 1 }

	public enum SelectType { Default = 0, None = 1, Single = 2, Extended = 3, SingleAutoDrag = 4, ExtendedAutoDrag = 5 }

	public class NodeEventArgs : EventArgs
	{
		public NodeEventArgs(UltraTreeNode node) { TreeNode = node; }
		public UltraTreeNode TreeNode { get; private set; }
	}

	public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);

	/// <summary>Settings of a tree or a node; node images go through NodeAppearance and ExpandedNodeAppearance.</summary>
	public class Override
	{
		private DefaultableBoolean _labelEdit;
		private readonly Action _changed;

		internal Override(Action changed)
		{
			_changed = changed;
			NodeAppearance = new Appearance();
			ExpandedNodeAppearance = new Appearance();
			NodeAppearance.Changed += delegate { _changed(); };
			ExpandedNodeAppearance.Changed += delegate { _changed(); };
		}

		public Appearance NodeAppearance { get; private set; }
		public Appearance ExpandedNodeAppearance { get; private set; }
		public SelectType SelectionType { get; set; }

		public DefaultableBoolean LabelEdit
		{
			get { return _labelEdit; }
			set { _labelEdit = value; _changed(); }
		}
	}

	/// <summary>The nodes of a tree or of a node, by position and by key.</summary>
	public class TreeNodesCollection : IList, IEnumerable<UltraTreeNode>
	{
		private readonly TreeNodeCollection _nodes;

		internal TreeNodesCollection(TreeNodeCollection nodes) { _nodes = nodes; }

		public int Count { get { return _nodes.Count; } }

		public UltraTreeNode this[int index] { get { return (UltraTreeNode)_nodes[index]; } }

		public UltraTreeNode this[string key] { get { int i = IndexOf(key); return i < 0 ? null : this[i]; } }

		/// <summary>All nodes of this collection, as an array.</summary>
		public object[] All
		{
			get
			{
				var all = new object[_nodes.Count];
				_nodes.CopyTo(all, 0);
				return all;
			}
		}

		public UltraTreeNode Add() { return Add(null, null); }

		public UltraTreeNode Add(string key) { return Add(key, key); }

		public UltraTreeNode Add(string key, string text)
		{
			var node = new UltraTreeNode(key, text);
			Add(node);
			return node;
		}

		public void Add(UltraTreeNode node) { _nodes.Add(node); node.Applied(); }

		public void AddRange(UltraTreeNode[] nodes)
		{
			foreach (var node in nodes)
				Add(node);
		}

		public bool Exists(string key) { return IndexOf(key) >= 0; }

		public int IndexOf(string key)
		{
			for (int i = 0; i < _nodes.Count; i++)
				if (string.Equals(((UltraTreeNode)_nodes[i]).Key, key))
					return i;
			return -1;
		}

		public int IndexOf(UltraTreeNode node) { return _nodes.IndexOf(node); }

		public void Insert(int index, UltraTreeNode node) { _nodes.Insert(index, node); node.Applied(); }

		public void Remove(UltraTreeNode node) { node.Selected = false; _nodes.Remove(node); }

		public void Clear()
		{
			var tree = _nodes.Count > 0 ? _nodes[0].TreeView as UltraTree : null;
			if (tree != null)
				tree.SelectedNodes.Clear();
			_nodes.Clear();
		}

		public IEnumerator<UltraTreeNode> GetEnumerator() { return _nodes.Cast<UltraTreeNode>().ToList().GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		int IList.Add(object value) { Add((UltraTreeNode)value); return IndexOf((UltraTreeNode)value); }
		bool IList.Contains(object value) { return _nodes.Contains(value as TreeNode); }
		int IList.IndexOf(object value) { return value is string ? IndexOf((string)value) : IndexOf(value as UltraTreeNode); }
		void IList.Insert(int index, object value) { Insert(index, (UltraTreeNode)value); }
		void IList.Remove(object value) { Remove((UltraTreeNode)value); }
		void IList.RemoveAt(int index) { Remove(this[index]); }
		object IList.this[int index] { get { return this[index]; } set { throw new NotSupportedException(); } }
		bool IList.IsFixedSize { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		void ICollection.CopyTo(Array array, int index) { _nodes.CopyTo(array, index); }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
	}

	/// <summary>The selected nodes of a tree, in selection order.</summary>
	public class SelectedNodesCollection : IEnumerable<UltraTreeNode>
	{
		private readonly List<UltraTreeNode> _nodes = new List<UltraTreeNode>();

		public int Count { get { return _nodes.Count; } }
		public UltraTreeNode this[int index] { get { return _nodes[index]; } }
		public bool Contains(UltraTreeNode node) { return _nodes.Contains(node); }

		public void Clear()
		{
			foreach (var node in _nodes.ToArray())
				node.Selected = false;
		}

		/// <summary>Orders the selection as the nodes stand in the tree.</summary>
		public void SortByPosition()
		{
			_nodes.Sort((a, b) => Position(a).CompareTo(Position(b)));
		}

		public IEnumerator<UltraTreeNode> GetEnumerator() { return _nodes.ToList().GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal void Set(UltraTreeNode node, bool selected)
		{
			if (selected && !_nodes.Contains(node))
				_nodes.Add(node);
			else if (!selected)
				_nodes.Remove(node);
		}

		private static string Position(UltraTreeNode node)
		{
			string path = string.Empty;
			for (TreeNode n = node; n != null; n = n.Parent)
				path = n.Index.ToString("D6") + "/" + path;
			return path;
		}
	}

	/// <summary>A node: key, text, tag, images through Override, selection and position.</summary>
	public class UltraTreeNode : TreeNode
	{
		private TreeNodesCollection _nodes;
		private Override _override;
		private bool _selected;
		private bool _enabled = true;

		public UltraTreeNode() : this(null, null) { }

		public UltraTreeNode(string key) : this(key, key) { }

		public UltraTreeNode(string key, string text)
		{
			Name = key ?? string.Empty;
			Text = text ?? string.Empty;
		}

		public string Key
		{
			get { return Name; }
			set { Name = value; }
		}

		public new TreeNodesCollection Nodes
		{
			get { return _nodes ?? (_nodes = new TreeNodesCollection(base.Nodes)); }
		}

		public new UltraTreeNode Parent { get { return base.Parent as UltraTreeNode; } }

		public UltraTree Control { get { return TreeView as UltraTree; } }

		public TreeNodesCollection ParentNodesCollection
		{
			get { return Parent != null ? Parent.Nodes : Control != null ? Control.Nodes : null; }
		}

		public Override Override
		{
			get { return _override ?? (_override = new Override(Applied)); }
		}

		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; ForeColor = value ? Color.Empty : SystemColors.GrayText; }
		}

		public bool Selected
		{
			get { return _selected; }
			set
			{
				if (_selected == value)
					return;
				_selected = value;
				BackColor = value ? SystemColors.Highlight : Color.Empty;
				ForeColor = value ? SystemColors.HighlightText : (_enabled ? Color.Empty : SystemColors.GrayText);
				if (Control != null)
					Control.SelectedNodes.Set(this, value);
			}
		}

		public bool Expanded
		{
			get { return IsExpanded; }
			set { if (value) Expand(); else Collapse(); }
		}

		public void CollapseAll() { Collapse(false); }

		/// <summary>
		/// forceToTop is ignored here, since EnsureVisible only scrolls until the node can be seen,
		/// whereas in Infragistics a true value places the node at the top of the visible area.
		/// </summary>
		public void BringIntoView(bool forceToTop) { EnsureVisible(); }

		/// <summary>Moves the node to the end of <paramref name="nodes"/>.</summary>
		public void Reposition(TreeNodesCollection nodes)
		{
			Detach();
			nodes.Add(this);
		}

		/// <summary>Moves the node next to <paramref name="node"/>.</summary>
		public void Reposition(UltraTreeNode node, NodePosition position)
		{
			if (node == this)
				return;
			Detach();
			var nodes = node.ParentNodesCollection;
			int index = nodes.IndexOf(node);
			nodes.Insert(position == NodePosition.Previous ? index : index + 1, this);
		}

		private void Detach()
		{
			var tree = Control;
			bool selected = _selected;
			Remove();
			if (selected && tree != null)
				tree.SelectedNodes.Set(this, false);
			_selected = false;
		}

		/// <summary>Applies the Override images against the tree's image list once the node is in a tree.</summary>
		internal void Applied()
		{
			var tree = Control;
			if (tree == null || _override == null)
				return;
			tree.SetNodeImages(this, _override.NodeAppearance.Image, _override.ExpandedNodeAppearance.Image);
			foreach (UltraTreeNode child in Nodes)
				child.Applied();
		}
	}

	/// <summary>A tree view with keyed nodes, multi-selection, label editing, a drag-start event and a draw filter.</summary>
	public class UltraTree : TreeView, System.ComponentModel.ISupportInitialize
	{
		void System.ComponentModel.ISupportInitialize.BeginInit() { }

		void System.ComponentModel.ISupportInitialize.EndInit() { }

		private TreeNodesCollection _nodes;
		private readonly SelectedNodesCollection _selectedNodes = new SelectedNodesCollection();
		private Override _override;
		private readonly Dictionary<Image, string> _imageKeys = new Dictionary<Image, string>();

		public UltraTree()
		{
			HideSelection = false;
			FullRowSelect = true;
		}

		public new TreeNodesCollection Nodes
		{
			get { return _nodes ?? (_nodes = new TreeNodesCollection(base.Nodes)); }
		}

		public SelectedNodesCollection SelectedNodes { get { return _selectedNodes; } }

		public Override Override
		{
			get { return _override ?? (_override = new Override(() => base.LabelEdit = _override.LabelEdit == DefaultableBoolean.True)); }
		}

		public IUIElementDrawFilter DrawFilter { get; set; }

		/// <summary>
		/// Nothing in this stub reads this value, so it changes nothing, unlike Infragistics, where
		/// True draws the tree in flat mode.
		/// </summary>
		public DefaultableBoolean UseFlatMode { get; set; }

		public UltraTreeNode ActiveNode
		{
			get { return SelectedNode as UltraTreeNode; }
			set { SelectedNode = value; }
		}

		public event AfterNodeChangedEventHandler AfterLabelEdit;
		public new event AfterNodeChangedEventHandler AfterExpand;
		public new event AfterNodeChangedEventHandler AfterCollapse;
		public event EventHandler SelectionDragStart;

		public UltraTreeNode GetNodeFromPoint(Point point) { return GetNodeAt(point) as UltraTreeNode; }

		public UltraTreeNode GetNodeFromPoint(int x, int y) { return GetNodeAt(x, y) as UltraTreeNode; }

		public bool PerformAction(UltraTreeAction action, bool shift, bool control)
		{
			var node = ActiveNode;
			if (node == null)
				return false;
			if (action == UltraTreeAction.EnterEditMode)
			{
				base.LabelEdit = true;
				node.BeginEdit();
			}
			else
				node.EndEdit(false);
			return true;
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			var node = e.Node as UltraTreeNode;
			// With Extended, a click with Ctrl held toggles the node and keeps the rest of the
			// selection, while any other click replaces the selection. Shift does not select a
			// range of nodes here, as it does in Infragistics.
			bool extended = Override.SelectionType == SelectType.Extended && (ModifierKeys & Keys.Control) != 0;
			if (!extended)
				_selectedNodes.Clear();
			if (node != null)
				node.Selected = !extended || !node.Selected;
			base.OnAfterSelect(e);
		}

		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			base.OnAfterLabelEdit(e);
			base.LabelEdit = Override.LabelEdit == DefaultableBoolean.True;
			var node = e.Node as UltraTreeNode;
			if (e.Label != null && !e.CancelEdit && node != null && AfterLabelEdit != null)
			{
				// The TreeView takes the new label only after this returns.
				BeginInvoke(new Action(() => AfterLabelEdit(this, new NodeEventArgs(node))));
			}
		}

		protected override void OnAfterExpand(TreeViewEventArgs e)
		{
			base.OnAfterExpand(e);
			if (e.Node is UltraTreeNode)
				((UltraTreeNode)e.Node).Applied();
			if (AfterExpand != null && e.Node is UltraTreeNode)
				AfterExpand(this, new NodeEventArgs((UltraTreeNode)e.Node));
		}

		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			base.OnAfterCollapse(e);
			if (e.Node is UltraTreeNode)
				((UltraTreeNode)e.Node).Applied();
			if (AfterCollapse != null && e.Node is UltraTreeNode)
				AfterCollapse(this, new NodeEventArgs((UltraTreeNode)e.Node));
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);
			var node = e.Item as UltraTreeNode;
			if (node != null && !node.Selected)
			{
				SelectedNode = node;
			}
			if (SelectionDragStart != null)
				SelectionDragStart(this, EventArgs.Empty);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			// WM_PAINT: the draw filter draws over every visible node after the tree has painted.
			if (m.Msg == 0x000F && DrawFilter != null && IsHandleCreated)
			{
				using (Graphics g = CreateGraphics())
				{
					// The filter is offered only the AfterDrawElement phase, once per visible node
					// with the node's bounds as the element, and only after the tree has painted.
					// Infragistics instead asks the filter about each UI element of the control,
					// for every phase it requests.
					for (TreeNode n = TopNode; n != null && n.Bounds.Top < ClientSize.Height; n = n.NextVisibleNode)
					{
						var p = new UIElementDrawParams(g, new UIElement(n.Bounds, n));
						if ((DrawFilter.GetPhasesToFilter(ref p) & DrawPhase.AfterDrawElement) != 0)
							DrawFilter.DrawElement(DrawPhase.AfterDrawElement, ref p);
					}
				}
			}
		}

		/// <summary>Sets a node's images from appearance images (index into ImageList, or an Image).</summary>
		internal void SetNodeImages(UltraTreeNode node, object image, object expandedImage)
		{
			if (image == null)
				return;
			node.ImageKey = node.SelectedImageKey = null;
			if (image is Image)
				node.ImageKey = node.SelectedImageKey = KeyOf((Image)image);
			else if (image is int)
				node.ImageIndex = node.SelectedImageIndex = (int)image;
			// The expanded image takes effect here only when it is an image-list index, so an
			// Image object set on ExpandedNodeAppearance is ignored, while Infragistics shows
			// either form.
			if (expandedImage is int && node.IsExpanded)
				node.ImageIndex = node.SelectedImageIndex = (int)expandedImage;
		}

		private string KeyOf(Image image)
		{
			string key;
			if (!_imageKeys.TryGetValue(image, out key))
			{
				if (ImageList == null)
					ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
				key = "img" + _imageKeys.Count;
				ImageList.Images.Add(key, image);
				_imageKeys[image] = key;
			}
			return key;
		}
	}
}
