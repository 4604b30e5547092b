using System.Collections.ObjectModel;
using Operate.Common;
using Xunit;

namespace OperateCommon.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void ValueLosesItsUnitAndEnumItemsCompareInOrder()
        {
            Assert.Equal("-25,0", Utilities.GetValueWithoutUnit("-25,0 Hz"));
            Assert.Equal("10", Utilities.GetValueWithoutUnit("10"));
            Assert.Equal(string.Empty, Utilities.GetValueWithoutUnit(null));

            var items = new Collection<string> { "Off", "On" };
            Assert.True(Utilities.AreEnumItemsEqual(items, new Collection<string> { "Off", "On" }));
            Assert.False(Utilities.AreEnumItemsEqual(items, new Collection<string> { "On", "Off" }));
            Assert.False(Utilities.AreEnumItemsEqual(null, null));
        }
    }
}
