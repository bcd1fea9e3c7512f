using System.Collections.Generic;

namespace BarcodeLib
{
	/// <summary>
	/// Provides members which allow further decoration of the base barcode class.
	/// </summary>
	interface IBarcode
	{
		/// <summary>
		/// Encoded_Value, RawData and Errors are the read-only results an encoder exposes after
		/// encoding.
		/// </summary>
		string Encoded_Value { get; }
		string RawData { get; }
		List<string> Errors { get; }
	}
}
