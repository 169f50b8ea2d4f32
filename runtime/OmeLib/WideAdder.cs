/*
 * Adds or subtracts two 128-bit values split into low and high halves, carrying or borrowing
 * between the halves, then writes each half into OPD1.
 */
namespace Pelvitia.COBOL.Runtime.OmeLib
{
	public sealed class WideAdder
	{
		private WideAdder()
		{
		}

		public static void AddWide(long OPD2_VALL,long OPD2_VALH,long OPD3_VALL,long OPD3_VALH,byte[] OPD1,int OPD1_OFS,int OPD1_L)
		{
			ulong VALH;
			ulong VALL;

	 		VALL = 0;
			VALH = 0;
	
			VALL = (ulong)(OPD2_VALL + OPD3_VALL);
			// As unsigned values, a low sum below OPD2_VALL means it wrapped; all ones plus 1
			// gives 0, so one is carried.
			if (VALL >= (ulong)OPD2_VALL) {
				VALH =  (ulong)(OPD2_VALH + OPD3_VALH);
			}
			else {
				VALH = (ulong)(OPD2_VALH + OPD3_VALH + 1);
			}
			CONVCOB.ConvU8ToCobol_HL(VALL,OPD1,OPD1_OFS,OPD1_L,true);
			CONVCOB.ConvU8ToCobol_HL(VALH,OPD1,OPD1_OFS,OPD1_L,false);
		}
		
	}

	public sealed class subb4
	{
		
		private subb4()
		{
		}

		public static void SUBB4(long OPD2_VALL,long OPD2_VALH,long OPD3_VALL,long OPD3_VALH,byte[] OPD1,int OPD1_OFS,int OPD1_L)
		{
			ulong VALH;
			ulong VALL;
	
			VALL = 0;
			VALH = 0;
	
			VALL = (ulong)(OPD2_VALL - OPD3_VALL);
			// A difference above OPD2_VALL means the low half wrapped, as 0 minus 1 does, so one
			// is borrowed.
			if (VALL <= (ulong)OPD2_VALL) {
				VALH =  (ulong)(OPD2_VALH - OPD3_VALH);
			}
			else {
				VALH = (ulong)(OPD2_VALH - OPD3_VALH - 1);
			}
			CONVCOB.ConvU8ToCobol_HL(VALL,OPD1,OPD1_OFS,OPD1_L,true);
			CONVCOB.ConvU8ToCobol_HL(VALH,OPD1,OPD1_OFS,OPD1_L,false);
		}
	}
}
