/*
 * Handles SET CONNECTION, DISCONNECT, and COMMIT or ROLLBACK on the connections kept in
 * SqlBaseInfo. Each method gets the base info and current connection from SQLAssist.ystusect. In
 * APPLICATION_DOMAIN scope, connection-table changes run between StaticLock calls 1 and 3, and
 * work on one connection runs between DynamicLock calls. Connection selection reads
 * zsConnection[0]: kind 4 means the default name and kind 2 a name held in a host variable;
 * ydiscnct also accepts kind 6 for the current connection and kind 5 for all connections.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Collections;
using System.Text;
using Environment = System.Environment;

using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime.SQL;

namespace Pelvitia.COBOL.Runtime.SQL
{
	public partial class SQLControl
	{
		/// <summary>
		/// Makes a named or default connection current. Returns 0, or -1 when no connection exists
		/// or the name is unknown.
		/// </summary>
		internal static int ystcnect(RCB zarcb, ref SqlBlock zaSqlBlock)
		{
			SqlAppDomainInfo appDomain;
			SqlThreadInfo	 thread ;
			SqlBaseInfo		 sqlBaseInfo ;
			SqlCnn	         sqlCnn ;
			SqlCnn 			 sqlCnnNew = null ;
			Int32			 retcode ;
			String			 colString  = null ;
			Boolean 		 H1Error=false;

			appDomain     = (SqlAppDomainInfo) zarcb.RCBWPCBA.PCBWODBC;
			thread        = (SqlThreadInfo   ) zarcb.RCBWODBC;

			retcode = SQLAssist.ystusect(zarcb, ref zaSqlBlock, out sqlBaseInfo, out sqlCnn);

			// The StaticLock section guards the connection table while the current connection is
			// changed.
			if(appDomain.asCnnScope       == "APPLICATION_DOMAIN")
			{
				StaticLock.JMP1SSYC(zarcb.RCBWPCBA , 1, 19 ) ;
			}
			try
			{
				// A count of zero means nothing is connected, so any lookup would fail anyway.
				if( sqlBaseInfo.atsCnnCount == 0)
				{
					// No database connection.
					SQLAssist.yerrmsg( zarcb, ref zaSqlBlock, 0, -999999800 );
					H1Error = true ;
					return -1;
				}
				switch( zaSqlBlock.zsConnection[0].SqlCommonInfoKind )
				{
					case 4 :
							if(sqlBaseInfo.atsDefaultCnnName != null)
							{
								sqlCnnNew = (SqlCnn) sqlBaseInfo.atsSqlCnns[sqlBaseInfo.atsDefaultCnnName];
							}
							break;

					case 2   :
							// The name is decoded as UTF-8 and trimmed, so "DB1   " finds the
							// entry "DB1". Kinds other than 4 and 2 leave sqlCnnNew null and
							// report not found.
							colString = Encoding.UTF8.GetString( zaSqlBlock.zsConnection[0].SqlHostVarCOBOL.Block ,
																 zaSqlBlock.zsConnection[0].SqlHostVarCOBOL.Offset ,
																 zaSqlBlock.zsConnection[0].SqlHostVarCOBOL.Length );
							colString = colString.Trim();
							sqlCnnNew = (SqlCnn) sqlBaseInfo.atsSqlCnns[colString];
							break;

				}
				if(sqlCnnNew == null)
				{
					// Not found
					SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, 0, -999999800);
					H1Error = true ;
					return -1;
				}

				// In APPLICATION_DOMAIN scope the current connection is stored on both the shared
				// info and the thread info.
				if(appDomain.asCnnScope       == "APPLICATION_DOMAIN")
				{
					appDomain.atsCurrenctCnn = sqlCnnNew;
					thread.atsCurrenctCnn    = sqlCnnNew;
				}
				else
				{
					sqlBaseInfo.atsCurrenctCnn = sqlCnnNew;
				}
			}
			finally
			{
				// On error the current connection is cleared, so later statements report no
				// connection instead of using the previous one.
				if(H1Error        == true)
				{
					if(appDomain.asCnnScope       == "APPLICATION_DOMAIN")
					{
						appDomain.atsCurrenctCnn = null;
						thread.atsCurrenctCnn    = null;
					}
					else
					{
						sqlBaseInfo.atsCurrenctCnn = null;
					}
				}
				if(appDomain.asCnnScope       == "APPLICATION_DOMAIN")
				{
					StaticLock.JMP1SSYC(zarcb.RCBWPCBA , 3, 19 ) ;
				}
			}
			return 0;
		}


		/// <summary>
		/// Disconnects one connection or all of them after dropping their statements, and updates
		/// the count, current and default entries. Returns 0, or -1 on error.
		/// </summary>
		internal static int ydiscnct(RCB zarcb, ref SqlBlock zaSqlBlock)
		{
			SqlAppDomainInfo appDomain ;
			SqlThreadInfo	 thread ;
			SqlBaseInfo		 sqlBaseInfo ;
			SqlCnn	         sqlCnn ;
			SqlCnn 			 sqlCnnNew = null ;
			SqlUnit		     sqlUnit ;

			Int16		 H1RETURN = 0;
			Int32			 retcode ;
			String			 colString  = null ;
			System.Collections.IDictionaryEnumerator  sqlCnnHashEnum;
			System.Collections.IDictionaryEnumerator  sqlUnitHashEnum;

			appDomain     = (SqlAppDomainInfo) zarcb.RCBWPCBA.PCBWODBC ;
			thread        = (SqlThreadInfo   ) zarcb.RCBWODBC ;

			retcode = SQLAssist.ystusect(zarcb, ref zaSqlBlock, out sqlBaseInfo, out sqlCnn);

			if(appDomain.asCnnScope       == "APPLICATION_DOMAIN")
			{
				StaticLock.JMP1SSYC(zarcb.RCBWPCBA , 1, 19 ) ;
			}
			try
			{
				if( sqlBaseInfo.atsCnnCount == 0)
				{
					// No database connection.
					SQLAssist.yerrmsg( zarcb, ref zaSqlBlock, 0, -999999800);
					return -1;
				}

				// Kind 6 disconnects the current connection and kind 5 disconnects all of them;
				// any other unlisted kind returns -1 without a message.
				switch( zaSqlBlock.zsConnection[0].SqlCommonInfoKind )
				{
					case 4 :
							if(sqlBaseInfo.atsDefaultCnnName != null)
							{
								sqlCnnNew = (SqlCnn) sqlBaseInfo.atsSqlCnns[sqlBaseInfo.atsDefaultCnnName];
							}
							break;

					case 2   :
							colString = Encoding.UTF8.GetString( zaSqlBlock.zsConnection[0].SqlHostVarCOBOL.Block ,
																 zaSqlBlock.zsConnection[0].SqlHostVarCOBOL.Offset ,
																 zaSqlBlock.zsConnection[0].SqlHostVarCOBOL.Length );
							colString = colString.Trim();
							sqlCnnNew = (SqlCnn) sqlBaseInfo.atsSqlCnns[colString];
							break;

					case 6               :
							if(sqlCnn == null)
							{
								SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, 0, -999999800);
								return -1;
							}
							sqlCnnNew = sqlCnn;
							break;
					case 5                 :
							break;
					default                         :
							return -1;
				}
				if(sqlCnnNew == null && 
					zaSqlBlock.zsConnection[0].SqlCommonInfoKind != 5)
				{
					// Not found
					SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, 0, -999999800);
					return -1;
				}

				if(zaSqlBlock.zsConnection[0].SqlCommonInfoKind != 5)
				{
					if(appDomain.asCnnScope       == "APPLICATION_DOMAIN" )
					{
						DynamicLock.JMP1DSYC(zarcb.RCBWPCBA , 5, 
											 ref sqlCnnNew.atsDynamicLock);
					}
					try
					{
						// sqlCnnNew != null
						sqlUnitHashEnum  = (IDictionaryEnumerator) (sqlCnnNew.atsSqlUnits.GetEnumerator());
						while(sqlUnitHashEnum.MoveNext())
						{
							// Close all cursors.
							sqlUnit = (SqlUnit) sqlUnitHashEnum.Value;
							if(sqlUnit.atsCursorPrepareState != 4)
							{
								// Close open cursor 
								H1RETURN = Win32.SQLFreeStmt(sqlUnit.atsOdbcHstmt , Win32.SQL_DROP) ;
							} 
							sqlUnit.atsCursorPrepareState = 4;
						}
						// The flag stops a second SQLDisconnect on a connection already
						// disconnected elsewhere.
						if(sqlCnnNew.atsDisconnectFlag != true)
						{
							H1RETURN = Win32.SQLDisconnect( sqlCnnNew.atsOdbcHdbc );
							if( H1RETURN  != 0)
							{
								SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false ,sqlCnnNew.atsOdbcHdbc, IntPtr.Zero);
								if( H1RETURN  < 0)
								{
									Win32.SQLFreeConnect( sqlCnnNew.atsOdbcHdbc );
									sqlCnnNew.atsDisconnectFlag = true;
									return -1;
								}
							}
							H1RETURN = Win32.SQLFreeConnect( sqlCnnNew.atsOdbcHdbc );
							if( H1RETURN  != 0)
							{
								SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false, sqlCnnNew.atsOdbcHdbc, IntPtr.Zero);
								if( H1RETURN  < 0)
								{
									return -1;
								}
							}
							sqlCnnNew.atsDisconnectFlag = true;
						}
					}
					finally
					{
						// This bookkeeping runs even when disconnect fails and returns -1, so the
						// entry always leaves the table and the count drops by one.
						if(appDomain.asCnnScope       == "APPLICATION_DOMAIN")
						{
							DynamicLock.JMP1DSYC(zarcb.RCBWPCBA , 7, 
												 ref sqlCnnNew.atsDynamicLock);
							DynamicLock.JMP1DSYC(zarcb.RCBWPCBA , 3, 
												 ref sqlCnnNew.atsDynamicLock);
						}

						sqlBaseInfo.atsCnnCount--;
						// Disconnecting the current connection clears it in every place it is
						// held, so later statements report no connection.
						if(sqlCnnNew     == sqlCnn)
						{
							// SQLCONNECTION for pre-compile. DISCONNECTED.
							if(appDomain.asCnnScope      == "APPLICATION_DOMAIN" )
							{
								appDomain.atsCurrenctCnn = null;
								thread.atsCurrenctCnn    = null;
							}
							else
							{
								sqlBaseInfo.atsCurrenctCnn = null;
							}
 						}
						if(sqlCnnNew.atsCnnName == sqlBaseInfo.atsDefaultCnnName)
						{
							// SQLCONNECTION to DEFALUT.
							sqlBaseInfo.atsDefaultCnnName =  null ;
						}
						sqlBaseInfo.atsSqlCnns.Remove(sqlCnnNew.atsCnnName);
					}
				}
				else
				{
					// All connections.
					sqlCnnHashEnum   = (IDictionaryEnumerator) (sqlBaseInfo.atsSqlCnns.GetEnumerator());

					while(sqlCnnHashEnum.MoveNext())
					{
						sqlCnnNew = (SqlCnn) sqlCnnHashEnum.Value;
						if(appDomain.asCnnScope       == "APPLICATION_DOMAIN" )
						{
							DynamicLock.JMP1DSYC(zarcb.RCBWPCBA , 5, 
												 ref sqlCnnNew.atsDynamicLock);
						}
						try
						{
							sqlUnitHashEnum   = (IDictionaryEnumerator) (sqlCnnNew.atsSqlUnits.GetEnumerator());

							while(sqlUnitHashEnum.MoveNext())
							{
								sqlUnit = (SqlUnit) sqlUnitHashEnum.Value;
								if(sqlUnit.atsCursorPrepareState != 4)
								{
									// Close open cursor 
									H1RETURN = Win32.SQLFreeStmt(sqlUnit.atsOdbcHstmt , Win32.SQL_DROP) ;
								} 
								sqlUnit.atsCursorPrepareState = 4;
							}
							if(sqlCnnNew.atsDisconnectFlag != true)
							{
								H1RETURN = Win32.SQLDisconnect( sqlCnnNew.atsOdbcHdbc );
								if( H1RETURN  != 0)
								{
									SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false ,sqlCnnNew.atsOdbcHdbc, IntPtr.Zero);
								}
								H1RETURN = Win32.SQLFreeConnect( sqlCnnNew.atsOdbcHdbc );
								sqlCnnNew.atsDisconnectFlag = true;
							}
						}
						finally
						{
							if(appDomain.asCnnScope       == "APPLICATION_DOMAIN")
							{
								DynamicLock.JMP1DSYC(zarcb.RCBWPCBA , 7, 
													 ref sqlCnnNew.atsDynamicLock);
								DynamicLock.JMP1DSYC(zarcb.RCBWPCBA , 3, 
													 ref sqlCnnNew.atsDynamicLock);
							}
						}
					}
					// The count, current connection, default name and table are reset together
					// after the loop, leaving no connections.
					sqlBaseInfo.atsCnnCount = 0;
					if(appDomain.asCnnScope       == "APPLICATION_DOMAIN")
					{
						appDomain.atsCurrenctCnn = null;
						thread.atsCurrenctCnn    = null;
					}
					else
					{
						sqlBaseInfo.atsCurrenctCnn = null;
					}
					sqlBaseInfo.atsDefaultCnnName = null;
					sqlBaseInfo.atsSqlCnns.Clear();
				}
			}
			finally
			{
				if(appDomain.asCnnScope       == "APPLICATION_DOMAIN")
				{
					StaticLock.JMP1SSYC(zarcb.RCBWPCBA , 3, 19 ) ;
				}
			}
			return 0;
		}

		/// <summary>
		/// Commits or rolls back only the current connection through SQLTransact. Returns 0, -1
		/// when there is no usable connection, or the negative ODBC code.
		/// </summary>
		internal static int ycmitrbk( RCB zarcb, ref SqlBlock zaSqlBlock)
		{
			SqlAppDomainInfo appDomain;
			SqlThreadInfo	 thread ;
			SqlBaseInfo		 sqlBaseInfo ;
			SqlCnn	         sqlCnn ;
			Int32			 retcode ;
			Int16			 H1RETURN  = 0;
			Int16			 completeType ;

			appDomain     = (SqlAppDomainInfo) zarcb.RCBWPCBA.PCBWODBC;
			thread        = (SqlThreadInfo   ) zarcb.RCBWODBC;

			retcode = SQLAssist.ystusect(zarcb, ref zaSqlBlock, out sqlBaseInfo, out sqlCnn);

			if(sqlCnn  == null ||
			  (sqlCnn  != null &&
			   sqlCnn.atsDisconnectFlag == true)
			  )
			{
				// No database connection for pre-compile
				SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, 0, -999999800);
				return -1;
			}
			if(appDomain.asCnnScope       == "APPLICATION_DOMAIN")
			{
				DynamicLock.JMP1DSYC(zarcb.RCBWPCBA , 5, ref sqlCnn.atsDynamicLock);
			}
			try
			{
				// Any statement code other than COMMIT rolls back; JMP9SQLI only sends COMMIT or
				// ROLLBACK here.
				if(zaSqlBlock.zsStatementCode == (UInt32)MULTIBLOCK_FUNC.MC_SQLF_COMMIT)
				{
					completeType = Win32.SQL_COMMIT ;
				}
				else
				{
					completeType = Win32.SQL_ROLLBACK ;
				}
				H1RETURN = Win32.SQLTransact(appDomain.asOdbcHenv,
											 sqlCnn.atsOdbcHdbc, 
											 completeType );
				if(H1RETURN    != 0)
				{
					SQLAssist.yerrmsg(zarcb, ref zaSqlBlock, H1RETURN, 0, false, sqlCnn.atsOdbcHdbc,IntPtr.Zero);
				}
			}
			finally
			{
				if(appDomain.asCnnScope       == "APPLICATION_DOMAIN")
				{
					DynamicLock.JMP1DSYC(zarcb.RCBWPCBA , 7 ,ref sqlCnn.atsDynamicLock);
				}
			}
			// The raw negative ODBC code is returned after the lock is released; positive warnings
			// still yield 0.
			if(H1RETURN     < 0)
			{
				return H1RETURN;
			}
			return 0;
		}
	}
}
