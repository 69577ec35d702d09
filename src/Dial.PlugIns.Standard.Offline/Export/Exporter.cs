/*
 * Exports a single article as photometry files, IES TM-33 XML files or a PDF datasheet. Each
 * export resolves the article's DBA through IDatabaseAccess, loads the luminaire from the file
 * cache and hands it to the matching exporter library. The datasheet export is delegated to
 * PdfExporter. In demo mode, photometry and datasheet exports write embedded sample files instead,
 * and the XML export does nothing. Failures inside the try blocks are logged instead of rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Dial.FilepathGenerator.GenerationPattern;
using Dial.FilepathGenerator.GenerationPattern.Enums;
using Dial.IESTM33.Parsing;
using Dial.PhotometryExport.Export;
using Dial.PhotometryExport.Gui;
using Dial.PhotometryExport.Import.Structure;
using Dial.PhotometryExport.PhotometrySuiteWrapping;
using Dial.PhotometryExport.PhotometrySuiteWrapping.Abstractions;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Abstractions;
using Dial.PlugIns.Standard.Offline.Abstractions.Controller;
using Dial.PlugIns.Standard.Offline.Properties;
using Ookii.Dialogs.Wpf;

namespace Dial.PlugIns.Standard.Offline.Export
{
    public class Exporter
    {
        private readonly IDatabaseAccess _databaseAccess;
        private readonly Dial.Infrastructure.Logging.ILogger _logger;
        private readonly bool _demoMode;
        private readonly PdfExporter _pdfExporter;

        public Exporter(IDatabaseAccess databaseAccess, LocalizedConfiguration config, ILoggingController loggingController, bool demoMode)
        {
            _databaseAccess = databaseAccess;
            _demoMode = demoMode;
            _logger = loggingController.Factory.CreateForType<Exporter>();
            // The PDF exporter shares the same data access, configuration and demo flag.
            _pdfExporter = new PdfExporter(_databaseAccess, config, loggingController, _demoMode);
        }

        /// <summary>
        /// Exports the photometry files of the given article
        /// </summary>
        /// <param name="article">The article which photometry files should be exported</param>
        public void ExportPhotometry(Article article)
        {
            try
            {
                var dlg = new PhotometryExportDialog(false);
                // A dialog that returns false or null exports nothing.
                if (dlg.ShowDialog().GetValueOrDefault())
                {
                    using (new WaitCursor())
                    {
                        if (_demoMode)
                        {
                            // The dialog's choices are read back from static properties after it
                            // closes, so they hold the values of the last accepted dialog.
                            ExportDemoPhotometries(PhotometryExportDialog.ExportFileTypes, PhotometryExportDialog.ExportPath);
                        }
                        else
                        {
                            using (new Structure.ProcessManagement.SingleCoreMode())
                            {
                                var dba = _databaseAccess.GetDba(article.Database.InternalName);
                                if (dba == null)
                                {
                                    _logger.Error("Cannot get dba");
                                    return;
                                }

                                var structureArticle = dba.GetLuminaireUsingFileCache(article.NodeId);

                                var importer = new Importer();

                                // Output file names are built from the manufacturer followed by
                                // the article number, joined with the EmptySpace separator.
                                var pattern = new FilenamePattern();
                                pattern.Separator = SeparatorOptions.EmptySpace;
                                pattern.PatternOptions.Add(new PatternFragment(DynamicPatternOptions.Manufacturer));
                                pattern.PatternOptions.Add(new PatternFragment(DynamicPatternOptions.ArticleNumber));
                                
                                // The importer turns the luminaire into the photometries for the
                                // chosen file types, target folder and rotation angle.
                                // PhotometryExporter then writes them.
                                var photometryToExport = importer.Parse(structureArticle,
                                                                        PhotometryExportDialog.ExportFileTypes,
                                                                        pattern,
                                                                        PhotometryExportDialog.ExportPath,
                                                                        PhotometryExportDialog.RotationAngle);

                                var exporter = new PhotometryExporter(new PhotometrySuiteWrapper());
                                exporter.ExportFiles(photometryToExport);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error("Can't export photometry. " + e.Message);
            }
        }

        /// <summary>
        /// Ldt or Ies writes the matching single sample, and any other file type choice writes
        /// both. Existing files of the same name in the export folder are overwritten.
        /// </summary>
        private static void ExportDemoPhotometries(PhotometryExport.Model.Enumerations.FileType fileType, string exportPath)
        {
            var demoPhotometry = new Dictionary<string, byte[]>();

            if (fileType == PhotometryExport.Model.Enumerations.FileType.Ldt)
            {
                demoPhotometry.Add("DemoLdt.ldt", Resources.Resource.DemoLdt);
            }
            else if (fileType == PhotometryExport.Model.Enumerations.FileType.Ies)
            {
                demoPhotometry.Add("DemoIes.ies", Resources.Resource.DemoIes);
            }
            else
            {
                demoPhotometry.Add("DemoLdt.ldt", Resources.Resource.DemoLdt);
                demoPhotometry.Add("DemoIes.ies", Resources.Resource.DemoIes);
            }

            if (demoPhotometry.Any())
            {
                foreach (var photometry in demoPhotometry)
                {
                    File.WriteAllBytes(System.IO.Path.Combine(exportPath, photometry.Key), photometry.Value);
                }
            }
        }

        /// <summary>
        /// Exports the article as an ies xml file
        /// </summary>
        /// <param name="article">The article which ies xml should be exported</param>
        public void ExportIesXml(Article article)
        {
            // Demo mode returns at once, so no XML is written.
            if (_demoMode)
            {
                return;
            }

            using (new WaitCursor())
            {
                var dba = _databaseAccess.GetDba(article.Database.InternalName);
                if (dba == null)
                {
                    _logger.Error("Cannot get dba");
                    return;
                }
                var exporter = new IESTM33Exporter(dba);

                var dlg = new VistaFolderBrowserDialog();
                // The folder dialog opens at the last used export folder, which is stored again
                // only after a successful export.
                dlg.SelectedPath = Settings.Default.ExportPathIesXmls;
                if (dlg.ShowDialog() == false)
                {
                    return;
                }

                try
                {
                    var luminaireToExport =
                        dba.GetLuminaireUsingFileCache(article.NodeId, _databaseAccess.LanguageId).Clone() as Structure.Article;

                    // Naming template passed to the exporter, made of article name, article number
                    // and lamp name placeholders.
                    var fileNamingTemplate = "<Article_Name> <Article_Number> <Lamp_Name>";

                    exporter.ExportIESTM33s(luminaireToExport, dlg.SelectedPath, fileNamingTemplate);

                    Settings.Default.ExportPathIesXmls = dlg.SelectedPath;
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    _logger.Error("Can't export IES XML. " + e.Message);
                }
                finally
                {
                    // A full garbage collection and a wait for pending finalizers run after every
                    // attempt, whether or not it succeeded.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
        }

        /// <summary>
        /// Exports the article as a datasheet
        /// </summary>
        /// <param name="article">The article which datasheet should be exported</param>
        public void ExportDatasheet(Article article)
        {
            _pdfExporter.ExportDatasheet(article);
        }
    }
}
