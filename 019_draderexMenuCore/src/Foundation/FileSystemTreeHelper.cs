using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Linq;
using Infragistics.Win.UltraWinTree;
using System.Xml;
using DRADEREX.Win32;
using draderex.Menu.Core.Interfaces;

namespace draderex.Menu.Core.Foundation
{
    /// <summary>
    /// This helper class is used to populate the UltraTree which is displayed in the Desktop menu.
    /// </summary>
    public static class FileSystemTreeHelper
    {
        #region Member Variables
        /// <summary>
        /// Counter behind _GetNextTreeNodeKey. It is static, so keys keep increasing across every
        /// tree built while the process runs.
        /// </summary>
        private static ulong _TreeNodeId;
        #endregion

        #region Public Methods

        /// <summary>
        /// Parses the menu entries of the given toolbar and creates the corresponding folders and links in the UltraTree
        /// which is displayed on the desktop.
        /// </summary>
        /// <param name="tools">An <see cref="IToolbar"/> instance containing the tools and entries. Use the IAMSPluginHost.Menu property to access the Toolbar instance from an IAMSPlugin.</param>
        /// <param name="nodes">The <see cref="TreeNodesCollection"/> of the <see cref="UltraWinTree"/> to display the folders and links in.</param>
        /// <param name="showDisabled">Whether disabled entries are added as well.</param>
        public static void CreateMenuTree(IToolbar tools, IList nodes, bool showDisabled)
        {
            // A null or empty toolbar builds nothing and leaves nodes untouched.
            if ((tools == null) || (tools.Count == 0))
            {
                // not initalized yet
                return;
            }
            if (nodes == null)
            {
                return;
            }
            // Recursive calls pass node.Nodes, which is a TreeNodesCollection. Callers may also
            // pass a plain list of UltraTreeNode.
            if ((!(nodes is IList<UltraTreeNode>)) && (!(nodes is TreeNodesCollection)))
            {
                throw new ArgumentException("Parameter nodes must be of type IList<UltraTreeNode> or TreeNodesCollection.", "nodes");
            }

            foreach (ITool tool in tools)
            {
                // get tag if it's a button/item
                ITool item = (tool as ITool);
                IToolGroup group = (tool as IToolGroup);
                // A tool that also casts to IToolGroup is treated as a folder. Only non-group
                // tools whose Tag is a MenuEntry become links.
                if ((item != null) && (group == null) && (item.Tag is MenuEntry))
                {
                    MenuEntry menuEntry = (MenuEntry)item.Tag;
                    if (!menuEntry.IsEmpty)
                    {
                        // determine UltraTreeNode Caption
                        string nodeCaption = menuEntry.cCaption.Replace(@"&&", "@_@").Replace(@"&", "").Replace("@_@", @"&");
                        // Mnemonic markers are removed: a doubled && stays as one literal &, and
                        // single & are dropped. Text after a tab is cut, then spaces and trailing
                        // dots. For example "&Open...\tCtrl+O" becomes "Open". A tab at position 0
                        // is not cut.
                        int tab = nodeCaption.IndexOf('\t');
                        if (nodeCaption.IndexOf('\t') > 0)
                        {
                            nodeCaption = nodeCaption.Substring(0, tab);
                        }
                        nodeCaption = nodeCaption.Trim();
                        nodeCaption = nodeCaption.TrimEnd('.');

                        // Non-command entries link to "draderex:" plus the item name. Commands use
                        // pCargo, or cItem when pCargo is null.
                        string url = (menuEntry.nClass != MenuClass.Command) ? ("draderex:" + menuEntry.cItem) : (menuEntry.pCargo ?? menuEntry.cItem);
                        var shellEx = (menuEntry.nClass == MenuClass.ShellExecute);
                        var disabled = !item.Enabled;
                        // Disabled entries are added only when showDisabled is set, and they are
                        // created with enabled false.
                        if ((!disabled) || (showDisabled))
                        {
                            _CreateNode(nodes, nodeCaption, url, false, shellEx, !disabled, menuEntry);
                        }
                    }
                }
                else if ((group != null) && (group.Tools != null) && (group.Tools.Count > 0))
                {
                    // group without children will not be added, although there is an empty group in ResLib.
                    string nodeCaption = group.Caption.Replace(@"&&", "@_@").Replace(@"&", "").Replace("@_@", @"&");
                    var disabled = !group.Enabled;
                    if ((!disabled) || (showDisabled))
                    {
                        // A group whose caption matches an existing node, ignoring case, is merged
                        // into that folder instead of creating a duplicate.
                        UltraTreeNode node = nodes.OfType<UltraTreeNode>().FirstOrDefault(n => string.Equals(n.Text, nodeCaption, StringComparison.InvariantCultureIgnoreCase));
                        if (node == null)
                        {
                            node = _CreateNode(nodes, nodeCaption, string.Empty, false, false, !disabled, MenuEntry.Empty);
                        }

                        CreateMenuTree(group.Tools, node.Nodes, showDisabled);
                        // If the group produced no children, the folder is removed again, so no
                        // empty folder remains.
                        if (node.Nodes.Count == 0)
                        {
                            nodes.Remove(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the folders and links of an XML menu extension below nodes. Nothing happens when
        /// the document has no root element or nodes is null.
        /// </summary>
        public static void CreateMenuTree(XmlDocument xmlDoc, TreeNodesCollection nodes)
        {
            if ((xmlDoc == null) || (xmlDoc.DocumentElement == null))
            {
                return;
            }
            if (nodes == null)
            {
                return;
            }

            _CreateMenuTree(xmlDoc.DocumentElement.ChildNodes, nodes);
        }

        private static void _CreateMenuTree(XmlNodeList xmlNodes, TreeNodesCollection nodes)
        {
            if (xmlNodes == null)
            {
                return;
            }
            if (nodes == null)
            {
                return;
            }

            foreach (XmlNode node in xmlNodes)
            {
                if (node is XmlElement)
                {
                    var hasChilds = node.HasChildNodes;
                    // Every element must carry a Caption attribute; without one, the indexer
                    // returns null and .Value throws.
                    var nodeCaption = node.Attributes["Caption"].Value;
                    var nodeLinkAttribute = node.Attributes.GetNamedItem("Link");
                    var nodeLink = (nodeLinkAttribute == null) ? "" : nodeLinkAttribute.Value.Trim();
                    nodeLink = PlugIn.DRADEREXSessionProxy.ExpandSystemEnvironment(nodeLink);
                    // Links are expanded before the allowed check, so the check sees the final
                    // link. A link that is not allowed skips the element together with its whole
                    // subtree. Elements without a link always pass.
                    if (nodeLink.Length == 0 || PlugIn.DRADEREXSessionProxy.IsServiceAllowed(nodeLink))
                    {
                        var nodeWindowLessAttribute = node.Attributes.GetNamedItem("WindowLess");
                        // True only for the exact text "true"; "True" counts as false.
                        var nodeWindowLess = (nodeWindowLessAttribute != null) && (nodeWindowLessAttribute.Value.Equals("true"));
                        var nodeShellExAttribute = node.Attributes.GetNamedItem("ShellEx");
                        var nodeShellEx = (nodeShellExAttribute != null) && (nodeShellExAttribute.Value.Equals("true"));

                        // A node with the same caption is reused, so extensions merge into folders
                        // already built from the toolbar.
                        UltraTreeNode curNode = nodes.OfType<UltraTreeNode>().FirstOrDefault(n => string.Equals(n.Text, nodeCaption, StringComparison.InvariantCultureIgnoreCase));
                        if (curNode == null)
                        {
                            curNode = _CreateNode(nodes, nodeCaption, nodeLink, nodeWindowLess, nodeShellEx, true, MenuEntry.Empty);
                        }

                        // HasChildNodes also counts text and comment nodes. If no tree node
                        // results, the node is removed, even when it has a link.
                        if (hasChilds && (curNode != null))
                        {
                            _CreateMenuTree(node.ChildNodes, curNode.Nodes);
                            if (curNode.Nodes.Count == 0)
                            {
                                nodes.Remove(curNode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a node with a unique key, appends it to nodes and tags it with its
        /// NavigationTarget. Returns null when nodes is null, or when a file: target does not
        /// exist.
        /// </summary>
        private static UltraTreeNode _CreateNode(IList nodes, string caption, string linkUrl, bool windowLess, bool shellEx, bool enabled, MenuEntry menuEntry)
        {
            if (nodes == null)
            {
                return null;
            }
            if ((!(nodes is IList<UltraTreeNode>)) && (!(nodes is TreeNodesCollection)))
            {
                throw new ArgumentException("Parameter nodes must be of type IList<UltraTreeNode> or TreeNodesCollection.", "nodes");
            }

            // An empty caption falls back to the link text.
            if (string.IsNullOrEmpty(caption))
            {
                caption = linkUrl ?? string.Empty;
            }

            if (linkUrl == null)
            {
                linkUrl = string.Empty;
            }

            UltraTreeNode node = new UltraTreeNode(_GetNextTreeNodeKey(), caption);
            // The node is added before its target is known; the missing-file branch below removes
            // it again.
            nodes.Add(node);
            node.Enabled = enabled;

            // store info about what it is linking to
            if (linkUrl.Length != 0)
            {
                // ShellEx is checked before the scheme, so a ShellEx file: link is not checked for
                // existence.
                if (shellEx)
                {
                    // ShellEx
                    node.Tag = new NavigationTarget(NavigationTargetType.ShellEx, linkUrl);
                }
                else if (linkUrl.ToLowerInvariant().StartsWith("file:"))
                {
                    // try to map to local file system
                    string file = Environment.ExpandEnvironmentVariables(linkUrl.Substring(5).TrimStart(' ', '/'));
                    // check if the file exists, else don't add file protocol entries.
                    if (File.Exists(file))
                    {
                        node.Tag = new NavigationTarget(NavigationTargetType.ExternalFile, file);
                    }
                    else
                    {
                        nodes.Remove(node);
                        return null;
                    }
                }
                else
                {
                    // InternalUrl
                    node.Tag = new NavigationTarget(NavigationTargetType.InternalUrl, linkUrl, null, windowLess, menuEntry);
                }
            }
            else
            {
                // node is link free
                node.Tag = new NavigationTarget(NavigationTargetType.SubTree);
            }

            SetTreeNodeImage(node, linkUrl);

            return node;
        }

        /// <summary>
        /// Nodes without a link get image list entries 0 (collapsed) and 1 (expanded). A linked
        /// node gets the image of the first plugin handler that accepts the link, otherwise the
        /// common handler's, otherwise entry 3.
        /// </summary>
        public static void SetTreeNodeImage(UltraTreeNode node, string linkUrl)
        {
            if (node == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(linkUrl))
            {
                node.Override.NodeAppearance.Image = 0;
                node.Override.ExpandedNodeAppearance.Image = 1;
                return;
            }

            Image image = null;
            bool found = false;
            // The mapping only affects the icon lookup; the node keeps its original link.
            if (string.Equals(linkUrl, "draderex:OnOpenDashboard", StringComparison.InvariantCultureIgnoreCase))
            {
                linkUrl = "amsrpt://%systemAlias%/%clientAlias%/OnOpenDashboard";
            }

            var handler = PlugIn.GetPlugIns<IDocumentProtocolHandler>().FirstOrDefault(p => p.CanHandleProtocol(linkUrl));
            if (handler != null)
            {
                image = handler.GetImage(linkUrl);
                found = true;
            }

            // The common handler is used only when no plugin accepts the protocol. A plugin
            // returning no image leads straight to entry 3.
            if (!found)
            {
                image = PlugIn.CommonDocumentProtocolHandler.GetImage(linkUrl);
            }

            if (image != null)
            {
                node.Override.NodeAppearance.Image = image;
            }
            else
            {
                // default image when no custom icon was found
                node.Override.NodeAppearance.Image = 3;
            }
        }

        private static string _GetNextTreeNodeKey()
        {
            // We need unique node keys but don't care about any special order.
            // So it's ok when we let the user do more then one login. Each login
            // will get it's own set of keys that doesn't match with the others.

            // Having increasing numbers has the advantage that the Ultra Tree
            // will automatically sort increasing if the users enables the feature.
            string key = _TreeNodeId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            _TreeNodeId++;
            return key;
        }
        #endregion
    }
}
