/*
 * Walks each environment option string for the program's control block one character at a time,
 * setting its trace, check and switch fields. Each option letter consumes its own digits, and a
 * bad option only issues a message through COBOLMessage.JMP1MESS, so parsing goes on and later
 * options still apply.
 */
using System;

namespace Pelvitia.COBOL.Runtime.ProgramControl
{
    class AnalyzeOption
    {
        internal static void JMP1OPAL(ILI zailia)
		{
			PCB pcb = zailia.ILIRCBA.RCBWPCBA;
            /*
             * Get environment option values
             */
            string[] co = COBOLEnvironment.GetEnvOption(pcb);
			// A null array or a null entry changes nothing.
			if (co != null)
			{
				foreach (string opcb in co)
				{
					int copt_len = (opcb != null) ? opcb.Length : 0;
					int i = 0;
					while ((opcb != null) && (i < copt_len))
					{
						switch (opcb[i])
						{
							case 'r':
							{
								i++;
								int trcnum = 0;
								int vpji = 0;
								while ((i < copt_len) && ((opcb[i] >= '0') && (opcb[i] <= '9')))
								{
									int vpjl = opcb[i] - '0';
									trcnum = 10 * trcnum + vpjl;							
									i++;
									vpji++;
								}
								// One to six digits are accepted: "r42" turns tracing on with
								// number 42, while a bare "r" or seven digits only gives a message
								// and leaves the trace settings as they were.
								if ((vpji >= 1) && (vpji <= 6))
								{
									pcb.PCBBTRC = true;
									pcb.PCBWTRCN = trcnum;
								}
								else
								{
									COBOLMessage.JMP1MESS(pcb, 7, 0x80000000 /** MsgNo. */,
												null /** inserting string */,
												"r");
								}
							}
							break;
						case 'c':
						{
							i++;				/* Past 'c' */

							int trcnum = 0;
							int vpji = 0;
							// Digits are counted, not kept: "c" alone turns checking on at level
							// 1, and any digits after it give a message instead.
							while ((i < copt_len) && ((opcb[i] >= '0') && (opcb[i] <= '9')))
							{
								i++;
								vpji++;
							}
							if (vpji >= 1)
							{
								COBOLMessage.JMP1MESS(pcb, 7, 0x80000000 /** MsgNo. */,
											null /** inserting string */,
											"c");
							}
							else
							{

								pcb.PCBBCHK = true;
								pcb.PCBWCHKN = 1;
							}
						}
						break;
						case 's':
						{
							int vpji = 0;
							i++;				/* Past 's' */
							byte swch = 0x00;
							// Up to eight 0/1 digits are packed into one byte, first digit
							// highest, so "s10000001" gives 0x81.
							while ((i < copt_len) && ((opcb[i] >= '0') && (opcb[i] <= '1') && (vpji < 8)))
							{
								vpji++;
								swch <<= 1;
								if (opcb[i] == '1')
									swch |= 0x01;
								
								i++;
							}
							int error = 0;
							if (vpji != 8)
							{
								error = 1;
							}
							else
							{
								// A ninth switch digit right after the eighth makes the option
								// invalid.
								if (opcb.Length >= i + 1)
								{
									if ((opcb[i] == '0') || (opcb[i] == '1'))
									{
										error = 1;
									}
								}
							}
							if (error == 1)
							{
								COBOLMessage.JMP1MESS(pcb, 7, 0x80000000 /** MsgNo. */,
											null /** inserting string */,
											"s");
								// On error the bits read so far are shifted to the top, so "s101"
								// still stores 0xA0.
								while (vpji < 8)
								{
									vpji++;
									swch <<= 1;
								}
							}
							pcb.PCBWSWCH = swch;

						}
						break;
						case 'n':
						{
							// "nor" and "noc" set the trace or check flag with number 0; any other
							// 'n' gives a message and skips only that letter.
							if ((i + 2 < copt_len) && (opcb[i+1] == 'o') && (opcb[i+2] == 'r'))
							{
								pcb.PCBBTRC = true;
								pcb.PCBWTRCN = 0;
								i += 3;
							}
							else if ((i + 2 < copt_len) && (opcb[i+1] == 'o') && (opcb[i+2] == 'c'))
							{
								pcb.PCBBCHK = true;
								pcb.PCBWCHKN = 0;
								i += 3;
							}
							else
							{
								char charreadsub = opcb[i];
								string strsub = Char.ToString(charreadsub);
								COBOLMessage.JMP1MESS(pcb, 7, 0x80000000 /** MsgNo. */,
											null /** inserting string */,
											strsub);
								i++;
							}
						}
						break;
						default:
						{
							char readchar = opcb[i];
							string strreadchar = Char.ToString(readchar);
							COBOLMessage.JMP1MESS(pcb, 7, 0x80000000 /** MsgNo. */,
										null /** inserting string */,
										strreadchar);
							i++;
						}
						break;
						}
					}
				}
			}
		}
    }
}
