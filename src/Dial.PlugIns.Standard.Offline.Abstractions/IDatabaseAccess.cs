using System.Collections.Generic;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Models;
using Structure;
using Article = Dial.PlugInComponents.Model.Article;

namespace Dial.PlugIns.Standard.Offline.Abstractions;

/// <summary>
///     For anything that we need to interact with the access database. so for database filtering/reduction of the catalogue.
///     Basically a first layer of data interaction with the access database and the probably long to load catalogue.
/// </summary>
public interface IDatabaseAccess
{
    int LanguageId { get; set; }
    List<Article> Articles { get; set; }
    List<Region> Regions { get; set; }

    string DatabaseInternalName { get; set; }

    bool IsBusy { get; set; }

    /// <summary>
    /// Single-database setup takes a demo flag; multi-database setup takes the database for
    /// manufacturer info instead.
    /// </summary>
    void InitializeSingleDatabaseAccess(SearchTableLocationInformation searchTableLocationInformation,
                                        Controller.ILoggingController loggingController, Controller.ILanguageController languageController, bool demoMode);

    void InitializeMultiDatabaseAccess(List<SearchTableLocationInformation> searchTableLocationInformation,
        Controller.ILoggingController loggingController, Controller.ILanguageController languageController, string databaseForManufacturerInfo);

    DBA InitializeDba(string dbFilePath);

    void SendToDialux(Article article);

    /// <summary>
    /// Nullable event: raise it only when there are subscribers.
    /// </summary>
    event System.Action? ArticlesRead;
    /// <summary>
    /// Needs the database internal name because images are looked up per database.
    /// </summary>
    File LoadImageFile(int fileNodeId, string databaseInternalName);
    /// <summary>
    /// May return null, so callers must check the result before use.
    /// </summary>
    DBA? GetDba(string databaseInternalName);
}
