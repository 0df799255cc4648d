namespace Tizen.TV.System.KeyLockControlMan
{
    /// <summary>The kinds of key lock, as the key-lock library numbers them. Nothing names one.</summary>
    public enum KeyLockType_k
    {
    }
}
