/*
 * Holds the state of one run unit: three fixed eyecatcher characters, the PCB, open flags, the
 * argument counter and environment variable name used by ACCEPT, the ILI references, exception
 * section tables, and untyped slots for screen and ODBC data. The constructor gives every field a
 * constant default except the PCB, and other code reads and changes the fields afterwards; Accept,
 * for example, reads RCBWARGN and RCBWENVN and sets RCBBINFG.
 */
using System;
using System.Collections;
using Pelvitia.COBOL;
using Pelvitia.COBOL.Runtime;

namespace Pelvitia.COBOL.Runtime
{
	namespace ProgramControl
	{
		//RCB-class
		/*****************************
		* Run-unit control block     *
		*****************************/

		internal class RCB
		{
			// Identifier string
			internal readonly char  RCBWRCB1;                     //Eyecatcher
			internal readonly char  RCBWRCB2;                     //Eyecatcher
			internal readonly char  RCBWRCB3;                     //Eyecatcher

			internal PCB   RCBWPCBA;                     // PCB address
			internal bool  RCBBCOBM;                     // Flag Called COBMAIN
			internal bool RCBBRUNT;                     // Run unit
			internal bool RCBBOTFG;                     // Opened SYSOUT flag
			/// <summary>
			/// Set by Accept after this run unit's first SYSIN accept, so later accepts skip the
			/// open check under static lock 32; the PCB keeps its own flag, which is the one that
			/// lock guards.
			/// </summary>
			internal bool RCBBINFG;                     // Opened SYSIN flag
			/// <summary>
			/// Passed to COBOLEnvironment.GetArgumentValue; Accept adds one only after an
			/// ARGUMENT-VALUE accept finds a value, so a missing one leaves it unchanged.
			/// </summary>
			internal uint RCBWARGN;                     // Number of parameters
			/// <summary>
			/// Passed to COBOLEnvironment.GetEnvironmentValue by ENVIRONMENT-VALUE accepts; it is
			/// null until other code sets it.
			/// </summary>
			internal string RCBWENVN;                  // Environment variable name
			internal ILI RCBWPILI;			   // Previous ILI address
			internal ILI RCBWCILI;			   // Current ILI address
			internal Stack RCBWSILI;			   // Save ILI address
			internal Hashtable RCBWEXDT;			// Data exception section address
			internal Hashtable RCBWEXFL;			// File exception section address
			internal object RCBWFWAA;			// Display function window information
			internal object RCBW8FAA;			// Display 80*25 Screen information
			internal object RCBWODBC;            // ODBC access information

			internal RCB()
			{
				//Initialization data
				RCBWRCB1 = 'R';   // Eyecatcher
				RCBWRCB2 = 'C';   // Eyecatcher
				RCBWRCB3 = 'B';   // Eyecatcher

				// This is the only field not given a constant; it is fetched from
				// Management.JMP1PCBD each time a block is built.
				RCBWPCBA = Management.JMP1PCBD();    //PCB address
				RCBBCOBM = false;             // Flag Called COBMAIN
				RCBBRUNT = false;             // Run unit
				RCBBOTFG = false;             // Opened SYSOUT flag
				RCBBINFG = false;             // Opened SYSIN flag
				RCBWARGN = 1;                 // Number of parameters
				RCBWENVN = null;            // Environment variable name
				RCBWPILI = null;      	      // Previous ILI address
				RCBWCILI = null;             // Current ILI address
				RCBWSILI = null;             // Save ILI address
				RCBWEXDT = null;			// Data exception section address
				RCBWEXFL = null;			// File exception section address
				RCBWFWAA = null;			// Display function window information
				RCBW8FAA = null;			// Display 80*25 screen information
				RCBWODBC = null;            // ODBC access information
			}

			~RCB()
			{
			}
		}
	}
}
