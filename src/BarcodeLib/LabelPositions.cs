namespace BarcodeLib
{
	/// <summary>
	/// Where the label text should be drawn relative to the barcode.
	/// </summary>
	public enum LabelPositions : int
	{
		/// <summary>
		/// The values are numbered from zero in this order, so adding or moving members changes
		/// stored integer values.
		/// </summary>
		TOPLEFT,
		TOPCENTER,
		TOPRIGHT,
		BOTTOMLEFT,
		BOTTOMCENTER,
		BOTTOMRIGHT
	}
}
