/*
 * Writes an article's PDF datasheet. ExportDatasheet asks for a target file and resolves the
 * article's DBA. It builds manufacturer details from the localized configuration, with the logo as
 * Base64 text. It then loads and clones the luminaire in the current language, and PdfCreator
 * writes the file, which is opened with the shell's default handler. In demo mode, an embedded
 * sample PDF is saved and opened instead.
 */
using System;
using System.Reflection;
using Dial.Infrastructure.Logging;
using Dial.PlugIns.Models;
using System.Windows.Forms;
using Dial.PlugIns.Standard.Offline.Abstractions;
using Dial.PlugIns.Standard.Offline.Abstractions.Controller;
using PdfDocument.Model;
using Stream = System.IO.Stream;

namespace Dial.PlugIns.Standard.Offline.Export;

internal class PdfExporter
{
    private readonly IDatabaseAccess _databaseAccess;
    private readonly LocalizedConfiguration _config;
    private readonly bool _demoMode;
    private readonly ILogger _logger;

    public PdfExporter(IDatabaseAccess databaseAccess, LocalizedConfiguration config,
        ILoggingController loggingController, bool demoMode)
    {
        _databaseAccess = databaseAccess;
        _config = config;
        _demoMode = demoMode;
        _logger = loggingController.Factory.CreateForType<PdfExporter>();
    }

    public void ExportDatasheet(PlugInComponents.Model.Article article)
    {
        using (new WaitCursor())
        {
            // Demo mode returns before any file dialog for the article or any database access.
            if (_demoMode)
            {
                ExportDemoDatasheet();
                return;
            }

            var filename = GetFileNameFromDialog(article.Name, article.Number, "PDF file (*.pdf)|*.pdf");
            // An empty name means the save dialog was cancelled.
            if (string.IsNullOrWhiteSpace(filename))
            {
                return;
            }

            var dba = _databaseAccess.GetDba(article.Database.InternalName);
            if (dba == null)
            {
                _logger.Error("Cannot get dba");
                return;
            }
            var manufacturerInfo = GetManufacturerInfo();
            var creator = new PdfDocument.StructureArticle.PdfCreator(dba, manufacturerInfo, _logger);

            using (new Structure.ProcessManagement.SingleCoreMode())
            {
                try
                {
                    var filledArticle = _demoMode
                        ? Structure.Helper.Deserialize(Resources.Resource.DemoArticle) as Structure.Article
                        : dba.GetLuminaireUsingFileCache(article.NodeId, _databaseAccess.LanguageId).Clone() as
                            Structure.Article;

                    // These flags tell the creator whether the configuration names the first and
                    // second groups; a blank display name counts as missing.
                    var hasGroup1Name = !string.IsNullOrWhiteSpace(_config.Group1DisplayName);
                    var hasGroup2Name = !string.IsNullOrWhiteSpace(_config.Group2DisplayName);
                    creator.CreatePdf(filledArticle, _databaseAccess.LanguageId, filename, hasGroup1Name, hasGroup2Name);

                    // UseShellExecute must be true on .NET Core and later for Process.Start to
                    // open a document with its associated application.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo {FileName = filename, UseShellExecute = true});
                }
                catch (Exception e)
                {
                    // Any failure while loading or writing shows a translated message and logs the
                    // error, and the file is not opened.
                    System.Windows.Forms.MessageBox.Show(PlugInComponents.Translations.Translations.CantExportDatasheet);
                    _logger.Error("Can't export datasheet. " + e.Message);
                }
            }
        }
    }

    private static void ExportDemoDatasheet()
    {
        using var sfd = new SaveFileDialog {FileName = "DemoDatasheet", AddExtension = true, Filter = "PDF file (*.pdf)|*.pdf"};
        if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            System.IO.File.WriteAllBytes(sfd.FileName, Resources.Resource.DemoDatasheet);

            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(sfd.FileName) {UseShellExecute = true});
        }
    }

    /// <summary>
    /// Manufacturer fields come straight from the localized configuration, with the website link
    /// used as the URL.
    /// </summary>
    private PdfManufacturerInfo GetManufacturerInfo()
    {
        return new PdfManufacturerInfo
        {
            ManufacturerName = _config.ManufacturerNamePdf,
            ManufacturerAddress = _config.ManufacturerAddress,
            ManufacturerMail = _config.ManufacturerMail,
            ManufacturerPhone = _config.ManufacturerPhone,
            ManufacturerUrl = _config.WebsiteLink,
            PdfLogo = GetPdfLogoAsBase64()
        };
    }

    private string GetPdfLogoAsBase64()
    {
        if (_demoMode)
        {
            // InsertLineBreaks breaks the Base64 text every 76 characters.
            return Convert.ToBase64String(
                System.IO.File.ReadAllBytes(System.IO.Path.Combine(
                    System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty,
                    "Config/PDFLogo.png")),
                Base64FormattingOptions.InsertLineBreaks);
        }

        // Outside demo mode the logo is the embedded image resource, converted to its encoded
        // bytes. A null result gives an empty string.
        var converter = new System.Drawing.ImageConverter();
        byte[] pdfLogoBytes = (byte[])converter.ConvertTo(Resources.Resource.PDFLogo, typeof(byte[]));
        if (pdfLogoBytes == null)
        {
            return string.Empty;
        }

        return Convert.ToBase64String(pdfLogoBytes, Base64FormattingOptions.InsertLineBreaks);
    }

    private static string GetFileNameFromDialog(string articleName, string articleNumber, string fileFilter)
    {
        // The suggested name is the article number, an underscore and the article name, with
        // unusable characters removed. AddExtension appends .pdf when the user leaves it out.
        using var sfd = new SaveFileDialog
        {
            FileName = DeleteInvalidCharactersFromFilename(articleNumber + "_" + articleName), AddExtension = true,
            Filter = fileFilter
        };

        if (sfd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        {
            return string.Empty;
        }

        return sfd.FileName;
    }

    /// <summary>
    /// Removes the nine characters Windows forbids in file names and also every space. For example,
    /// number "AB 12" and name "Lamp: X" give "AB 12_Lamp: X", which becomes "AB12_LampX".
    /// </summary>
    private static string DeleteInvalidCharactersFromFilename(string filename)
    {
        filename = filename.Replace("<", "");
        filename = filename.Replace(">", "");
        filename = filename.Replace(":", "");
        filename = filename.Replace("\"", "");
        filename = filename.Replace("/", "");
        filename = filename.Replace("\\", "");
        filename = filename.Replace("|", "");
        filename = filename.Replace("?", "");
        filename = filename.Replace("*", "");
        filename = filename.Replace(" ", "");
        return filename;
    }
}
