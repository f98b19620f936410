// Stand-in for the MSHTML interop types (namespace mshtml) of the Internet Explorer document, which this machine
// lacks. A plain stand-in: it holds only the interfaces and members the project calls; a browser stand-in
// implements them on its own document.
namespace mshtml
{
	public interface IHTMLDocument
	{
		object Script { get; }
	}

	public interface IHTMLDocument2 : IHTMLDocument
	{
		string title { get; set; }
	}

	public interface IHTMLElement
	{
		string id { get; set; }
	}

	public interface IHTMLDocument3 : IHTMLDocument
	{
		IHTMLElement getElementById(string v);
	}

	public interface IHTMLObjectElement : IHTMLElement
	{
		object @object { get; }
	}

	public interface IHTMLWindow2
	{
		object external { get; }
	}

	public interface ICustomDoc
	{
		void SetUIHandler(object pUIHandler);
	}
}
