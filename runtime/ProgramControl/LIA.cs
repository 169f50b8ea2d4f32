/*
 * Decodes a compiled program's option bytes into flags that Management and COBOLMessage read when
 * the program is entered or named in a message.
 */
namespace Pelvitia.COBOL.Runtime.ProgramControl
{
	using System;

	// DON'T chage! : 名前空間・クラス名・メンバ名・フィールド名・アセンブリ名。
	// 標準出力も厳格にお願いします。

	public class LIA
	{
		// 線形リスト列
		internal readonly char		LIALIA1 = 'L';
		internal readonly char		LIALIA2 = 'I';
		internal readonly char		LIALIA3 = 'A';
		// オプション1
		internal PCB				LIAPCBA;
		internal byte[]				LIAPCSA;
		internal string[]			LIAPGMA;
		internal string				LIACLSA;
		private byte liaflag1;
		internal bool				LIAMAIN;
		internal bool				LIARECUR;
		internal bool				LIAMETHD;
		// オプション2
		private byte liaflag2;
		internal bool				LIATEST;
		internal bool				LIACHECK;
		// オプション3
		private byte liaflag3;
		internal bool				LIAZWB;
		// オプション4
		private byte liaflag4;
		internal bool				LIACCHRN;
		// オプション5
		private byte liaflag5;
		internal bool				LIALVL68;
		internal bool				LIALVL74;
		internal bool				LIALVL85;
		// オプション6
		private byte liaflag6;
		internal byte				LIAICODE;	// CBL-トリガ・コード
		// オプション7
		private byte liaflag7;
		// オプション8
		private byte liaflag8;
		// オプション9
		private byte liaflag9;
		internal bool				LIAPPRO;
		// オプション10
		internal int				LIAPCSOF;
		internal Type				LIATYPEO;	// プログラムタイプ
		internal bool LIABASP;     // ベース位置設定済み判別フラグ

		/// <summary>
		/// zaoption needs at least 13 bytes: bytes 0 to 8 are flag bytes, and bytes 9 to 12 hold an
		/// Int32 in machine byte order. zacnttb[0] must be a byte array, and LIAPCBA is the process
		/// PCB kept by Management.
		/// </summary>
		public LIA(byte[] zaoption, object[] zacnttb, string[] zaprgnm, string zaclsnm, Type zatype)
		{
			liaflag1 = zaoption[0];
			liaflag2 = zaoption[1];
			liaflag3 = zaoption[2];
			liaflag4 = zaoption[3];
			liaflag5 = zaoption[4];
			liaflag6 = zaoption[5];
			liaflag7 = zaoption[6];
			liaflag8 = zaoption[7];
			liaflag9 = zaoption[8];

			LIAPCBA = Management.JMP1PCBD();
			LIAPGMA = zaprgnm;
			LIACLSA	= zaclsnm;
			LIAPCSA = (byte[])zacnttb[0];
			
			LIAMAIN	= ((liaflag1 & 0x80) != 0);
			LIARECUR	= ((liaflag1 & 0x20) != 0);
			LIAMETHD	= ((liaflag1 & 0x10) != 0);

			LIATEST	= ((liaflag2 & 0x80) != 0);
			LIACHECK	= ((liaflag2 & 0x40) != 0);

			LIAZWB		= ((liaflag3 & 0x80) != 0);

			LIACCHRN	= ((liaflag4 & 0x80) != 0);

			// Byte 4 is a level code: the values 1, 2 and 3 each set exactly one of these flags,
			// and any other value sets none.
			LIALVL68	= (liaflag5 == 1);
			LIALVL74	= (liaflag5 == 2);
			LIALVL85	= (liaflag5 == 3);

			LIAICODE	= liaflag6;

			// LIAPPRO is true when bit 0x80 of byte 8 is clear; when it is false, yProgramEnter
			// abends with message 72.
			LIAPPRO	= ((liaflag9 & 0x80) == 0);

			LIAPCSOF	= BitConverter.ToInt32(zaoption, 9);

			LIATYPEO	= zatype;
			LIABASP	= true;
		}
	}
}
