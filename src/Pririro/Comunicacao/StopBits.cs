namespace Pririro.Comunicacao
{
    /// <summary>
    /// Bits de parada, com o código Win32 do campo StopBits do DCB (0 é um bit de parada).
    /// </summary>
    internal enum StopBits
    {
        ONE = 0
    }
}
