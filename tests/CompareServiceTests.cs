/*
 * Checks that CompareService.IsZero and IsNotZero give opposite answers for null and for values
 * just inside and just outside 0.0001 on either side of zero.
 */
using Dial.PlugIns.Standard.Offline.Services;
using Xunit;

namespace Dial.PlugIns.Standard.Offline.Tests;

public class CompareServiceTests
{
    [Theory]
    [InlineData(null, true)]
    [InlineData(0.0001, true)]
    [InlineData(-0.0001, true)]
    [InlineData(0.00011, false)]
    [InlineData(-0.00011, false)]
    public void IsZeroAndIsNotZeroMeetAtTheTolerance(double? value, bool zero)
    {
        var service = new CompareService();

        Assert.Equal(zero, service.IsZero(value));
        Assert.Equal(!zero, service.IsNotZero(value));
    }
}
