/*
 * Builds numbered runtime messages and routes them to the Windows event log, a text file, standard
 * error or a message box. The first JMP1MESS or JMP1SSER call on a PCB runs InitCOBOLMessage once.
 * That step reads @CBR_CONSOLE, @CBR_MESSAGE and @MessOutFile and stores the chosen targets in PCB
 * fields and in the static zscnslsystem. JMP1MESS gets text through JMP0LCSG and fills in the
 * thread, caller and program text. It then uses the severity letter and environment flags to
 * decide whether to output, and writes through the event log, youtfile or youtstderr, with a
 * console fallback when the file write fails. JMP1SSER writes caller text straight to the message
 * file or to standard error.
 */
namespace Pelvitia.COBOL.Runtime.ProgramControl
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Diagnostics;
	using System.IO; 
	using System.Text; 
	using System.Windows.Forms;
	using System.Resources;

	internal class COBOLMessage
	{
	    
		/// <summary>
		/// Advancing and NoAdvancing are the zaoption values that youtfile and youtstderr test:
		/// NoAdvancing writes the text without a line end, and any other value adds one.
		/// </summary>
		internal const int Advancing   = 0;
		internal const int NoAdvancing = 1;
		/// <summary>
		/// High bit of the JMP1MESS zaoption; when it is set, the trailing program or method text
		/// is left out of the message.
		/// </summary>
		internal const uint NoProgramName = 0x80000000u;
		/// <summary>Message numbers of the embedded SQL run-time errors.</summary>
		internal const int RTS0370_S_POOLS_MEMORY_ERROR = 370;
		internal const int RTS0371_S_ENVIRONMENTVALUE_ERROR = 371;
		internal const int RTS0374_S_LINKAGE_PARAMETER_ERROR = 374;

		/// <summary>
		/// Values stored in PCB.PCBWERRI to name the console or file target; 0 means
		/// InitCOBOLMessage chose neither, as when only the event log is used.
		/// </summary>
		internal const int ToMsgBox   = 1;
		internal const int ToSysErr   = 2;
		internal const int ToFile     = 3;

		internal enum LCSGMode : int
		{
			LSSTRGET = 0,
			LSLCODE = 1
		}; 
		internal enum LCSGCallModule : int
		{
			ExecuteMessage = 0,
			ODBC = 1,
			None = 2
		}; 
		internal static bool zscnslsystem = false;  
		internal static void InitCOBOLMessage(PCB zapcbadr)
		{
			bool	bl_eventlog = false;
			string	si_esource = null;
			string	si_foutfile = null;
			bool	bl_needconsole = false;
			bool	bl_needfileout = false;
			bool	bl_useeventlog = false;
			bool	bl_IsEventLog = false;
					
		// @CBR_CONSOLE
			string sr = COBOLEnvironment.JMP1GENV(zapcbadr,"@CBR_CONSOLE",0);
			if(sr == "SYSTEM")
				zscnslsystem = true;
			else
				zscnslsystem=false;
		
		// @CBR_MESSAGE
			string sourceStr = COBOLEnvironment.JMP1GENV(zapcbadr,"@CBR_MESSAGE",0);
			// A source name in parentheses is taken only when the text is longer than nine
			// characters, its tenth character is '(' and it ends with ')'. EVENTLOG(Sales) gives
			// Substring(9, 15 - 10) = Sales. EVENTLOG() and EVENTLOG(Sales give a null source, as
			// plain EVENTLOG does. Anything else, such as EVENTLOGX, falls back to file or console
			// output.
			if((sourceStr != null) && (string.CompareOrdinal(sourceStr, 0, "EVENTLOG", 0, 8) == 0)){
				bl_eventlog = true;
				if( (sourceStr.Length > 9) && (sourceStr[8] == '(') ){
					if(sourceStr[9] == ')'){    
						si_esource = null;
					}else if(sourceStr[sourceStr.Length-1] != ')'){ 
						si_esource = null;
					}else{
						si_esource = sourceStr.Substring(9, sourceStr.Length - 10);
					}
				}else if(sourceStr.Length == 8){
					si_esource = null;
				}else{
					bl_eventlog = false;
					si_foutfile = COBOLEnvironment.JMP1GENV(zapcbadr,"@MessOutFile",0);
					if(si_foutfile == null){
						bl_needconsole = true;
					}else{
						bl_needfileout = true;
					}
				}
			}else if((sourceStr != null) && (string.CompareOrdinal(sourceStr, 0, "ALL", 0, 3) == 0)){
				bl_eventlog = true;
				if( (sourceStr.Length > 4) && (sourceStr[3] == '(') ){
					if(sourceStr[4] == ')'){    
						si_esource = null;
					}else if(sourceStr[sourceStr.Length-1] != ')'){ 
						si_esource = null;
					}else{
						si_esource = sourceStr.Substring(4, sourceStr.Length - 5);
					}
				}else if(sourceStr.Length == 3){
					si_esource = null;
				}else{
					bl_eventlog = false;
				}
			
				si_foutfile = COBOLEnvironment.JMP1GENV(zapcbadr,"@MessOutFile",0);
				if(si_foutfile == null){
					bl_needconsole = true;
				}else{
					bl_needfileout = true;
				}
			}else{
				// Without a recognized @CBR_MESSAGE, @MessOutFile alone decides between file and
				// console.
				si_foutfile = COBOLEnvironment.JMP1GENV(zapcbadr,"@MessOutFile",0);
				if(si_foutfile == null){
					bl_needconsole = true;
				}else{
					bl_needfileout = true;
				}
			}   
	     
			// A thrown exception from Exists counts as not existing. When a named source is not
			// registered but the Application log exists, the name is still stored, and a later
			// failed write with it is reported as message 89.
			if( bl_eventlog ){	
				if(si_esource != null){
					bl_IsEventLog = false;
					try{
						bl_IsEventLog = System.Diagnostics.EventLog.Exists("Application", si_esource);
					}catch (Exception e){
						string tmp = e.Message;
					}

					if(bl_IsEventLog){ 
						bl_useeventlog = true;
					}else{
						bl_IsEventLog = false;
						try{
							bl_IsEventLog = System.Diagnostics.EventLog.Exists("Application");
						}catch (Exception e){
							string tmp = e.Message;
						}  

						if(bl_IsEventLog){ 
							bl_useeventlog = true;
						}else{
							bl_useeventlog = false;
						}
					}
				 }else{
					bl_IsEventLog = false;
					try{
						bl_IsEventLog = System.Diagnostics.EventLog.Exists("Application");
					}catch (Exception e){
						string tmp = e.Message;
					}  

					if(bl_IsEventLog){ 
						bl_useeventlog = true;
					}else{
						bl_useeventlog = false;
					} 
				} 
			
				// When the event log can't be used, routing falls back to @MessOutFile or the
				// console, as if no event log had been asked for.
				if(bl_useeventlog){
					zapcbadr.PCBBEVLG=true;
					zapcbadr.PCBWEVMN = (string) si_esource;
				}else{
					bl_eventlog = false;
					si_foutfile = COBOLEnvironment.JMP1GENV(zapcbadr,"@MessOutFile",0);
					if(si_foutfile == null){
						bl_needconsole = true;
					}else{
						bl_needfileout = true;
					}  
				}
			}

			if(bl_needfileout){
				zapcbadr.PCBWERRI = ToFile;
				zapcbadr.PCBWERFL = si_foutfile;
			}
	    
			// The console target is standard error when zscnslsystem is set, and a message box
			// otherwise.
			if(bl_needconsole){
				if(zscnslsystem)
					zapcbadr.PCBWERRI = ToSysErr;
				else
					zapcbadr.PCBWERRI = ToMsgBox;
			}
		}

		/// <summary>
		/// Returns the final text whether or not it was output. Format item 0 is the PID/TID
		/// prefix, items 1 to 8 take zapadtext, and item 9 is the program text.
		/// </summary>
		internal static string JMP1MESS(PCB zapcbadr, int zamsgno, uint zaoption, Exception zaexception = null, params string[] zapadtext)
		{
			string		si_outmsg;

			string		si_tidstr;
			string		si_pgmstr;
			string		tmpstr = null;
			bool		bl_needout = false;
			char        cr_mestyp = 'U';
			bool		boIsLCODEFile = false;
	      
			// PCBBMESS is tested again inside the StaticLock bracket on number 53, the usual
			// double check, so that InitCOBOLMessage runs once per PCB.
			if( ! zapcbadr.PCBBMESS ) {
				StaticLock.JMP1SSYC(zapcbadr, 1, 53);
				try { 
					if( ! zapcbadr.PCBBMESS ){
						InitCOBOLMessage(zapcbadr);
						zapcbadr.PCBBMESS = true;
					}
				}finally{
					StaticLock.JMP1SSYC(zapcbadr, 3, 53);
				}
			}

		// @CBR_SHORTEN_MESSAGE
			string wkstr = "@CBR_SHORTEN_MESSAGE";
			string buff = COBOLEnvironment.JMP1GENV(zapcbadr,wkstr,0);
			// With @CBR_SHORTEN_MESSAGE=YES the prefix is null, so format item {0} becomes empty
			// text.
			if(buff == "YES"){
				si_tidstr = null; 
			}else{
				si_tidstr = ygettidstr();
			}

			if((zaoption & NoProgramName) != 0){
				si_pgmstr = null;
			}else{
				si_pgmstr = ygetpgmstr(zapcbadr);
			}

			string [] tmplist = new string[10];

			int idx = 0;
			tmplist[idx++] = si_tidstr;
			foreach (string s in zapadtext) tmplist[idx++] = s;
			while(idx<9) tmplist[idx++] = null;
			tmplist[9] = si_pgmstr;
		
			// The loop always makes a single pass; it exists so that break can leave early after
			// writing to standard error.
			for(;;){
				tmpstr = JMP0LCSG(zapcbadr, LCSGMode.LSSTRGET, LCSGCallModule.ExecuteMessage, zamsgno);
				if(tmpstr != null){
					si_outmsg = string.Format(tmpstr,tmplist);
					// The character at index 9 of the formatted text is taken as the severity
					// letter that the code below tests.
					cr_mestyp = si_outmsg[9];
				}else{
					// With no resource text, a plain line is built from the number, so message 2
					// becomes JMP0002 followed by the ten arguments; the severity stays U and
					// boIsLCODEFile forces output.
					int tmplen = tmplist.Length;
					string [] outmplist = new string [11];
					outmplist[10] = zamsgno.ToString("d4");
					int count = 0;
					for(; count < tmplen; count++)  outmplist[count] = tmplist[count];

					for(; count < 10 ; count++)	outmplist[count] = "";

					si_outmsg = string.Format("JMP{10} {0} {1} {2} {3} {4} {5} {6} {7} {8} {9}",outmplist);	
					boIsLCODEFile = true;
				}

				string wrkstr = (string)COBOLEnvironment.JMP1GENV(zapcbadr,"@CBR_APPEND_EXCEPTION_MESSAGE",0);
				if(wrkstr == "YES")
					if(zaexception != null)
						si_outmsg += " EXCEPTION=" + zaexception.ToString();
  
				bool bl_output = false;
				// Unrecoverable (U) messages are output only when
				// @CBR_OUTPUT_UNRECOVERABLE_MESSAGE=YES or when the event log or a file is in use.
				// For every other letter, @NoMessage=YES suppresses everything except A.
				if(cr_mestyp == 'U'){
					string flagstr = COBOLEnvironment.JMP1GENV(zapcbadr,"@CBR_OUTPUT_UNRECOVERABLE_MESSAGE",0);
					if(flagstr == "YES"){
						bl_output = true; 
					}else{
						if((zapcbadr.PCBBEVLG) || (zapcbadr.PCBWERRI == ToFile)){ 
							bl_output = true; 
						}
					}
				}else{
					string buildflagstr = COBOLEnvironment.JMP1GENV(zapcbadr,"@NoMessage",0);
					if(buildflagstr == "YES"){
						if(cr_mestyp == 'A'){
							bl_output = true;
						}
					}else{
						bl_output = true;
					}
				}

				// Messages other than U are also logged to an attached debugger.
				if((cr_mestyp != 'U') && ((Debugger.IsAttached) && (Debugger.IsLogging()))){
					Debugger.Log(1, "Output", si_outmsg + "\r\n");
				}

				if( (bl_output == true) || (boIsLCODEFile == true) ){

					// Event log output does not stop the file or console output below, which ALL
					// routing can also set.
					if(zapcbadr.PCBBEVLG){
						EventLogEntryType EventLogType;
						// U becomes an Error entry and every other letter a Warning entry; the
						// event ID is the message number.
						if(cr_mestyp == 'U'){  
							EventLogType = EventLogEntryType.Error;
						}else{
							EventLogType = EventLogEntryType.Warning;
						}

						if(zapcbadr.PCBWEVMN == null){
							EventLog.WriteEntry("NetCOBOL for .NET", si_outmsg, EventLogType , zamsgno);
						}else{
							try{
								using(EventLog  MylocEventLog = new EventLog("Application", zapcbadr.PCBWEVMN , "NetCOBOL for .NET" )){
								MylocEventLog.WriteEntry( si_outmsg, EventLogType , zamsgno );
								MylocEventLog.Close() ;
								}
							}catch (Exception e){
								// When writing with the named source fails, message 89 reports the
								// source name and the original number through the default source,
								// with event ID 89.
								tmpstr = JMP0LCSG(zapcbadr, LCSGMode.LSSTRGET, LCSGCallModule.ExecuteMessage, 89);

								if(tmpstr != null){
									si_outmsg = string.Format(tmpstr,si_tidstr,zapcbadr.PCBWEVMN ,zamsgno.ToString("d4"),"","","","","","",si_pgmstr);	
									cr_mestyp = si_outmsg[9];
								}else{
									si_outmsg = string.Format("JMP0089 {0} {1} {2} {3} {4} {5} {6} {7} {8} {9}" ,si_tidstr,zapcbadr.PCBWEVMN ,zamsgno.ToString("d4"),"","","","","","",si_pgmstr);	
								}
							
								wrkstr = (string)COBOLEnvironment.JMP1GENV(zapcbadr,"@CBR_APPEND_EXCEPTION_MESSAGE",0);
								if(wrkstr == "YES"){
									si_outmsg = si_outmsg + " EXCEPTION=" + e.ToString();
								}

								EventLog.WriteEntry("NetCOBOL for .NET", si_outmsg, EventLogType , 89);
							}
						}
					}  
				
				
					// A negative youtfile result sets bl_needout, which redirects the message to
					// standard error when zscnslsystem is set and to a message box otherwise.
					if(zapcbadr.PCBWERRI == ToFile){
						int	sts = youtfile(zapcbadr, zapcbadr.PCBWERFL, si_outmsg, 0);
						if(sts < 0)
							bl_needout = true;
					}
				
					if((zapcbadr.PCBWERRI == ToMsgBox) || (bl_needout)){
						if((bl_needout) && (zscnslsystem)){
							youtstderr(zapcbadr, si_outmsg, 0);
							break;
						}

						if((cr_mestyp == 'I') || (cr_mestyp == 'A')){
							MessageBox.Show(si_outmsg, "NetCOBOL for .NET",
								MessageBoxButtons.OK,
								MessageBoxIcon.Information,
								MessageBoxDefaultButton.Button1,
								MessageBoxOptions.ServiceNotification);
						}else if((cr_mestyp == 'E') || (cr_mestyp == 'W')){
							MessageBox.Show(si_outmsg, "NetCOBOL for .NET",
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning,
								MessageBoxDefaultButton.Button1,
								MessageBoxOptions.ServiceNotification);
						}else{
							MessageBox.Show(si_outmsg, "NetCOBOL for .NET",
								MessageBoxButtons.OK,
								MessageBoxIcon.Error,
								MessageBoxDefaultButton.Button1,
								MessageBoxOptions.ServiceNotification);
						}

					}else if(zapcbadr.PCBWERRI == ToSysErr){
						youtstderr(zapcbadr, si_outmsg, 0);
						break; }
				}
			
				break;
			}

			return si_outmsg;
		}

		/// <summary>
		/// Looks up text under a four-digit key, so 72 becomes 0072, in the Message resources or,
		/// for ODBC, in SQLMessage. LSLCODE returns null. None leaves rm null, so the lookup throws
		/// and null is returned, as with any other failure. A missing key also yields null, which
		/// sends JMP1MESS to its plain fallback line.
		/// </summary>
		internal static string JMP0LCSG(PCB zapcb, LCSGMode zamgcode, LCSGCallModule zacallmod, int zamsgno)
		{
			string outtext = null;
			ResourceManager rm = null;
			switch(zamgcode){
				case LCSGMode.LSLCODE:
					break;
				case LCSGMode.LSSTRGET:
					try{
						switch(zacallmod){
							case LCSGCallModule.ExecuteMessage:
								rm = new ResourceManager("Pelvitia.COBOL.Message",typeof(COBOLMessage).Assembly); 
								break;
							case LCSGCallModule.ODBC:
								rm = new ResourceManager("Pelvitia.COBOL.SQLMessage",typeof(COBOLMessage).Assembly); 
								break;
						}
						string key = zamsgno.ToString("d4");
						outtext = rm.GetString(key);
					}catch (Exception e){
						string tmp = e.Message;
						return null;
					}
					break;
			}
			return outtext;
		}

		internal static int JMP1SSER(RCB zarcb, uint zaoption, string zatext)
		{
			string		si_sidstr;
			string		si_pgmstr;
			string		si_outmsg;

			PCB	zapcb = zarcb.RCBWPCBA;

			if( ! zapcb.PCBBMESS ) {
				StaticLock.JMP1SSYC(zapcb, 1, 53);
				try { 
					if( ! zapcb.PCBBMESS ){
						InitCOBOLMessage(zapcb) ;
						zapcb.PCBBMESS = true;
					}
				}finally{
					StaticLock.JMP1SSYC(zapcb, 3, 53);
				}
			}

			string wkstr = "@CBR_SYSERR_EXTEND";
			string buff = COBOLEnvironment.JMP1GENV(zapcb,wkstr,0);
			if(buff == "YES"){
				si_sidstr = ygettidstr();
				si_pgmstr = ygetpgmstr(zapcb);
				si_outmsg = si_sidstr + zatext + si_pgmstr;
			}else{
				si_outmsg = zatext;
			}
			wkstr = "@MessOutFile";
			buff = COBOLEnvironment.JMP1GENV(zapcb,wkstr,0);
			if(buff != null){
				youtfile(zarcb.RCBWPCBA, buff, si_outmsg, zaoption);
			}else{
				youtstderr(zarcb.RCBWPCBA, si_outmsg, zaoption);
			}
			return 0;
		}

		/// <summary>
		/// Reads the current thread's RCB with code 1, which does not create it; the result is null
		/// when the thread has no RCB or no current ILI. A method takes its name from LIAPGMA at
		/// the ILI's index, and a program takes LIAPGMA[0].
		/// </summary>
		private static string ygetpgmstr(PCB zapcb)
		{
			string		wrkstr;
			RCB			zarcb = Management.JMP1GRCB(1);
			ILI			zaili;
			LIA			zalia;
			if (zarcb != null && (zaili = zarcb.RCBWCILI) != null)
			{
				zalia = zaili.ILILIAA;
				if (zalia.LIAMETHD)
				{
					wrkstr = " CLASS=" + zalia.LIACLSA + " METHOD=" + zalia.LIAPGMA[zaili.ILIPNMN];
				}
				else
				{
					wrkstr = " PGM=" + zalia.LIAPGMA[0];
				}
			}
			else
			{
				wrkstr = null;
			}
			
			return wrkstr;
		}

		/// <summary>
		/// Process and thread IDs are written as eight hex digits, so PID 1234 gives 000004d2; the
		/// surrounding spaces keep the prefix apart from the message text.
		/// </summary>
		private static string ygettidstr()
		{
			Process			procs = Process.GetCurrentProcess();
			string			si_str; 
			si_str = " [PID:"
			 + procs.Id.ToString("x8")
			 + " TID:"
			 + System.AppDomain.GetCurrentThreadId().ToString("x8")
			 + "] ";
			return si_str;
		}

		/// <summary>
		/// A name whose first character is not a backslash and whose second is not a colon counts
		/// as relative. It is prefixed with PCBWBASED or the application base directory by plain
		/// concatenation, so base C:\app\ with err.log gives C:\app\err.log.
		/// </summary>
		private static int youtfile(PCB zapcb, string zafilename, string zaoutmsg, uint zaoption)
		{
			int				sts = 0;
			FileStream		fs = null;
			string			outfile;

			outfile = zafilename; 
			if(outfile.Length == 0 || (outfile[0] != '\\' && (outfile.Length < 2 || outfile[1] != ':'))) {
				if(zapcb.PCBWBASED != null) {
					outfile = zapcb.PCBWBASED + zafilename;
				} else {
					outfile = AppDomain.CurrentDomain.BaseDirectory + zafilename;
				}
			} 

			// Lock 13 serializes appends, and FileShare.ReadWrite lets others keep the file open.
			// Text is UTF-16, and the byte-order mark is written only when the file is empty. Any
			// failure returns -1.
			StaticLock.JMP1SSYC(zapcb, 1, 13);
			try{
				fs = new FileStream (outfile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite); 
				StreamWriter sw = new StreamWriter( fs , System.Text.Encoding.Unicode); 
				if(zaoption == NoAdvancing){
					sw.Write(zaoutmsg);
				}else{
					sw.WriteLine(zaoutmsg);
				}
				sw.Close();
			}catch{
				if(fs != null){
					fs.Close(); }
				sts = -1;
			}finally{
				StaticLock.JMP1SSYC(zapcb, 3, 13);
			}
			return sts;
		}

		private static int youtstderr(PCB zapcb, string zaoutmsg, uint zaoption)
		{
			int			sts = 0;
	        
			// Lock 51 keeps standard error lines from interleaving; a failed write returns -1.
			StaticLock.JMP1SSYC(zapcb, 1, 51);
			try {
				if(zaoption == NoAdvancing){
					Console.Error.Write(zaoutmsg);
				}else{
					Console.Error.WriteLine(zaoutmsg);
				}
			}catch{
				sts = -1;
			}finally{
				StaticLock.JMP1SSYC(zapcb, 3, 51);
			}
			return sts;

		}
	}
}
