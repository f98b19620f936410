/*
 * Round-trips both contract classes through Newtonsoft.Json. Serializing the read-back object must
 * give the same JSON text as the original, which checks every serialized member at once. Typed
 * asserts then check the short tenant, a dictionary entry and Guids. Each test also reads a
 * minimal JSON object to see what a missing TenantNumber becomes.
 */
using System;
using System.Collections.Generic;
using draderex.Remote.Contracts;
using Newtonsoft.Json;
using Xunit;

namespace draderex.Remote.Contracts.Tests
{
    /// <summary>The hub carries both classes as JSON written by Newtonsoft.Json (the SignalR client's serializer).</summary>
    public class JsonRoundTripTests
    {
        [Fact]
        public void DraderexInformation_SurvivesJson_WithTenantAndDictionary()
        {
            // The values include non-ASCII text, a nested dictionary and markup inside a string.
            var record = new DraderexInformation
            {
                TenantNumber = 3, ClientName = "Mandant 3", TableName = "KUNDEN", Struktur = "K", Ref_RecID = Guid.NewGuid(),
                Ref_Description = "Kunde 4711", Text = "Müller GmbH", DocLinkType = "D", DocumentID = Guid.NewGuid(),
                DraderexDictionary = new Dictionary<string, string> { { "KDNR", "4711" } },
                ProfileData = "<data><rule><documentTypeName>Rechnung</documentTypeName></rule></data>"
            };

            var back = JsonConvert.DeserializeObject<DraderexInformation>(JsonConvert.SerializeObject(record));

            Assert.Equal(JsonConvert.SerializeObject(record), JsonConvert.SerializeObject(back));
            Assert.Equal((short)3, back.TenantNumber);
            Assert.Equal("4711", back.DraderexDictionary["KDNR"]);
            Assert.Equal(record.Ref_RecID, back.Ref_RecID);
            // a record without tenant keeps it unset (nullable), unlike the link below
            Assert.Null(JsonConvert.DeserializeObject<DraderexInformation>("{\"Text\":\"x\"}").TenantNumber);
        }

        [Fact]
        public void DraderexDocLinkInformation_SurvivesJson_MissingTenantReadsZero()
        {
            // The backslashes in FilePath are escaped in JSON and must read back unchanged.
            var link = new DraderexDocLinkInformation
            {
                Description = "Rechnung 1", FilePath = @"C:\Temp\Rechnung 1.pdf", ProfileID = "{5D0C1F1E-2B7A-4C51-9E0B-0D7E3C7B1A10}",
                DocLinkType = "D", Struktur = "K", Ref_RecID = Guid.NewGuid(), Ref_DocID = Guid.NewGuid(), TableName = "KUNDEN", TenantNumber = 3
            };

            var back = JsonConvert.DeserializeObject<DraderexDocLinkInformation>(JsonConvert.SerializeObject(link));

            Assert.Equal(JsonConvert.SerializeObject(link), JsonConvert.SerializeObject(back));
            Assert.Equal(link.Ref_DocID, back.Ref_DocID);
            // Only ProfileID is present in this object and the rest stays at defaults, so the
            // tenant reads as 0.
            Assert.Equal((short)0, JsonConvert.DeserializeObject<DraderexDocLinkInformation>("{\"ProfileID\":\"1\"}").TenantNumber);
        }
    }
}
