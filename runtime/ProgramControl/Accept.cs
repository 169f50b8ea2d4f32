/*
 * Implements ACCEPT by filling a fixed-length byte field in a COBOLData block from one source
 * chosen by flag bits, checked in the order SYSIN, console, argument count, argument value,
 * environment value. SYSIN comes from the console or, when the DD name is not the padded literal
 * SYSIN, from a UCS-2 file. That file is opened once per PCB under static lock 32 and read a line
 * at a time under lock 52, while console reads use lock 9. Text is encoded as UTF-16 for national
 * fields and UTF-8 otherwise, cut to the field length or padded with spaces, and end of input
 * fills the field with spaces. A missing argument or environment value returns -1.
 */
using System;
using System.IO;
using System.Text;
using Pelvitia.COBOL;

namespace Pelvitia.COBOL.Runtime
{
	namespace ProgramControl
	{
		//accept-class
		public class Accept
		{
			//Empty national characters
			private static readonly string ZCNSPACE = '\u3000'.ToString();

			//Input processing flag information
			private const ulong ZCCNSL = 128;			//SYSINPUT(CONSOLE)input flag
			/// <summary>
			/// These are bits of zaflag, and JMP2ACCP tests the source bits in the order SYSIN,
			/// console, argument count, argument value, environment value, so the first set bit
			/// wins. ZCEXCEPT only silences the message for a missing value, ZCNATIONAL changes
			/// encoding and padding for SYSIN and console input, and ZCNUMERIC is used only for
			/// SYSIN.
			/// </summary>
			private const ulong ZCSSIN = 0x40;			//SYSIN input flag
			private const ulong ZCARGNUM = 0x10;		//Number of arguments
			private const ulong ZCARGVAL = 0x8;			//Argument
			private const ulong ZCENVVAL = 0x4;			//Environment variable
			private const ulong ZCEXCEPT = 0x00800000;	//File operation flag
			private const ulong ZCNUMERIC = 0x8000;     //Numerical part flag
			private const ulong ZCNATIONAL = 0x4000;   //National characters
			private const string ZCSPACE = " ";        //Space

			//accept
			public static int JMP2ACCP(ILI zaili, ulong zaflag, string zaddname, Pelvitia.COBOL.COBOLData zaindata)
			{
				PCB itspcbref = zaili.ILILIAA.LIAPCBA;
				RCB itsrcbref = zaili.ILIRCBA;
				string localtmpdata;
                byte[] localcdata;
                byte[] lcspace;

				//SYSIN memory initialization
				if ((zaflag & ZCSSIN) != 0)
				{
					// Skips the open step after this run unit's first SYSIN accept. The PCB flag
					// checked inside lock 32 lets only one caller sharing the PCB do the open,
					// even when several run units arrive together.
					if (!itsrcbref.RCBBINFG)
					{

						//Lock (SYSIN)
						StaticLock.JMP1SSYC(itspcbref, StaticLock.SLKLOCK, StaticLock.LKY0032);
						try
						{
							// The DD name is compared with SYSIN padded to eight characters. Any
							// other name is opened as a file and switches reads to that file
							// through PCBBFLIN, while SYSIN itself keeps reading the console.
							if (!itspcbref.PCBBINFG)
							{
								//Check the DD name
								if (zaddname != "SYSIN   ")
								{
									//OPEN
									yOpenFile(zaili, zaddname);
									itspcbref.PCBBFLIN = true;
								}
								// The name is stored even for the console because both read
								// helpers put it in their error messages.
								itspcbref.PCBWDDIN = zaddname;	//SET DDNAME
								itspcbref.PCBBINFG = true;	//OPEN complete
							}
						}
						finally
						{
							//Release (SYSIN)
							StaticLock.JMP1SSYC(itspcbref, StaticLock.SLKUNLOCK, StaticLock.LKY0032);
						}
						itsrcbref.RCBBINFG = true;
					}
					//Read after lock (SYSIN)
					if (itspcbref.PCBBFLIN)
					{
						// File reads take key 52 and console reads take key 9; console SYSIN
						// shares key 9 with the console ACCEPT branch below, so the two never read
						// lines at the same time.
						StaticLock.JMP1SSYC(itspcbref, StaticLock.SLKLOCK, StaticLock.LKY0052);
					}
					else
					{
						StaticLock.JMP1SSYC(itspcbref, StaticLock.SLKLOCK, StaticLock.LKY0009);
					}
					try
					{
						int datalen;
						int dataoffset;
						datalen = zaindata.Length;
						dataoffset = zaindata.Offset;
						// Loops until the field is full. A non-numeric field longer than a line
						// takes further lines: a 10-byte field with lines ABC and DEFGHIJK gets
						// ABC, then DEFGHIJ, and the K is dropped. A numeric field stops after the
						// first short line and pads the rest with spaces.
						while(datalen > 0)
						{
							//Standard input
							if (itspcbref.PCBBFLIN)
							{
								localtmpdata = yReadFile(zaili, itspcbref.PCBWDDIN);
							}
							else
							{
								localtmpdata = yReadConsole(zaili, itspcbref.PCBWDDIN);
							}

							//EOF so copy space
							if (localtmpdata == null)
							{
								// At end of file a non-numeric field also gets message 200; then
								// the field, or the part of it not yet filled, is padded with
								// spaces and the loop ends.
								if (itspcbref.PCBBFLIN)
								{
									if ((zaflag & ZCNUMERIC) == 0)
									{
										COBOLMessage.JMP1MESS(itspcbref, 200, 0, null, new string[]{"E"});
									}
								}

								if ((zaflag & ZCNATIONAL) != 0)
								{
									if (zaili.ILILIAA.LIABASP)
									{
										lcspace = Encoding.Unicode.GetBytes(" ");
									}
									else
									{
										lcspace = Encoding.Unicode.GetBytes(ZCNSPACE);
									}
								}
								else
								{
									lcspace = Encoding.UTF8.GetBytes(" ");
								}

								// Steps by the pad's byte length, 2 for UTF-16 and 1 for UTF-8, so
								// a 6-byte national field receives three pad characters.
								for (int i = 0; i < datalen; i += lcspace.Length)
								{
									for (int j = 0; j < lcspace.Length; j ++)
									{
										zaindata.Block[dataoffset + i + j] = lcspace[j];
									}
								}

								break;
							}

							if ((zaflag & ZCNATIONAL) != 0)
							{
								localcdata = Encoding.Unicode.GetBytes(localtmpdata);
							}
							else
							{
								localcdata = Encoding.UTF8.GetBytes(localtmpdata);
							}

							// Text shorter than the space left is copied and the offset moves past
							// it; otherwise only the first datalen bytes are kept and the rest of
							// the line is dropped.
							if (datalen > localcdata.Length)
							{
								//COPY
								Buffer.BlockCopy(localcdata, 0, zaindata.Block, dataoffset, localcdata.Length);
								dataoffset += localcdata.Length;
								datalen = datalen - localcdata.Length;

								// Numeric fields are padded with UTF-8 spaces and take only one
								// line.
								if ((zaflag & ZCNUMERIC) != 0)
								{
									//SPACE FILL
									lcspace = Encoding.UTF8.GetBytes(" ");

									for (int i = 0; i < datalen; i += lcspace.Length)
									{
										for (int j = 0; j < lcspace.Length; j ++)
										{
											zaindata.Block[dataoffset + i + j] = lcspace[j];
										}
									}
									break;
								}
							}
							else
							{
								//COPY
								Buffer.BlockCopy(localcdata, 0, zaindata.Block, dataoffset, datalen);
								datalen = 0;
							}

						}
					}
					finally
					{
						//Unlock after read (SYSIN)
						if (itspcbref.PCBBFLIN)
						{
							StaticLock.JMP1SSYC(itspcbref, StaticLock.SLKUNLOCK, StaticLock.LKY0052);
						}
						else
						{
							StaticLock.JMP1SSYC(itspcbref, StaticLock.SLKUNLOCK, StaticLock.LKY0009);
						}
					}
				}
				else if ((zaflag & ZCCNSL) != 0)
				{
					//Lock (Read after console)
					StaticLock.JMP1SSYC(itspcbref, StaticLock.SLKLOCK, StaticLock.LKY0009);
					// Console ACCEPT reads exactly one line: shorter text is padded with spaces in
					// the field's encoding, longer text is cut at the field length, and end of
					// input pads the whole field.
					try
					{
						int datalen = zaindata.Length;
						int dataoffset = zaindata.Offset;

						//Standard input
						localtmpdata = yReadConsole(zaili, itspcbref.PCBWDDIN);

						//EOF so copy space
						if (localtmpdata == null)
						{
							if ((zaflag & ZCNATIONAL) != 0)
							{
								if (zaili.ILILIAA.LIABASP)
								{
									lcspace = Encoding.Unicode.GetBytes(" ");
								}
								else
								{
									lcspace = Encoding.Unicode.GetBytes(ZCNSPACE);
								}
							}
							else
							{
								lcspace = Encoding.UTF8.GetBytes(" ");
							}

							for (int i = 0; i < datalen; i += lcspace.Length)
							{
								for (int j = 0; j < lcspace.Length; j ++)
								{
									zaindata.Block[dataoffset + i + j] = lcspace[j];
								}
							}
						}
						else
						{

							if ((zaflag & ZCNATIONAL) != 0)
							{
								localcdata = Encoding.Unicode.GetBytes(localtmpdata);
							}
							else
							{
								localcdata = Encoding.UTF8.GetBytes(localtmpdata);
							}

							if (datalen > localcdata.Length)
							{
								//COPY
								Buffer.BlockCopy(localcdata, 0, zaindata.Block, dataoffset, localcdata.Length);
								dataoffset += localcdata.Length;
								datalen = datalen - localcdata.Length;

								//Space fill
								if ((zaflag & ZCNATIONAL) != 0)
								{
									if (zaili.ILILIAA.LIABASP)
									{
										lcspace = Encoding.Unicode.GetBytes(" ");
									}
									else
									{
										lcspace = Encoding.Unicode.GetBytes(ZCNSPACE);
									}
								}
								else
								{
									lcspace = Encoding.UTF8.GetBytes(" ");
								}

								for (int i = 0; i < datalen; i += lcspace.Length)
								{
									for (int j = 0; j < lcspace.Length; j ++)
									{
										zaindata.Block[dataoffset + i + j] = lcspace[j];
									}
								}
							}
							else
							{
								//COPY
								Buffer.BlockCopy(localcdata, 0, zaindata.Block, dataoffset, datalen);
								datalen = 0;
							}
						}
					}
					finally
					{
						//Unlock after read (Console)
						StaticLock.JMP1SSYC(itspcbref, StaticLock.SLKUNLOCK, StaticLock.LKY0009);
					}
				}
				else if ((zaflag & ZCARGNUM) != 0)//argument number count
				{
					//argument data
					localcdata = System.BitConverter.GetBytes(itspcbref.PCBWARGN);

					//COPY
					Buffer.BlockCopy(localcdata, 0, zaindata.Block, zaindata.Offset, 4);
				}
				else if ((zaflag & ZCARGVAL) != 0)
				{
					//argument value
					localtmpdata = COBOLEnvironment.GetArgumentValue(itsrcbref, itsrcbref.RCBWARGN);
					// With ZCEXCEPT set, a missing value returns -1 without a message so the
					// caller can take its exception path; otherwise message 26 comes first.
					// RCBWARGN is not advanced in either case, so the next ACCEPT asks for the
					// same argument again.
					if (localtmpdata == null)
					{
						if ((zaflag & ZCEXCEPT) != 0)
						{
							return -1;
						}
						else
						{
							COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 26, 0, null, new string[]{"ARGUMENT-VALUE", "ACCEPT"});
							return -1;
						}
					}
					localcdata = Encoding.UTF8.GetBytes(localtmpdata);
					// The value is always UTF-8 in this branch, so padding is one byte per
					// position: a 3-byte value in an 8-byte field leaves 5 spaces, and a longer
					// value is cut at the field length. The argument counter then moves on by one.
					if (localcdata.Length < zaindata.Length)
					{
						//move
						Buffer.BlockCopy(localcdata, 0, zaindata.Block, zaindata.Offset, localcdata.Length);

						//spacefill
						byte[] space = Encoding.UTF8.GetBytes(" ");
						for (int i = localcdata.Length; i < zaindata.Length; i++)
						{
							zaindata.Block[zaindata.Offset + i] = (byte)space[0];
						}
					}
					else
					{
						//move
						Buffer.BlockCopy(localcdata, 0, zaindata.Block, zaindata.Offset, zaindata.Length);
					}
					//Argument count increment
					itsrcbref.RCBWARGN += 1;
				}
				else if ((zaflag & ZCENVVAL) != 0)
				{
					//environment variable value
					localtmpdata = COBOLEnvironment.GetEnvironmentValue(itsrcbref, itsrcbref.RCBWENVN);
					// Same missing-value rule as for arguments; RCBWENVN selects the variable and
					// is not changed here.
					if (localtmpdata == null)
					{
						if ((zaflag & ZCEXCEPT) != 0)
						{
							return -1;
						}
						else
						{
							COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 26, 0, null, new string[]{"ENVIRONMENT-VALUE", "ACCEPT"});
							return -1;
						}
					}
					localcdata = Encoding.UTF8.GetBytes(localtmpdata);
					if (localcdata.Length < zaindata.Length)
					{
						//move
						Buffer.BlockCopy(localcdata, 0, zaindata.Block, zaindata.Offset, localcdata.Length);

						//spacefill
						byte[] space = Encoding.UTF8.GetBytes(" ");
						for (int i = localcdata.Length; i < zaindata.Length; i++)
						{
							zaindata.Block[zaindata.Offset + i] = (byte)space[0];
						}
					}
					else
					{
						//move
						Buffer.BlockCopy(localcdata, 0, zaindata.Block, zaindata.Offset, zaindata.Length);
					}
				}
				else
				{
					// Reached when zaflag has none of the five source bits.
					Abend.JMP1ABND(itspcbref, 9999);
				}
				// Every source that completes returns 0; only a missing argument or environment
				// value returns -1.
				return 0;
			}

			//Open a file
			private static void yOpenFile(ILI zaili, string zaddname)
			{
				//assign
				string localfilename = COBOLEnvironment.JMP1GENV(zaili.ILILIAA.LIAPCBA, zaddname, 0);
				// JMP1GENV maps the DD name to a file name, and an unassigned name is reported as
				// a DD error with message 1.
				if (localfilename == null)
				{
					string messid = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 1, 0, null, new string[]{zaddname, "NOT ASSIGNED"});	//DD ERROR
					Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 1, messid);
				}

				FileStream localfs = null;
				bool localflag = true;

				//External access Open file
				try
				{
					// FileShare.ReadWrite lets other processes keep the file open for reading and
					// writing while it is read here.
					localfs = new FileStream(localfilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					zaili.ILILIAA.LIAPCBA.PCBWACFS = localfs;

					// Only files that start with the bytes FF FE, the UTF-16 little-endian byte
					// order mark, are accepted, and seeking back to 0 lets the StreamReader see
					// and skip that mark. A file shorter than two bytes, or one that starts with
					// EF BB BF, is rejected as not UCS-2.
					if (localfs.Length >= 2)
					{
						byte[] tmpbuffer = new byte[2];
						int i =  localfs.Read(tmpbuffer, 0, 2);
						localfs.Seek(0, System.IO.SeekOrigin.Begin);

						if (tmpbuffer[0] == 0xFF && tmpbuffer[1] == 0xFE)
						{
							localflag = true;
							zaili.ILILIAA.LIAPCBA.PCBWACSR = new StreamReader(localfs, Encoding.Unicode);
						}
						else
						{
							localflag = false;
						}
					}
					else
					{
						localflag = false;
					}
				}
				catch(System.Exception e)
				{
					if (localfs != null)
					{
						localfs.Close();
					}
					string messid = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 1, 0, e, new string[]{zaddname, e.Message});	//DD ERROR(file information get)
					Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 1, messid, e);
				}

				// A rejected file is closed before the DD error is reported.
				if (!localflag)
				{
					if (localfs != null)
					{
						localfs.Close();
					}
					string messid = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 1, 0, null, new string[]{zaddname, "NOT UCS-2 FILE"});	//DD ERROR(file information get)
					Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 1, messid);
				}
			}

			//Read from file
			private static string yReadFile(ILI zaili, string zaddname)
			{
				// Uses the PCBWACSR reader that yOpenFile set up. ReadLine returns null at end of
				// file, and JMP2ACCP turns that into space padding.
				StreamReader localsr = zaili.ILILIAA.LIAPCBA.PCBWACSR;
				string itsdata = null;

				try
				{
					itsdata = localsr.ReadLine();
				}
				catch(System.Exception e)
				{
					string messid = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 16, 0, e, new string[]{zaddname, e.Message});	//DD job operation error (file read)
					Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 16, messid, e);
				}

				return itsdata;
			}

			//Read from console
			private static string yReadConsole(ILI zaili, string zaddname)
			{
				string itsdata = null;

				try
				{
					// Console.ReadLine returns null when standard input is at its end, for example
					// input redirected from a file that has been read through, and the caller
					// treats this like end of file.
					itsdata = Console.ReadLine();
				}
				catch(System.Exception e)
				{
					string messid = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, 16, 0, e, new string[]{zaddname, e.Message});	//DD job operation error (console read)
					Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 16, messid, e);
				}

				return itsdata;
			}
		}

	}
}
