/*
 * Tests the DatabaseAccess singleton against catalogues that TestData writes to a fresh temporary
 * folder: loading one or several databases, the ArticlesRead event, region merging, lookup of a
 * database by name, and the choice of image file. Each test instance subscribes to ArticlesRead in
 * its constructor and records the article count at each firing, so a test can check both how often
 * the event fired and whether every article was loaded by then. Dispose unsubscribes, since the
 * singleton outlives each test instance, and then deletes the folder.
 */
using System.Text;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Abstractions.Controller;
using Dial.PlugIns.Standard.Offline.Controller;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Xunit;
using static Dial.PlugIns.Standard.Offline.Tests.TestData;

namespace Dial.PlugIns.Standard.Offline.Tests;

// DatabaseAccess is a process-wide singleton: all its tests stay in this one class so they never run in parallel.
public class DatabaseAccessTests : IDisposable
{
    /// <summary>
    /// xUnit builds one instance per test, so each test writes its databases into a folder of its
    /// own.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory().FullName;
    private readonly DatabaseAccess _access = DatabaseAccess.GetInstance();
    private readonly List<int> _articlesAtEvent = new(); // Articles.Count each time ArticlesRead fires

    public DatabaseAccessTests() => _access.ArticlesRead += OnArticlesRead;

    public void Dispose()
    {
        _access.ArticlesRead -= OnArticlesRead;
        Directory.Delete(_root, true);
    }

    private void OnArticlesRead() => _articlesAtEvent.Add(_access.Articles.Count);

    /// <summary>
    /// Both helpers pass a new LoggingController and a language controller set to id 2057; LoadMany
    /// also passes the first database's internal name as the last argument.
    /// </summary>
    private void LoadSingle(SearchTableLocationInformation info) => _access.InitializeSingleDatabaseAccess(
        info, new LoggingController(), new ILanguageController { LanguageId = 2057 }, false);

    private void LoadMany(params SearchTableLocationInformation[] infos) => _access.InitializeMultiDatabaseAccess(
        infos.ToList(), new LoggingController(), new ILanguageController { LanguageId = 2057 }, infos[0].DatabaseInternalName);

    [Fact]
    public void SingleDatabaseLoadsItsArticlesAndRaisesArticlesReadOnce()
    {
        LoadSingle(WriteDatabase(_root, "a", "1", [], (1, "Europe"), (2, "Asia")));

        Assert.Equal(["N1", "N2"], _access.Articles.Select(a => a.Number).Order());
        // The event fired once, and both articles were already in Articles when it did.
        Assert.Equal([2], _articlesAtEvent);
        Assert.False(_access.IsBusy);
    }

    [Fact]
    public void SeveralDatabasesRaiseArticlesReadOnceAfterTheLastAndMergeRegionsIgnoringCase()
    {
        LoadMany(WriteDatabase(_root, "a", "1", [], (1, "Europe")),
            WriteDatabase(_root, "b", "2", [], (2, "EUROPE"), (3, "Asia")));

        // One firing across both databases, and all three articles were loaded by then.
        Assert.Equal([3], _articlesAtEvent);
        Assert.False(_access.IsBusy);
        // Europe and EUROPE merge into one region, so three region entries in the files give two
        // regions.
        Assert.Equal(2, _access.Regions.Count);
        var europe = Assert.Single(_access.Regions, r => r.Name.Equals("europe", StringComparison.OrdinalIgnoreCase));
        Assert.Equal(["N1", "N2"], europe.UsedInArticles.Select(a => a.Number).Order());
    }

    [Fact]
    public void GetDbaGivesTheNamedDatabaseAndForABlankNameTheFirst()
    {
        LoadMany(WriteDatabase(_root, "a", "100", []), WriteDatabase(_root, "b", "200", []));

        Assert.Equal("100", _access.GetDba("a").GetDatabaseStatus("DBTimestamp", true));
        Assert.Equal("200", _access.GetDba("b").GetDatabaseStatus("DBTimestamp", true));
        // Databases register in parallel, so the first one may be either.
        Assert.Contains(_access.GetDba(" "), new[] { _access.GetDba("a"), _access.GetDba("b") });
    }

    [Theory]
    [InlineData(0, null)]
    [InlineData(1, "small1")] // the database has reduced images
    [InlineData(2, "full2")] // no reduced image for this file: the full one instead
    public void LoadImageFilePrefersTheReducedImage(int nodeId, string expected)
    {
        // File 1 has full and reduced content, file 2 only full content; node id 0 matches no
        // file, so null is expected.
        LoadSingle(WriteDatabase(_root, "a", "1", [File(1, "full1", "small1"), File(2, "full2")]));

        var file = _access.LoadImageFile(nodeId, "a");

        Assert.Equal(expected, file == null ? null : Encoding.UTF8.GetString(file.BinaryContent));
    }
}
