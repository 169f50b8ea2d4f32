/*
 * Pairs a COBOLData item with its attribute bits for display. The constructor leaves both at their
 * defaults, SetInitdata stores the two together, and the NationalItem bit marks a national item.
 */
using System;
using System.Windows.Forms;
using Pelvitia.COBOL;

namespace Pelvitia.COBOL.Runtime
{
	namespace ProgramControl
	{
		//DisplayInfo-class

		public class DisplayInfo
		{
			//Information about the Display
			internal Pelvitia.COBOL.COBOLData DisplayData;	//data
			internal uint ItemAttribute;					//item attribute

			//========== Attribute Flags ==========
		    internal const uint NationalItem = 0x00000080;	 // National item bit

			public DisplayInfo()
			{
				ItemAttribute = 0;
				DisplayData = default(Pelvitia.COBOL.COBOLData);
			}
						
			public void SetInitdata(Pelvitia.COBOL.COBOLData zadata, uint zaitemattribute)
			{
				ItemAttribute = zaitemattribute;
				DisplayData = zadata;
			}
		}
	}
}
