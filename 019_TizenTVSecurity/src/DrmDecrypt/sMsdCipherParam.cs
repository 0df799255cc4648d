/*
 * Describes one cipher operation as a struct laid out sequentially with 8-byte packing to match a
 * native layout; the Description attribute names a shared library and a size-query function.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Tizen.TV.Security.DrmDecrypt
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [Description("@So : /usr/lib/libdrmdecrypt.so@" +
                 "Function : get_size_of_msd_cipher_param_s")]
    public struct sMsdCipherParam
    {
        public eMsdCipherAlgorithm algorithm;
        public eMsdMediaFormat format;
        public eMsdCipherPhase phase;
        public bool buseoutbuf;
        /// <summary>
        /// Raw pointers need unsafe code; each one is paired with the uint length field declared
        /// right after it.
        /// </summary>
        public unsafe byte* pkid;
        public uint ukidlen;
        public unsafe byte* pdata;
        public uint udatalen;
        public unsafe byte* poutbuf;
        public uint uoutbuflen;
        public unsafe byte* piv;
        public uint uivlen;
        public IntPtr psubdata;
        public IntPtr psplitoffsets;
        public bool busepattern;
        public uint uCrypt_byte_block;
        public uint uSkip_byte_block;
    }
}
