/*
 * Decides whether the plug-in may run for the configured manufacturer by asking the license
 * validator two things: whether the manufacturer holds a membership, and whether the catalogue may
 * be used in the user's country. The membership check requires an offer for luminaires or lamps
 * first, then a silver or gold level. The country check first resolves the user's country with an
 * HTTP geolocation request. It keeps the last successful code in user settings and falls back to
 * it when the request throws. Each failing check shows a warning message box and returns false.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dial.DCF.LicenseValidator;
using Dial.Infrastructure.Logging;
using Dial.PlugIns.Models;
using Dial.PlugIns.Standard.Offline.Abstractions;
using Dial.PlugIns.Standard.Offline.Properties;
using Dial.PlugInComponents.Translations;
using Newtonsoft.Json;

namespace Dial.PlugIns.Standard.Offline.LicenseHandling;

    /// <summary>
    /// Responsible for checking if the manufacturer has a valid license.
    /// </summary>
    public class LicenseChecker : ILicenseChecker
    {
        private IMessageBoxService _messageBoxService;
        private ILogger _logger;
        private LocalizedConfiguration _localizedConfiguration;
        private IDcfLicenseValidator _dcfLicenseValidator;
        /// <summary>
        /// Used only by GetCurrentCountryCode, which sets its base address and authorization header
        /// right before the request.
        /// </summary>
        private HttpClient _client;

        public LicenseChecker(
            IMessageBoxService messageBoxService,
            ILogger logger,
            LocalizedConfiguration localizedConfiguration,
            IDcfLicenseValidator dcfLicenseValidator,
            HttpClient client)
        {
            _messageBoxService = messageBoxService;
            _logger = logger;
            _localizedConfiguration = localizedConfiguration;
            _dcfLicenseValidator = dcfLicenseValidator;
            _client = client;
        }

        /// <summary>
        /// Convenience constructor: builds the validator from a fixed plug-in name, the
        /// configuration's DcfGuid and the same logger, and creates a new HttpClient.
        /// </summary>
        public LicenseChecker(
            IMessageBoxService messageBoxService,
            ILogger logger,
            LocalizedConfiguration localizedConfiguration)
            : this(
                 messageBoxService,
                 logger,
                 localizedConfiguration,
                 new DcfLicenseValidator(
                    "Standard Offline PlugIn",
                     localizedConfiguration.DcfGuid,
                    logger),
                new HttpClient())
        {
        }

        /// <summary>
        /// Checks if the manufacturer has a valid silver or gold membership. If no license is found,
        /// a MessageBox is opened with a error message.
        /// </summary>
        /// <returns>True, if the manufacturer has a valid license for this plugin, otherwise false.</returns>
        public bool ManufacturerHasValidLicense()
        {
            string opkName = _localizedConfiguration.ManufacturerOpkName;

            // First gate: without an offer for luminaires or lamps the manufacturer counts as a
            // non-member, and the silver/gold check below is never reached.
            if (!_dcfLicenseValidator.LicenseContainsOfferLuminaireOrOfferLamp(opkName))
            {
                _messageBoxService.Show(
                      string.Format(Translations.MembershipExpiredText, opkName),
                      Translations.MembershipExpiredTitle,
                      MessageBoxButtons.OK,
                      MessageBoxIcon.Warning);

                _logger.Error("Manufacturer is no DIALux Member.");
                return false;
            }

            // Either level is enough; the license is rejected only when both queries return false.
            // Example: silver false, gold true → true is returned.
            bool isSilver = _dcfLicenseValidator.LicenseContainsIsSilver(opkName);
            bool isGold = _dcfLicenseValidator.LicenseContainsIsGold(opkName);
            if (!isSilver && !isGold)
            {
                _messageBoxService.Show(
                      string.Format(Translations.MembershipSilverExpiredText, opkName),
                      Translations.MembershipExpiredTitle,
                      MessageBoxButtons.OK,
                      MessageBoxIcon.Warning);

                _logger.Error("Manufacturer has no valid license");
                return false;
            }

            return true;
        }

        public bool CatalogueCanBeUsedInCurrentCountry()
        {
            string? manufacturerOpkName = _localizedConfiguration.ManufacturerOpkName;
            // Runs the async lookup on the thread pool and blocks on Result, so the caller waits
            // for the request or its fallback; exceptions are already caught inside
            // GetCurrentCountryCode.
            string userCountry = Task.Run(GetCurrentCountryCode).Result;
            // An empty or whitespace country (lookup failed and nothing saved) skips the license
            // query and allows the catalogue; only a known country missing from the license blocks
            // it.
            if (!string.IsNullOrWhiteSpace(userCountry) && !_dcfLicenseValidator.LicenseContainsCountry(manufacturerOpkName, userCountry))
            {
                _messageBoxService.Show(
                    Translations.CannotUseCatalogueInYourCountry,
                    _localizedConfiguration.ManufacturerDisplayName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// On success the code is saved to settings and returned. On any exception the saved value
        /// is returned, or an empty string when none was ever saved.
        /// </summary>
        private async Task<string> GetCurrentCountryCode()
        {
            try
            {
                using var httpClient = _client;
                httpClient.BaseAddress = new Uri("https://geo-lookup.example");
                httpClient.DefaultRequestHeaders.Add("Authorization", "Basic <BASIC_AUTH_CREDENTIALS>");

                string result = await httpClient.GetStringAsync("/v1/Geolocation/Country");
                // A body that deserializes to null yields the fixed fallback code, which is then
                // saved like a real result.
                string countryCode = JsonConvert
                    .DeserializeObject<GeolocationResult>(result)?
                    .Iso3166Alpha2 ?? "en-GB";

                SaveLastUserCountryToSettings(countryCode);
                return countryCode;
            }
            catch (Exception)
            {
                return string.IsNullOrWhiteSpace(GetLastUserCountryFromSettings())
                    ? string.Empty
                    : GetLastUserCountryFromSettings();
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace the settings persistence; Save keeps the value for
        /// later runs whose lookup fails.
        /// </summary>
        protected virtual void SaveLastUserCountryToSettings(string country)
        {
            Settings.Default.LastUserCountry = country;
            Settings.Default.Save();
        }

        protected virtual string GetLastUserCountryFromSettings()
        {
            return Properties.Settings.Default.LastUserCountry;
        }
    }

    /// <summary>
    /// JSON target for the geolocation response; only Iso3166Alpha2 is read, and it stays empty
    /// when the response lacks that field.
    /// </summary>
    internal class GeolocationResult
    {
        public string Iso3166Alpha2 { get; set; } = string.Empty;
    }
