/*
 * Builds a read-only snapshot of a mail message from either a file path or a memory stream. Each
 * constructor opens a MAPIMessage inside a retry wrapper, copies the subject, sent time, both
 * bodies and the encoding into private fields, and disposes the message before returning. The
 * native body type is mapped onto BodyType, and any unmatched value becomes Unknown.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;

using DalreRel.Tools.Outlook.Connector.MAPI;



namespace DalreRel.Tools.Outlook.Connector {
public sealed class MailMessageInfo {

	#region fault tolerant delegate
	private delegate void FaultTolerantExecuteDelegate();
	#endregion fault tolerant delegate

	#region constructor

	public MailMessageInfo(string filePath) {
		// Up to five attempts are made; if every one fails, the constructor throws the first
		// exception caught and no instance is produced.
		this._FaultTolerantExecute(5, () =>
		{
			using(MAPIMessage msg = new MAPIMessage(filePath))
			{
				this._InitializeFromMapiMessage(msg);
			}
		});
	} // end constructor

	public MailMessageInfo( MemoryStream memStream ) {
		this._FaultTolerantExecute(5, () =>
		{
			using(MAPIMessage msg = new MAPIMessage( memStream ))
			{
				this._InitializeFromMapiMessage(msg);
			}
		});
	} // end constructor
	#endregion constructor




	public static void Initialize() { MAPIWrapper.Initialize(); }
	public static void Uninitialize() { MAPIWrapper.Uninitialize(); }




	#region helpers

	/// <summary>
	/// Runs the delegate until it succeeds or the tries run out, then rethrows the first failure
	/// rather than the last. With maxTries 5, the loop runs once before each decrement to 4, 3, 2,
	/// 1 and 0, so five attempts in all. Because it is a do-while loop, a maxTries of 0 or less
	/// still gives one attempt.
	/// </summary>
	private void _FaultTolerantExecute( 
		int maxTries
	  , FaultTolerantExecuteDelegate execHandler
	) {
		bool success = false;
		Exception getMessageEx = null;
		do
		{
			try
			{
				execHandler.Invoke();

				success = true;
			}
			catch(Exception ex)
			{
				if(getMessageEx == null)
					getMessageEx = ex;
			}
			if(success)
				break;
		} while(--maxTries > 0);

		if(!success)
			throw getMessageEx;
	} // end _FaultTolerantExecute
	#endregion helpers




	#region properties
	private string _subject;
	public string Subject {
		[DebuggerStepThrough]
		get { return this._subject; }
	}

	private DateTime _dateTimeSent;
	public DateTime DateTimeSent {
		[DebuggerStepThrough]
		get { return this._dateTimeSent; }
	}

	private string _bodyPlainText;
	public string BodyPlainText {
		[DebuggerStepThrough]
		get { return this._bodyPlainText; }
	}

	private string _bodyFormatted;
	public string BodyFormatted {
		[DebuggerStepThrough]
		get { return this._bodyFormatted; }
	}

	private BodyType _bodyType;
	public BodyType BodyType {
		[DebuggerStepThrough]
		get { return this._bodyType; }
	}

	private System.Text.Encoding _bodyEncoding;
	public System.Text.Encoding BodyEncoding {
		[DebuggerStepThrough]
		get { return this._bodyEncoding; }
	}
	#endregion properties




	#region _InitializeFromMapiMessage	
	/// <summary>
	/// A retry reassigns every field, so values left by a failed attempt are overwritten by the
	/// attempt that succeeds.
	/// </summary>
	void _InitializeFromMapiMessage( MAPIMessage message ) {
		_subject			= message.Subject;
		_dateTimeSent		= message.DateTimeSent;
		_bodyPlainText		= message.BodyPlainText;
		_bodyFormatted		= message.BodyFormatted;
		_bodyEncoding		= message.BodyEncoding;
		
		switch(message.BodyType)
		{
		case NativeMethods.MAPI_NATIVE_BODY_TYPE.MAPI_NATIVE_BODY_TYPE_PLAIN_TEXT:
			_bodyType = BodyType.PlainText;
			break;
		case NativeMethods.MAPI_NATIVE_BODY_TYPE.MAPI_NATIVE_BODY_TYPE_HTML:
			_bodyType = BodyType.Html;
			break;
		case NativeMethods.MAPI_NATIVE_BODY_TYPE.MAPI_NATIVE_BODY_TYPE_RTF:
			_bodyType = BodyType.Rtf;
			break;
		default:
			_bodyType = BodyType.Unknown;
			break;
		}
	} // end _InitializeFromMapiMessage
	#endregion _InitializeFromMapiMessage

} // end class MailMessageInfo
} // end namespace DalreRel.Tools.Outlook.Connector
