/*
 * Declares a COM interop view of an imaging interface, bound by its GUID, together with enums and
 * an info struct that its methods use. Each method returns a uint status code and passes data back
 * through out or ref parameters. Calls map to vtable slots in declaration order, so the members
 * must not be reordered.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace System.Drawing
{			
	public enum BufferDisposalFlag
	{
		BufferDisposalFlagNone = 0,
		BufferDisposalFlagGlobalFree = 1,
		BufferDisposalFlagCoTaskMemFree = 2,
		BufferDisposalFlagUnmapView = 3
	}

	public enum InterpolationHint 
	{  
		InterpolationHintDefault = 0,
		InterpolationHintNearestNeighbor = 1,
		InterpolationHintBilinear = 2,
		InterpolationHintAveraging = 3,
		InterpolationHintBicubic = 4
	}

	[ComVisible(true), ComImport(),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	Guid("327ABDA9-072B-11D3-9D7B-0000F81EF32E")]
	public interface IImage {
		
		uint GetPhysicalDimension(out Size size);

		uint GetImageInfo (out ImageInfo info);
		uint SetImageFlags (uint flags);
		uint Draw(IntPtr hdc, ref Rectangle dstRect, IntPtr NULL);

		uint PushIntoSink();

		uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);


	}
  
	public struct ImageInfo 
	{
		public uint GuidPart1;
		public uint GuidPart2;
		public uint GuidPart3;
		public uint GuidPart4;
		public PixelFormatID pixelFormat;
		public uint Width;
		public uint Height;
		public uint TileWidth;
		public uint TileHeight;
		public double Xdpi;
		public double Ydpi;
		public uint Flags;
	}
}
