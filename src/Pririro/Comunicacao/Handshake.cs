namespace Pririro.Comunicacao
{
    /// <summary>
    /// Controle de fluxo da porta serial; cada valor são os bits que ele liga no Bitfield do DCB.
    /// </summary>
    internal enum Handshake
    {
        NONE = 0,
        /// <summary>
        /// fOutxDsrFlow (0x08), a escrita espera o DSR, e fDtrControl em DTR_CONTROL_HANDSHAKE
        /// (0x20).
        /// </summary>
        DTR_DSR = 0x28
    }
}
