// Stands in for the photometry export library: the export dialog (it picks a folder and keeps
// the choice in static properties), the importer that names each lamp's stored photometry by the
// pattern, and the exporter that writes the files.
using Dial.FilepathGenerator.GenerationPattern;
using Dial.PhotometryExport.Model.Enumerations;

namespace Dial.PhotometryExport.Model.Enumerations
{
    public enum FileType
    {
        Ldt,
        Ies,
        LdtAndIes
    }
}

namespace Dial.PhotometryExport.Gui
{
    public class PhotometryExportDialog
    {
        public PhotometryExportDialog(bool showRotation)
        {
        }

        public static FileType ExportFileTypes { get; set; } = FileType.LdtAndIes;
        public static string ExportPath { get; set; } = string.Empty;
        public static double RotationAngle { get; set; }

        public bool? ShowDialog()
        {
            var dialog = new Ookii.Dialogs.Wpf.VistaFolderBrowserDialog { SelectedPath = ExportPath };
            var chosen = dialog.ShowDialog();
            ExportPath = dialog.SelectedPath;
            return chosen;
        }
    }
}

namespace Dial.PhotometryExport.Import.Structure
{
    using Dial.PhotometryExport.Export;

    public class Importer
    {
        /// <summary>
        /// Gives one file a lamp whose stored photometry (IES when it starts with "IESNA", else
        /// LDT) is of a chosen type. A second file of the same name gets the lamp's index.
        /// </summary>
        public List<PhotometryFile> Parse(global::Structure.Article article, FileType fileTypes, FilenamePattern pattern,
            string exportPath, double rotationAngle)
        {
            var files = new List<PhotometryFile>();
            for (var i = 0; i < article.Lamps.Count; i++)
            {
                var lamp = article.Lamps[i];
                if (lamp.Photometry == null)
                {
                    continue;
                }

                var type = System.Text.Encoding.ASCII.GetString(lamp.Photometry.Take(5).ToArray()) == "IESNA" ? FileType.Ies : FileType.Ldt;
                if (fileTypes != FileType.LdtAndIes && fileTypes != type)
                {
                    continue;
                }

                var name = pattern.CreateFileName(article) + (type == FileType.Ies ? ".ies" : ".ldt");
                if (files.Any(f => Path.GetFileName(f.Path) == name))
                {
                    name = $"{Path.GetFileNameWithoutExtension(name)} {i + 1}{Path.GetExtension(name)}";
                }

                files.Add(new PhotometryFile { Path = Path.Combine(exportPath, name), Content = lamp.Photometry });
            }

            return files;
        }
    }
}

namespace Dial.PhotometryExport.PhotometrySuiteWrapping.Abstractions
{
    using Dial.PhotometryExport.Export;

    public interface IPhotometrySuiteWrapper
    {
        byte[] Prepare(PhotometryFile file);
    }
}

namespace Dial.PhotometryExport.PhotometrySuiteWrapping
{
    using Dial.PhotometryExport.Export;
    using Dial.PhotometryExport.PhotometrySuiteWrapping.Abstractions;

    /// <summary>
    /// Plain stand-in for the photometry suite: the stored photometry is written as it is, unrotated.
    /// </summary>
    public class PhotometrySuiteWrapper : IPhotometrySuiteWrapper
    {
        public byte[] Prepare(PhotometryFile file) => file.Content;
    }
}

namespace Dial.PhotometryExport.Export
{
    using Dial.PhotometryExport.PhotometrySuiteWrapping.Abstractions;

    public class PhotometryFile
    {
        public string Path { get; set; }
        public byte[] Content { get; set; }
    }

    public class PhotometryExporter
    {
        private readonly IPhotometrySuiteWrapper _wrapper;

        public PhotometryExporter(IPhotometrySuiteWrapper wrapper)
        {
            _wrapper = wrapper;
        }

        public void ExportFiles(List<PhotometryFile> files)
        {
            files.ForEach(f => File.WriteAllBytes(f.Path, _wrapper.Prepare(f)));
        }
    }
}
