/*
 * Checks how DraderexUrl splits links into protocol, backend alias, client, service and
 * parameters, and how ToString rebuilds them for each DraderexUrlFormat. It also reads a link list
 * file through a DataSet, using the XSD embedded as a resource in the assembly holding Invoker.
 */
using System.Data;
using System.IO;
using System.Reflection;
using System.Resources;
using Xunit;

namespace DalreRel.Tools.LinkHelper.Tests
{
	public class DraderexUrlTests
	{
		[Fact]
		public void Create_SplitsSystemClientServiceAndParameters()
		{
			// Parameter names are looked up case-insensitively, so ID finds id, and a name without
			// = is kept with a null value, which is why x counts as the second parameter.
			var url = DraderexUrl.Create("draderex://TEST/M1/adressen?id=5&x");

			Assert.Equal("draderex", url.Protocol);
			Assert.Equal("TEST", url.BackendAlias);
			Assert.Equal("M1", url.ClientAlias);
			Assert.Equal("adressen", url.Service);
			Assert.Equal(2, url.Parameters.Count);
			Assert.Equal("5", url.Parameters["ID"]);
			Assert.Null(url.Parameters["x"]);
			Assert.True(url.IsSystemQualified);
			Assert.True(url.IsFullQualified);
		}

		/// <summary>
		/// The same link, with an encoded value and a value holding a space, is written per format:
		/// the plain formats keep the text as given, the Encoded formats write the space as %20,
		/// the sorted format puts a before z, and the combined flags give backend, client and
		/// service without protocol or parameters.
		/// </summary>
		[Theory]
		[InlineData(DraderexUrlFormat.PlainUrl, "draderex://TEST/M1/adressen?z=M%C3%BCller&a=x y")]
		[InlineData(DraderexUrlFormat.SystemQualified, "draderex://TEST/M1/")]
		[InlineData(DraderexUrlFormat.ServiceQualified, "draderex://adressen?z=M%C3%BCller&a=x y")]
		[InlineData(DraderexUrlFormat.Backend | DraderexUrlFormat.Client | DraderexUrlFormat.Id, "TEST/M1/adressen")]
		[InlineData(DraderexUrlFormat.EncodedServiceAndParametersExcludeSystemAlias, "draderex://adressen?z=M%C3%BCller&a=x%20y")]
		[InlineData(DraderexUrlFormat.EncodedServiceAndSortedParametersIncludeSystemAlias, "draderex://TEST/M1/adressen?a=x%20y&z=M%C3%BCller")]
		[InlineData(DraderexUrlFormat.EncodedBackendClientServiceAndParameters, "TEST/M1/adressen?z=M%C3%BCller&a=x%20y")]
		public void ToString_WritesEachFormat(DraderexUrlFormat format, string expected)
		{
			Assert.Equal(expected, DraderexUrl.Create("draderex://TEST/M1/adressen?z=M%C3%BCller&a=x y").ToString(format));
		}

		[Fact]
		public void Create_ReadsClientIdsOtherProtocolsAndServiceOnlyLinks()
		{
			// CreateEx maps another protocol name to draderex and reads a numeric client segment
			// as ClientId, leaving ClientAlias null; the number is written back in the
			// system-qualified form.
			var byId = DraderexUrl.CreateEx("amsdoc://TEST/3/artikel");
			Assert.Equal("draderex", byId.Protocol);
			Assert.Equal(3, byId.ClientId);
			Assert.Null(byId.ClientAlias);
			Assert.Equal("draderex://TEST/3/", byId.ToString(DraderexUrlFormat.SystemQualified));

			var serviceOnly = DraderexUrl.Create("draderex://adressen");
			Assert.False(serviceOnly.IsSystemQualified);
			Assert.True(serviceOnly.IsServiceQualified);
			// A link without parameters gives null, not an empty string, for the Parameters
			// format.
			Assert.Null(serviceOnly.ToString(DraderexUrlFormat.Parameters));

			// an unknown protocol is kept but is no DRADEREX link
			var other = DraderexUrl.Create("http://TEST/M1/x");
			Assert.Equal("http", other.Protocol);
			Assert.False(other.IsSystemQualified);
			Assert.False(DraderexUrl.IsDraderexUrl("http://TEST/M1/x"));
			// IsDraderexUrl accepts leading whitespace and an upper-case protocol.
			Assert.True(DraderexUrl.IsDraderexUrl(" DRADEREX://x"));
		}

		[Fact]
		public void Create_SkipsBareEqualsSignsAndToStringKeepsClientIds()
		{
			// A parameter with neither name nor value is dropped, leaving only id.
			var url = DraderexUrl.Create("draderex://TEST/M1/adressen?=&id=5");
			Assert.Equal("5", Assert.Single(url.Parameters).Value);

			// a client given by number stays in the link for every protocol
			Assert.Equal("http://TEST/3/x", DraderexUrl.Create("http://TEST/3/x").ToString(DraderexUrlFormat.FullQualified));
		}

		[Fact]
		public void LinkList_IsReadWithTheEmbeddedSchema()
		{
			// as Invoker reads a .draderex file for switch -l
			string file = Path.Combine(Path.GetTempPath(), "links-" + System.Guid.NewGuid().ToString("N") + ".draderex");
			File.WriteAllText(file, "<amslinks><amslink><address>draderex://TEST/M1/adressen?id=1</address></amslink>"
				+ "<amslink><address>draderex://artikel</address><system>/srv/sys/bin</system><client>2</client></amslink></amslinks>");
			try
			{
				var ds = new DataSet();
				// The schema is loaded first and the data read with IgnoreSchema, so columns take
				// the schema's types: client comes back as an int, and elements missing from a
				// link read as DBNull.
				string schema = new ResourceManager("DalreRel.Tools.LinkHelper.amslink.xsd", typeof(Invoker).Assembly).GetString("amslink.xsd");
				ds.ReadXmlSchema(new StringReader(schema));
				ds.ReadXml(file, XmlReadMode.IgnoreSchema);

				DataTable links = ds.Tables["amslink"];
				Assert.Equal(2, links.Rows.Count);
				Assert.Equal("draderex://TEST/M1/adressen?id=1", (string)links.Rows[0]["address"]);
				Assert.True(links.Rows[0].IsNull("system"));
				Assert.True(links.Rows[0].IsNull("client"));
				Assert.Equal("/srv/sys/bin", (string)links.Rows[1]["system"]);
				Assert.Equal(2, (int)links.Rows[1]["client"]);
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
