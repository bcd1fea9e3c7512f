namespace BarcodeLib
{
	/// <summary>
	/// Supported output image formats to save the barcode as.
	/// </summary>
	public enum SaveTypes : int
	{
		/// <summary>
		/// Jpeg
		/// </summary>
		JPG,
		/// <summary>
		/// Specifies the bitmap image format.
		/// </summary>
		BMP,
		/// <summary>
		/// Specifies the W3C PNG image format.
		/// </summary>
		PNG,
		/// <summary>
		/// Specifies the GIF image format.
		/// </summary>
		GIF,
		/// <summary>
		/// Specifies the tagged image file format.
		/// </summary>
		TIFF,
		/// <summary>
		/// Specifies that no format was set.
		/// </summary>
		UNSPECIFIED
	}
}
