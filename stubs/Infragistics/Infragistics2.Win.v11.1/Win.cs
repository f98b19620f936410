// Stand-in for the Infragistics v11.1 WinForms base library (Infragistics2.Win.v11.1): resource customizer,
// appearances, shared enums, draw-filter hook, UltraPanel and the style manager. It holds only the members
// the suite calls and is built on plain WinForms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Infragistics2.Win.UltraWinToolbars.v11.1")]
[assembly: InternalsVisibleTo("Infragistics2.Win.UltraWinDock.v11.1")]
[assembly: InternalsVisibleTo("Infragistics2.Win.UltraWinTabbedMdi.v11.1")]

namespace Infragistics.Shared
{
	/// <summary>Holds replacement texts for the built-in strings of one library, by resource id.</summary>
	public class ResourceCustomizer
	{
		private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

		public void SetCustomizedString(string resourceName, string customizedText)
		{
			if (customizedText == null)
				_strings.Remove(resourceName);
			else
				_strings[resourceName] = customizedText;
		}

		public string GetCustomizedString(string resourceName)
		{
			string text;
			return _strings.TryGetValue(resourceName, out text) ? text : null;
		}

		public void ResetAllCustomizedStrings()
		{
			_strings.Clear();
		}

		/// <summary>The customized text of <paramref name="resourceName"/>, else the built-in one.</summary>
		internal string GetString(string resourceName, string builtIn)
		{
			return GetCustomizedString(resourceName) ?? builtIn;
		}
	}
}

namespace Infragistics.Win
{
	/// <summary>Built-in texts of this library (none are shown by the stand-in's base controls).</summary>
	internal static class Resources
	{
		private static readonly Infragistics.Shared.ResourceCustomizer _customizer = new Infragistics.Shared.ResourceCustomizer();

		public static Infragistics.Shared.ResourceCustomizer Customizer
		{
			get { return _customizer; }
		}
	}

	public enum DefaultableBoolean { Default = 0, True = 1, False = 2 }

	public enum RelativePosition { Before = 0, After = 1 }

	public enum HAlign { Default = 0, Left = 1, Center = 2, Right = 3 }

	public enum VAlign { Default = 0, Top = 1, Middle = 2, Bottom = 3 }

	public enum TextTrimming { Default = 0, None = 1, Character = 2, Word = 3, EllipsisCharacter = 4, EllipsisWord = 5, EllipsisPath = 6 }

	public class FontData
	{
		public DefaultableBoolean Bold { get; set; }
	}

	/// <summary>Look of an element; Image is an index into the owner's image list or an Image.</summary>
	public class Appearance
	{
		private object _image;

		public Appearance() { FontData = new FontData(); }

		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public Color BorderColor { get; set; }
		public TextTrimming TextTrimming { get; set; }
		public HAlign TextHAlign { get; set; }
		public VAlign TextVAlign { get; set; }
		public FontData FontData { get; private set; }

		public object Image
		{
			get { return _image; }
			set { _image = value; if (Changed != null) Changed(this, EventArgs.Empty); }
		}

		internal event EventHandler Changed;

		/// <summary>Resolves Image against an image list: an Image as is, an index through the list.</summary>
		internal Image GetImage(ImageList images)
		{
			if (_image is Image)
				return (Image)_image;
			if (_image is int && images != null && (int)_image >= 0 && (int)_image < images.Images.Count)
				return images.Images[(int)_image];
			return null;
		}
	}

	[Flags]
	public enum DrawPhase { None = 0, BeforeDrawElement = 1, AfterDrawElement = 2 }

	/// <summary>A drawn part of a control: its bounds and the object it shows.</summary>
	public class UIElement
	{
		private readonly object _context;

		internal UIElement(Rectangle rect, object context)
		{
			Rect = rect;
			_context = context;
		}

		public Rectangle Rect { get; private set; }

		public object GetContext(Type type)
		{
			return type != null && type.IsInstanceOfType(_context) ? _context : null;
		}
	}

	public struct UIElementDrawParams
	{
		internal UIElementDrawParams(Graphics graphics, UIElement element)
		{
			Graphics = graphics;
			Element = element;
		}

		public Graphics Graphics { get; private set; }
		public UIElement Element { get; private set; }
	}

	/// <summary>Lets the owner of a control draw over its elements.</summary>
	public interface IUIElementDrawFilter
	{
		DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams);
		bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams);
	}
}

namespace Infragistics.Win.Misc
{
	/// <summary>A panel whose children go into ClientArea.</summary>
	public class UltraPanel : Panel
	{
		private readonly Panel _clientArea = new Panel();

		public UltraPanel()
		{
			_clientArea.Dock = DockStyle.Fill;
			Controls.Add(_clientArea);
		}

		public Panel ClientArea
		{
			get { return _clientArea; }
		}
	}
}

namespace Infragistics.Win.AppStyling
{
	/// <summary>Keeps the name of the loaded style library; the stand-in restyles nothing.</summary>
	public static class StyleManager
	{
		public static string StyleLibraryName { get; private set; }

		public static bool Load(Stream stream)
		{
			using (var reader = new StreamReader(stream))
			{
				reader.ReadToEnd();
			}
			StyleLibraryName = "stream";
			return true;
		}

		public static bool Load(string fileName)
		{
			File.ReadAllBytes(fileName);
			StyleLibraryName = Path.GetFileNameWithoutExtension(fileName);
			return true;
		}

		public static void Reset()
		{
			StyleLibraryName = null;
		}
	}
}

namespace Infragistics.Win.UltraWinTabs
{
	public enum TabStyle { Default = 0, Standard = 1, VisualStudio2005 = 2, VisualStudio2008 = 3, Office2007Ribbon = 4 }
}

namespace Infragistics.Win.UltraWinStatusBar
{
	/// <summary>A status bar showing its Text; Appearance aligns and trims it.</summary>
	public class UltraStatusBar : Label
	{
		private readonly Appearance _appearance = new Appearance();

		public UltraStatusBar()
		{
			Dock = DockStyle.Bottom;
			Height = 23;
			TextAlign = ContentAlignment.MiddleLeft;
			AutoEllipsis = true;
			BorderStyle = BorderStyle.Fixed3D;
		}

		public Appearance Appearance
		{
			get { return _appearance; }
		}
	}
}
