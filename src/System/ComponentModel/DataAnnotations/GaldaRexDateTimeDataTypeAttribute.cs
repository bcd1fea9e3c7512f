namespace System.ComponentModel.DataAnnotations
{
	/// <summary>
	/// Marks a date and time value. The base class makes no DisplayFormat for DataType.DateTime, so
	/// this one does; EntityHelper writes the current culture's date and time pattern into it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
	public class GaldaRexDateTimeDataTypeAttribute : DataTypeAttribute
	{
		public GaldaRexDateTimeDataTypeAttribute()
			: base(DataType.DateTime)
		{
			DisplayFormat = new DisplayFormatAttribute();
		}
	}
}
