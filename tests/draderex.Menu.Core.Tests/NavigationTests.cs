/*
 * Checks UrlHelper's query parsing and URL comparison, and the equality and kind flags of
 * NavigationTarget.
 */
using draderex.Menu.Core.Foundation;
using Xunit;

namespace draderex.Menu.Core.Tests
{
	public class NavigationTests
	{
		[Fact]
		public void UrlHelper_GetParameters()
		{
			// Lookup by lower-case "tab" finds Tab, a key without "=" maps to null, and only the
			// first "=" splits, so x=a=b gives "a=b".
			var parameters = UrlHelper.GetParameters("draderex:service?Tab=detail&flag&x=a=b");

			Assert.Equal("detail", parameters["tab"]);
			Assert.True(parameters.ContainsKey("flag"));
			Assert.Null(parameters["flag"]);
			Assert.Equal("a=b", parameters["x"]);
			// A URL without "?" gives an empty dictionary.
			Assert.Empty(UrlHelper.GetParameters("draderex:service"));
		}

		[Fact]
		public void UrlHelper_UrlEquals()
		{
			// A file URI and a Windows path match without regard to case; the last argument true
			// ignores the query "?x=1", and false makes it count.
			Assert.True(UrlHelper.UrlEquals("file:///C:/My Files/Start.htm?x=1", @"c:\my files\start.htm", true));
			Assert.False(UrlHelper.UrlEquals("file:///C:/My Files/Start.htm?x=1", @"c:\my files\start.htm", false));
			// null and "" count as equal, but a URL does not equal null.
			Assert.True(UrlHelper.UrlEquals(null, "", false));
			Assert.False(UrlHelper.UrlEquals("about:blank", null, true));
		}

		[Fact]
		public void NavigationTarget_EqualityAndKinds()
		{
			var link = new NavigationTarget(NavigationTargetType.InternalUrl, "draderex:open");

			// Equality ignores the target type: InternalUrl and Menu with the same URL are equal.
			Assert.Equal(link, new NavigationTarget(NavigationTargetType.Menu, "draderex:open"));
			// Passing a third argument, even null, makes the target unequal to the two-argument
			// form.
			Assert.NotEqual(link, new NavigationTarget(NavigationTargetType.InternalUrl, "draderex:open", null));
			Assert.True(NavigationTarget.Empty.IsEmpty);
			Assert.True(new NavigationTarget(NavigationTargetType.None).IsEmpty);
			// The static Empty and a new target of type Empty are not equal under ==.
			Assert.True(NavigationTarget.Empty != new NavigationTarget(NavigationTargetType.Empty));
			// A SubTree target carrying a folder path counts as a directory; a plain URL target
			// does not.
			Assert.True(new NavigationTarget(NavigationTargetType.SubTree, "", @"C:\Favorites").IsDirectory);
			Assert.False(link.IsDirectory);
		}
	}
}
