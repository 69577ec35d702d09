// Stands in for the catalogue database library (namespace Structure). A catalogue is one
// Catalogue.dxb file, here JSON: status values, files (content and an optional reduced image)
// and luminaires whose lamps name the file that holds their photometry.
using System.Data;
using System.Diagnostics;
using System.Text.Json;

namespace Structure
{
    public class File
    {
        public int NodeId { get; set; }
        public byte[] BinaryContent { get; set; }
        public byte[] ReducedContent { get; set; }
    }

    public class Lamp
    {
        public string Name { get; set; }
        public int PhotometryFile { get; set; }
        public byte[] Photometry { get; set; }
    }

    public class Article : ICloneable
    {
        public int NodeId { get; set; }
        public string Manufacturer { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string Group1 { get; set; }
        public string Group2 { get; set; }
        public List<Lamp> Lamps { get; set; } = new List<Lamp>();

        public object Clone()
        {
            return Helper.Deserialize(Helper.Serialize(this));
        }
    }

    public class Catalogue
    {
        public Dictionary<string, string> Status { get; set; } = new Dictionary<string, string>();
        public List<File> Files { get; set; } = new List<File>();
        public List<Article> Luminaires { get; set; } = new List<Article>();
    }

    public static class Helper
    {
        public static byte[] Serialize(object value)
        {
            return JsonSerializer.SerializeToUtf8Bytes(value);
        }

        public static object Deserialize(byte[] content)
        {
            return JsonSerializer.Deserialize<Article>(content);
        }
    }

    public class DBA
    {
        public enum CacheStrategy
        {
            Global,
            ByLanguage
        }

        private readonly string _path;
        private readonly Dictionary<(int, int), Article> _articleCache = new Dictionary<(int, int), Article>();
        private Catalogue _catalogue;

        public DBA(string path)
        {
            _path = path;
        }

        public bool UseCatalogueCache { get; set; }
        public int ArticleCacheLimit { get; set; }
        public CacheStrategy ArticleCacheStrategy { get; set; }
        public int ItemCacheLimit { get; set; }
        public CacheStrategy ItemCacheStrategy { get; set; }
        public ConnectionState State { get; private set; } = ConnectionState.Closed;

        public void OpenDBConnection()
        {
            _catalogue = JsonSerializer.Deserialize<Catalogue>(System.IO.File.ReadAllBytes(_path));
            State = ConnectionState.Open;
        }

        public void CloseDBConnection()
        {
            _catalogue = null;
            _articleCache.Clear();
            State = ConnectionState.Closed;
        }

        public object GetDatabaseStatus(string key, bool throwWhenMissing)
        {
            if (OpenCatalogue().Status.TryGetValue(key, out var value))
            {
                return value;
            }

            return throwWhenMissing ? throw new KeyNotFoundException(key) : null;
        }

        public bool AreReducedImagesAvailable()
        {
            return OpenCatalogue().Files.Any(f => f.ReducedContent != null);
        }

        public File GetFile(int nodeId)
        {
            var file = FindFile(nodeId);
            return new File { NodeId = nodeId, BinaryContent = file.BinaryContent };
        }

        public File GetReducedImageFile(int nodeId)
        {
            var file = FindFile(nodeId);
            if (file.ReducedContent == null)
            {
                throw new InvalidOperationException($"File {nodeId} has no reduced image.");
            }

            return new File { NodeId = nodeId, BinaryContent = file.ReducedContent };
        }

        public Article GetLuminaireUsingFileCache(int nodeId)
        {
            return GetLuminaireUsingFileCache(nodeId, 0);
        }

        /// <summary>
        /// Returns the cached instance while the cache holds it, so callers that change the
        /// article must clone it first.
        /// </summary>
        public Article GetLuminaireUsingFileCache(int nodeId, int language)
        {
            var key = (nodeId, ArticleCacheStrategy == CacheStrategy.ByLanguage ? language : 0);
            if (UseCatalogueCache && _articleCache.TryGetValue(key, out var cached))
            {
                return cached;
            }

            var stored = OpenCatalogue().Luminaires.FirstOrDefault(l => l.NodeId == nodeId)
                         ?? throw new KeyNotFoundException($"Luminaire {nodeId} is not in {_path}.");
            var article = (Article)stored.Clone();
            foreach (var lamp in article.Lamps.Where(l => l.PhotometryFile != 0))
            {
                lamp.Photometry = FindFile(lamp.PhotometryFile).BinaryContent;
            }

            if (UseCatalogueCache)
            {
                if (_articleCache.Count >= ArticleCacheLimit)
                {
                    _articleCache.Clear();
                }

                _articleCache[key] = article;
            }

            return article;
        }

        private File FindFile(int nodeId)
        {
            return OpenCatalogue().Files.FirstOrDefault(f => f.NodeId == nodeId)
                   ?? throw new KeyNotFoundException($"File {nodeId} is not in {_path}.");
        }

        private Catalogue OpenCatalogue()
        {
            return _catalogue ?? throw new InvalidOperationException("The database connection is closed.");
        }
    }

    public static class ProcessManagement
    {
        /// <summary>
        /// Keeps the process on one processor for its scope and restores the former affinity after.
        /// </summary>
        public sealed class SingleCoreMode : IDisposable
        {
            private readonly IntPtr _affinity;

            public SingleCoreMode()
            {
                var process = Process.GetCurrentProcess();
                _affinity = process.ProcessorAffinity;
                var mask = (long)_affinity;
                process.ProcessorAffinity = (IntPtr)(mask & -mask);
            }

            public void Dispose()
            {
                Process.GetCurrentProcess().ProcessorAffinity = _affinity;
            }
        }
    }
}
