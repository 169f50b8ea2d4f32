/*
 * Declares a class with only a private constructor and no other members.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class PackedScaleRightShifter
	{
		private PackedScaleRightShifter()
		{
		}
	}
}
