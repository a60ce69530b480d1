using PrisaDex.Common;
using Xunit;

namespace PrisaDex.Tests
{
    public class ConTypeTests
    {
        [Fact]
        public void ToInt32_ReadsNumbersAndFallsBackToZero()
        {
            Assert.Equal(39, ConType.ToInt32("39"));
            Assert.Equal(0, ConType.ToInt32(null));
        }
    }
}
