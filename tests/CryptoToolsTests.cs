using iPhoneSyncWR;
using Xunit;

namespace Tests
{
    public class CryptoToolsTests
    {
        // RC4 keyed with the lower-case hex SHA-1 of the key, then base64; no key leaves the value as it is.
        [Fact]
        public void EncryptIsRc4KeyedWithTheHashAndBase64()
        {
            Assert.Equal("L8uwKu4inmxJ", CryptoTools.Encrypt("pässword", "key"));
            Assert.Equal("plain", CryptoTools.Encrypt("plain", ""));
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", CryptoTools.Hash("abc"));
        }
    }
}
