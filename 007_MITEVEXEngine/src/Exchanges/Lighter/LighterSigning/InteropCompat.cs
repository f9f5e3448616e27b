using System.Runtime.InteropServices;
using System.Text;

namespace MITEVEX.Engine.Exchanges.Lighter.LighterSigning;

/// <summary>
/// Interop members of newer .NET that .NET Framework 4.8 lacks, used by the platform signers.
/// </summary>
internal static class InteropCompat
{
	extension(Marshal)
	{
		/// <summary>
		/// Reads a NUL-terminated UTF-8 string; a zero pointer gives null.
		/// </summary>
		public static string? PtrToStringUTF8(nint ptr)
		{
			if (ptr == IntPtr.Zero) return null;
			int length = 0;
			while (Marshal.ReadByte(ptr, length) != 0) length++;
			byte[] bytes = new byte[length];
			Marshal.Copy(ptr, bytes, 0, length);
			return Encoding.UTF8.GetString(bytes);
		}
	}

	extension(nint)
	{
		public static nint Zero => IntPtr.Zero;
	}
}
