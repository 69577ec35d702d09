// Stands in for the licence server client. No licence server can be reached, so every check
// refuses.
using Dial.Infrastructure.Logging;

namespace Dial.DCF.LicenseValidator
{
    public interface IDcfLicenseValidator
    {
        bool LicenseContainsOfferLuminaireOrOfferLamp(string manufacturerOpkName);
        bool LicenseContainsIsSilver(string manufacturerOpkName);
        bool LicenseContainsIsGold(string manufacturerOpkName);
        bool LicenseContainsCountry(string manufacturerOpkName, string countryCode);
    }

    public class DcfLicenseValidator : IDcfLicenseValidator
    {
        private readonly ILogger _logger;

        public DcfLicenseValidator(string application, Guid dcfGuid, ILogger logger)
        {
            _logger = logger;
        }

        public bool LicenseContainsOfferLuminaireOrOfferLamp(string manufacturerOpkName) => Refuse(manufacturerOpkName);

        public bool LicenseContainsIsSilver(string manufacturerOpkName) => Refuse(manufacturerOpkName);

        public bool LicenseContainsIsGold(string manufacturerOpkName) => Refuse(manufacturerOpkName);

        public bool LicenseContainsCountry(string manufacturerOpkName, string countryCode) => Refuse(manufacturerOpkName);

        private bool Refuse(string manufacturerOpkName)
        {
            _logger.Log(LogLevel.Warning, $"No licence server: no licence for {manufacturerOpkName}.");
            return false;
        }
    }
}
