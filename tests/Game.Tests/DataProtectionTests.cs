using Common;
using Xunit;

public class DataProtectionTests
{
    // The level job reads its league lists and block bases through Decrypt with the game's key.
    [Fact]
    public void DecryptWithTheSameKeyGivesTheTextBackAndAnotherKeyDoesNot()
    {
        string text = "[\"1\",\"2\",\"tutorial_1\"]";
        string sealedText = DataProtection.Encrypt(text, "level key");

        Assert.NotEqual(text, sealedText);
        Assert.Equal(text, DataProtection.Decrypt(sealedText, "level key"));
        Assert.NotEqual(text, DataProtection.Decrypt(sealedText, "other key"));
    }
}
