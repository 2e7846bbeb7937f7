namespace MimeTec.Applications.CEX.CryptoGraphic
{
    /// <summary>The cipher engine a key is made for; stored with the key as a number</summary>
    public enum Algorithms
    {
    }

    /// <summary>The cipher block size a key is made for; stored with the key as a number</summary>
    public enum BlockSizes
    {
    }

    /// <summary>The cipher mode a key is made for; stored with the key as a number</summary>
    public enum CipherModes
    {
        /// <summary>Cipher Block Chaining</summary>
        CBC
    }
}
