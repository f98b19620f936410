using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DalreRel.Win.MenuApp.FileDrop;
using Xunit;

namespace DalreRel.Win.MenuApp.FileDrop.Tests
{
	/// <summary>
	/// The tests play OLE: they call the drop target's IDropTarget methods in the order a drag brings
	/// them, with data objects that hand over global memory as drop sources do. (Stream and storage
	/// media cannot be tried under Mono: Marshal.GetTypedObjectForIUnknown ends the process there.)
	/// </summary>
	public class FileDropTargetTests : IDisposable
	{
		private const int DV_E_FORMATETC = unchecked((int)0x80040064);
		private const int Copy = (int)DragDropEffects.Copy;
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "fdt-" + Guid.NewGuid().ToString("N"));

		public FileDropTargetTests()
		{
			Directory.CreateDirectory(_dir);
		}

		public void Dispose()
		{
			Directory.Delete(_dir, true);
		}

		[DllImport("kernel32.dll")]
		private static extern IntPtr GlobalAlloc(int uFlags, IntPtr dwBytes);

		private class Owner : IDropTargetControl
		{
			public bool Accept = true, AllowOver = true;
			public readonly List<string> Calls = new List<string>();
			public DropItem[] Dropped;

			public bool IsDropApplicable { get { return true; } }
			public void Activate() { Calls.Add("Activate"); }
			public bool DragEnter(string fileName) { Calls.Add("DragEnter " + fileName); return Accept; }
			public void DragLeave() { Calls.Add("DragLeave"); }
			public bool DragOver() { return AllowOver; }
			public void DragDrop(DropItem[] dropItems) { Calls.Add("DragDrop"); Dropped = dropItems; }
		}

		/// <summary>A drop source's data object: each format (and item index) gives a new medium per call.</summary>
		private class DataObject : NativeMethods.IOleDataObject
		{
			public readonly Dictionary<string, Func<NativeMethods.STGMEDIUM>> Media = new Dictionary<string, Func<NativeMethods.STGMEDIUM>>();

			public void Add(string format, int index, Func<NativeMethods.STGMEDIUM> medium)
			{
				Media[DataFormats.GetFormat(format).Id + "/" + index] = medium;
			}

			public int OleGetData(ref NativeMethods.FORMATETC pFormatetc, out NativeMethods.STGMEDIUM pMedium)
			{
				Func<NativeMethods.STGMEDIUM> medium;
				pMedium = new NativeMethods.STGMEDIUM();
				if (!Media.TryGetValue(pFormatetc.cfFormat + "/" + pFormatetc.lindex, out medium))
					return DV_E_FORMATETC;
				pMedium = medium();
				return 0;
			}

			public int OleGetDataHere(ref NativeMethods.FORMATETC pFormatetc, ref NativeMethods.STGMEDIUM pMedium)
			{
				throw new NotImplementedException();
			}

			public int OleQueryGetData(ref NativeMethods.FORMATETC pFormatetc)
			{
				return Media.ContainsKey(pFormatetc.cfFormat + "/" + pFormatetc.lindex) ? 0 : DV_E_FORMATETC;
			}
		}

		private static NativeMethods.STGMEDIUM HGlobal(byte[] data)
		{
			IntPtr h = GlobalAlloc(0, new IntPtr(data.Length));
			Marshal.Copy(data, 0, h, data.Length);
			return new NativeMethods.STGMEDIUM { tymed = TYMED.TYMED_HGLOBAL, unionmember = h };
		}

		/// <summary>CF_HDROP as the shell gives it: DROPFILES, then wide names, each 0-terminated, and a final 0.</summary>
		private static byte[] DropFiles(params string[] paths)
		{
			var bytes = new List<byte>(new byte[] { 20, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0 });
			foreach (string path in paths)
				bytes.AddRange(Encoding.Unicode.GetBytes(path + "\0"));
			bytes.AddRange(new byte[2]);
			return bytes.ToArray();
		}

		/// <summary>FILEGROUPDESCRIPTOR[W]: the count, then per file 72 bytes of fields and 260 characters of name.</summary>
		private static byte[] Descriptors(bool wide, params string[] names)
		{
			var stream = new MemoryStream();
			var writer = new BinaryWriter(stream);
			writer.Write(names.Length);
			foreach (string name in names)
			{
				writer.Write(new byte[72]);
				byte[] text = (wide ? Encoding.Unicode : Encoding.UTF8).GetBytes(name);
				writer.Write(text);
				writer.Write(new byte[(wide ? 520 : 260) - text.Length]);
			}
			return stream.ToArray();
		}

		private static NativeMethods.IOleDropTarget NewTarget(Owner owner)
		{
			// The object RegisterWindowForDragDrop hands to OLE for the window.
			return (NativeMethods.IOleDropTarget)Activator.CreateInstance(typeof(FileDropTarget), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { owner }, null);
		}

		private static int Drop(NativeMethods.IOleDropTarget target, DataObject data)
		{
			int effect = Copy;
			Assert.Equal(0, target.OleDrop(data, 0, 0L, ref effect));
			return effect;
		}

		[Fact]
		public void RegisterWindow_NeedsAnStaThreadAndUnregisteringIsNoErrorWhenNotRegistered()
		{
			Exception error = null;
			var thread = new Thread(() => error = Record.Exception(() => FileDropTarget.RegisterWindowForDragDrop(new HandleRef(null, new IntPtr(1)), new Owner())));
			thread.SetApartmentState(ApartmentState.MTA);
			thread.Start();
			thread.Join();
			Assert.IsType<InvalidOperationException>(error);
			Assert.IsType<ThreadStateException>(error.InnerException);

			using (var form = new Form())
			{
				FileDropTarget.UnregisterWindowForDragDrop(new HandleRef(form, form.Handle));
			}
		}

		[Fact]
		public void DragFeedback_OwnerDecidesOnEnterAndMayVetoEachMove()
		{
			var owner = new Owner();
			var target = NewTarget(owner);
			var data = new DataObject();
			data.Add("FileGroupDescriptorW", -1, () => HGlobal(Descriptors(true, "Offer.pdf", "Terms.txt")));

			int effect = Copy;
			target.OleDragEnter(data, 0, 0L, ref effect);
			Assert.Equal(Copy, effect);
			Assert.Equal("DragEnter Offer.pdf", owner.Calls[0]);
			target.OleDragOver(0, 0L, ref effect);
			Assert.Equal(Copy, effect);
			owner.AllowOver = false;
			target.OleDragOver(0, 0L, ref effect);
			Assert.Equal(0, effect);

			// leaving forgets the entry decision
			owner.AllowOver = true;
			target.OleDragLeave();
			target.OleDragOver(0, 0L, ref effect);
			Assert.Equal(0, effect);
			Assert.Equal("DragLeave", owner.Calls[1]);
		}

		[Fact]
		public void DragFeedback_RefusedEnterGivesNoDropEffect()
		{
			var owner = new Owner { Accept = false };
			var target = NewTarget(owner);
			var data = new DataObject();
			data.Add("FileGroupDescriptor", -1, () => HGlobal(Descriptors(false, "Offer.pdf")));

			int effect = Copy;
			target.OleDragEnter(data, 0, 0L, ref effect);
			Assert.Equal(0, effect);
			target.OleDragOver(0, 0L, ref effect);
			Assert.Equal(0, effect);
			// with no effect OLE ends the drag with DragLeave: the owner never gets items
			target.OleDragLeave();
			Assert.Equal(new[] { "DragEnter Offer.pdf", "DragLeave" }, owner.Calls);
		}

		[Fact]
		public void Drop_FileListBecomesFileAndDirectoryItems()
		{
			string file = Path.Combine(_dir, "Offer 1.pdf");
			File.WriteAllText(file, "x");
			string folder = Path.Combine(_dir, "Ordner ä");
			Directory.CreateDirectory(folder);
			var owner = new Owner();
			var data = new DataObject();
			data.Add(DataFormats.FileDrop, -1, () => HGlobal(DropFiles(file, folder, Path.Combine(_dir, "gone.txt"))));

			Assert.Equal(Copy, Drop(NewTarget(owner), data));
			Assert.Equal(new[] { "DragDrop", "Activate" }, owner.Calls);
			Assert.Equal(file, Assert.IsType<FileInfoDropItem>(owner.Dropped[0]).FileInfo.FullName);
			Assert.Equal(folder, Assert.IsType<DirectoryInfoDropItem>(owner.Dropped[1]).DirectoryInfo.FullName);
			// a path that no longer exists leaves its slot empty
			Assert.Null(owner.Dropped[2]);
		}

		[Fact]
		public void Drop_SingleUnicodeFileNameWhenNoFileList()
		{
			string file = Path.Combine(_dir, "Notiz.txt");
			File.WriteAllText(file, "x");
			var owner = new Owner();
			var data = new DataObject();
			data.Add("FileNameW", -1, () => HGlobal(Encoding.Unicode.GetBytes(file + "\0")));

			Assert.Equal(Copy, Drop(NewTarget(owner), data));
			Assert.Equal(file, Assert.IsType<FileInfoDropItem>(Assert.Single(owner.Dropped)).FileInfo.FullName);
		}

		[Fact]
		public void Drop_VirtualFilesBecomeMemoryStreamItems()
		{
			foreach (bool wide in new[] { true, false })
			{
				var owner = new Owner();
				var data = new DataObject();
				data.Add(wide ? "FileGroupDescriptorW" : "FileGroupDescriptor", -1, () => HGlobal(Descriptors(wide, "Anhang.txt", "Bild.png")));
				data.Add("FileContents", 0, () => HGlobal(Encoding.UTF8.GetBytes("Hallo")));
				data.Add("FileContents", 1, () => HGlobal(new byte[] { 1, 2, 3 }));

				Assert.Equal(Copy, Drop(NewTarget(owner), data));
				Assert.Equal(new[] { "Activate", "DragDrop" }, owner.Calls);
				var first = Assert.IsType<MemoryStreamDropItem>(owner.Dropped[0]);
				Assert.Equal("Anhang.txt", first.FileName);
				Assert.Equal("Hallo", Encoding.UTF8.GetString(first.MemoryStream.ToArray()));
				var second = Assert.IsType<MemoryStreamDropItem>(owner.Dropped[1]);
				Assert.Equal("Bild.png", second.FileName);
				Assert.Equal(new byte[] { 1, 2, 3 }, second.MemoryStream.ToArray());
			}
		}

		[Fact]
		public void Drop_UnreadableContentOrNoKnownFormatDropsNothing()
		{
			var owner = new Owner();
			var data = new DataObject();
			data.Add("FileGroupDescriptorW", -1, () => HGlobal(Descriptors(true, "Anhang.txt", "Fehlt.txt")));
			data.Add("FileContents", 0, () => HGlobal(Encoding.UTF8.GetBytes("Hallo")));
			Assert.Equal(0, Drop(NewTarget(owner), data));

			data = new DataObject();
			data.Add("Text", -1, () => HGlobal(Encoding.Unicode.GetBytes("x\0")));
			Assert.Equal(0, Drop(NewTarget(owner), data));
			Assert.Empty(owner.Calls);
		}

		[Fact]
		public void ResolveLink_PlainPathIsReturnedUnchanged()
		{
			string file = Path.Combine(_dir, "Offer.pdf");
			File.WriteAllText(file, "x");
			Assert.Equal(file, FileDropTarget.ResolveLink(file));
			Assert.Equal(Path.Combine(_dir, "missing.lnk"), FileDropTarget.ResolveLink(Path.Combine(_dir, "missing.lnk")));
		}
	}
}
