using System.Security.Cryptography;
using ShareMouseUtility.Security;
using Xunit;

public class ShareMouseUtilityTests
{
    private static (string pub, string priv) NewKeyPair()
    {
        using RSACryptoServiceProvider rsa = RSAUtil.GenRsaKey();
        return (rsa.ToXmlString(false), rsa.ToXmlString(true));
    }

    [Fact]
    public void SessionKeyWrappedWithRsaCarriesAesMessages()
    {
        var (pub, priv) = NewKeyPair();
        var sender = new AesHandler();
        var receiver = new AesHandler();

        byte[] wrapped = sender.EncryptSessionKey(pub);

        Assert.True(receiver.DecryptSessionKey(wrapped, priv));
        Assert.Equal("move 10,20", receiver.Decrypt(sender.Encrypt("move 10,20")));
        Assert.Equal("ack", sender.Decrypt(receiver.Encrypt("ack")));
    }

    [Fact]
    public void WrongKeyOrTamperedMessageGivesNoPlainText()
    {
        var (pub, _) = NewKeyPair();
        var (_, otherPriv) = NewKeyPair();
        var sender = new AesHandler();
        byte[] wrapped = sender.EncryptSessionKey(pub);
        string cipher = sender.Encrypt("secret");

        var wrongKey = new AesHandler();
        Assert.False(wrongKey.DecryptSessionKey(wrapped, otherPriv));
        Assert.Equal(string.Empty, wrongKey.Decrypt(cipher));

        byte[] bytes = System.Convert.FromBase64String(cipher);
        string truncated = System.Convert.ToBase64String(bytes, 0, bytes.Length - 1);
        Assert.Equal(string.Empty, sender.Decrypt(truncated));
    }
}
