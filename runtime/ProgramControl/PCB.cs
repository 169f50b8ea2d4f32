/*
 * Holds per-process runtime state: the message routing chosen by InitCOBOLMessage, lock tables,
 * stream fields, options taken from the environment, and the name, type and main flag of the first
 * program. The constructor sets each field to its empty value and builds the static and dynamic
 * lock tables. When PCBWVIOS is set, the finalizer finds RecordFileCommon.JMP5VIOS by reflection
 * and calls it with this PCB and 0xFF.
 */
using System;
using System.Collections;
using System.Threading;
using System.Reflection;
using System.IO;

namespace Pelvitia.COBOL.Runtime.ProgramControl
{
	// DON'T chage! : 名前空間・クラス名・メンバ名・フィールド名・アセンブリ名。

	internal class PCB
	{
		internal readonly char PCBWPCB1 = 'P';
		internal readonly char PCBWPCB2 = 'C';
		internal readonly char PCBWPCB3 = 'B';
		// アプリケーションでの起動処理の実行要求フラグ
		internal bool PCBBRENV;
		/// <summary>
		/// The lock table comes from StaticLock; JMP1SSYC takes the PCB together with lock numbers
		/// such as 8, 13, 51 and 53.
		/// </summary>
		internal Mutex[] PCBWSSYC;
		internal System.Collections.ArrayList PCBWDSYC;
		
		internal bool PCBBTRC;
		internal int PCBWTRCN;
		internal bool PCBBCHK;
		internal int PCBWCHKN;
		internal bool PCBBCHKN;
		internal bool PCBBCHKS;
		internal byte PCBWSWCH;
		internal Type PCBWMTYP;
		internal bool PCBBMAIN;
		/// <summary>
		/// Set under lock 53 once message routing has been initialized.
		/// </summary>
		internal bool PCBBMESS;
		internal FileStream PCBWDSFS = null;
		internal FileStream PCBWACFS = null;
		internal StreamWriter PCBWDSSW = null;
		internal StreamReader PCBWACSR = null;
		internal bool PCBBFLOT;
		internal bool PCBBFLIN;
		internal bool PCBBOTFG;
		internal bool PCBBINFG;
		internal string PCBWDDOT = null;
		internal string PCBWDDIN = null;
		internal uint PCBWARGN = 0;
		/// <summary>
		/// Stays 0 until InitCOBOLMessage stores ToMsgBox, ToSysErr or ToFile.
		/// </summary>
		internal int PCBWERRI;
		internal bool PCBBEVLG;
		internal string PCBWEVMN = null;
		internal string[] PCBWCMDL = null;
		internal string[] PCBWGOPT = null;
		internal string PCBWERFL =null;
		internal int PCBWLKTM = -1;
		internal string PCBWCBRN;
		internal object PCBWFWAA = null;
		internal uint PCBWCEIT = 0;
		internal object PCBWVIOS = null;
		internal object PCBWODBC = null;
		internal bool PCBBENCS;
		internal bool PCBBDLQT;
		internal bool PCBBESCT;
		internal string PCBWSTNM;
		/// <summary>
		/// Prefix for relative message file names, joined by plain concatenation, so it must end
		/// with a path separator.
		/// </summary>
		internal string PCBWBASED = null;
		internal System.Collections.Hashtable[] PCBWCBRH = null;
		internal Hashtable PCBGDYNA ;	//  CALLID対応
		// 標準バージョン判別フラグ
		internal readonly bool PCBBACDM = false;

		public PCB()
		{
			 PCBWPCB1 = 'P';
			 PCBWPCB2 = 'C';
			 PCBWPCB3 = 'B';
			PCBBRENV = false;
			PCBWSSYC = StaticLock.InitializeStaticLock();
			PCBWDSYC = DynamicLock.InitializeDynamicLock();
			PCBBTRC = false;
			PCBWTRCN = 0;
			PCBBCHK = false;
			PCBWCHKN = 0;
			PCBBCHKN = false;
			PCBBCHKS = false;
			PCBWSWCH = 0;
			PCBWMTYP = null;
			PCBBMAIN = false;
			PCBBMESS = false;
			PCBWDSFS = null;
			PCBWACFS = null;
			PCBWDSSW = null;
			PCBWACSR = null;
			PCBBFLOT = false;
			PCBBFLIN = false;
			PCBBOTFG = false;
			PCBBINFG = false;
			PCBWDDOT = null;
			PCBWDDIN = null;
			PCBWARGN = 0;
			PCBWERRI = 0;
			PCBBEVLG = false;
			PCBWEVMN = null;
			PCBWCMDL = null;
			PCBWGOPT = null;
			PCBWERFL = null;
			PCBWLKTM = -1;
			PCBWCBRN = null;
			PCBWFWAA = null;
			PCBWCEIT = 0;
			PCBWVIOS = null;
			PCBWODBC = null;
			PCBBENCS = false;
			PCBBDLQT = false;
			PCBBESCT = false;
			PCBWSTNM = null;
			PCBWBASED = null;
			PCBWCBRH = null;
			PCBGDYNA = null ;
			// 標準バージョン判別フラグ
			PCBBACDM = false;
		}
		/// <summary>
		/// Runs on the finalizer thread during collection; JMP5VIOS is looked up by name at run
		/// time, and when the method is not found the call is skipped.
		/// </summary>
		~PCB()
		{
			if(PCBWVIOS != null)
			{
				Assembly a = typeof(PCB).Assembly;
				Type type  = a.GetType("Pelvitia.COBOL.Runtime.IO.RecordFile.RecordFileCommon");
				MethodInfo m = type.GetMethod("JMP5VIOS" , new Type[]{typeof( PCB) ,typeof(uint)} );
				if( m != null){
					m.Invoke( null , new object[]{this, (uint)0xFF } );
				}
			}

		}
	}
}
