/*
 * Mirrors the Win32 LASTINPUTINFO layout: a size field, then the last-input tick count.
 */
namespace Raltato
{
    internal struct LASTINPUTINFO
    {
        public uint cbSize;
        public uint dwTime;
    }
}
