namespace BarcodeLib
{
	/// <summary>
	/// Where the barcode should be drawn within the cell (BarWidth x BarHeight) area.
	/// </summary>
	public enum AlignmentPositions : int
	{
		/// <summary>
		/// Place the barcode in the center of the printing area.
		/// </summary>
		CENTER,
		/// <summary>
		/// Place the barcode on the left side of the printing area.
		/// </summary>
		LEFT,
		/// <summary>
		/// Place the barcode on the right side of the printing area.
		/// </summary>
		RIGHT
	}
}
