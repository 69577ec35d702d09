/*
 * Treats values within ±0.0001 as zero; a null value counts as zero for IsZero and as not non-zero
 * for IsNotZero.
 */
using Dial.PlugIns.Standard.Offline.Abstractions;

namespace Dial.PlugIns.Standard.Offline.Services;

public class CompareService : ICompareService
{
    public bool IsZero(double? value)
    {
        if (!value.HasValue)
        {
            return true;
        }

        double v = value.Value;
        // Bounds are inclusive: 0.0001 is zero, 0.00011 is not.
        return v is >= -0.0001 and <= 0.0001;
    }

    public bool IsNotZero(double? value)
    {
        if (!value.HasValue)
        {
            return false;
        }

        double v = value.Value;
        return v is < -0.0001 or > 0.0001;
    }
}
