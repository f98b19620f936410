// Stand-in for the Internet Explorer control's interop types (namespace SHDocVw), which this machine lacks.
// A plain stand-in: it holds only the constants the project and the AxSHDocVw stand-in use.
namespace SHDocVw
{
	public enum OLECMDID
	{
		OLECMDID_REFRESH = 22,
		OLECMDID_STOP = 23,
		OLECMDID_ZOOM = 19
	}

	public enum OLECMDEXECOPT
	{
		OLECMDEXECOPT_DODEFAULT = 0,
		OLECMDEXECOPT_PROMPTUSER = 1,
		OLECMDEXECOPT_DONTPROMPTUSER = 2
	}

	public enum CommandStateChangeConstants
	{
		CSC_UPDATECOMMANDS = -1,
		CSC_NAVIGATEFORWARD = 1,
		CSC_NAVIGATEBACK = 2
	}
}
