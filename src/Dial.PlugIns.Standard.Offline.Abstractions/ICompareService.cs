/*
 * Declares one check of whether a nullable double is not zero.
 */
namespace Dial.PlugIns.Standard.Offline.Abstractions;

public interface ICompareService
{
    bool IsNotZero(double? value);
}
