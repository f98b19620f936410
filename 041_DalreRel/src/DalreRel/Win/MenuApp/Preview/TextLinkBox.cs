/*
 * Hosts a WPF TextBlock inside a Windows Forms control and builds it from light XML markup.
 * Setting Text rebuilds the block through _Parse, which walks the markup with an XmlReader and
 * keeps a stack of the containers being filled. The a, b and i elements nest a Hyperlink or styled
 * TextBlock under the current top, and text and whitespace nodes become Runs in it. Any parse
 * failure falls back to showing the raw string as plain text. Hyperlinks that have an href raise
 * LinkClicked with their Uri.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Markup;

using System.Xml;
using System.Linq;
using System.Collections.Generic;

using static draderex.Menu.Core.Foundation.PlugIn;

namespace DalreRel.Win.MenuApp.Preview
{
	/// <summary>
	/// <para>Provides a read-only scrolling text box that supports some (not all) styling via XML markup.</para>
	/// <para>Use Text to set the value of the control.</para>
	/// <para>The input XML format is:
	/// <![CDATA[<text>Some text with<b>embedded</b>,<i>styles</i> and a <a href="https://site.example/">link</a>.</text>]]>
	/// </para>
	/// </summary>
	public class TextLinkBox : System.Windows.Forms.Integration.ElementHost
	{
		#region Text Element

		private string _text;
		public TextLinkBox()
		{
		}

		public override string Text
		{
			get { return _text; }
			set
			{
				// Unchanged text keeps the existing block; null or empty text leaves the host with
				// no child.
				if (value != _text)
				{
					Child = null;
					_text = value;
					if (!string.IsNullOrEmpty(value))
					{
						Child = _Parse(value);
					}
				}
			}
		}

		private TextBlock _Parse(string text)
		{
			Stack<IAddChild> targets = new Stack<IAddChild>(); // top of stack is current parsing target
			IAddChild nextTarget = null;

			TextBlock result = new TextBlock();
			result.TextWrapping = TextWrapping.Wrap;
			// Size and padding are copied once, at parse time, so later resizing of the host does
			// not reach the block.
			result.Width = ClientSize.Width;
			result.Height = ClientSize.Height;
			result.Padding = new Thickness(Padding.Left, Padding.Top, Padding.Right, Padding.Bottom);

			targets.Push(result);

			try
			{
				string newText = text;
				if (!newText.TrimStart().StartsWith("<text>"))
				{
					// Markup without its own root is wrapped so that the reader sees one root
					// element; for example, "Hi <b>you</b>" becomes "<text>Hi <b>you</b></text>".
					newText = string.Format("<text>{0}</text>", newText);
				}
				using (var reader = XmlReader.Create(new System.IO.StringReader(newText)))
				{
					while (reader.Read())
					{
						switch (reader.NodeType)
						{
							case XmlNodeType.Element:
								switch (reader.Name)
								{
									case "a":
										{
											Hyperlink link = new Hyperlink();
											if (reader.HasAttributes)
											{
												var href = reader.GetAttribute("href");
												if (!string.IsNullOrEmpty(href))
												{
													// A relative or malformed href makes the Uri
													// constructor throw, which sends the whole text to
													// the plain-text fallback.
													link.NavigateUri = new Uri(href);
													link.Click += _LinkClicked;
												}
											}
											nextTarget = link;
											break;
										}
									case "b":
										nextTarget = new TextBlock { FontWeight = FontWeights.Bold };
										break;
									case "i":
										nextTarget = new TextBlock { FontStyle = FontStyles.Italic };
										break;
								}
								if (nextTarget != null)
								{
									if (targets.Count > 0)
									{
										targets.Peek().AddChild(nextTarget);
									}
									targets.Push(nextTarget);
								}
								break;
							case XmlNodeType.EndElement:
								// The end of an a, b or i element pops only while a nested target
								// sits above the root, and only the end of text pops the root. Any
								// other end element, such as the close of an unknown <u>, throws
								// and ends in the plain-text fallback.
								if (targets.Count > 1 && new string[] { "a", "b", "i" }.Contains(reader.Name))
								{
									targets.Pop();
								}
								else if (reader.Name == "text" && targets.Count == 1)
								{
									targets.Pop();
								}
								else
								{
									throw new InvalidOperationException(string.Format("Unexpected end element '{0}.'", reader.Name));
								}
								break;
							case XmlNodeType.Text:
							case XmlNodeType.Whitespace:
								if (targets.Count > 0)
								{
									targets.Peek().AddChild(new Run(reader.Value));
								}
								break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// markup parsing failed, so just return plain text
				result.Inlines.Clear();
				// The fallback shows the caller's original string with its tags, not the wrapped
				// version.
				result.Inlines.Add(new Run(text));
				DiagnosticsManager.LogError(ex);
			}

			return result;
		}

		public delegate void LinkClickedEventHandler(object sender, LinkClickedEventArgs e);
		public event LinkClickedEventHandler LinkClicked;

		private void _LinkClicked(object sender, RoutedEventArgs e)
		{
			// Marking the event handled stops it from routing further; the sender passed on is
			// this control, not the Hyperlink.
			e.Handled = true;
			Hyperlink h = e.Source as Hyperlink;
			if (LinkClicked != null && h != null)
			{
				LinkClicked(this, new LinkClickedEventArgs(h.NavigateUri));
			}
		}
		#endregion Text Element
	}

	public class LinkClickedEventArgs : EventArgs
	{
		public LinkClickedEventArgs(Uri hyperlink)
		{
			Hyperlink = hyperlink;
		}

		public Uri Hyperlink { get; set; }
	}
}
