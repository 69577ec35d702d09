/*
 * Declares two yes/no checks: whether the manufacturer's licence is valid, and whether the
 * catalogue may be used in the current country.
 */
namespace Dial.PlugIns.Standard.Offline.Abstractions;

public interface ILicenseChecker
{
    bool ManufacturerHasValidLicense();
    bool CatalogueCanBeUsedInCurrentCountry();
}
