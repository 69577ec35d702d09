/*
 * Backs the details page for one article: it holds the article, a key/value table of its details
 * built once at construction, and commands for sending, three exports and going back. Each of the
 * four action commands first runs its action through the database access or an Exporter and then
 * records a statistic entry for it. The back command only raises Close, which
 * ArticleSearchViewModel handles by setting its ArticleDetails to null. Export button visibilities
 * are read from the configuration once and raise no change notification.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Dial.Css.Api.Client.PlugIns.Enums;
using Dial.PlugInComponents.Model;
using Dial.PlugIns.Standard.Offline.Export;
using Dial.PlugIns.Backend.ArticleDetails;
using Dial.PlugIns.Backend.Abstractions.ArticleDetails;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Abstractions;

namespace Dial.PlugIns.Standard.Offline.ViewModel
{
    using Controller = Dial.PlugIns.Standard.Offline.Abstractions.Controller;

    public class ArticleDetailsViewModel : ViewModelBase
    {
        private readonly IDatabaseAccess _databaseAccess;
        private readonly Controller.IStatisticsController _statisticsController;
        private readonly Export.Exporter _exporter;

        public ICommand BackCommand { get; set; }

        public ICommand SendToDialuxCommand { get; set; }

        public ICommand ExportPhotometryCommand { get; set; }

        public ICommand ExportIesXmlCommand { get; set; }

        public ICommand ExportDataSheetCommand { get; set; }

        /// <summary>
        /// These three visibilities are plain auto-properties set once in the constructor, so the
        /// view does not see later changes to them.
        /// </summary>
        public Visibility ExportIesXmlVisibility { get; set; }

        public Visibility ExportPhotometryVisibility { get; set; }

        public Visibility ExportPdfVisibility { get; set; }

        public Article Article { get; set; }

        public Dictionary<string, string> ArticleDetails { get; set; }

        public event Action Close;

        /// <summary>
        /// Supplies the default ArticleDetailsGenerator; the second constructor takes the generator
        /// as a parameter so another one can be passed in.
        /// </summary>
        public ArticleDetailsViewModel(IDatabaseAccess databaseAccess, Article article, LocalizedConfiguration config, Controller.ILoggingController loggingController, Controller.IStatisticsController statisticsController, bool demoMode) : this(databaseAccess, article, config, loggingController, statisticsController, new ArticleDetailsGenerator(), demoMode)
        {
        }
        public ArticleDetailsViewModel(IDatabaseAccess databaseAccess, Article article, LocalizedConfiguration config, Controller.ILoggingController loggingController, Controller.IStatisticsController statisticsController, IArticleDetailsGenerator articleDetailsGenerator, bool demoMode)

        {
            _databaseAccess = databaseAccess;
            // Only the statistics controller is checked for null; a null database access reaches
            // SendToDialux, where the null-conditional call skips it.
            _statisticsController = statisticsController ?? throw new ArgumentNullException(nameof(statisticsController));
            // Each details page builds its own Exporter from the same database access,
            // configuration, logging controller and demo flag.
            _exporter = new Exporter(databaseAccess, config, loggingController, demoMode);
            Article = article;
            InitializeCommands();
            // The senses differ: IES/XML export is shown only when the config turns UniXml export
            // on, while photometry and PDF export are shown unless the config disables them.
            ExportIesXmlVisibility = config.IsUsingUniXmlExport ? Visibility.Visible : Visibility.Collapsed;
            ExportPhotometryVisibility = config.PhotometryExportDisabled ? Visibility.Collapsed : Visibility.Visible;
            ExportPdfVisibility = config.PdfExportDisabled ? Visibility.Collapsed : Visibility.Visible;
            // Needs Article to be set first, which it is above.
            ArticleDetails = articleDetailsGenerator.GetArticleDetails(Article, config);
        }

        private void InitializeCommands()
        {
            // Ignores its parameter and only raises Close.
            BackCommand = new RelayCommand(x => { InvokeClose(); });
            SendToDialuxCommand = new RelayCommand(param => SendToDialux());
            ExportPhotometryCommand = new RelayCommand(param => ExportPhotometry());
            ExportIesXmlCommand = new RelayCommand(param => ExportIesXml());
            ExportDataSheetCommand = new RelayCommand(param => ExportDatasheet());
        }

        private void SendToDialux()
        {
            // The action runs before the statistic entry, so if it throws, no entry is recorded;
            // the same order holds for the three exports.
            _databaseAccess?.SendToDialux(Article);
            _statisticsController?.SendStatisticEntry(PlugInAction.SendToDialux, Article);
        }

        private void ExportPhotometry()
        {
            _exporter?.ExportPhotometry(Article);
            _statisticsController?.SendStatisticEntry(PlugInAction.ExportPhotometry, Article);
        }

        private void ExportIesXml()
        {
            _exporter?.ExportIesXml(Article);
            _statisticsController?.SendStatisticEntry(PlugInAction.ExportIesXml, Article);
        }

        private void ExportDatasheet()
        {
            _exporter?.ExportDatasheet(Article);
            // Datasheet export is recorded under the ExportPdf action.
            _statisticsController?.SendStatisticEntry(PlugInAction.ExportPdf, Article);
        }

        private void InvokeClose()
        {
            Close?.Invoke();
        }
    }
}
