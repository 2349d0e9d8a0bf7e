/*
 * Packs each pixel format into one integer, so a flag is tested with value & flag, and (value >>
 * 8) & 0xFF gives the bits per pixel for every format listed with a size.
 */
namespace System.Drawing
{
	/// <summary>
	/// The imaging library's pixel formats, with their native values: bits per pixel in the second
	/// byte, the format's index in the first, and the flags above them.
	/// </summary>
	public enum PixelFormatID
	{
		PixelFormatIndexed = 0x00010000,
		PixelFormatGDI = 0x00020000,
		PixelFormatAlpha = 0x00040000,
		PixelFormatPAlpha = 0x00080000,
		PixelFormatExtended = 0x00100000,
		PixelFormatCanonical = 0x00200000,
		PixelFormatUndefined = 0,
		PixelFormatDontCare = 0,
		PixelFormat1bppIndexed = 1 | (1 << 8) | PixelFormatIndexed | PixelFormatGDI,
		PixelFormat4bppIndexed = 2 | (4 << 8) | PixelFormatIndexed | PixelFormatGDI,
		PixelFormat8bppIndexed = 3 | (8 << 8) | PixelFormatIndexed | PixelFormatGDI,
		PixelFormat16bppGrayScale = 4 | (16 << 8) | PixelFormatExtended,
		PixelFormat16bppRGB555 = 5 | (16 << 8) | PixelFormatGDI,
		PixelFormat16bppRGB565 = 6 | (16 << 8) | PixelFormatGDI,
		PixelFormat16bppARGB1555 = 7 | (16 << 8) | PixelFormatAlpha | PixelFormatGDI,
		/// <summary>
		/// Example: 8 | (24 &lt;&lt; 8) | 0x00020000 is 0x00021808, whose second byte, 0x18, is 24
		/// bits.
		/// </summary>
		PixelFormat24bppRGB = 8 | (24 << 8) | PixelFormatGDI,
		PixelFormat32bppRGB = 9 | (32 << 8) | PixelFormatGDI,
		PixelFormat32bppARGB = 10 | (32 << 8) | PixelFormatAlpha | PixelFormatGDI | PixelFormatCanonical,
		PixelFormat32bppPARGB = 11 | (32 << 8) | PixelFormatAlpha | PixelFormatPAlpha | PixelFormatGDI,
		PixelFormat48bppRGB = 12 | (48 << 8) | PixelFormatExtended,
		PixelFormat64bppARGB = 13 | (64 << 8) | PixelFormatAlpha | PixelFormatCanonical | PixelFormatExtended,
		PixelFormat64bppPARGB = 14 | (64 << 8) | PixelFormatAlpha | PixelFormatPAlpha | PixelFormatExtended,
		/// <summary>
		/// Max is 15, one above the highest index used, 14, and carries no size or flag bits.
		/// </summary>
		PixelFormatMax = 15
	}
}
