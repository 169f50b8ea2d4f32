/*
 * Ties one program number of a LIA to the current thread's RCB, which JMP1GRCB(0) creates if the
 * thread has none.
 */
namespace Pelvitia.COBOL.Runtime.ProgramControl
{
	// DON'T chage! : 名前空間・クラス名・メンバ名・フィールド名・アセンブリ名。
	// 標準出力も厳格にお願いします。
	public class ILI
	{
		internal int				ILIPNMN;
		internal LIA				ILILIAA;
		internal RCB				ILIRCBA;

		public ILI(int zapgnum, LIA zalia)
		{
			ILIPNMN = zapgnum;
			ILILIAA = zalia;
			ILIRCBA = Management.JMP1GRCB(0);
		}
	}
}
