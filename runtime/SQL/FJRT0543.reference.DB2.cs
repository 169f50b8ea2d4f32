/*
 * Runs one embedded SQL statement per JMP9SQLI call, and JMP9SQLC drops cursor statement handles
 * when a program's units are released. JMP9SQLI builds the shared ODBC environment once per PCB,
 * builds per-thread state on the RCB, copies its object arguments into an SqlBlock, and resets the
 * status fields. It then sends the block by ref to a connect, connection-control, plain-statement
 * or cursor helper. ydcsropn and ycsrclos move a cursor unit through numbered states: opening
 * needs state 1 and sets 3, and closing turns 3 back into 1 or drops a unit in state 2 and sets 4.
 * In APPLICATION_DOMAIN scope each connection step is bracketed by DynamicLock calls on that
 * connection.
 */
using System;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Collections;
using Environment = System.Environment;

using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime.SQL;

namespace Pelvitia.COBOL.Runtime.SQL
{
	public partial class SQLControl
	{
		/// <summary>
		/// Returns the chosen helper's code, 0 when no helper ran, or -1 when the scope setting
		/// cannot be read; unknown statement codes go to Abend.JMP1ABND instead.
		/// </summary>
		public static unsafe int JMP9SQLI(ILI zaili, int zafunccode , UInt32 zaStatementCode, Object zaStatementID, Object zaStatementString, Object zaCursorName, Object zaHostVars, Object zaSUHostVars, Object zaCursorUnit, Object zaPrepareUnit, Object zaStatementUnit, Object zaConnection, Object zaSystem, Object zaStoredProcedureName, Object zaObjectUnit)
		{
			SqlAppDomainInfo appDomain;
			SqlThreadInfo	 thread;
			SqlBlock		 sqlBlock;
			Int32			 wi;
			Int32		 	 retcode = 0;
			Int16			 H1RETURN = 0;
			bool 			 isNewAppDomain = false;
			String			 mcMsgPara;
			SqlConst		 sqlConst ;

			// Double-checked creation: the unlocked test skips the lock on every later call, and
			// the repeat test inside the lock stops two threads that both saw null from each
			// building an environment.
			if(zaili.ILILIAA.LIAPCBA.PCBWODBC == null)
			{
				// Call code 1 here is paired with code 3 in the finally block, so the second call
				// is made even when an abend or exception leaves the try.
				StaticLock.JMP1SSYC(zaili.ILILIAA.LIAPCBA, 1, 19);
				try
				{
					if(zaili.ILILIAA.LIAPCBA.PCBWODBC == null)
					{
						sqlConst  = new SqlConst() ;
						appDomain = new SqlAppDomainInfo();

						// The native call writes the environment handle straight into a field of a
						// heap object, so the object is pinned while the call runs.
						fixed ( IntPtr* H1HENV = &appDomain.asOdbcHenv)
						{
							H1RETURN = Win32.SQLAllocEnv(H1HENV);
						}

						if(H1RETURN == Win32.SQL_ERROR)
						{
							mcMsgPara  = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA,COBOLMessage.RTS0370_S_POOLS_MEMORY_ERROR,0);
							Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA,COBOLMessage.RTS0370_S_POOLS_MEMORY_ERROR,mcMsgPara);
						}

						appDomain.asOdbcIFName = COBOLEnvironment.JMP1GENV(zaili.ILILIAA.LIAPCBA, "@ODBC_Inf" , 0);
						if(appDomain.asOdbcIFName == null )
						{
							mcMsgPara  = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA, COBOLMessage.RTS0371_S_ENVIRONMENTVALUE_ERROR, 0, null, "@ODBC_Inf");
							Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, COBOLMessage.RTS0371_S_ENVIRONMENTVALUE_ERROR, mcMsgPara);
						}

						// A result of -3 is fatal. Any other non-positive result, or a value
						// outside the three known scopes, falls back to APPLICATION_DOMAIN. For
						// example, "THREAD" is kept but "PROCESS" becomes APPLICATION_DOMAIN.
						retcode = COBOLEnvironment.JMP1GPPS(zaili.ILILIAA.LIAPCBA,"CONNECTION_SCOPE","@SQL_CONNECTION_SCOPE",out appDomain.asCnnScope,appDomain.asOdbcIFName, 0x03);
						if(retcode == -3)
						{
							mcMsgPara  = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA,COBOLMessage.RTS0371_S_ENVIRONMENTVALUE_ERROR,0,null,"@ODBC_Inf");
							Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, COBOLMessage.RTS0371_S_ENVIRONMENTVALUE_ERROR,mcMsgPara);
							return -1;
						}
						if( ( retcode          <=0                       ) ||
							( appDomain.asCnnScope != "APPLICATION_DOMAIN" &&
							  appDomain.asCnnScope != "THREAD"             &&
							  appDomain.asCnnScope != "OBJECT_INSTANCE"    
							 )
						  )
						{
							appDomain.asCnnScope = "APPLICATION_DOMAIN";
						}

						// Only the call that actually built the environment sees true here, and
						// that flag triggers the automatic first connect below.
						isNewAppDomain = true;
						// Stored last, after the scope is settled, so a thread passing the
						// unlocked test sees a finished object.
						zaili.ILILIAA.LIAPCBA.PCBWODBC  = appDomain;
					}
				}
				finally
				{
					StaticLock.JMP1SSYC(zaili.ILILIAA.LIAPCBA, 3, 19);
				}
			}
			// Each RCB gets its own SqlThreadInfo on first use; helpers read it back from
			// RCBWODBC.
			if(zaili.ILIRCBA.RCBWODBC == null)
			{
				thread = new SqlThreadInfo();
				zaili.ILIRCBA.RCBWODBC  = thread;
			}

			// SqlBlock is a value type filled field by field and passed by ref, so helpers see and
			// change this one copy. A wrong argument type throws InvalidCastException at its cast.
			sqlBlock.zsStatementCode      =                        zaStatementCode     ;
			sqlBlock.zsStatementID        = (SqlString)            zaStatementID       ;
			sqlBlock.zsStatemnetString    = (SqlStatement)         zaStatementString   ;
			sqlBlock.zsCursorName         = (SqlString)            zaCursorName        ;
			sqlBlock.zsHostVars           = (SqlHostVar[])         zaHostVars          ;
			sqlBlock.zsSUHostVars         = (SqlSUHostVar[])       zaSUHostVars        ;
			sqlBlock.zsCursorUnit         = (SqlUnitInfo)          zaCursorUnit        ;
			sqlBlock.zsPrepareUnit        = (SqlUnitInfo)          zaPrepareUnit       ;
			sqlBlock.zsStatementUnit      = (SqlUnitInfo)          zaStatementUnit     ;
			sqlBlock.zsConnection         = (SqlCommonInfo[])      zaConnection        ;
			sqlBlock.zsSystem             = (SqlCommonInfo[])      zaSystem            ;
			sqlBlock.zsStoredProcedureName= (SqlString)            zaStoredProcedureName ;
			sqlBlock.zsObjectUnit         = (SqlUnitInfo)          zaObjectUnit        ;

			//----Initialize sqlcode and errcode.
			if(sqlBlock.zsSystem != null)
			{
				// Status fields are reset by kind before every statement: kind 1 is filled with
				// 0x30 bytes, kind 2 with 0x20 and kinds 3 and 6 with 0x00. Other kinds are left
				// as they are.
				for (wi=0; wi<sqlBlock.zsSystem.Length; wi++)
				{
					switch (sqlBlock.zsSystem[wi].SqlCommonInfoKind )
					{
						case 1 :
							ByteBlock.Set(sqlBlock.zsSystem[wi].SqlHostVarCOBOL.Block,
									      sqlBlock.zsSystem[wi].SqlHostVarCOBOL.Offset,
									      0x30,
										  sqlBlock.zsSystem[wi].SqlHostVarCOBOL.Length );
							break;
						case 2		:
							ByteBlock.Set(sqlBlock.zsSystem[wi].SqlHostVarCOBOL.Block,
									      sqlBlock.zsSystem[wi].SqlHostVarCOBOL.Offset,
									      0x20, 
										  sqlBlock.zsSystem[wi].SqlHostVarCOBOL.Length );
							break;
						case 3	:
							ByteBlock.Set(sqlBlock.zsSystem[wi].SqlHostVarCOBOL.Block,
									      sqlBlock.zsSystem[wi].SqlHostVarCOBOL.Offset,
									      0x00,
										  sqlBlock.zsSystem[wi].SqlHostVarCOBOL.Length );
							break;
						case 6	:
							ByteBlock.Set(sqlBlock.zsSystem[wi].SqlHostVarCOBOL.Block,
									      sqlBlock.zsSystem[wi].SqlHostVarCOBOL.Offset,
									      0x00, 
										  sqlBlock.zsSystem[wi].SqlHostVarCOBOL.Length );
							break;
					}
				}
			}

			// Re-read from the PCB because the local was only assigned when this call created the
			// environment.
			appDomain = (SqlAppDomainInfo) zaili.ILILIAA.LIAPCBA.PCBWODBC ;
			//----Call LINKAGE SUB.
			if(sqlBlock.zsStatementCode     == (UInt32)MULTIBLOCK_FUNC.MC_SQLF_CONNECT ||
			   (appDomain.asCnnScope        == "APPLICATION_DOMAIN"              &&
			    isNewAppDomain              == true								)
			   )
			{
				// APPLICATION_DOMAINの場合、プログラム初回実行時と初回CONNECT時にCONNECTする。
				retcode = yconnect( zaili.ILIRCBA, ref sqlBlock);
				// CONNECT ends here with yconnect's code. An automatic first connect instead
				// continues, so the statement that triggered it still runs.
				if(sqlBlock.zsStatementCode     == (UInt32)MULTIBLOCK_FUNC.MC_SQLF_CONNECT )
				{
					return retcode;
				}
			}

			// These four act on connections rather than statements, so they are routed before the
			// cursor-name test.
			if(sqlBlock.zsStatementCode     == (UInt32)MULTIBLOCK_FUNC.MC_SQLF_SETCONNECTION           ||
			   sqlBlock.zsStatementCode     == (UInt32)MULTIBLOCK_FUNC.MC_SQLF_DISCONNECT              ||
			   sqlBlock.zsStatementCode     == (UInt32)MULTIBLOCK_FUNC.MC_SQLF_COMMIT                  ||
			   sqlBlock.zsStatementCode     == (UInt32)MULTIBLOCK_FUNC.MC_SQLF_ROLLBACK                
			  )
			{
				switch (sqlBlock.zsStatementCode)
				{
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_SETCONNECTION           :
						retcode = ystcnect( zaili.ILIRCBA, ref sqlBlock);
						break;
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_DISCONNECT              :
						retcode = ydiscnct( zaili.ILIRCBA, ref sqlBlock );
						break;
					default:
						retcode = ycmitrbk( zaili.ILIRCBA, ref sqlBlock );
						break;
				}
			}
			else if(sqlBlock.zsCursorName == null)
			{
				// Those not using cursor.
				switch (sqlBlock.zsStatementCode)
				{
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_EXECUTE              :	// EXECUTE
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_FETCH_CURSOR         :	// FETCH
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_EXECUTE_IMMEDIATE    :	// EXECUTE IMMEDIATE
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_SELECT               :	// SELECT INTO 
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_INSERT               :	// INSERT
						retcode = SQLExecute.ypdngsql( zaili.ILIRCBA, ref sqlBlock );
						break;
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_PREPARE              :  // PREPARE
						retcode = SQLExecute.yprepare( zaili.ILIRCBA, ref sqlBlock );
						break;
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_EXECUTE_INTO         :	// EXECUTE INTO
						retcode = SQLExecute.yexecute( zaili.ILIRCBA, ref sqlBlock ); 
						break;
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_CALL                 :	// CALL
						retcode = SQLExecute.ycallpro( zaili.ILIRCBA, ref sqlBlock );
						break;
					default:
						mcMsgPara  = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA,COBOLMessage.RTS0374_S_LINKAGE_PARAMETER_ERROR,0);
						Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA,COBOLMessage.RTS0374_S_LINKAGE_PARAMETER_ERROR,mcMsgPara);
						break;
				}
			}
			else
			{
				// Those using cursor.
				switch (sqlBlock.zsStatementCode)
				{
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_DECLARE_CURSOR     :	//12_DECLARE CURSOR
						// With statement text the cursor is opened by yscsropn; without it
						// ydcsropn executes the statement already prepared for the cursor unit.
						if (sqlBlock.zsStatemnetString != null)
						{
							// SELECT statement.
							retcode = SQLExecute.yscsropn( zaili.ILIRCBA, ref sqlBlock );
						}
						else
						{
							// Unknown statement.
							retcode = SQLExecute.ydcsropn( zaili.ILIRCBA, ref sqlBlock );
						}
						break;
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_CLOSE_CURSOR       :	//14_CLOSE CURSOR
						retcode = SQLExecute.ycsrclos( zaili.ILIRCBA, ref sqlBlock );
						break;
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_EXECUTE            :	// 6_EXECUTE
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_FETCH_CURSOR       :	// 8_FETCH CURSOR
					case (UInt32)MULTIBLOCK_FUNC.MC_SQLF_DELETE             :   //13_DELETE
						retcode = SQLExecute.ycsrexec( zaili.ILIRCBA, ref sqlBlock );
						break;
					default:
						mcMsgPara  = COBOLMessage.JMP1MESS(zaili.ILILIAA.LIAPCBA,COBOLMessage.RTS0374_S_LINKAGE_PARAMETER_ERROR,0);
						Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA,COBOLMessage.RTS0374_S_LINKAGE_PARAMETER_ERROR,mcMsgPara);
						break;
				}
			}
			return retcode;
		}

		/// <summary>
		/// Drops the ODBC statement of every cursor unit in every given SqlUnitInfo, detaches each
		/// one from its connection, and empties the unit tables; always returns 0.
		/// </summary>
		public static int JMP9SQLC(ILI zaili, SqlUnitInfo[] zaSqlUnits)
		{
			SqlAppDomainInfo appDomain = (SqlAppDomainInfo) zaili.ILILIAA.LIAPCBA.PCBWODBC;
			SqlBaseInfo		 sqlBaseInfo ;
			Hashtable		 hashtable ;
			SqlUnit		     sqlUnit ;
			SqlCnn			 sqlCnn ;
			IDictionaryEnumerator  hashtableEnum;
			Int16			 H1RETURN ;
			Int32			 wi ;

			// APPLICATION_DOMAIN connections live on the shared PCB info. THREAD and
			// OBJECT_INSTANCE both read the RCB's thread info.
			if(appDomain.asCnnScope          == "APPLICATION_DOMAIN")
			{
				sqlBaseInfo = (SqlBaseInfo) appDomain;
			}
			else
			{
				sqlBaseInfo = (SqlBaseInfo) zaili.ILIRCBA.RCBWODBC ;
			}
			for (wi=0; wi<zaSqlUnits.Length; wi++)
			{
				// Close all cursors
				if(zaSqlUnits[wi].SqlLibraryInfo != null)
				{
					hashtable    = (Hashtable) zaSqlUnits[wi].SqlLibraryInfo;
					hashtableEnum = (IDictionaryEnumerator) hashtable.GetEnumerator();
					while( hashtableEnum.MoveNext() )
					{
						sqlUnit = (SqlUnit) hashtableEnum.Value;
						// State 4 marks an already dropped handle; skipping it avoids freeing the
						// same handle twice. Any other state is dropped here whatever the result.
						if(sqlUnit.atsCursorPrepareState != 4)
						{
							// Close open cursor 
							H1RETURN = Win32.SQLFreeStmt(sqlUnit.atsOdbcHstmt , 
														 Win32.SQL_DROP) ;
							sqlUnit.atsCursorPrepareState = 4;
						}
						// The unit table is keyed by connection name, so its key finds the owning
						// connection, whose own unit table is keyed by statement handle.
						sqlCnn = (SqlCnn) sqlBaseInfo.atsSqlCnns[hashtableEnum.Key];
						if(sqlCnn != null)
						{
							if(appDomain.asCnnScope          == "APPLICATION_DOMAIN")
							{
								DynamicLock.JMP1DSYC(zaili.ILILIAA.LIAPCBA , 5, ref sqlCnn.atsDynamicLock);
							}
							try
							{
								sqlCnn.atsSqlUnits.Remove(sqlUnit.atsOdbcHstmt);
							}
							finally
							{
								if(appDomain.asCnnScope          == "APPLICATION_DOMAIN")
								{
									DynamicLock.JMP1DSYC(zaili.ILILIAA.LIAPCBA , 7, ref sqlCnn.atsDynamicLock);
								}
							}
						}
					}
					// Cleared after the loop, because removing entries while the enumerator is
					// live would break the enumeration.
					hashtable.Clear();
				}
			}
			return 0;
		}
	}

	public partial class SQLExecute
	{
		/// <summary>
		/// Opens a cursor whose statement is already prepared: binds host variables, executes the
		/// statement and marks the unit as state 3. Returns 0, or -1 after an error message.
		/// </summary>
		internal static Int32 ydcsropn( RCB zaRCBWODBC, ref SqlBlock zaSqlBlock)
		{
			SqlAppDomainInfo	appDomain ;
			SqlBaseInfo		 	sqlBaseInfo ;
			SqlCnn 				sqlCnn ;
			Hashtable   		hashtable ;
			SqlUnit     		sqlUnit = null;
			Int16		 		H1RETURN  = 0;
			Int32				retcode  = 0;

			appDomain = (SqlAppDomainInfo) zaRCBWODBC.RCBWPCBA.PCBWODBC;
			// ystusect yields the base info and current connection; a missing or disconnected
			// connection is reported before any lock is taken.
			SQLAssist.ystusect(zaRCBWODBC ,ref zaSqlBlock, out sqlBaseInfo, out sqlCnn);
			if( sqlCnn       == null     ||
			   (sqlCnn       != null     &&
				sqlCnn.atsDisconnectFlag == true)
			  )
			{
				// No connection.
				SQLAssist.yerrmsg(zaRCBWODBC, ref zaSqlBlock, 0, -999999800);
				return -1;
			}
			if(appDomain.asCnnScope       == "APPLICATION_DOMAIN" )
			{
				// Taken only in APPLICATION_DOMAIN scope; the finally block releases it with code
				// 7, including on the early returns inside the try.
				DynamicLock.JMP1DSYC(zaRCBWODBC.RCBWPCBA , 5, ref sqlCnn.atsDynamicLock);
			}
			try
			{
				hashtable = (Hashtable) zaSqlBlock.zsCursorUnit.SqlLibraryInfo ;
				if(hashtable != null)
				{
					// A cursor unit holds one SqlUnit per connection name, so the same cursor can
					// be prepared separately on each connection.
					sqlUnit = (SqlUnit) hashtable[sqlCnn.atsCnnName];
				}
				// Only state 1 or 3 can pass; a missing table, a missing entry or any other state
				// means the statement was never prepared here.
				if( hashtable == null || 
					sqlUnit    == null ||
					(sqlUnit    != null &&
					sqlUnit.atsCursorPrepareState != 1  &&
					sqlUnit.atsCursorPrepareState != 3) 
				  )
				{
					// Error (Not to be prepared)
					SQLAssist.yerrmsg(zaRCBWODBC, ref zaSqlBlock, 0, -999999600);
					return -1;
				}
				if( sqlUnit.atsCursorPrepareState == 3)
				{
					// Error (Opened cursor)
					SQLAssist.yerrmsg(zaRCBWODBC, ref zaSqlBlock, 0, -999999500);
					return -1;
				}
				IntPtr odbcHstmt = sqlUnit.atsOdbcHstmt;
				if(zaSqlBlock.zsHostVars     != null )
				{
					// Parameters are bound only when host variables exist; a negative result
					// returns without executing.
					retcode = SQLAssist.ysetparm(zaRCBWODBC ,ref zaSqlBlock, sqlCnn.atsOdbcHdbc ,odbcHstmt);
					if(retcode                   < 0)
					{
						return -1;
					}
				}
				H1RETURN = Win32.SQLExecute(odbcHstmt);
				// A positive ODBC result such as SQL_SUCCESS_WITH_INFO is reported but the open
				// continues; only a negative one aborts.
				if(H1RETURN                    != 0)
				{
					SQLAssist.yerrmsg(zaRCBWODBC, ref zaSqlBlock, H1RETURN, 0, true, sqlCnn.atsOdbcHdbc,odbcHstmt);
					if(H1RETURN                  < 0)
					{
						return -1;
					}
				}

				sqlUnit.atsCursorPrepareState  = 3;
				// The state and name are recorded only after a successful execute, so a failed
				// open leaves the unit in state 1.
				sqlUnit.atsCursorName          = zaSqlBlock.zsCursorName.SqlStatementString;
			}
			finally
			{
				if(appDomain.asCnnScope       == "APPLICATION_DOMAIN" )
				{
					DynamicLock.JMP1DSYC(zaRCBWODBC.RCBWPCBA , 7 ,ref sqlCnn.atsDynamicLock);
				}
			}
			return 0;
		}

		/// <summary>
		/// Closes a cursor unit on the current connection. Returns 0, or -1 after an error message.
		/// </summary>
		internal static int ycsrclos(RCB zaRCBWODBC, ref SqlBlock zaSqlBlock)
		{	
			SqlAppDomainInfo	appDomain ;
			SqlBaseInfo		 	sqlBaseInfo ;
			SqlCnn				sqlCnn;
			SqlUnit				sqlUnit = null;
			Hashtable   		hashtable ;
			Int16				H1RETURN  = 0;

			appDomain = (SqlAppDomainInfo) zaRCBWODBC.RCBWPCBA.PCBWODBC;
			SQLAssist.ystusect(zaRCBWODBC ,ref zaSqlBlock, out sqlBaseInfo, out sqlCnn);
			if( sqlCnn       == null     ||
			   (sqlCnn       != null     &&
				sqlCnn.atsDisconnectFlag == true)
			  )
			{
				SQLAssist.yerrmsg(zaRCBWODBC, ref zaSqlBlock, 0, -999999800);
				return -1;
			}
			if(appDomain.asCnnScope       == "APPLICATION_DOMAIN" )
			{
				DynamicLock.JMP1DSYC(zaRCBWODBC.RCBWPCBA , 5, ref sqlCnn.atsDynamicLock);
			}
			try
			{
				hashtable = (Hashtable) zaSqlBlock.zsCursorUnit.SqlLibraryInfo ;
				if(hashtable != null)
				{
					sqlUnit = (SqlUnit) hashtable[sqlCnn.atsCnnName];
				}
				// Only state 2 or 3 can be closed; anything else, including a unit missing for
				// this connection name, reports an error.
				if( hashtable == null || 
					sqlUnit    == null ||
					(sqlUnit    != null &&
					sqlUnit.atsCursorPrepareState != 2  &&
					sqlUnit.atsCursorPrepareState != 3) 
				  )
				{
					// Error (Not to be opened)
					SQLAssist.yerrmsg(zaRCBWODBC, ref zaSqlBlock, 0, -999999700);
					return -1;
				}
				if( sqlUnit.atsCursorPrepareState == 2)
				{
					// Close prepared cursor.
					IntPtr odbcHstmt = sqlUnit.atsOdbcHstmt;
					// SQL_DROP frees the handle itself, so the unit is then marked 4 and removed
					// from both the cursor's and the connection's tables.
					H1RETURN = Win32.SQLFreeStmt(odbcHstmt, 
												 Win32.SQL_DROP);
					if( H1RETURN      != 0)
					{
						SQLAssist.yerrmsg(zaRCBWODBC, ref zaSqlBlock, H1RETURN, 0, true, sqlCnn.atsOdbcHdbc,odbcHstmt);
						if( H1RETURN  < 0)
						{
							return -1;
						}
					}
					sqlUnit.atsCursorPrepareState = 4;
					hashtable.Remove(sqlCnn.atsCnnName);
					sqlCnn.atsSqlUnits.Remove(odbcHstmt);
				}
				else if( sqlUnit.atsCursorPrepareState == 3)
				{
					// Close open cursor
					IntPtr odbcHstmt = sqlUnit.atsOdbcHstmt;
					// SQL_CLOSE keeps the prepared handle, so state 1 lets ydcsropn reopen it
					// without preparing again.
					H1RETURN = Win32.SQLFreeStmt(odbcHstmt, 
												 Win32.SQL_CLOSE);
					if( H1RETURN      != 0)
					{
						SQLAssist.yerrmsg(zaRCBWODBC, ref zaSqlBlock, H1RETURN, 0, true, sqlCnn.atsOdbcHdbc,odbcHstmt);
						if( H1RETURN  < 0)
						{
							return -1;
						}
					}
					sqlUnit.atsCursorPrepareState = 1;
				}
			}
			finally
			{
				if(appDomain.asCnnScope       == "APPLICATION_DOMAIN" )
				{
					DynamicLock.JMP1DSYC(zaRCBWODBC.RCBWPCBA , 7, ref sqlCnn.atsDynamicLock);
				}
			}
			return 0;
		}
	}
}
