/*
 * Sends mail through the default mail client using Simple MAPI. AddRecip and Attach collect
 * entries in lists, and Send copies them into unmanaged arrays of ANSI MAPI structures, calls
 * MAPISendMail and frees those arrays in a finally block. The return code is stored in ErrorNo,
 * which Error turns into text. Send does not clear the lists, so Reset is needed before the same
 * instance builds another message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Win32Mapi
{
  /// <summary>
  /// Recipient classes of Simple MAPI (MapiRecipDesc.ulRecipClass).
  /// </summary>
  public enum RecipientClass
  {
    MapiORIG = 0,
    MapiTO = 1,
    MapiCC = 2,
    MapiBCC = 3
  }

  /// <summary>
  /// Collects recipients and attachments and hands them to the default mail client with MAPISendMail.
  /// </summary>
  public class SimpleMapi
  {
    /// <summary>
    /// MAPI_LOGON_UI lets the mail client ask for a logon; MAPI_DIALOG is added only when
    /// showDialog is set and opens the compose window instead of sending directly.
    /// </summary>
    private const int MAPI_LOGON_UI = 0x00000001;
    private const int MAPI_DIALOG = 0x00000008;

    /// <summary>
    /// Indexed by the MAPI return code, so the order must follow the codes: 0 gives "OK" and 2
    /// gives "General MAPI failure".
    /// </summary>
    private static readonly string[] errors = {
      "OK", "User abort", "General MAPI failure", "MAPI login failure", "Disk full", "Insufficient memory",
      "Access denied", "-unknown-", "Too many sessions", "Too many files were specified",
      "Too many recipients were specified", "A specified attachment was not found",
      "Attachment open failure", "Attachment write failure", "Unknown recipient", "Bad recipient type",
      "No messages", "Invalid message", "Text too large", "Invalid session", "Type not supported",
      "A recipient was specified ambiguously", "Message in use", "Network failure",
      "Invalid edit fields", "Invalid recipients", "Not supported"
    };

    private readonly List<MapiRecipDesc> recipients = new List<MapiRecipDesc>();
    private readonly List<string> attachments = new List<string>();

    /// <summary>
    /// Last MAPI return code; 1 (MAPI_USER_ABORT) means the user cancelled.
    /// </summary>
    public int ErrorNo { get; private set; }

    public void Reset()
    {
      recipients.Clear();
      attachments.Clear();
      ErrorNo = 0;
    }

    public void AddRecip(string name, string addr, RecipientClass recipClass)
    {
      recipients.Add(new MapiRecipDesc { recipClass = (int)recipClass, name = name, address = addr });
    }

    public void Attach(string path)
    {
      attachments.Add(path);
    }

    /// <summary>
    /// Sends the message; with showDialog the mail client shows it for editing first.
    /// </summary>
    public bool Send(string subject, string body, bool showDialog)
    {
      var message = new MapiMessage { subject = subject, noteText = body };
      var allocated = new List<IntPtr>();
      try
      {
        // Only the first MapiORIG entry becomes the originator; any later ones are dropped,
        // because the next filter excludes that class.
        var originator = recipients.Find(r => r.recipClass == (int)RecipientClass.MapiORIG);
        if (originator != null)
        {
          message.originator = ToNative(new[] { originator }, allocated);
        }
        var recips = recipients.FindAll(r => r.recipClass != (int)RecipientClass.MapiORIG);
        // recipCount must match the number of structures at recips; with no recipients the pointer
        // is zero and the count is 0.
        message.recipCount = recips.Count;
        message.recips = ToNative(recips.ToArray(), allocated);
        // Position -1 keeps the attachment out of the body text; name stays null, so the client
        // shows the file's own name.
        var files = attachments.ConvertAll(a => new MapiFileDesc { position = -1, path = a });
        message.fileCount = files.Count;
        message.files = ToNative(files.ToArray(), allocated);
        // A zero session makes MAPISendMail use a temporary session, and a zero hwnd gives its
        // dialogs no parent window.
        ErrorNo = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | (showDialog ? MAPI_DIALOG : 0), 0);
      }
      finally
      {
        foreach (var block in allocated)
        {
          Marshal.FreeHGlobal(block);
        }
      }
      return ErrorNo == 0;
    }

    public string Error()
    {
      // Codes outside the table, such as 30 or -1, fall back to text such as "MAPI error 30".
      return ErrorNo >= 0 && ErrorNo < errors.Length ? errors[ErrorNo] : "MAPI error " + ErrorNo;
    }

    private static IntPtr ToNative<T>(T[] items, List<IntPtr> allocated)
    {
      if (items.Length == 0)
      {
        return IntPtr.Zero;
      }
      // Items sit back to back at their marshaled size S, so item i goes to block + i*S. The block
      // is recorded before it is filled, so the finally in Send frees it even if marshaling
      // throws.
      var size = Marshal.SizeOf(typeof(T));
      var block = Marshal.AllocHGlobal(size * items.Length);
      allocated.Add(block);
      for (var i = 0; i < items.Length; i++)
      {
        Marshal.StructureToPtr(items[i], new IntPtr(block.ToInt64() + i * size), false);
      }
      return block;
    }

    /// <summary>
    /// MapiMessage is a class, so it marshals by reference and MAPISendMail receives a pointer to
    /// it.
    /// </summary>
    [DllImport("mapi32.dll", CharSet = CharSet.Ansi)]
    private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

    /// <summary>
    /// The field order and types of these classes mirror the native structures and must not change,
    /// or the mail client reads the wrong fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    private class MapiMessage
    {
      public int reserved;
      public string subject;
      public string noteText;
      public string messageType;
      public string dateReceived;
      public string conversationID;
      public int flags;
      public IntPtr originator;
      public int recipCount;
      public IntPtr recips;
      public int fileCount;
      public IntPtr files;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    private class MapiRecipDesc
    {
      public int reserved;
      public int recipClass;
      public string name;
      public string address;
      public int eIDSize;
      public IntPtr entryID;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    private class MapiFileDesc
    {
      public int reserved;
      public int flags;
      public int position;
      public string path;
      public string name;
      public IntPtr type;
    }
  }
}
