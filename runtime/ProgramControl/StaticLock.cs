/*
 * Manages a fixed table of unnamed, process-local mutexes indexed by key number.
 * InitializeStaticLock builds the table of zgmaxkey mutexes, none of them owned, and JMP1SSYC
 * locks, releases or closes entries of the table held in the PCB's PCBWSSYC. The first overload
 * reports any exception or timeout through COBOLMessage and Abend. The second, for the user codes,
 * returns LKETMOUT or LKEOTHER and hands back the exception. A lock waits PCBWLKTM milliseconds,
 * or without limit when that is -1, and a release has to come from the thread that holds the
 * mutex.
 */
using System;
using System.Threading;
using Pelvitia.COBOL.Runtime;

namespace Pelvitia.COBOL.Runtime
{
	namespace ProgramControl
	{
		//StaticLock-class
		internal class StaticLock
		{
			//User bit
			internal const int SLKLOCK = 1;		//Lock
			/// <summary>
			/// Codes 1, 3 and 5 are handled by the overload that reports through Abend, and 2 and 4
			/// by the overload with an exception out parameter; any code an overload does not
			/// handle goes to Abend with 9999.
			/// </summary>
			internal const int SLKLOCKUSER = 2;	//User lock
			internal const int SLKUNLOCK = 3;		//RELEASE
			internal const int SLKUNLOCKUSER = 4;	//User RELEASE
			internal const int SLKDESTROY = 5;	//RELEASE

			//Lock error code
			internal const int LKETMOUT = -1;
			/// <summary>
			/// Returned only by the overload with the exception out parameter: LKETMOUT when a
			/// timed wait runs out, and LKEOTHER when the mutex call throws.
			/// </summary>
			internal const int LKEOTHER = -2;

			//Maximum key count
			private static int zgmaxkey = 60;

			//Static lock key number
			internal const int LKY0000 = 0;
			/// <summary>
			/// LKY0000 is also the success value JMP1SSYC returns. Accept uses key 32 around the
			/// SYSIN open, key 9 around console reads and key 52 around SYSIN file reads.
			/// </summary>
			internal const int LKY0001 = 1;
			internal const int LKY0002 = 2;
			internal const int LKY0003 = 3;
			internal const int LKY0004 = 4;
			internal const int LKY0005 = 5;
			internal const int LKY0006 = 6;
			internal const int LKY0007 = 7;
			internal const int LKY0008 = 8;
			internal const int LKY0009 = 9;
			internal const int LKY0010 = 10;
			internal const int LKY0011 = 11;
			internal const int LKY0012 = 12;
			internal const int LKY0013 = 13;
			internal const int LKY0014 = 14;
			internal const int LKY0015 = 15;
			internal const int LKY0016 = 16;
			internal const int LKY0017 = 17;
			internal const int LKY0018 = 18;
			internal const int LKY0019 = 19;
			internal const int LKY0020 = 20;
			internal const int LKY0021 = 21;
			internal const int LKY0022 = 22;
			internal const int LKY0023 = 23;
			internal const int LKY0024 = 24;
			internal const int LKY0025 = 25;
			internal const int LKY0026 = 26;
			internal const int LKY0027 = 27;
			internal const int LKY0028 = 28;
			internal const int LKY0029 = 29;
			internal const int LKY0030 = 30;
			internal const int LKY0031 = 31;
			internal const int LKY0032 = 32;
			internal const int LKY0033 = 33;
			internal const int LKY0034 = 34;
			internal const int LKY0035 = 35;
			internal const int LKY0036 = 36;
			internal const int LKY0037 = 37;
			internal const int LKY0038 = 38;
			internal const int LKY0039 = 39;
			internal const int LKY0040 = 40;
			internal const int LKY0041 = 41;
			internal const int LKY0042 = 42;
			internal const int LKY0043 = 43;
			internal const int LKY0044 = 44;
			internal const int LKY0045 = 45;
			internal const int LKY0046 = 46;
			internal const int LKY0047 = 47;
			internal const int LKY0048 = 48;
			internal const int LKY0049 = 49;
			internal const int LKY0050 = 50;
			internal const int LKY0051 = 51;
			internal const int LKY0052 = 52;
			internal const int LKY0053 = 53;
			internal const int LKY0054 = 54;
			internal const int LKY0055 = 55;
			internal const int LKY0056 = 56;
			internal const int LKY0057 = 57;
			internal const int LKY0058 = 58;
			internal const int LKY0059 = 59;
			internal const int LKY0060 = 60;

			//Initialize Mutex
			internal static Mutex[] InitializeStaticLock()
			{
				// Mutex(false) creates each entry without an owner, so the first WaitOne on any
				// key succeeds at once.
				Mutex[] itsmutex = new Mutex[zgmaxkey];
				//Create static locks
				for (int i=0; i<zgmaxkey; i++)
				{
					itsmutex[i] = new Mutex(false);
				}
				return itsmutex;
			}

			//static lock
			internal static int JMP1SSYC(PCB zapcbref, int zacode, int zaindex)
			{
				int RETCODE;
				int command = (int)zacode;
				string messid;
				switch (command)
				{
					//Lock operation
					case StaticLock.SLKLOCK:
							bool sRETURN = true;
							// PCBWLKTM is a wait in milliseconds, and -1 selects the unbounded
							// WaitOne, which leaves sRETURN true. With a limit of 500 and the
							// mutex held elsewhere for longer, WaitOne returns false and the
							// TIMEOUT branch below runs.
							if (zapcbref.PCBWLKTM != -1)
							{
								try
								{
									sRETURN = zapcbref.PCBWSSYC[zaindex].WaitOne(zapcbref.PCBWLKTM, false);
								}
								catch(System.Exception e)
								{
									messid = COBOLMessage.JMP1MESS(zapcbref, 34, 0, e, new string[]{e.Message});
									Abend.JMP1ABND(zapcbref, 34, messid, e);
								}
							}
							else
							{
								try
								{
									zapcbref.PCBWSSYC[zaindex].WaitOne();
								}
								catch(System.Exception e)
								{
									messid = COBOLMessage.JMP1MESS(zapcbref, 34, 0, e, new string[]{e.Message});
									Abend.JMP1ABND(zapcbref, 34, messid, e);
								}
							}
							// Only the timed wait can make sRETURN false, so the message carries
							// the text TIMEOUT instead of an exception.
							if (!sRETURN)
							{
								messid = COBOLMessage.JMP1MESS(zapcbref, 34, 0, null, new string[]{"TIMEOUT"});
								Abend.JMP1ABND(zapcbref, 34, messid);
							}
							break;
					//Release operation
					case StaticLock.SLKUNLOCK:
							try {
								// ReleaseMutex throws when the calling thread does not own the
								// mutex, and that throw goes to the abend; each key must be
								// released on the thread that locked it.
								zapcbref.PCBWSSYC[zaindex].ReleaseMutex();
							}
							catch(System.Exception e)
							{
								messid = COBOLMessage.JMP1MESS(zapcbref, 34, 0, e, new string[]{e.Message});
								Abend.JMP1ABND(zapcbref, 34, messid, e);
							}
							break;
					//All destruction operation
					case StaticLock.SLKDESTROY:
							// Closes every entry and nulls its slot, so the table cannot be used
							// again for locking until it is replaced.
							for (int i=0; i<zgmaxkey; i++) {
								zapcbref.PCBWSSYC[i].Close();
								zapcbref.PCBWSSYC[i] = null;
							}

							break;
					default:
							Abend.JMP1ABND(zapcbref, 9999);
							break;

				}
				// The only return value is LKY0000 (0); this overload reports failures through
				// Abend, not through a return code.
				RETCODE = LKY0000;
				return RETCODE;
			}

			//Static lock
			internal static int JMP1SSYC(PCB zapcbref, int zacode, int zaindex, out Exception zaexception)
			{
				// The out exception starts as null, so callers see null on success and on timeout,
				// and the caught exception only together with LKEOTHER.
				zaexception = null;
				int RETCODE;
				int command = (int)zacode;
				switch (command)
				{
						//Lock operation
					case StaticLock.SLKLOCKUSER:
							bool sRETURN = true;
							if (zapcbref.PCBWLKTM != -1)
							{
								try
								{
									sRETURN = zapcbref.PCBWSSYC[zaindex].WaitOne(zapcbref.PCBWLKTM, false);
								}
								catch(System.Exception e)
								{
									zaexception = e;
									return LKEOTHER;
								}
							}
							else
							{
								try
								{
									zapcbref.PCBWSSYC[zaindex].WaitOne();
								}
								catch(System.Exception e)
								{
									zaexception = e;
									return LKEOTHER;
								}
							}
							if (!sRETURN)
							{
								zaexception = null;
								return LKETMOUT;
							}
							break;
					//Release operation
					case StaticLock.SLKUNLOCKUSER:
							try {
								zapcbref.PCBWSSYC[zaindex].ReleaseMutex();
							}
							catch(System.Exception e)
							{
								zaexception = e;
								return LKEOTHER;
							}
							break;

					default:
							// Codes 1, 3 and 5 are not accepted by this overload and reach the
							// abend with 9999.
							Abend.JMP1ABND(zapcbref, 9999);
							break;

				}
				RETCODE = LKY0000;
				return RETCODE;
			}
		}
	}
}
