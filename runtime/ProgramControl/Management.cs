/*
 * Tracks COBOL program entry and exit, using one static PCB for the process and one RCB per thread
 * holding the current ILI, a caller stack and the main-program ILI. JMP1PLAN takes a code: 0 and 4
 * enter a program, and 0 also prepares the process and the thread on first use. Codes 8 and 16
 * leave a program, while 32 and 36 report an error and abend. An entry returns 8 when the program
 * became the COBOL main program and 16 otherwise, matching the exit code that undoes it.
 */
namespace Pelvitia.COBOL.Runtime.ProgramControl
{ 
	using System;
	using System.Collections;
	using System.Runtime.InteropServices;

	// DON'T chage! : 名前空間・クラス名・メンバ名・フィールド名・アセンブリ名。
	// 標準出力も厳格にお願いします。
	public class Management
	{
		[DllImport("f5fhlanp.dll", EntryPoint="inccount" )]
		public static extern int inccount(int zaarg1);

		private static PCB pcbsave = new PCB();
		/// <summary>
		/// Each thread has its own RCB, which stays null until JMP1GRCB(0) runs on that thread.
		/// </summary>
		[ThreadStatic()]
		private static RCB rcbsave;

		internal static PCB JMP1PCBD()
		{
			PCB result = pcbsave;
			return result;
		}

		/// <summary>
		/// Code 0 creates the thread's RCB if needed, code 1 only reads it and may return null, and
		/// any other code abends with 9999.
		/// </summary>
		internal static RCB JMP1GRCB(int zacode)
		{
			RCB result;
			switch (zacode)
			{
			case 0:
				if (rcbsave == null)
				{
					rcbsave = new RCB();
				}
				break;
			case 1:
				break;
			default:
				Abend.JMP1ABND(pcbsave, 9999, null);
				break;
			}
			result = rcbsave;
			return result;
		}

		public static LIA JMP1PLAI(byte[] zaoption, object[] zacnttb, string[] zaprgnm, string zaclsnm, Type zatype)
		{
			LIA	zalia = new LIA(zaoption, zacnttb, zaprgnm, zaclsnm, zatype);

			return zalia;
		}

		public static int JMP1PLAN(ILI zaili, int zacode)
		{
			PCB	zapcb = zaili.ILILIAA.LIAPCBA;
			RCB	zarcb = zaili.ILIRCBA;
			string		si_message;
			
			switch(zacode){
				// Run environment setup happens once per process under lock 8, guarded by
				// PCBBRENV; run unit setup happens once per thread, guarded by RCBBRUNT.
				case 0:	
					if( ! zarcb.RCBBRUNT ){
						StaticLock.JMP1SSYC(zapcb, 1, 8);
						try {
							if(! zapcb.PCBBRENV)
								yInitializeRunEnvironment(zaili);
						}finally{
							StaticLock.JMP1SSYC(zapcb, 3, 8);
						}
						yInitializeRunUnit(zaili);
					}
					if( ! zarcb.RCBBCOBM){
						yCOBOLMainProgramEnter(zaili);
						yProgramEnter(zaili);
						return 8;
					}
					yProgramEnter(zaili);
					return 16;
				case 4:
					if( ! zarcb.RCBBCOBM){
						yCOBOLMainProgramEnter(zaili);
						yProgramEnter(zaili);
						return 8;
					}
					yProgramEnter(zaili);
					return 16;
				case 8:
					yCOBOLMainProgramExit(zaili);
					yProgramExit(zaili);
					break;
				case 16:
					yProgramExit(zaili);
					break;
				// Codes 36 and 32 format messages 2 and 12 with the program name and abend with
				// that number; 36 leaves out the trailing program text.
				case 36:
					si_message = COBOLMessage.JMP1MESS(zapcb, 2, COBOLMessage.NoProgramName ,null, (string)zaili.ILILIAA.LIAPGMA[zaili.ILIPNMN ]);
					Abend.JMP1ABND(zapcb, 2, si_message);
					break;
				case 32:
					si_message = COBOLMessage.JMP1MESS(zapcb, 12, 0x0	,null, (string)zaili.ILILIAA.LIAPGMA[zaili.ILIPNMN ]);
					Abend.JMP1ABND(zapcb, 12, si_message);
					break;
				default:
					Abend.JMP1ABND(zapcb, 9999, null );
					break;
			}
			return 0;
		}

		/// <summary>
		/// Always throws StopRunException to end the run.
		/// </summary>
		public static void JMP1PLAS(ILI zaili, int zacode)
		{
			Pelvitia.COBOL.StopRunException Exception = new Pelvitia.COBOL.StopRunException("A STOP statement was executed.");
			throw Exception;
		}

		private static int yInitializeRunEnvironment(ILI zaili)
		{
			inccount(0);

			if(zaili.ILILIAA.LIAMETHD){
				zaili.ILIRCBA.RCBWPCBA.PCBWSTNM = ((ILI)zaili).ILILIAA.LIACLSA;
			}else{
				zaili.ILIRCBA.RCBWPCBA.PCBWSTNM = ((ILI)zaili).ILILIAA.LIAPGMA[((ILI)zaili).ILIPNMN];
			}

			zaili.ILIRCBA.RCBWPCBA.PCBWMTYP = ((ILI)zaili).ILILIAA.LIATYPEO;

			zaili.ILIRCBA.RCBWPCBA.PCBBMAIN = zaili.ILILIAA.LIAMAIN;
			
			COBOLEnvironment.InitCOBOLEnvironment(zaili.ILIRCBA.RCBWPCBA);
			AnalyzeOption.JMP1OPAL(zaili);

			string ydata =  COBOLEnvironment.JMP1GENV(zaili.ILILIAA.LIAPCBA,"@CBR_SYS_THREAD_TIMEOUT",0);
			if(ydata != null){
				try
				{
					int tmpdata = System.Convert.ToInt32(ydata);
					zaili.ILILIAA.LIAPCBA.PCBWLKTM = tmpdata * 1000;
				}
				catch(Exception e)
				{
					string tmp = e.Message;
				}
			}

			zaili.ILILIAA.LIAPCBA.PCBBRENV = true;
			return 0;
		}

		private static int yInitializeRunUnit(ILI zaili)
		{
			zaili.ILIRCBA.RCBWSILI = new Stack();
			zaili.ILIRCBA.RCBBRUNT = true;
			return 0;
		}

		private static int yCOBOLMainProgramEnter(ILI zaili)
		{
			zaili.ILIRCBA.RCBWPILI = zaili;
			zaili.ILIRCBA.RCBBCOBM = true;
			return 0;
		}

		private static int yCOBOLMainProgramExit(ILI zaili)
		{
			zaili.ILIRCBA.RCBWPILI = null;
			zaili.ILIRCBA.RCBBCOBM = false;
			return 0;
		}

		/// <summary>
		/// The previous current ILI, which is null for the first program on the thread, is pushed
		/// so that yProgramExit can restore it. Since PCBBACDM is false, a program whose LIAPPRO is
		/// false abends with message 72.
		/// </summary>
		private static int yProgramEnter(ILI zaili)
		{
			string	si_message;

			zaili.ILIRCBA.RCBWSILI.Push(zaili.ILIRCBA.RCBWCILI);
			zaili.ILIRCBA.RCBWCILI = zaili;

			if(!((ILI)zaili).ILILIAA.LIAPCBA.PCBBACDM && ! ((ILI)zaili).ILILIAA.LIAPPRO){
				si_message = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 72, 0x0	,null, (string)"PRODUCT-MISSMATCH");
				Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 72, si_message );
			}

			return 0;
		}

		/// <summary>
		/// Exits must pair with entries in reverse order: the leaving ILI must be the current one
		/// or the run abends with 9999, and then the caller is popped back as current.
		/// </summary>
		private static int yProgramExit(ILI zaili)
		{
			if (!((ILI)zaili).Equals(zaili.ILIRCBA.RCBWCILI))
			{
				Abend.JMP1ABND(pcbsave, 9999, null );
			}
			
			zaili.ILIRCBA.RCBWCILI = (ILI)zaili.ILIRCBA.RCBWSILI.Pop();

			return 0;
		}
	}
}
