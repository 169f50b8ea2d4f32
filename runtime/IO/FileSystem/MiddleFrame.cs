/*
 * Declares the numbers of a request/response message protocol and exposes static wrappers over
 * exports of the native F5FHFRM.dll library. The int parameter type tokens tag each value added to
 * a request, and the function codes, organizations and flag bits are the values that go with those
 * tags. The uint function codes match the uint value argument of BldNumParm. Each wrapper that
 * takes a managed array pins its first element in a fixed block for the length of one native call,
 * then returns the native result unchanged. The parameter builders and the scanning imports take
 * no message buffer, so the native side holds the message they act on between calls.
 */
using System;
using System.IO;
using System.Security;
using System.Runtime.InteropServices;
using Pelvitia.COBOL.Runtime.IO.RecordFile;

namespace Pelvitia.COBOL.Runtime.IO.FileSystem
{
    /// <summary>
    /// ミドルフレームインターフェース
    /// </summary>
    public class MiddleFrame
    {
        /////////////////////////////////////////////////////
        //                                                 //
        //         Request Message Type Indicators         //
        //                                                 //
        /////////////////////////////////////////////////////

        // The FMMT_REQ_MSG indicator is used to indicate that a message 
        // is a request message from the Run Unit to the MFS.

        internal const byte FMMT_REQ_MSG = 1;

        // The FMMT_RESP_MSG indicator is used to indicate that a message 
        // is a Response message.  That is the client must be specifying
        // this to indicate that he is asking MFS to scan a Response 
        // message.

        internal const byte FMMT_RESP_MSG = 2;

        /////////////////////////////////////////////////////
        //                                                 //
        //            Request Message Parm Types           //
        //                                                 //
        /////////////////////////////////////////////////////
        //
        // Format of a Request Message :
        //
        //    FMMSG.MSG_TYPE       - set to 1 to indicate that this is a 
        //                           request message from the run unit 
        //                           to the file manager
        //    FMMSG.MSG_LEN        - the length in bytes
        //                           of the request
        //
        //    followed by a variable number of parameters beginning with :
        //
        //      FM_REQ_FUNC_CODE   - The specification of the desired file
        //                           operation(s)
        //
        //    optionally followed by :
        //      
        //      FM_ERROR_RESP_CODE and FM_INFO_RESP_CODE []...
        //
        //    followed by a variable number of additional parameters

        // The FM_REQ_FUNC_CODE indicator is used to indicate that an 
        // request parameter contains a FLS File Manager File Function code.

        internal const int FM_REQ_FUNC_CODE = 0;

        // The FM_ERROR_RESP_CODE value is used to indicate that the user wants to
        // instruct FM to find the first parameter of thie message with this
        // parameter type indicator and to return the error code to the user.

        internal const int FM_ERROR_RESP_CODE = 1;

        // The FM_INFO_RESP_CODE value is used to indicate that the user wants to
        // instruct FM to find the first parameter of this request message 
        // with this parameter type indictor and to return the value of 
        // the informational response code to the user.

        internal const int FM_INFO_RESP_CODE = 2;

        // The following constants are token numbers for the variable
        // expansion of the message.  Refer to the Runtime specification for 
        // an exact description of what their meanings are.

        internal const int FM_ORGANIZATION                 =   3;
        /// <summary>
        /// The tokens are consecutive identifiers, not single-bit values. ORing two of them gives a
        /// different token rather than a combination: FM_FILE_HANDLE | FM_USER_FILE_NAME is 5 | 6 =
        /// 7, which is FM_COMP_FILE_NAME. These are the values that go in the zatype argument of
        /// BldNumParm and BldStrParm.
        /// </summary>
        internal const int FM_FILE_HANDLE                  =   5;
        internal const int FM_USER_FILE_NAME               =   6;
        internal const int FM_COMP_FILE_NAME               =   7;
        internal const int FM_SYS_FILE_NUMBER              =   8;
        internal const int FM_MIN_REC_LENGTH               =   9;
        internal const int FM_MAX_REC_LENGTH               =  10;
        internal const int FM_MIN_BKSZ_IN_CHARS            =  11;
        internal const int FM_MAX_BKSZ_IN_CHARS            =  12;
        internal const int FM_MIN_BKSZ_IN_RECS             =  13;
        internal const int FM_MAX_BKSZ_IN_RECS             =  14;
        internal const int FM_NUM_IO_AREAS                 =  15;
        internal const int FM_REC_DELIMITER                =  16;
        internal const int FM_POSITION                     =  17;
        internal const int FM_KEY_DESCRIPTION              =  18;
        internal const int FM_CODE_SET                     =  19;
        internal const int FM_COLLATING_SEQ                =  20;
        /// <summary>
        /// Each *_FLAGS token from FM_CLOSE_FLAGS to FM_REWRITE_FLAGS tags a value built by ORing
        /// bits from the matching flag group further down. For example, FMCF_CLOSE_WITH_LOCK |
        /// FMCF_NO_REWIND is 4 | 1 = 5. The value travels as the uint of BldNumParm. Constant flags
        /// convert to uint implicitly, but an int sum of FMOF_ bits computed at run time needs a
        /// cast.
        /// </summary>
        internal const int FM_CLOSE_FLAGS                  =  21;
        /// <summary>
        /// The open masks are sums of the bits they cover. FMOF_OPERATIONS_ALLOWED_MASK 15360 is
        /// 1024 + 2048 + 4096 + 8192. FMOF_ACCESS_MASK 49152 is 16384 + 32768, the same value as
        /// FMOF_DYNAMIC_ACCESS. For flags = FMOF_READ_OPERATIONS_ALLOWED | FMOF_RANDOM_ACCESS =
        /// 34816, flags &amp; 49152 gives 32768, which is random access; dynamic means both access
        /// bits are set. The largest open bit is 8388608, so any OR of them stays positive as a
        /// uint.
        /// </summary>
        internal const int FM_OPEN_FLAGS                   =  22;
        internal const int FM_CAPABILITY_FLAGS             =  23;
        internal const int FM_POSITION_FLAGS               =  24;
        internal const int FM_READ_FLAGS                   =  25;
        internal const int FM_WRITE_FLAGS                  =  26;
        internal const int FM_ADV_FLAGS                    =  27;
        internal const int FM_DELETE_FLAGS                 =  28;
        internal const int FM_REWRITE_FLAGS                =  29;
        internal const int FM_REC_LENGTH                   =  30;
        internal const int FM_REC_NUMBER                   =  31;
        internal const int FM_KEY_VALUE                    =  32;
        internal const int FM_COUNT_OF_RECORDS             =  33;
        internal const int FM_VERS_NUMBER                  =  34;
        internal const int FM_SESSION_FLAGS                =  35;

        internal const int FM_KEY_CONTENTS                 =  36;
        internal const int FM_REC_CONTENTS                 =  37;

        /// <summary>
        /// The FM_CF_ tokens run without a gap from 41 to 52, so a token t belongs to this group
        /// when 41 &lt;= t &lt;= 52.
        /// </summary>
        internal const int FM_PAD_CHAR                     =  40;
        internal const int FM_CF_BLOCKING_BUFFERS          =  41;
        internal const int FM_CF_BLOCK_SIZE                =  42;
        internal const int FM_CF_RECORD_DELIMITER          =  43;
        internal const int FM_CF_TAB_STOP_POSITIONS        =  44;
        internal const int FM_CF_ALLOCATION_INC            =  45;
        internal const int FM_CF_DATA_COMPRESSION          =  46;
        internal const int FM_CF_KEY_COMPRESSION           =  47;
        internal const int FM_CF_RECOVERY_OPTIONS          =  48;
        internal const int FM_CF_PRINTER_COLUMNS           =  49;
        internal const int FM_CF_PRINTER_LINES             =  50;
        internal const int FM_CF_PRINTER_WRAP_COLUMN       =  51;
        internal const int FM_CF_PRINTER_OPTIONS           =  52;
        /// <summary>
        /// FM_LS_CODE_SET is the highest token value. Its byte is laid out by the FMLC_ code set
        /// and endian fields near the end of the class.
        /// </summary>
        internal const int FM_LS_CODE_SET                  =  53;

        /// <summary>
        /// This is one more than the highest token declared (FM_LS_CODE_SET, 53), so a token t is
        /// in range when 0 &lt;= t &lt; 54. Some numbers in that range have no constant, so passing
        /// the range check does not mean t is named here.
        /// </summary>
        internal const int NUMBER_OF_FM_PARAMETER_TYPES    =  54;

        //////////////////////////////////////////////////
        //                                              //
        //      Function Codes : Request Message        //
        //       Parameter Type = FM_REQ_FUNC_CODE      //
        //                                              //
        //////////////////////////////////////////////////

        // The functions codes in this section are the protocol :
        //
        // File open
        //
        //    FM_OPEN
        //
        // Information function
        //
        //    FM_INQUIRE
        //
        //
        // File close
        //
        //    FM_CLOSE
        //    FM_CLOSE_REEL
        //
        //
        // Direct deletes
        //
        //    FM_DELETE_RANDOM
        //
        //
        // Sequential deletes
        //
        //    FM_DELETE_LAST
        //
        //
        // Positioning
        //
        //    FM_POS_RANDOM
        //    FM_POS_BACKSPACE
        //
        //
        // Sequential reading
        //
        //    FM_READ_RANDOM
        //    FM_READ_NEXT
        //    FM_READ_PREVIOUS
        //
        //
        // Rewrites
        //
        //    FM_REWRITE_RANDOM
        //    FM_REWRITE_LAST
        //    FM_UNLOCK
        //
        //
        // Sequential writes
        //
        //    FM_WRITE_RANDOM
        //    FM_WRITE_NEXT
        //
        //
        // Session Management
        //
        //    FM_ESTABLISH_SESSION
        //    FM_RELEASE_SESSION

        //
        // File open

        internal const uint FM_OPEN              = 1;

        // Information function - inquire

        internal const uint FM_INQUIRE           = 2;

        // File close

        internal const uint FM_CLOSE             = 3;
        /// <summary>
        /// Function codes are uint so they pass straight into BldNumParm. For example,
        /// BldNumParm(FM_REQ_FUNC_CODE, FM_CLOSE_REEL) sends type 0 and value 4 with no cast.
        /// </summary>
        internal const uint FM_CLOSE_REEL        = 4;

        // Direct deletes

        internal const uint FM_DELETE_RANDOM     = 5;

        // Sequential deletes

        internal const uint FM_DELETE_LAST       = 6;

        // Positioning

        internal const uint FM_POS_RANDOM        = 7;
        internal const uint FM_POS_BACKSPACE     = 8;

        // Sequential reading

        internal const uint FM_READ_RANDOM       = 9;
        internal const uint FM_READ_NEXT         = 10;

        // Rewrites

        internal const uint FM_REWRITE_RANDOM    = 11;
        internal const uint FM_REWRITE_LAST      = 12;
        internal const uint FM_UNLOCK            = 13;

        // Sequential writes

        internal const uint FM_WRITE_RANDOM      = 14;
        internal const uint FM_WRITE_NEXT        = 15;

        // Session management

        internal const uint FM_ESTABLISH_SESSION = 16;
        /// <summary>
        /// Every code from 1 to 18 is assigned, so a value c is a known function code when 1 &lt;=
        /// c &lt; FM_FUNCTION_LIMIT (19). FM_READ_PREVIOUS takes 18, after the session codes,
        /// rather than sitting beside FM_READ_RANDOM and FM_READ_NEXT at 9 and 10. Numeric order
        /// therefore does not follow the grouping in the protocol list.
        /// </summary>
        internal const uint FM_RELEASE_SESSION   = 17;

        // read previous
        internal const uint FM_READ_PREVIOUS     = 18;

        // Delimit check value
        internal const uint FM_FUNCTION_LIMIT    = 19;

        ///////////////////////////////////////////////////
        //                                               //
        //    File Organization : Request Message        //
        //        Parameter Type = FM_ORGANIZATION       //
        //                                               //
        ///////////////////////////////////////////////////

        // The file file organizations are :
        //
        //    FMFO_SEQUENTIAL    - sequential organization
        //    FMFO_RELATIVE      - relative organization
        //    FMFO_INDEXED       - indexed organization
        //    FMFO_PROGRAM       - program class organization

        internal const byte FMFO_SEQUENTIAL = 2;
        /// <summary>
        /// The organization values are small even numbers (2, 4, 6, 8), and 6 equals 2 | 4. An
        /// organization is therefore identified by equality, not by testing bits.
        /// </summary>
        internal const byte FMFO_RELATIVE   = 4;
        internal const byte FMFO_INDEXED    = 6;
        internal const byte FMFO_PROGRAM    = 8;

        ///////////////////////////////////////////////////
        //                                               //
        //       Close Flags : Request Message           //
        //       Parameter Type = FM_CLOSE_FLAGS         //
        //                                               //
        ///////////////////////////////////////////////////

        // Do not rewind the file on close

        internal const byte FMCF_NO_REWIND          = 1;

        // Remove the reel

        internal const byte FMCF_REMOVE_REEL        = 2;

        // Close with lock 

        internal const byte FMCF_CLOSE_WITH_LOCK    = 4;

        // Truncate the file

        internal const byte FMCF_TRUNCATE_FILE      = 16;

        // Delete the file

        internal const byte FMCF_DELETE_FILE        = 32;

        ////////////////////////////////////////////////////
        //                                                //
        //    Delete Error Flags : Request Message        //
        //       Parameter Type = FM_DELETE_FLAGS         //
        //                                                //
        ////////////////////////////////////////////////////

        internal const byte FMDF_RETURN_ERROR_IF_RECORD_LOCKED  = 2;

        /////////////////////////////////////////////////////
        //                                                 //
        //         Code Set : Request Message              //
        //        Parameter Type = FM_CODE_SET             //
        //                                                 //
        /////////////////////////////////////////////////////

        // Values consists of two fields :
        //
        //    bits 0-1     categories supported by the 
        //                 Pelvitia NetCOBOL runtime designator
        //
        //    bits 2-7     code set designator

        // Categories supported by Pelvitia NetCOBOL runtime :

        internal const byte FMCS_NATIVE             =   0;
        /// <summary>
        /// The category values 0, 2 and 3 are all below 4, so each fits in the two low bits that
        /// the code set layout gives to the category.
        /// </summary>
        internal const byte FMCS_STANDARD_1         =   2;
        internal const byte FMCS_STANDARD_2         =   3;

        // Code sets supported by Pelvitia NetCOBOL runtime :

        internal const byte FMCS_EBCDIC             =   4;
        internal const byte FMCS_TABLE              =   6;

        /////////////////////////////////////////////////////
        //                                                 //
        //       Key Description : Request Message         //
        //        Parameter Type = FM_KEY_DESCRIPTION      //
        //                                                 //
        /////////////////////////////////////////////////////

        // The high order bit of the key description serves as 
        // an indicator that the segment length is larger than
        // 48K.
        //
        // Description values consists of :
        //
        //     bit  5   duplicates permitted   
        //     bit  6   segment description set  
        //     bit  7   byte swap

        internal const byte FMKEYF_DUPLICATES_ALLOWED  =  16;
        /// <summary>
        /// The key flags are single bits, so several can be ORed into one description byte.
        /// Duplicates allowed on a segment that is not the last gives 16 | 32 = 48.
        /// </summary>
        internal const byte FMKEYF_NOT_LAST_SEGMENT    =  32;
        /// <summary>
        /// FMKEYF_BYTE_SWAP_2 is 64. That leaves 128, the high-order bit the description comment
        /// gives to large segments, clear of these flags.
        /// </summary>
        internal const byte FMKEYF_BYTE_SWAP_2         =  64;

        ////////////////////////////////////////////////////
        //                                                //
        //      Session Flags : Request Message           //
        //      Parameter Type = FM_SESSION_FLAGS         //
        //                                                //
        ////////////////////////////////////////////////////

        // The following values are the session flags :
        //
        //    FMSFN_INPUT        - the run-unit can read using party ID
        //    FMSFN_OUTPUT       - the run-unit can write using party ID
        //    FMSFN_ERROR        - party ID has previously failed

        internal const byte FMSFN_INPUT                    = 1;
        internal const byte FMSFN_OUTPUT                   = 2;
        internal const byte FMSFN_ERROR                    = 3;

        /////////////////////////////////////////////////////
        //                                                 //
        //           Open Flags : Request Message          //
        //        Parameter Type = FM_OPEN_FLAGS           //
        //                                                 //
        /////////////////////////////////////////////////////

        // Shared mode, don't rewind - run-unit doesn't want 
        // file to be rewound on open nor close

        internal const int FMOF_NO_REWIND                  =  1;

        // BSAM OPEN (no headers / trailers)               */

        internal const int FMOF_BSAM                       =  2;

        // OS/390 Standard label style 1                   */

        internal const int FMOF_LBSAM                      =  4;

        // Open for extend                                 */

        internal const int FMOF_WRITE_EXTEND               = 32;

        // Reverse the order in which block and  
        //         record descriptor words are read.       */

        internal const int FMOF_READ_REVERSED              = 64;

        // Lock the file for OPEN INPUT,
        //      open for EXCLUSIVE I-O or OUTPUT            */

        internal const int FMOF_LOCK_FILE                  = 128;

        // Opening file - does it already exist ?          */

        internal const int FMOF_FILE_MUST_EXIST            = 256;

        // Forbid file to exist - reject open if it exists */

        internal const int FMOF_MUST_NOT_EXIST             = 512;

        // DELETE operations are allowed                   */

        internal const int FMOF_DELETE_OPERATIONS_ALLOWED  = 1024;

        // READ operations are allowed                     */

        internal const int FMOF_READ_OPERATIONS_ALLOWED    = 2048;

        // REWRITE operations are allowed                  */

        internal const int FMOF_REWRITE_OPERATIONS_ALLOWED = 4096;

        // WRITE operations are allowed                    */

        internal const int FMOF_WRITE_OPERATIONS_ALLOWED   = 8192;

        // Any set of these bits indicates open modes      */

        internal const int FMOF_OPERATIONS_ALLOWED_MASK    = 15360;

        // File has to be accessed sequentially            */

        internal const int FMOF_SEQUENTIAL_ACCESS          = 16384;

        // Random access                                   */

        internal const int FMOF_RANDOM_ACCESS              = 32768;

        // Sequential or random access                     */

        internal const int FMOF_DYNAMIC_ACCESS             = 49152;

        // Mask to obtain access bits of the open flags    */

        internal const int FMOF_ACCESS_MASK                = 49152;

        // Force the file to be empty interactive only     */

        internal const int FMOF_FORCE_FILE_TO_BE_EMPTY     = 65536;

        // Nice if you want it - not maintained for MFIO   */

        internal const int FMOF_TEMPORARY_FILE             = 131072;

        // Also nice if you want it                        */

        internal const int FMOF_DELETE_UPON_CLOSE          = 262144;

        // For things like IDCAMS LOAD i.e., actual dataset */
        //     not path names are used if this is on       */

        internal const int FMOF_MUST_BE_MASS_STORAGE       = 524288;

        // Indicates that a file is a print file.          */

        internal const int FMOF_PRINT_FILE                 = 1048576;

        // Indicates that a file has standard labels       */
        // being used.  Enabled for interactive mode       */

        internal const int FMOF_LABEL_RECORDS_STANDARD     = 2097152;

        // Indicates that a file has variable length       */
        // records                                         */

        internal const int FMOF_VARIABLE_LENGTH_RECORDS    = 4194304;

        // Indicates that a file has write through cache   */
        // semantics                                       */

        internal const int FMOF_WRITE_THROUGH              = 8388608;

        /////////////////////////////////////////////////////
        //                                                 //
        //        Read Request Flags : Request Message     //
        //           Parameter Type = FM_READ_FLAGS        //
        //                                                 //
        /////////////////////////////////////////////////////

        // Values for the read request flags :
        //
        //     value #1   line sequential
        //     value #2   binary sequential, e.g., 'Standard 1' format
        //     value #3   Standard 1 format for I.S.O. conformance
        //
        //     high order bit indicates 4 byte length fields

        internal const byte FMRD_LINE_SEQUENTIAL                        =  1;
        /// <summary>
        /// Unlike the FMRF_ read flags, these three are consecutive codes (1, 2, 3) rather than
        /// bits. Their values overlap FMRF_FILL_RECORD_AREA and FMRF_COMPLETE_IF_RECORD_LOCKED, so
        /// a value's meaning depends on the context it is sent in, not on the number alone.
        /// </summary>
        internal const byte FMRD_BINARY_SEQUENTIAL                      =  2;
        internal const byte FMRD_STANDARD_1                             =  3;

        /////////////////////////////////////////////////////
        //                                                 //
        //      Position Flags : Request Message           //
        //       Parameter Type = FM_POSITION_FLAGS        //
        //                                                 //
        /////////////////////////////////////////////////////

        // The high-order 5 bits are used for API disagreements with
        // the desired semantics.  In particular :
        //
        //
        //       mask         value         meaning
        //       ------       ------      
        //       111 00000    000 00000     >=
        //       111 00000    001 00000     =
        //       111 00000    010 00000     <
        //       111 00000    011 00000     <= 
        //       111 00000    100 00000     >
        //       111 00000    101 00000     <      - real  < , not <=
        //       111 00000    110 00000     =      - real  = , not >=
        //       111 00000    111 00000     >=     - real >= , not >

        internal const byte FMPF_GT_LAST_DUPLICATE       =   2;
        /// <summary>
        /// The duplicate qualifiers use 2, 4 and 8, which are all below the condition bits. A
        /// qualifier can therefore be ORed with a condition without changing it.
        /// </summary>
        internal const byte FMPF_EQ_LAST_DUPLICATE       =   4;
        internal const byte FMPF_LT_FIRST_DUPLICATE      =   8;

        // The true API conditions for positioning :

        internal const byte FMPF_FIRST                   =   0;
        /// <summary>
        /// The conditions use the bits 16, 32 and 64. FMPF_GREATER_EQUAL is 16 | 32 = 48,
        /// FMPF_LESS_EQUAL is 64 | 32 = 96, and FMPF_LAST sets all three (112).
        /// </summary>
        internal const byte FMPF_GREATER                 =  16;
        internal const byte FMPF_EQUAL                   =  32;
        internal const byte FMPF_GREATER_EQUAL           =  48;
        internal const byte FMPF_LESS                    =  64;
        internal const byte FMPF_LESS_EQUAL              =  96;
        internal const byte FMPF_LAST                    = 112;
        /// <summary>
        /// Masking separates the condition from any duplicate qualifier. FMPF_EQUAL |
        /// FMPF_EQ_LAST_DUPLICATE is 36, and 36 &amp; 112 gives 32, which is FMPF_EQUAL again.
        /// FMPF_FIRST is 0, and a bit test against 0 is always false. FMPF_FIRST is found only by
        /// comparing the masked value with 0.
        /// </summary>
        internal const byte FMPF_CONDITION_MASK          = 112;

        /////////////////////////////////////////////////////
        //                                                 //
        //          Read Flags : Request Message           //
        //        Parameter Type = FM_READ_FLAGS           //
        //                                                 //
        /////////////////////////////////////////////////////

        // The following flags are available :
        //
        //      FMRF_FILL_RECORD_AREA                FILL SPACES OR ZEROES 
        //      FMRF_COMPLETE_IF_RECORD_LOCKED       DO WAIT FOR NON LOCKED RECORD
        //      FMRF_DUPLICATES_PREDECESSOR_OPERATION  VERBATIM SAME RECORD AS PREVIOUS READ ? 
        //      FMRF_LOCK_PERMANENT                  REPLACE EXISTING LOCK
        //      FMRF_RECORD_SHOULD_NOT_BE_LOCKED     EXCEPTION RECORD SHOULD NOT BE LOCKED

        internal const byte FMRF_FILL_RECORD_AREA                       =  1;
        /// <summary>
        /// The read flags are single bits that can be ORed: FMRF_FILL_RECORD_AREA |
        /// FMRF_LOCK_PERMANENT is 1 + 8 = 9. FMRF_RECORD_SHOULD_NOT_BE_LOCKED takes the top bit of
        /// the byte (128).
        /// </summary>
        internal const byte FMRF_COMPLETE_IF_RECORD_LOCKED              =  2;
        internal const byte FMRF_DUPLICATES_PREDECESSOR_OPERATION       =  4;
        internal const byte FMRF_LOCK_PERMANENT                         =  8;
        internal const byte FMRF_RECORD_SHOULD_NOT_BE_LOCKED            = 128;

        /////////////////////////////////////////////////////
        //                                                 //
        //         Rewrite Flags : Request Message         //
        //        Parameter Type = FM_REWRITE_FLAGS        //
        //                                                 //
        /////////////////////////////////////////////////////

        // The following flags are available :
        //
        //      FMRWF_ERROR_IF_LOCKED    DO NOT WAIT FOR NON LOCK
        
        internal const byte FMRWF_ERROR_IF_LOCKED                       =  2;

        /////////////////////////////////////////////////////
        //                                                 //
        //              Write Flags : Request Message      //
        //             Parameter Type = FM_WRITE_FLAGS     //
        //                                                 //
        /////////////////////////////////////////////////////

        // The following flags are available :
        //
        //      FMWF_RECORD_MAY_EXIST        
        //      FMWF_ERROR_IF_LOCKED         
        //      FMWF_PAUSE_AFTER_WRITING_SYSTEM_ERROR - take a time out after
        //                                              a physical write

        internal const byte FMWF_RECORD_MAY_EXIST                       =  1;
        /// <summary>
        /// FMWF_ERROR_IF_LOCKED has the same value, 2, as FMRWF_ERROR_IF_LOCKED and
        /// FMDF_RETURN_ERROR_IF_RECORD_LOCKED. The lock-error bit therefore sits in the same place
        /// in the write, rewrite and delete flag bytes.
        /// </summary>
        internal const byte FMWF_ERROR_IF_LOCKED                        =  2;
        /// <summary>
        /// The three write flags fit in 1 + 2 + 4 = 7.
        /// </summary>
        internal const byte FMWF_PAUSE_AFTER_WRITING_SYSTEM_ERROR       =  4;

        /////////////////////////////////////////////////////
        //                                                 //
        //          Advance Flags : Request Message        //
        //          Parameter Type = FM_ADV_FLAGS          //
        //                                                 //
        /////////////////////////////////////////////////////

        internal const byte FMAF_COUNTED_LINES                          =  1;
        /// <summary>
        /// The advance flags are bits that can be combined: FMAF_PAGE_SLEW | FMAF_SLEW_AFTER_PRINT
        /// is 4 + 128 = 132. The values 2, 8, 16 and 32 have no name in this group.
        /// </summary>
        internal const byte FMAF_PAGE_SLEW                              =  4;
        internal const byte FMAF_CHANNEL_SLEW                           =  64;
        internal const byte FMAF_SLEW_AFTER_PRINT                       = 128;
    
        /////////////////////////////////////////////////////
        //                                                 //
        //         Code Set : Response Message             //
        //        Parameter Type = FM_CODE_SET             //
        //                                                 //
        /////////////////////////////////////////////////////

        // Field consists of two parts :
        //
        //   bits 0 )- 3             capabilities supported by the 
        //                           Pelvitia NetCOBOL runtime  
        //
        //
        // The following capabilities of a meta-file access method
        // can be reported :
        //                                                           

        internal const byte FMSF_STANDARD_1_SUPPORTED                   = 1;
        /// <summary>
        /// The two capabilities are separate bits, so both can be reported at once. A reported
        /// value of 3 has FMSF_STANDARD_1_SUPPORTED (1) and FMSF_EBCDIC_SUPPORTED (2) set.
        /// </summary>
        internal const byte FMSF_EBCDIC_SUPPORTED                       = 2;

        // Mainframe File Systems (MFS)
        //
        // Maximum path length
        //
        internal const int MAX_PATH_NAME_LENGTH = 1024;

        //
        // Size of a request message
        //
        internal const int FILE_MANAGER_REQUEST_SIZE  = 2947;
    
        /////////////////////////////////////////////////////
        //                                                 //
        //        Code Set Names.                          //
        //        Parameter Type = FM_LS_CODE_SET          //
        //                                                 //
        /////////////////////////////////////////////////////
        //  
        // Line sequential files can have any of number of code
        // sets the following defines the names of these code sets
        // ( bits 0 -3 ) :
        //

        internal const byte FMLC_NATIVE                               =   0;
        /// <summary>
        /// The code set names are small numbers held in the low bits of the FM_LS_CODE_SET byte and
        /// are recovered by masking with FMLC_CODE_SET_MASK. The value 3 has no name here.
        /// </summary>
        internal const byte FMLC_SJIS                                 =   1;
        internal const byte FMLC_EUC                                  =   2;
        internal const byte FMLC_UCS_2                                =   4;
        internal const byte FMLC_UCS_4                                =   5;
        internal const byte FMLC_UTF_8                                =   6;
        /// <summary>
        /// UTF-16 at 7 is the largest code set value, well inside the 63 that the code set mask
        /// allows.
        /// </summary>
        internal const byte FMLC_UTF_16                               =   7;

        //
        // Each COBOL character set has an inherent endian setting except
        // when set to FMLC_NATIVE. The following describes the values 
        // use to refine the endian setting:
        //

        internal const byte FMLC_ENDIAN_NAT                           =   0;
        /// <summary>
        /// The endian settings use the two top bits, apart from the code set, so the two parts OR
        /// together without clashing. FMLC_UTF_16 | FMLC_ENDIAN_BIG is 7 + 128 = 135.
        /// </summary>
        internal const byte FMLC_ENDIAN_LIT                           =  64;
        internal const byte FMLC_ENDIAN_BIG                           = 128;
        /// <summary>
        /// FMLC_ENDIAN_STD is 64 | 128, with both endian bits set, which also makes it equal to
        /// FMLC_ENDIAN_MASK. FMLC_ENDIAN_NAT is 0, so it can only be seen as a masked result of 0.
        /// </summary>
        internal const byte FMLC_ENDIAN_STD                           = 192;

        /// <summary>
        /// The two masks split the byte with no overlap, since 192 + 63 = 255.
        /// </summary>
        internal const byte FMLC_ENDIAN_MASK                          = 192;
        /// <summary>
        /// Splitting 135: 135 &amp; 192 gives 128 (big endian) and 135 &amp; 63 gives 7 (UTF-16).
        /// </summary>
        internal const byte FMLC_CODE_SET_MASK                        =  63;

        //
        // 【統合XFDLIB】ネイティブDLLのインポート
        //


        [DllImport("F5FHFRM.dll", EntryPoint = "SetPoolSize", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern int SetPoolSize_unmanaged ( uint Connection, uint PoolSize );
        /// <summary>
        /// Every import names its export, uses the Cdecl convention and carries
        /// SuppressUnmanagedCodeSecurity, which skips the per-call security stack walk for
        /// unmanaged code permission. InitReqMsgBuild takes the raw buffer address and a length and
        /// returns void, so this import reports no build status.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "InitReqMsgBuild", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe void InitReqMsgBuild_unmanaged(byte* MsgArray, int MsgLength);
        /// <summary>
        /// InitFileManager takes no arguments and returns a uint, which the wrapper hands back as
        /// is.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "InitFileManager", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern uint InitFileManager_unmanaged();
        /// <summary>
        /// BldNumParm takes only a token and a value, with no message pointer. It therefore adds to
        /// a message whose location the native side already holds. The returned byte is its only
        /// status.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "BldNumParm", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern byte BldNumParm_unmanaged ( int ParmType, uint ParmValue ); 
        /// <summary>
        /// This import and the next bind the same FileManager export with two managed signatures.
        /// Here the record is a byte pointer from a pinned array; in the next it is an IntPtr that
        /// the caller supplies. Both pass the request as a pointer plus Reqlen, and the run path as
        /// a pointer with no length.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "FileManager", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe int FileManager_unmanaged ( uint ConnectionEndpointIdentifier, byte * Record, byte * Request, uint Reqlen, byte * Runpath ); 
        /// <summary>
        /// The IntPtr form lets a record buffer that lives outside the managed heap be passed with
        /// no pinning in this class.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "FileManager", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe int FileManager_IntPtr_unmanaged ( uint ConnectionEndpointIdentifier, IntPtr Record, byte * Request, uint Reqlen, byte * Runpath ); 
        /// <summary>
        /// TermFileManager takes the same uint identifier type that FileManager takes as
        /// ConnectionEndpointIdentifier.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "TermFileManager", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern int TermFileManager_unmanaged ( uint ConnectionEndpointIdentifier );
        /// <summary>
        /// MsgType is an int, so the byte FMMT_ constants widen to it without a cast. The message
        /// length is a uint, unlike the int length of InitReqMsgBuild.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "InitMsgScan", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe byte InitMsgScan_unmanaged(byte* MsgArray, int MsgType, uint MsgArrayLength);
        /// <summary>
        /// ScanErrOrInfoCode gets no message pointer, so the message it scans is the one the native
        /// side holds. ParmType is an int like FM_ERROR_RESP_CODE and FM_INFO_RESP_CODE. The code
        /// found is written through Error into memory the caller owns.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "ScanErrOrInfoCode", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe byte ScanErrOrInfoCode_unmanaged(int ParmType, int * Error);
        /// <summary>
        /// Length travels separately from StringPtr, so the native side gets a bare address and
        /// does not see the managed array's bounds.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "BldStrParm", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe byte BldStrParm_unmanaged(int ParmType, uint Length, byte * StringPtr);
        /// <summary>
        /// This is the BldStrParm export declared a second time, so that an array of the zgfmkinf
        /// struct can be passed by address. Length is in the same position as in the byte form.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "BldStrParm", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe byte BldStrParm_unmanaged_key(int ParmType, uint Length, RecordFileCommon.zgfmkinf * StringPtr);
        /// <summary>
        /// ScanParmType writes its results through three caller-owned pointers: a length, a
        /// pointer-to-pointer (Int32**) and a numeric value. Through the Int32** the native side
        /// hands back an address rather than a copy.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "ScanParmType", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe byte ScanParmType_unmanaged(int ParmType, uint * Length, Int32 ** ValuePtr, uint* Value);
        /// <summary>
        /// LockMuObject takes a timeout and reports a native error code through ERRCODE.
        /// UnlockMuObject, the next import, takes no timeout but reports through ERRCODE in the
        /// same way; both return a byte status.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "LockMuObject", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe byte LockMuObject_unmanaged(int Timeout, int * ERRCODE);
        [DllImport("F5FHFRM.dll", EntryPoint = "UnlockMuObject", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe byte UnlockMuObject_unmanaged(int * ERRCODE);
        /// <summary>
        /// FetMsgLen takes the address of a message pointer, which lets the native side read or
        /// move that pointer. It also writes through LengthLength, alongside the uint it returns.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "FetMsgLen", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern unsafe uint FetMsgLen_unmanaged(byte** MessagePointer, uint * LengthLength);

        /// <summary>
        /// GetFileHandleByCOBFS maps an int entry to a native handle. The handle comes back as
        /// IntPtr, sized to the process's pointer width.
        /// </summary>
        [DllImport("F5FHFRM.dll", EntryPoint = "GetFileHandleByCOBFS", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        private static extern IntPtr GetFileHandleByCOBFS_unmanaged(int FileEntry);

        /// <summary>
        /// ミドルフレームの関数を呼び出す
        /// プールサイズの設定
        /// </summary>
        /// <param name="zacei"></param>
        /// <param name="zapoolsize"></param>
        /// <returns></returns>
        internal static int SetPoolSize( uint zacei, uint zapoolsize )
        {
            // The 0 start value is always overwritten. The native status is returned with no check
            // here.
            int ret = 0;
            ret = SetPoolSize_unmanaged( zacei, zapoolsize );
            return ret;
        }

        /// <summary>
        /// ミドルフレームの関数を呼び出す
        /// 初期化
        /// </summary>
        /// <returns></returns>
        internal static uint InitFileManager()
        {
            // Whatever InitFileManager returns, including 0, goes straight to the caller; this
            // wrapper neither stores nor checks it.
            uint ret = 0;
            ret = InitFileManager_unmanaged();
            return ret;
        }

        //
        // 【統合XFDLIB】ミドルフレームの関数を呼び出す
        //

        /// <summary>
        /// ミドルフレームの関数を呼び出す
        /// 要求メッセージ作成の初期化
        /// </summary>
        /// <param name="zafmmsg"></param>
        /// <param name="zamsglen"></param>
        internal static unsafe void InitReqMsgBuild(byte[] zafmmsg,int zamsglen)
        {
            // Taking &zafmmsg[0] needs a non-empty array. A null array throws
            // NullReferenceException and an empty one throws IndexOutOfRangeException, both before
            // any native call. The pin ends when the fixed block ends.
            fixed (byte* po = &zafmmsg[0])
            {
                // zamsglen is passed as given and is not compared with zafmmsg.Length, so the
                // caller has to keep the two consistent.
                InitReqMsgBuild_unmanaged(po, zamsglen);
            }
        }

        /// <summary>
        /// ミドルフレームの関数を呼び出す
        /// 数値パラメーターの追加
        /// </summary>
        /// <param name="zatype"></param>
        /// <param name="zavalue"></param>
        /// <returns></returns>
        internal static byte BldNumParm(int zatype,uint zavalue)
        {
            // The native byte status is returned as is. zatype is not checked here against
            // NUMBER_OF_FM_PARAMETER_TYPES.
            byte ret = 0;
            ret = BldNumParm_unmanaged(zatype, zavalue);
            return ret;
        }

        /// <summary>
        /// ミドルフレームの関数を呼び出す
        /// 
        /// </summary>
        /// <param name="zacei"></param>
        /// <param name="zarecord"></param>
        /// <param name="zarequest"></param>
        /// <param name="zareqlen"></param>
        /// <param name="zarunpath"></param>
        /// <param name="zsofset"></param>
        /// <returns></returns>
        internal static unsafe int FileManager(uint zacei, byte[] zarecord, byte[] zarequest, uint zareqlen, byte[] zarunpath, int zsofset)
        {
            // Three arrays are pinned together for the call. All three must be non-null and
            // non-empty, and zsofset must be a valid index into zarecord, or indexing throws
            // before the native call.
            int ret = 0;
            // The record pointer starts at zsofset rather than 0. With a 200-byte zarecord and
            // zsofset 80, the native side receives the address of byte 80, with 120 bytes at and
            // after it. No record length is passed, only zareqlen for the request.
            fixed (byte* po = &zarequest[0], record_opt = &zarecord[zsofset], runpath_po = &zarunpath[0])
            {
                // The record pointer comes before the request pointer here, which matches the
                // import's Record, Request, Reqlen, Runpath order.
                ret = FileManager_unmanaged(zacei, record_opt, po, zareqlen, runpath_po);
            }
            return ret;
        }

        /// <summary>
        /// ミドルフレームの関数を呼び出す
        /// 
        /// </summary>
        /// <param name="zacei"></param>
        /// <param name="zarecord"></param>
        /// <param name="zarequest"></param>
        /// <param name="zareqlen"></param>
        /// <param name="zarunpath"></param>
        /// <returns></returns>
        internal static unsafe int FileManager(uint zacei, IntPtr zarecord, byte[] zarequest, uint zareqlen, byte[] zarunpath)
        {
            // Only the request and run-path arrays are pinned. zarecord is forwarded untouched, so
            // the memory it points at has to stay valid and in place for the whole call, and the
            // caller is responsible for that.
            int ret = 0;
            fixed (byte* po = &zarequest[0], runpath_po = &zarunpath[0])
            {
                ret = FileManager_IntPtr_unmanaged(zacei, zarecord, po, zareqlen, runpath_po);
            }
            return ret;
        }

        /// <summary>
        /// ミドルフレームの関数を呼び出す
        /// FileManager呼び出しのDllを終了
        /// </summary>
        /// <param name="zacei"></param>
        /// <returns></returns>
        internal static int TermFileManager(uint zacei)
        {
            // The identifier is passed through and the native status is returned unchanged.
            int ret = 0;
            ret = TermFileManager_unmanaged(zacei);
            return ret;
        }

        /// <summary>
        /// ミドルフレームの関数を呼び出す
        /// メッセージ分析
        /// </summary>
        /// <param name="zamessage"></param>
        /// <param name="zatype"></param>
        /// <param name="zamsglen"></param>
        /// <returns></returns>
        internal static unsafe byte InitMsgScan(byte[] zamessage, int zatype, uint zamsglen)
        {
            // zamsglen is not compared with zamessage.Length. The array must hold at least one
            // element for the fixed statement.
            byte ret = 0;
            fixed (byte* po = &zamessage[0])
            {
                ret = InitMsgScan_unmanaged(po, zatype, zamsglen);
            }
            return ret;
        }

        /// <summary>
        /// ミドルフレームの関数を呼び出す
        /// 文字列パラメーターの追加 //(RECORD_KEY1〜)
        /// </summary>
        /// <param name="zatype"></param>
        /// <param name="zalength"></param>
        /// <param name="zastring"></param>
        /// <returns></returns>
        internal static unsafe byte BldStrParm(int zatype, uint zalength, byte[] zastring)
        {
            // zalength is separate from the array and is not compared with zastring.Length. Even a
            // zalength of 0 needs a non-empty array, because &zastring[0] is evaluated first.
            byte ret = 0;
            fixed (byte* po = &zastring[0])
            {
                ret = BldStrParm_unmanaged(zatype, zalength, po);
            }
            return ret;
        }

        /// <summary>
        /// 文字列パラメーターの追加
        /// </summary>
        /// <param name="zatype"></param>
        /// <param name="zalength"></param>
        /// <param name="zastring"></param>
        /// <returns></returns>
        internal static unsafe byte BldStrParm(int zatype, uint zalength, RecordFileCommon.zgfmkinf[] zastring)
        {
            // Pins the first element, so the zgfmkinf structs are passed as one contiguous block
            // starting at index 0. Taking that pointer requires zgfmkinf to be an unmanaged struct
            // type, one with no reference fields. zalength is passed unchanged.
            byte ret = 0;
            fixed (RecordFileCommon.zgfmkinf* po = &zastring[0])
            {
                ret = BldStrParm_unmanaged_key(zatype, zalength, po);
            }
            return ret;
        }

        internal static unsafe byte ScanParmType(int zatype, out uint zalength, out IntPtr zavalueptr, out uint zavalue)
        {
            // Finds the parameter of this type in the message given to InitMsgScan: a number comes
            // back in zavalue, a string as zalength bytes at zavalueptr.
            uint length, value;
            Int32* valueptr;
            byte ret = ScanParmType_unmanaged(zatype, &length, &valueptr, &value);
            zalength = length;
            zavalueptr = (IntPtr)valueptr;
            zavalue = value;
            return ret;
        }

        /// <summary>
        /// ミドルフレームの関数を呼び出す
        /// ファイルハンドルの取得
        /// </summary>
        /// <param name="zaentry"></param>
        /// <returns></returns>
        internal static IntPtr GetFileHandleByCOBFS(int zaentry)
        {
            // IntPtr.Zero is only the starting value, and the native result replaces it. A zero
            // handle from the native side reaches the caller without inspection.
            IntPtr ret = System.IntPtr.Zero;
            ret = GetFileHandleByCOBFS_unmanaged(zaentry);
            return ret;
        }
    }
}
