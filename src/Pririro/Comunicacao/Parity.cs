namespace Pririro.Comunicacao
{
    /// <summary>
    /// Paridade da porta serial, com o código Win32 do campo Parity do DCB.
    /// </summary>
    internal enum Parity
    {
        NONE = 0
    }
}
