namespace Pririro.Comunicacao
{
    /// <summary>
    /// Bits de dados por caractere, o valor do campo ByteSize do DCB.
    /// </summary>
    internal enum DataBits
    {
        EIGHT = 8
    }
}
