/*
 * Checks that DbaMetadataReader returns a catalogue's DBTimestamp status as a long and leaves the
 * DBA closed afterwards.
 */
using System.Data;
using Dial.PlugIns.Standard.Offline.Updater;
using Structure;
using Xunit;

namespace Dial.PlugIns.Standard.Offline.Tests;

public class DbaMetadataReaderTests
{
    [Fact]
    public void GetTimestampReturnsTheDbTimestampAndClosesTheDba()
    {
        var root = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var info = TestData.WriteDatabase(root, "a", "638500000000000000", []);
            // The DBA reads the Catalogue.dxb that TestData writes into the same folder as the
            // search table.
            var dba = new DBA(Path.Combine(Path.GetDirectoryName(info.SearchTablePath), "Catalogue.dxb"));

            Assert.Equal(638500000000000000L, new DbaMetadataReader(dba).GetTimestamp());
            Assert.Equal(ConnectionState.Closed, dba.State);
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }
}
