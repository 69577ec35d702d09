/*
 * Process-wide access point to the offline catalogue databases. An Initialize method (single or
 * multi) opens one DBA per search table from the Catalogue.dxb file beside it and records it with
 * its internal name. It also starts an ArticleStructureGenerator per search table to read articles
 * and regions. When a generator finishes, its results are merged into Articles and Regions under a
 * named mutex and the number of finished databases is counted. When that count reaches the
 * expected number, article data is corrected, ArticlesRead fires and IsBusy clears. Converters and
 * exporters then look up a DBA by internal name to fetch files, images and luminaires or to send
 * an article to DIALux.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Dial.Dialux.LuminaireDataTools;
using Dial.Infrastructure.Logging;
using Dial.PhotometrySuite.Charts.DataInterface;
using Dial.PhotometrySuite.Core.Public;
using Dial.PhotometrySuite.Gfx.Factory;
using Dial.PhotometrySuite.Import.Public;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Backend.DataCorrection;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Abstractions;
using Dial.PlugIns.Standard.Offline.Abstractions.Controller;
using Dial.PlugIns.Standard.Offline.Model;
using Structure;
using Article = Dial.PlugInComponents.Model.Article;
using ArticleStructureGenerator = Dial.PlugInComponents.ArticleStructureGenerator;
using Environment = System.Environment;

namespace Dial.PlugIns.Standard.Offline.DataAccess
{
    public class DatabaseAccess : IDatabaseAccess
    {
        /// <summary>
        /// Lazy&lt;T&gt; with default thread safety creates the single instance on the first
        /// GetInstance call, so every caller shares one repository and one article list.
        /// </summary>
        private static readonly Lazy<DatabaseAccess> LazyInstance = new Lazy<DatabaseAccess>(() =>
        {
            return new DatabaseAccess();
        });

        /// <summary>
        /// Until an Initialize method replaces it, logging goes to a logger that discards
        /// everything.
        /// </summary>
        private ILogger _logger = new Dial.Infrastructure.Logging.Impl.DevNullLogger("DatabaseAccess");
        private List<DbaRepository> _dbaRepository = new List<DbaRepository>();
        /// <summary>
        /// Expected number of databases. LoadProducts compares _nrLoadedDatabases against it to
        /// detect the last one finishing.
        /// </summary>
        private int _nrDatabases;
        private int _nrLoadedDatabases;
        private bool _demoMode = false;
        private ILanguageController _languageController;

        public int LanguageId { get; set; }
        public bool IsBusy { get; set; }
        public List<Article> Articles { get; set; } = new List<Article>();
        public List<Region> Regions { get; set; } = new List<Region>();
        public string DatabaseInternalName { get; set; } = string.Empty;
        /// <summary>
        /// Starts with an empty handler so Invoke never meets a null delegate.
        /// </summary>
        public event Action ArticlesRead = () => { };

        public static DatabaseAccess GetInstance()
        {
            return LazyInstance.Value;
        }

        public void InitializeSingleDatabaseAccess(SearchTableLocationInformation searchTableLocationInformation,
            ILoggingController loggingController, ILanguageController languageController, bool demoMode)
        {
            _demoMode = demoMode;
            // Counters and lists must be reset before the generator starts, because its
            // StructureCreated callback increments _nrLoadedDatabases against the count of 1 set
            // here.
            InitializeDatabaseAccess(loggingController, languageController, 1);

            DatabaseInternalName = searchTableLocationInformation.DatabaseInternalName;

            // The catalogue file is expected in the search table's directory. If no directory can
            // be derived, the bare file name is used relative to the working directory.
            var dbFilePath = System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(searchTableLocationInformation.SearchTablePath) ?? string.Empty,
                "Catalogue.dxb");

            _dbaRepository = new List<DbaRepository>();
            var dba = InitializeDba(dbFilePath);
            dba.OpenDBConnection();
            // Whether reduced images are available is read once per database and later decides
            // which image LoadImageFile returns.
            _dbaRepository.Add(new DbaRepository
            {
                DatabaseInternalName = DatabaseInternalName, Dba = dba, UseReducedImages = dba.AreReducedImagesAvailable()
            });
            InitArticleStructureGenerator(searchTableLocationInformation.SearchTablePath);
        }

        public void InitializeMultiDatabaseAccess(List<SearchTableLocationInformation> searchTableLocationInformation,
            ILoggingController loggingController, ILanguageController languageController, string databaseForManufacturerInfo)
        {
            InitializeDatabaseAccess(loggingController, languageController, searchTableLocationInformation.Count);

            _dbaRepository = new List<DbaRepository>();
            // Databases are opened concurrently, and the lock serialises adds to the shared
            // List<T>. The repository order therefore follows completion order, not input order,
            // which affects which entry GetDba returns for an empty name.
            Parallel.ForEach(searchTableLocationInformation, info =>
            {
                var dbFilePath = Path.Combine(
                    Path.GetDirectoryName(info.SearchTablePath) ?? string.Empty,
                    "Catalogue.dxb");

                var dba = InitializeDba(dbFilePath);
                dba.OpenDBConnection();
                lock (_dbaRepository)
                {
                    _dbaRepository.Add(new DbaRepository
                        {DatabaseInternalName = info.DatabaseInternalName, Dba = dba, UseReducedImages = dba.AreReducedImagesAvailable()});
                }
                InitArticleStructureGenerator(info.SearchTablePath);
            });
        }

        private void InitializeDatabaseAccess(ILoggingController loggingController, ILanguageController languageController, int nrDatabases)
        {
            // IsBusy stays true until LoadProducts has merged the last database's articles.
            IsBusy = true;
            _logger = loggingController.Factory.CreateForType<DatabaseAccess>();
            _languageController = languageController;
            LanguageId = languageController.LanguageId;
            _nrDatabases = nrDatabases;
            _nrLoadedDatabases = 0;
            Articles = new List<Article>();
            Regions = new List<Region>();
        }

        public DBA InitializeDba(string dbFilePath)
        {
            try
            {
                return new DBA(dbFilePath)
                {
                    // Important for light cone catalogues in photometries as those can be reused multiple times. Will also speed up catalogues as long as
                    // the cache is not too big. (It might not matter as much anymore but matters for slow connections and saving download bandwidth).
                    UseCatalogueCache = true,
                    ArticleCacheLimit = 100,
                    ArticleCacheStrategy = DBA.CacheStrategy.ByLanguage,
                    ItemCacheLimit = 1000,
                    ItemCacheStrategy = DBA.CacheStrategy.ByLanguage
                };
            }
            catch (Exception e)
            {
                _logger.Error(e, "Can't initialize DBA");
                throw;
            }
        }

        /// <summary>
        /// Generator errors, whether thrown here or raised through OnError, end in
        /// CantCreateArticleStructure. On success StructureCreated hands the generator to
        /// LoadProducts.
        /// </summary>
        private void InitArticleStructureGenerator(string searchTablePath)
        {
            ArticleStructureGenerator articleStructureGenerator;
            try
            {
                articleStructureGenerator = new ArticleStructureGenerator(searchTablePath);
                articleStructureGenerator.StructureCreated += () => LoadProducts(articleStructureGenerator);
                articleStructureGenerator.OnError += CantCreateArticleStructure;
                articleStructureGenerator.ReadArticles(false);
            }
            catch (Exception e)
            {
                CantCreateArticleStructure(e);
            }
        }

        /// <summary>
        /// A failure to build the article structure ends the application: after logging and a
        /// message box, the process exits with code 0.
        /// </summary>
        private void CantCreateArticleStructure(Exception exception)
        {
            _logger.Error(exception, "Can't generate article structure.");
            MessageBox.Show(PlugInComponents.Translations.Translations.DatabaseIssueMessage,
                PlugInComponents.Translations.Translations.UnexpectedErrorOccured);
            Environment.Exit(0);
        }

        private void LoadProducts(ArticleStructureGenerator articleStructureGenerator)
        {
            // A named mutex is system-wide, so it serialises merges from this process's concurrent
            // generators and from any other process using the same name.
            using var mutex = new Mutex(false, "LoadProducts");
            var mutexAcquired = false;
            var allLoaded = false;

            try
            {
                mutexAcquired = mutex.WaitOne();
                Articles.AddRange(articleStructureGenerator.Articles.Values);
                MergeRegions(articleStructureGenerator.Regions);
                // The increment and comparison happen inside the mutex, so only the caller whose
                // increment reaches _nrDatabases sees true. With 3 databases, the third completion
                // makes the counter 3 and only that call goes on to correction.
                allLoaded = ++_nrLoadedDatabases == _nrDatabases;
            }
            catch (Exception e)
            {
                // If WaitOne throws, mutexAcquired stays false, which selects the ownership
                // message instead of the load message.
                _logger.Error(e, mutexAcquired ? "Could not load data" : "Unable to get ownership of the mutex");
            }
            finally
            {
                if (mutexAcquired)
                {
                    mutex.ReleaseMutex();
                }
            }

            // Correction and the event run outside the mutex, once all databases are merged.
            // IsBusy clears only after the subscribers have run.
            if (allLoaded)
            {
                var dataCorrector = new DataCorrector();
                dataCorrector.CorrectArticleInfos(Articles);
                
                InvokeArticlesRead();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Regions are matched by name ignoring case. A repeat such as "Europe" after "EUROPE"
        /// keeps the first Region object and appends the newcomer's article usages to it; any other
        /// region is added as is.
        /// </summary>
        private void MergeRegions(ConcurrentDictionary<int, Region> newRegions)
        {
            foreach (var region in newRegions.Values)
            {
                if (Regions.Any(r => r.Name.ToLower().Equals(region.Name.ToLower())))
                {
                    var existingRegion = Regions.First(r => r.Name.ToLower().Equals(region.Name.ToLower()));
                    existingRegion.UsedInArticles.AddRange(region.UsedInArticles);
                }
                else
                {
                    Regions.Add(region);
                }
            }
        }

        public void SendToDialux(Article article)
        {
            using (new WaitCursor())
            {
                // Demo mode sends an embedded demo luminaire instead of reading any database.
                if (_demoMode)
                {
                    var dialuxLuminaire = new ULDCreatorClass();
                    dialuxLuminaire.CreateFromSafearray(Resources.Resource.DemoLuminaire);
                    dialuxLuminaire.SendToProject();
                    return;
                }

                var dba = GetDba(article.Database.InternalName);
                if (dba == null)
                {
                    _logger.Error("Cannot get dba");
                    return;
                }

                using (new Structure.ProcessManagement.SingleCoreMode())
                {
                    var structureArticle =
                        dba.GetLuminaireUsingFileCache(article.NodeId, _languageController?.LanguageId ?? 2057);

                    // Articles with invalid photometries are logged and not sent. Send errors are
                    // only logged, so the caller sees no exception from this step.
                    if (ULDEngine.HasArticleInvalidPhotometries(structureArticle))
                    {
                        _logger.Error("Article has invalid photometries: " + article.Name + "_" + article.Number);
                        return;
                    }

                    try
                    {
                        ULDEngine.CreateULDAndSendToProject(structureArticle);
                    }
                    catch (Exception e)
                    {
                        _logger.Error("Can't send article to DIALux. " + e.Message);
                    }
                }
            }
        }

        public Structure.File LoadImageFile(int fileNodeId, string databaseInternalName)
        {
            // Node id 0 means no file is attached.
            if (fileNodeId == 0)
            {
                return null;
            }

            var dba = GetDba(databaseInternalName);
            if (dba == null)
            {
                return null;
            }

            var useReducedImages = GetUseReducedImages(databaseInternalName);

            if (!useReducedImages)
            {
                return dba.GetFile(fileNodeId);
            }

            // When the database offers reduced images, the reduced version is tried first, and any
            // exception falls back to the full-size file.
            try
            {
                return dba.GetReducedImageFile(fileNodeId);
            }
            catch (Exception)
            {
                return dba.GetFile(fileNodeId);
            }
        }

        /// <summary>
        /// An empty or whitespace name selects the first repository entry. Otherwise the name must
        /// match exactly, case-sensitively, and no match makes First throw
        /// InvalidOperationException instead of returning null.
        /// </summary>
        public DBA GetDba(string databaseInternalName)
        {
            if (string.IsNullOrWhiteSpace(databaseInternalName))
            {
                return _dbaRepository[0].Dba;
            }

            return _dbaRepository.First(x => x.DatabaseInternalName.Equals(databaseInternalName)).Dba;
        }

        /// <summary>
        /// Uses the same lookup rule as GetDba and returns the reduced-image flag recorded when the
        /// database was opened.
        /// </summary>
        private bool GetUseReducedImages(string databaseInternalName)
        {
            if (string.IsNullOrWhiteSpace(databaseInternalName))
            {
                return _dbaRepository[0].UseReducedImages;
            }

            return _dbaRepository.First(x => x.DatabaseInternalName.Equals(databaseInternalName)).UseReducedImages;
        }

        private void InvokeArticlesRead()
        {
            ArticlesRead.Invoke();
        }
    }
}
