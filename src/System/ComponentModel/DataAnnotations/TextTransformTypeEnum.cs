/*
 * Text transform kinds; None is the zero value and the default.
 */
namespace System.ComponentModel.DataAnnotations
{
	public enum TextTransformTypeEnum
	{
		None,
		LowerCase,
		UpperCase,
		Capitalized,
		CamelCase
	}
}
