/*
 * Runs open, close, implicit close, unlock, read, write, rewrite, delete and start for a keyed
 * record file on top of the RecordFileCommon calls. Each public JMP5 entry clears the per-call
 * status fields, checks fm1opnst and the open mode, then dispatches on fm1omode and fm2acmod to
 * one private worker. The constructor decodes the key table once into fk1kyld: primary key at
 * index 0, alternates after it, used wherever fwkkeyno picks the key of reference. fwacmdnm holds
 * the last successful command and fwxcmdnm the one before, so rewrite and delete can require a
 * preceding read. Failures go through FileCommon.IOerror, then JMP5IOER, and return -1.
 */
using System;
using COBOLData = Pelvitia.COBOL.COBOLData;
using Pelvitia.COBOL.Runtime;
using Pelvitia.COBOL.Runtime.ProgramControl;
using Pelvitia.COBOL.Runtime.IO.FileControl;

namespace Pelvitia.COBOL.Runtime.IO.RecordFile
{
	/// <summary>
	/// The status fields, record area, parameter bytes fm1stprm and work area fm1fwa used below are
	/// not declared in this class, so they come from the base class; fk1kyld is the only instance
	/// state added here.
	/// </summary>
	public class IndexedFile : Pelvitia.COBOL.Runtime.IO.FileControl.FMB1cm
	{
		/// <summary>
		/// Decodes the key table held in fmb2, starting at fmb2offset, into fk1kyld, giving each
		/// key its record position, length, flag byte and segment list. All offsets read from the
		/// buffer are relative to fmb2offset, and multi-byte values are read with BitConverter in
		/// the platform's byte order.
		/// </summary>
		public IndexedFile(byte[] fmb2, int fmb2offset, int code)
			: base(fmb2, fmb2offset, code)
		{
			short nkeysu;
			// This 16-bit count is the same word that fk2altkn reads, so the table holds one entry
			// more than it: the primary key plus nkeysu alternates.
			nkeysu = System.BitConverter.ToInt16(fmb2, fmb2offset + fm2fm2xd);
			this.fk1kyld = new fk1kyinf[nkeysu + 1];
			int keyTableOffset;
			// The 32-bit word four bytes after the count is the key table's offset from
			// fmb2offset, not from the start of the array.
			keyTableOffset = System.BitConverter.ToInt32(fmb2, fmb2offset + fm2fm2xd + 4);
			int keyIndex;
			for (keyIndex = 0; keyIndex < nkeysu + 1; keyIndex++ )
			{
				int entryOffset;
				// Each key entry is 16 bytes: the segment table offset at +0, segment count at +4,
				// key length at +6, key number at +8, flag byte at +10 and key position in the
				// record at +12. For keyIndex 2, entryOffset is 32, so the segment count is read
				// at keyTableOffset + 36.
				entryOffset = 16 * keyIndex;
				this.fk1kyld[keyIndex].fk1sknum = System.BitConverter.ToInt16(fmb2, fmb2offset + keyTableOffset + 4 + entryOffset);
				this.fk1kyld[keyIndex].fk1reckl = System.BitConverter.ToInt16(fmb2, fmb2offset + keyTableOffset + 6 + entryOffset);
				this.fk1kyld[keyIndex].fk1keyno = System.BitConverter.ToInt16(fmb2, fmb2offset + keyTableOffset + 8 + entryOffset);
				this.fk1kyld[keyIndex].fk1flag = fmb2[fmb2offset + keyTableOffset + 10 + entryOffset];
				this.fk1kyld[keyIndex].fk1reckd = System.BitConverter.ToInt32(fmb2, fmb2offset + keyTableOffset + 12 + entryOffset);
				// A key with no segments keeps a null segment array; ymoveky loops over fk1sknum
				// segments, so it never touches that array for such a key.
				if (this.fk1kyld[keyIndex].fk1sknum <= 0)
				{
					this.fk1kyld[keyIndex].fk1sklad = null;
				}
				else
				{
					this.fk1kyld[keyIndex].fk1sklad = new fk1skinf[this.fk1kyld[keyIndex].fk1sknum];
					int segmentTableOffset;
					// Each key entry points, through its first word, to its own segment table.
					segmentTableOffset = System.BitConverter.ToInt32(fmb2, fmb2offset + keyTableOffset + entryOffset);
					int segmentIndex;
					for (segmentIndex = 0; segmentIndex < this.fk1kyld[keyIndex].fk1sknum; segmentIndex++ )
					{
						int segmentOffset;
						// Segment entries are 8 bytes: record offset (32-bit) at +0, then one byte
						// each for attribute, length and flag at +4, +5 and +6. The third segment
						// (index 2) starts at segmentTableOffset + 16.
						segmentOffset = 8 * segmentIndex;
						this.fk1kyld[keyIndex].fk1sklad[segmentIndex].fk1skeyd = System.BitConverter.ToInt32(fmb2, fmb2offset + segmentTableOffset + segmentOffset);
						this.fk1kyld[keyIndex].fk1sklad[segmentIndex].fk1skatb = fmb2[fmb2offset + segmentTableOffset + 4 + segmentOffset];
						this.fk1kyld[keyIndex].fk1sklad[segmentIndex].fk1sklen = fmb2[fmb2offset + segmentTableOffset + 5 + segmentOffset];
						this.fk1kyld[keyIndex].fk1sklad[segmentIndex].fk1skflg = fmb2[fmb2offset + segmentTableOffset + 6 + segmentOffset];
					}
				}

			}

		}

		/// <summary>
		/// Reads the alternate-key count from the live buffer on every access instead of caching
		/// it, so it equals fk1kyld.Length - 1 as long as that buffer word is unchanged after
		/// construction.
		/// </summary>
		internal short fk2altkn
		{
			get
			{
				short altKeyCount;
				altKeyCount = System.BitConverter.ToInt16(this.fm1fmb2ref, this.fm1fmb2ofs + fm2fm2xd);
				return altKeyCount;
			}
		}

		/// <summary>
		/// Reads the 16-bit word two bytes after the alternate-key count in the same buffer.
		/// </summary>
		internal short fk2skeyn
		{
			get
			{
				short segmentKeyCount;
				segmentKeyCount = System.BitConverter.ToInt16(this.fm1fmb2ref, this.fm1fmb2ofs + fm2fm2xd + 2);
				return segmentKeyCount;
			}
		}

		/// <summary>
		/// Opens the file in the order: file id, state check, work-area allocation, control-block
		/// build, primary open and check, then alternate-index open and check. Each step after
		/// yobefmb runs only while bit 4 of fm1sttu2 stays clear. Bit 64 of fm1sttu2 then chooses
		/// the success tail (yoaffmb) or the cleanup tail (yoaferr). The return values of the
		/// middle steps are not used; the outcome is carried in fm1sttu2.
		/// </summary>
		public override int JMP5OPEN(ILI zaili)
		{
			FileCommon.JMP5FSID(zaili, this);
			yobefmb(zaili);
			if ((this.fm1sttu2 & 4) == 0)
			{
				yobefwa(zaili);
			}
			if ((this.fm1sttu2 & 4) == 0)
			{
				yobeblkx(zaili);
			}
			int openResult;
			if ((this.fm1sttu2 & 4) == 0)
			{
				openResult = RecordFileCommon.IOopen(zaili.ILIRCBA, this);
				yobsechk(zaili, openResult);
			}
			// yophacbx is called even when bit 4 is set, but it tests that bit itself and returns
			// 0 without opening anything.
			if (this.fk2altkn != 0)
			{
				openResult = yophacbx(zaili);
				if ((this.fm1sttu2 & 4) == 0)
				{
					yophechk(zaili, openResult);
				}
			}
			int result;
			// The value returned to the caller comes only from the tail: 0 from yoaffmb or -1 from
			// yoaferr.
			if ((this.fm1sttu2 & 64) == 0)
			{
				result = yoaffmb(zaili);
			}
			else
			{
				result = yoaferr(zaili);
			}
			return result;
		}

		/// <summary>
		/// Resets the per-call status fields, then refuses the open when fm1opnst shows an open or
		/// close in progress (bit 8), the file already open (bit 128) or the file locked by an
		/// earlier close (bit 64). Checks run in that order, so a blocked file is reported as
		/// blocked even if it is also open.
		/// </summary>
		private int yobefmb(ILI zaili)
		{
			this.fm1sttu1 = 0;
			this.fm1sttu2 = 0;
			this.fm1intfs = 0;
			this.fm1insch = null;
			this.fm1excep = null;
			int result;
			if ((this.fm1opnst & 8) != 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "BLOCKED OPEN");
				result = -1;
			}
			else
			{
				if ((this.fm1opnst & 128) != 0)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "DUPLICATE OPEN");
					// On a duplicate open, the requested mode is kept in fm1omod2 and fm1omode is
					// restored from the existing work area, so the file goes on running in the
					// mode it was first opened with.
					this.fm1omod2 = this.fm1omode;
					this.fm1omode = this.fm1fwa.fwaopnmd;
					result = -1;
				}
				else
				{
					if ((this.fm1opnst & 64) != 0)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "LOCKED OPEN");
						result = -1;
					}
					else
					{
						result = 0;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Obtains the work area through IOcmfwa with argument 4; the close paths call IOcmfwa with
		/// 8 and then null fm1fwa. On success it sets fm1opnst bit 8, which marks the open as in
		/// progress until a tail clears it.
		/// </summary>
		private int yobefwa(ILI zaili)
		{
			int status;
			status = FileCommon.IOcmfwa(zaili, this, 4);
			int result;
			if (status < 0 && (this.fm1sttu2 & 64) == 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "NOSTORAGE FOR FWA");
				result = -1;
			}
			else
			{
				// With fm1sttu2 bit 64 set, -1 and -2 are reported as thread-sync timeout and
				// error. Any other negative status falls through to setting bit 8 and returning 0.
				if (status < 0 && (this.fm1sttu2 & 64) != 0)
				{
					switch (status)
					{
						case -1:
							FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT OPEN/CLOSE");
							return -1;
						case -2:
							FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR OPEN/CLOSE");
							return -1;
					}
				}
				// Bit 8 stays set until yoaffmb clears it, or until yoaferr releases the work
				// area. While it is set, yobefmb and every operation check refuse the file.
				this.fm1opnst |= 8;
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Picks option and flag words for the primary control blocks, and for alternate keys the
		/// alternate ones, from open mode (1, 2, 3 or any other) crossed with access mode (1, 3 or
		/// any other). It ORs in bits from record format, optional-file, lock-mode and parameter
		/// settings, then asks RecordFileCommon to build each block. Index 0 is the primary and
		/// 1..fk2altkn the alternates.
		/// </summary>
		private int yobeblkx(ILI zaili)
		{
			uint acbOptions;
			uint rplOptions;
			// The alternate words start at zero because only the branches taken when fk2altkn is
			// nonzero assign them.
			uint altAcbOptions = 0;
			uint altRplOptions;
			uint acbFlags;
			uint rplFlags;
			uint altAcbFlags = 0;
			altRplOptions = 0;
			uint altRplFlags = 0;
			// Without alternate keys, only the primary words are set. Example: mode 2, access 1,
			// primary flag 0x80 set gives 0x93000004 | 0x00020000 = 0x93020004.
			if (this.fk2altkn == 0)
			{
				if (this.fm1omode == 1)
				{
					if (this.fm2acmod == 1)
					{
						acbOptions = 0x92000004;
						acbFlags = 0;
						rplOptions = 0x90950000;
						rplFlags = 0;
					}
					else if (this.fm2acmod == 3)
					{
						acbOptions = 0x96000004;
						acbFlags = 0;
						rplOptions = 0x90950000;
						rplFlags = 0;
					}
					else
					{
						acbOptions = 0x86000004;
						acbFlags = 0;
						rplOptions = 0x88950000;
						rplFlags = 0;
					}
				}
				else if (this.fm1omode == 2)
				{
					if (this.fm2acmod == 1)
					{
						acbOptions = 0x93000004;
						acbFlags = 0;
						rplOptions = 0x90550000;
						rplFlags = 0;
					}
					else if (this.fm2acmod == 3)
					{
						acbOptions = 0x97000004;
						acbFlags = 0;
						rplOptions = 0x90550000;
						rplFlags = 0;
					}
					else
					{
						acbOptions = 0x97000004;
						acbFlags = 0;
						rplOptions = 0x88550000;
						rplFlags = 0;
					}
				}
				else if (this.fm1omode == 3)
				{
					if (this.fm2acmod == 1)
					{
						acbOptions = 0x91000008;
						acbFlags = 0;
						rplOptions = 0x90950000;
						rplFlags = 0;
					}
					else if (this.fm2acmod == 3)
					{
						acbOptions = 0x95000008;
						acbFlags = 0;
						rplOptions = 0x90950000;
						rplFlags = 0;
					}
					else
					{
						acbOptions = 0x95000008;
						acbFlags = 0;
						rplOptions = 0x90950000;
						rplFlags = 0;
					}
				}
				else
				{
					acbOptions = 0x95000004;
					acbFlags = 0x04000000;
					rplOptions = 0x908D0000;
					rplFlags = 0;
				}
				// The primary key's flag bit 0x80, the same bit that exempts it from the open-time
				// unique test, selects which of two option bits is added.
				if ((this.fk1kyld[0].fk1flag & 0x80) != 0)
				{
					acbOptions |= 0x00020000;
				}
				else
				{
					acbOptions |= 0x00040000;
				}
			}
			else if (this.fm1omode == 1)
			{
				if (this.fm2acmod == 1)
				{
					acbOptions = 0x92020004;
					acbFlags = 0;
					rplOptions = 0x90950000;
					rplFlags = 0;
					altAcbOptions = 0x92020004;
					altAcbFlags = 0;
					altRplOptions = 0x90950000;
					altRplFlags = 0;
				}
				else if (this.fm2acmod == 3)
				{
					acbOptions = 0x96020004;
					acbFlags = 0;
					rplOptions = 0x90950000;
					rplFlags = 0;
					altAcbOptions = 0x96020004;
					altAcbFlags = 0;
					altRplOptions = 0x90950000;
					altRplFlags = 0;
				}
				else
				{
					acbOptions = 0x86020004;
					acbFlags = 0;
					rplOptions = 0x88950000;
					rplFlags = 0;
					altAcbOptions = 0x86020004;
					altAcbFlags = 0;
					altRplOptions = 0x88950000;
					altRplFlags = 0;
				}
			}
			else if (this.fm1omode == 2)
			{
				if (this.fm2acmod == 1)
				{
					acbOptions = 0x97020004;
					acbFlags = 0;
					rplOptions = 0x90550000;
					rplFlags = 0;
					altAcbOptions = 0x93020004;
					altAcbFlags = 0;
					altRplOptions = 0x90950000;
					altRplFlags = 0;
				}
				else if (this.fm2acmod == 3)
				{
					acbOptions = 0x97020004;
					acbFlags = 0;
					rplOptions = 0x90550000;
					rplFlags = 0;
					altAcbOptions = 0x97020004;
					altAcbFlags = 0;
					altRplOptions = 0x90950000;
					altRplFlags = 0;
				}
				else
				{
					acbOptions = 0x97020004;
					acbFlags = 0;
					rplOptions = 0x88550000;
					rplFlags = 0;
					altAcbOptions = 0x87020004;
					altAcbFlags = 0;
					altRplOptions = 0x88950000;
					altRplFlags = 0;
				}
			}
			else if (this.fm1omode == 3)
			{
				if (this.fm2acmod == 1)
				{
					acbOptions = 0x91020008;
					acbFlags = 0;
					rplOptions = 0x90950000;
					rplFlags = 0;
					altAcbOptions = 0x90020004;
					altAcbFlags = 0;
					altRplOptions = 0x90950000;
					altRplFlags = 0;
				}
				else if (this.fm2acmod == 3)
				{
					acbOptions = 0x95020008;
					acbFlags = 0;
					rplOptions = 0x90950000;
					rplFlags = 0;
					altAcbOptions = 0x94020004;
					altAcbFlags = 0;
					altRplOptions = 0x90950000;
					altRplFlags = 0;
				}
				else
				{
					acbOptions = 0x95020008;
					acbFlags = 0;
					rplOptions = 0x90950000;
					rplFlags = 0;
					altAcbOptions = 0x84020004;
					altAcbFlags = 0;
					altRplOptions = 0x90950000;
					altRplFlags = 0;
				}
			}
			else
			{
				acbOptions = 0x95000004;
				acbFlags = 0x04000000;
				rplOptions = 0x908D0000;
				rplFlags = 0;
				altAcbOptions = 0x90020004;
				altAcbFlags = 0x04000000;
				altRplOptions = 0x908D0000;
				altRplFlags = 0;
			}
			// These two flag bits are added to the primary block only; the alternate blocks never
			// receive them.
			if ((this.fm2flag2 & 8) != 0)
			{
				acbFlags |= 0x00800000;
			}
			// && binds tighter than ||, so mode 3 always qualifies, and modes 2 and 4 qualify only
			// when fm2flag2 bit 128 is set.
			if (this.fm1omode == 3 || (this.fm2flag2 & 128) != 0 && (this.fm1omode == 2 || this.fm1omode == 4))
			{
				acbFlags |= 0x08000000;
			}
			// Lock modes 1, 2 and 3 each add one distinct bit to both primary and alternate flags;
			// any other value adds none.
			switch (this.fm2lkmod)
			{
				case 1:
					acbFlags |= 0x40000000;
					altAcbFlags |= 0x40000000;
					break;
				case 2:
					acbFlags |= 0x20000000;
					altAcbFlags |= 0x20000000;
					break;
				case 3:
					acbFlags |= 0x80000000;
					altAcbFlags |= 0x80000000;
					break;
			}
			if ((this.fm1stprm[1] & 4) != 0)
			{
				acbFlags |= 0x00008000;
				altAcbFlags |= 0x00008000;
			}
			int status;
			int result;
			// The primary block pair is built first. A failure in either call stops the method
			// before any alternate block is built.
			status = RecordFileCommon.IOgenacbx(zaili.ILIRCBA, this, acbOptions, acbFlags, 0);
			if (status < 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "NOSTORAGE FOR PARAMETER AREA");
				result = -1;
			}
			else
			{
				status = RecordFileCommon.IOgenrplx(zaili.ILIRCBA, this, rplOptions, rplFlags, 0);
				if (status < 0)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "NOSTORAGE FOR PARAMETER AREA");
					result = -1;
				}
				else
				{
					// Every alternate gets the same option and flag words. The first allocation
					// failure returns -1 and leaves later alternates unbuilt.
					if (this.fk2altkn > 0)
					{
						int altIndex;
						for (altIndex = 1; altIndex <= this.fk2altkn; altIndex++ )
						{
							status = RecordFileCommon.IOgenacbx(zaili.ILIRCBA, this, altAcbOptions, altAcbFlags, altIndex);
							if (status < 0)
							{
								FileCommon.IOerror(zaili.ILIRCBA, this, "NOSTORAGE FOR PARAMETER AREA");
								return -1;
							}
							status = RecordFileCommon.IOgenrplx(zaili.ILIRCBA, this, altRplOptions, altRplFlags, altIndex);
							if (status < 0)
							{
								FileCommon.IOerror(zaili.ILIRCBA, this, "NOSTORAGE FOR PARAMETER AREA");
								return -1;
							}
						}
					}
					result = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// Checks the primary open. A nonzero IOopen result is turned into a message through the
		/// "ERROR" query. Then, if fm1sttu2 bit 4 is still clear, the file's key type, record type,
		/// record length, organisation, key position, key length and uniqueness are compared with
		/// what the program declared, and the first mismatch returns -1.
		/// </summary>
		private int yobsechk(ILI zaili, int zaocrtn)
		{
			int status;
			if (zaocrtn != 0)
			{
				status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", 0);
				switch (status)
				{
					case 0:
						break;
					case 32515:
						FileCommon.IOerror(zaili.ILIRCBA, this, "UNMATCH FILE ACCESS METHOD");
						break;
					case 32516:
						// An optional file (fm2flag2 bit 128) missing at an input open is marked
						// with fwxsttus bit 0x0800. Read, start, unlock and close test this bit to
						// report an unopened file instead of calling the record layer.
						if (this.fm1omode == 1 && (this.fm2flag2 & 128) != 0)
						{
							FileCommon.IOerror(zaili.ILIRCBA, this, "UNCREATED FILE INPUT OPEN");
							((FWAvk)this.fm1fwa).fwxsttus |= 0x0800;
						}
						else
						{
							FileCommon.IOerror(zaili.ILIRCBA, this, "FILE NOT EXISTED");
						}
						break;
					case 32517:
						FileCommon.IOerror(zaili.ILIRCBA, this, "NO DD STATEMENT");
						break;
					case 32521:
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECORD MODE");
						break;
					case 32520:
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID LRECL");
						break;
					case 32529:
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID R.K.P.");
						break;
					case 32530:
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID KEYLEN");
						break;
					case 32528:
						FileCommon.IOerror(zaili.ILIRCBA, this, "DATASET IS NOT UNIQUE");
						break;
					case 32546:
						FileCommon.IOerror(zaili.ILIRCBA, this, "PERMANENT ERROR AT OPEN/CLOSE");
						break;
					case 32533:
						FileCommon.IOerror(zaili.ILIRCBA, this, "SPECIFIED FUNCTION IS NOT SUPPORT");
						break;
					case 32534:
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID BLOCK LENGTH");
						break;
					case 32536:
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID COLLATING SEQUENTIAL");
						break;
					case 32531:
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID KEY SEGMENT");
						break;
					case 32537:
						FileCommon.IOerror(zaili.ILIRCBA, this, "FILE IS LOCKED BY ANOTHER USER");
						break;
					case 32544:
						FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE FOR OPEN FILE");
						break;
					case 32547:
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN/CLOSE FOR READ ONLY FILE");
						break;
					case 32548:
						FileCommon.IOerror(zaili.ILIRCBA, this, "LOCK TABLE IS FULL");
						break;
					case 32550:
						FileCommon.IOerror(zaili.ILIRCBA, this, "CONVERT OPEN/CLOSE ERROR");
						break;
					case 32551:
						FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ABANDONED OPEN/CLOSE");
						// The three thread-sync codes also set fm1sttu2 bit 8, which makes yoaferr
						// release the work area.
						this.fm1sttu2 |= 8;
						break;
					case 32552:
						FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT OPEN/CLOSE");
						this.fm1sttu2 |= 8;
						break;
					case 32553:
						FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR OPEN/CLOSE");
						this.fm1sttu2 |= 8;
						break;
					case 32560:
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID KEYRCS");
						break;
					default:
						FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN OPEN ERROR");
						break;
				}
			}
			// Only KEYTYPE 0 is accepted for the primary key.
			if ((this.fm1sttu2 & 4) == 0)
			{
				status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "KEYTYPE", 0);
				if (status != 0)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "KEY ATTRIBUTE ERROR");
					return -1;
				}
				status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "RECTYPE", 0);
				// With fm2flag2 bit 8 set, a RECTYPE of 0 is a mismatch; with it clear, a RECTYPE
				// of 1 is.
				if (status == 0 && (this.fm2flag2 & 8) != 0 || status == 1 && (this.fm2flag2 & 8) == 0)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECORD MODE");
					return -1;
				}
				status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "LRECL", 0);
				// Without fm2flag2 bit 8, LRECL must equal fm1crecl exactly. With it, LRECL only
				// has to reach fm2maxrl: a maxrl of 200 fails against 180 but passes against 250.
				if ((this.fm2flag2 & 8) == 0)
				{
					if (status != this.fm1crecl)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID LRECL");
						return -1;
					}
				}
				else
				{
					if (status < this.fm2maxrl)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID LRECL");
						return -1;
					}
				}
				status = RecordFileCommon.IOtestcb(zaili.ILIRCBA, this, "KSDS", 0);
				if (status != 0)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "DATASET IS NOT KSDS");
					return -1;
				}
				status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "RKP", 0);
				// Key position and length are compared against the key info stored in the work
				// area's primary block, not against fk1kyld directly.
				IndexedFile.fk1kyinf keyInfo = ((FWAvk)this.fm1fwa).fwaacbx[0].axrkyinf;
				if (status != keyInfo.fk1reckd)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID R.K.P.");
					return -1;
				}
				status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "KEYLEN", 0);
				if (status != keyInfo.fk1reckl)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID KEYLEN");
					return -1;
				}
				// The unique test is skipped when the primary key's flag has bit 0x80, so such a
				// file may hold duplicate primary keys.
				if ((keyInfo.fk1flag & 0x80) == 0)
				{
					status = RecordFileCommon.IOtestcb(zaili.ILIRCBA, this, "UNQ", 0);
					if (status != 0)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "DATASET IS NOT UNIQUE");
						return -1;
					}
				}
				// When an optional file opened in mode 2 or 4 reports CREATE as 0, the message is
				// issued through IOerror but the method does not return -1.
				if ((this.fm2flag2 & 128) != 0)
				{
					if (this.fm1omode == 2 || this.fm1omode == 4)
					{
						status = RecordFileCommon.IOtestcb(zaili.ILIRCBA, this, "CREATE", 0);
						if (status == 0)
						{
							FileCommon.IOerror(zaili.ILIRCBA, this, "CREATED OPTIONAL FILE");
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Collects the alternate blocks fwaacbx[1..fk2altkn] into a zero-based array and opens
		/// them all in one IOopen call. It returns 0 without opening when fm1sttu2 bit 4 is set or
		/// there are no alternates.
		/// </summary>
		private int yophacbx(ILI zaili)
		{
			int result = 0;
			if ((this.fm1sttu2 & 4) == 0 && this.fk2altkn > 0)
			{
				ACBX[] altAcbs;
				altAcbs = new ACBX[this.fk2altkn];
				int altIndex;
				for (altIndex = 1; altIndex <= this.fk2altkn; altIndex++ )
				{
					altAcbs[altIndex - 1] = this.fm1fwa.fwaacbx[altIndex];
				}
				result = RecordFileCommon.IOopen(zaili.ILIRCBA, this, altAcbs);
			}
			return result;
		}

		/// <summary>
		/// Runs the alternate-index checks for each alternate in turn. If the combined open failed,
		/// it maps that alternate's "ERROR" code, a shorter list than the primary's. With fm1sttu2
		/// bit 4 clear, it then checks organisation, key position, key length and key type against
		/// that alternate's stored key info.
		/// </summary>
		private int yophechk(ILI zaili, int zaocrtn)
		{
			int altIndex, status;
			IndexedFile.fk1kyinf keyInfo;
			for (altIndex = 1; altIndex <= this.fk2altkn; altIndex++ )
			{
				if (zaocrtn != 0)
				{
					status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", altIndex);
					switch (status)
					{
						case 0:
							break;
						case 32515:
							FileCommon.IOerror(zaili.ILIRCBA, this, "UNMATCH FILE ACCESS METHOD");
							break;
						case 32516:
							FileCommon.IOerror(zaili.ILIRCBA, this, "FILE NOT EXISTED");
							break;
						case 32517:
							FileCommon.IOerror(zaili.ILIRCBA, this, "NO DD STATEMENT");
							break;
						default:
							FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN OPEN ERROR");
							break;
					}
				}
				// The first failing check returns -1 at once, so later alternates are not
				// examined.
				if ((this.fm1sttu2 & 4) == 0)
				{
					status = RecordFileCommon.IOtestcb(zaili.ILIRCBA, this, "KSDS", altIndex);
					if (status != 0)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "DATASET IS NOT KSDS");
						return -1;
					}
					status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "RKP", altIndex);
					keyInfo = ((FWAvk)this.fm1fwa).fwaacbx[altIndex].axrkyinf;
					if (status != keyInfo.fk1reckd)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID R.K.P.");
						return -1;
					}
					status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "KEYLEN", altIndex);
					if (status != keyInfo.fk1reckl)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID KEYLEN");
						return -1;
					}
					status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "KEYTYPE", altIndex);
					if (status != 0)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "KEY ATTRIBUTE ERROR");
						return -1;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Finishes a successful open. A nonzero intermediate status fm1intfs is passed to
		/// JMP5IOER, and a nonzero result from it abends with 501. It then marks the position as
		/// defined and records 'O' as the last command. fm1opnst bit 128 is set before bit 8 is
		/// cleared, so the file never looks both closed and free.
		/// </summary>
		private int yoaffmb(ILI zaili)
		{
			int status;
			if (this.fm1intfs != 0)
			{
				status = FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				if (status != 0)
				{
					Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 501, null);
				}
			}
			((FWAvk)this.fm1fwa).fwxsttus |= 0x8000;
			((FWAvk)this.fm1fwa).fwxsttus |= 0x4000;
			// Just before this, fwxsttus bits 0x8000 and 0x4000 were set, which lets the first
			// sequential read pass yrdinsq's undefined-position check. The saved read key is
			// zeroed for the primary key length, and key 0 becomes the key of reference.
			IndexedFile.fk1kyinf keyInfo = ((FWAvk)this.fm1fwa).fwaacbx[0].axrkyinf;
			ByteBlock.Set(((FWAvk)this.fm1fwa).fwkrksa, 0, (byte)0, keyInfo.fk1reckl);
			((FWAvk)this.fm1fwa).fwxsvstm = 'O';
			((FWAvk)this.fm1fwa).fwkkeyno = 0;
			this.fm1opnst |= 128;
			this.fm1fwa.fwacmdnm = 'O';
			this.fm1opnst = (byte) (this.fm1opnst & ~0x08);
			int result;
			result = 0;
			return result;
		}

		/// <summary>
		/// Cleans up a failed open and always returns -1. Here JMP5IOER returning 0 leads to abend
		/// 501, the opposite test from yoaffmb.
		/// </summary>
		private int yoaferr(ILI zaili)
		{
			int status;
			status = FileCommon.JMP5IOER(zaili, IOCKYTL, this);
			if (status == 0)
			{
				Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 501, null);
			}
			status = 0;
			int altIndex;
			bool closeFailed;
			closeFailed = false;
			// fm1sttu2 bits 32 and 16 select closing the primary block and the alternate blocks
			// respectively. A failed close is reported once more through JMP5IOER at the end.
			if ((this.fm1sttu2 & 32) != 0)
			{
				status = RecordFileCommon.IOclose(zaili.ILIRCBA, this);
				if (status != 0)
				{
					status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", 0);
					FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN CLOSE ERROR");
					closeFailed = true;
				}
			}
			ACBX[] altAcbs;
			if ((this.fm1sttu2 & 16) != 0 && this.fk2altkn > 0)
			{
				altAcbs = new ACBX[this.fk2altkn];
				altIndex = 1;
				for (; altIndex <= this.fk2altkn; altIndex++ )
				{
					altAcbs[altIndex - 1] = this.fm1fwa.fwaacbx[altIndex];
				}
				status = RecordFileCommon.IOclose(zaili.ILIRCBA, this, altAcbs);
				if (status != 0)
				{
					status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", altIndex);
					// For the alternates, code 32513 from the "ERROR" query is not counted as a
					// close failure.
					if (status != 32513)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN CLOSE ERROR");
						closeFailed = true;
					}
				}
			}
			// The work area is released, and fm1opnst bit 8 cleared, only when fm1sttu2 bit 8 is
			// set. Otherwise bit 8 stays set from yobefwa and later calls see the file as blocked.
			if ((this.fm1sttu2 & 8) != 0)
			{
				status = FileCommon.IOcmfwa(zaili, this, 8);
				this.fm1fwa = null;
				this.fm1opnst = (byte) (this.fm1opnst & ~0x08);
			}

			if (closeFailed)
			{
				status = FileCommon.JMP5IOER(zaili, IOCKYTL, this);
			}
			int result;
			result = -1;
			return result;
		}

		/// <summary>
		/// Closes the file in the order: state check, close of control blocks, result check, then a
		/// tail chosen by fm1sttu2 bit 64 as in JMP5OPEN. ycbpacbx and ycbsechk are gated on bit 4
		/// of fm1sttu2.
		/// </summary>
		public override int JMP5CLOS(ILI zaili)
		{
			ycbefmb(zaili);
			int closeResult;
			closeResult = ycbpacbx(zaili);
			if ((this.fm1sttu2 & 4) == 0)
			{
				ycbsechk(zaili, closeResult);
			}
			int result;
			if ((this.fm1sttu2 & 64) == 0)
			{
				result = ycaffmb(zaili);
			}
			else
			{
				result = ycaferr(zaili);
			}
			return result;
		}

		/// <summary>
		/// Refuses the close when fm1opnst bit 8 is set, when no work area exists (a second close
		/// finds fm1fwa null because ycaffmb cleared it) or when the file is an optional file that
		/// was never created. Otherwise it sets bit 8 for the length of the close.
		/// </summary>
		private int ycbefmb(ILI zaili)
		{
			this.fm1sttu1 = 0;
			this.fm1sttu2 = 0;
			this.fm1intfs = 0;
			this.fm1insch = null;
			this.fm1excep = null;
			int result;
			if ((this.fm1opnst & 8) != 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "BLOCKED CLOSE");
				result = -1;
			}
			else
			{
				if (this.fm1fwa == null)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "DUPLICATE CLOSE");
					result = -1;
				}
				else
				{
					if ((((FWAvk)this.fm1fwa).fwxsttus & 0x0800) != 0)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "UNOPENED CLOSE PROCESS");
						result = -1;
					}
					else
					{
						this.fm1opnst |= 8;
						result = 0;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Closes the primary block and, only if that returned 0, all alternate blocks in one call;
		/// a primary failure leaves the alternates open.
		/// </summary>
		private int ycbpacbx(ILI zaili)
		{
			int result = 0;
			if ((this.fm1sttu2 & 4) == 0)
			{
				result = RecordFileCommon.IOclose(zaili.ILIRCBA, this);
				if (result == 0 && this.fk2altkn > 0)
				{
					ACBX[] altAcbs;
					altAcbs = new ACBX[this.fk2altkn];
					int altIndex;
					for (altIndex = 1; altIndex <= this.fk2altkn; altIndex++ )
					{
						altAcbs[altIndex - 1] = this.fm1fwa.fwaacbx[altIndex];
					}
					result = RecordFileCommon.IOclose(zaili.ILIRCBA, this, altAcbs);
				}
			}
			return result;
		}

		/// <summary>
		/// For a nonzero close result, maps the primary block's "ERROR" code; every code except 0
		/// returns -1 after its message. When the primary reports 0, each alternate's error is
		/// checked, and the first nonzero one gives "UNKNOWN CLOSE ERROR".
		/// </summary>
		private int ycbsechk(ILI zaili, int zaocrtn)
		{
			int status, altIndex;
			if (zaocrtn != 0)
			{
				status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", 0);
				switch (status)
				{
					case 0:
						break;
					case 32545:
						FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE AT CLOSE");
						return -1;
					case 32551:
						FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ABANDONED OPEN/CLOSE");
						return -1;
					case 32552:
						FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT OPEN/CLOSE");
						return -1;
					case 32553:
						FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR OPEN/CLOSE");
						return -1;
					case 32546:
						FileCommon.IOerror(zaili.ILIRCBA, this, "PERMANENT ERROR AT OPEN/CLOSE");
						return -1;
					default:
						FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN CLOSE ERROR");
						return -1;
				}
				for (altIndex = 1; altIndex <= this.fk2altkn; altIndex++ )
				{
					status = RecordFileCommon.IOshowacbx(zaili.ILIRCBA, this, "ERROR", altIndex);
					if (status != 0)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN CLOSE ERROR");
						return -1;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Finishes a successful close. An intermediate status that JMP5IOER does not clear abends
		/// with 502.
		/// </summary>
		private int ycaffmb(ILI zaili)
		{
			int status;
			if (this.fm1intfs != 0)
			{
				status = FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				if (status != 0)
				{
					Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 502, null);
				}
			}
			// fm1stprm[1] bit 8 sets fm1opnst bit 64, which makes every later open fail with
			// "LOCKED OPEN".
			if ((this.fm1stprm[1] & 8) != 0)
			{
				this.fm1opnst |= 64;
			}
			this.fm1fwa.fwacmdnm = 'C';
			// Bit 8 is set around the work-area release and then cleared with bit 128 and the open
			// mode. A later close finds fm1fwa null and reports a duplicate close, and a later
			// open passes the bit 128 check.
			this.fm1opnst |= 8;
			status = FileCommon.IOcmfwa(zaili, this, 8);
			this.fm1fwa = null;
			this.fm1opnst = (byte) (this.fm1opnst & ~0x08);
			this.fm1opnst = (byte) (this.fm1opnst & ~0x80);
			this.fm1omode = 0;
			int result;
			result = 0;
			return result;
		}

		/// <summary>
		/// Releases any work area after a failed close, then abends with 502 if JMP5IOER returns 0,
		/// and returns -1. fm1opnst bits 8 and 128 are left set, so later opens report "BLOCKED
		/// OPEN" and later operations an unusable file.
		/// </summary>
		private int ycaferr(ILI zaili)
		{
			int status;
			if (this.fm1fwa != null)
			{
				this.fm1opnst |= 8;
				status = FileCommon.IOcmfwa(zaili, this, 8);
				this.fm1fwa = null;
			}
			status = FileCommon.JMP5IOER(zaili, IOCKYTL, this);
			if (status == 0)
			{
				Abend.JMP1ABND(zaili.ILILIAA.LIAPCBA, 502, null);
			}
			int result;
			result = -1;
			return result;
		}

		/// <summary>
		/// Closes only when a work area exists and no open or close is in progress; in every other
		/// case it returns 0 without reporting anything.
		/// </summary>
		public override int JMP5CLSI(ILI zaili)
		{
			int closeResult;
			closeResult = 0;
			if (this.fm1fwa != null && (this.fm1opnst & 8) == 0)
			{
				closeResult = JMP5CLOS(zaili);
			}
			int result;
			result = closeResult;
			return result;
		}

		/// <summary>
		/// Releases record locks through IOunlock when yubefmb raised no error state (fm1sttu2 bit
		/// 4 clear). If fm1sttu2 bit 64 is set, JMP5IOER's result replaces yubefmb's as the return
		/// value.
		/// </summary>
		public override int JMP5ULCK(ILI zaili)
		{
			int status;
			status = yubefmb(zaili);
			if ((this.fm1sttu2 & 4) == 0)
			{
				RecordFileCommon.IOunlock(zaili.ILIRCBA, this);
			}
			if ((this.fm1sttu2 & 64) != 0)
			{
				status = FileCommon.JMP5IOER(zaili, IOCKYTL, this);
			}
			int result;
			result = status;
			return result;
		}

		/// <summary>
		/// Same status reset and blocked check as the open and close guards, but it also refuses a
		/// file with no work area and an optional file that was never created.
		/// </summary>
		private int yubefmb(ILI zaili)
		{
			this.fm1sttu1 = 0;
			this.fm1sttu2 = 0;
			this.fm1intfs = 0;
			this.fm1insch = null;
			this.fm1excep = null;
			int result;
			if ((this.fm1opnst & 8) != 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "BLOCKED UNLOCK");
				result = -1;
			}
			else
			{
				if (this.fm1fwa == null)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "NOT-OPENED");
					result = -1;
				}
				else
				{
					if ((((FWAvk)this.fm1fwa).fwxsttus & 0x0800) != 0)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "FILE NOT EXISTED");
						result = -1;
					}
					else
					{
						result = 0;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Handles READ: after the mode check, it saves the previous command into fwxcmdnm and sets
		/// fwacmdnm to 'E'. Only a successful read changes it to 'R', so after a failed read the
		/// next rewrite or delete finds fwxcmdnm 'E' and reports a sequence error.
		/// </summary>
		public override int JMP5READ(ILI zaili)
		{
			this.fm1sttu1 = 0;
			this.fm1sttu2 = 0;
			this.fm1intfs = 0;
			this.fm1insch = null;
			this.fm1excep = null;
			int status;
			status = yrbelerr(zaili);
			int result;
			if (status != 0)
			{
				status = FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				result = -1;
				return result;
			}
			((FWAvk)this.fm1fwa).fwxcmdnm = this.fm1fwa.fwacmdnm;
			this.fm1fwa.fwacmdnm = 'E';
			// An optional file that was never created never reaches the record layer.
			if ((((FWAvk)this.fm1fwa).fwxsttus & 0x0800) != 0)
			{
				status = yrdinunc(zaili);
				result = status;
				return result;
			}
			// Access mode 1 reads sequentially, 3 dynamically, and 2 or any other value by key.
			switch (this.fm2acmod)
			{
				case 1:
					status = yrdinsq(zaili);
					break;
				case 3:
					status = yrdindy(zaili);
					break;
				case 2:
				default:
					status = yrdinrn(zaili);
					break;
			}
			result = status;
			return result;
		}

		/// <summary>
		/// Sequential READ NEXT on the current key of reference. It refuses after at-end (fwasttus
		/// 0x20, set by yioerr) or when fwxsttus bit 0x8000 is clear. Both position bits are
		/// cleared before the get, so a failed read leaves the position undefined unless yioerr
		/// sets 0x8000 again for a locked record.
		/// </summary>
		private int yrdinsq(ILI zaili)
		{
			uint getOptions, getFlags;
			if ((this.fm1fwa.fwasttus & 0x20) != 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AFTER AT END");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			if ((((FWAvk)this.fm1fwa).fwxsttus & 0x8000) == 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x8000);
			((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x4000);
			// Input mode, or any alternate key of reference, uses one option word; reads on the
			// primary key in other modes use the other. Start and the dynamic and random reads
			// split on the same test.
			if (this.fm1omode == 1 || ((FWAvk)this.fm1fwa).fwkkeyno > 0)
			{
				getOptions = 0x10954000;
				getFlags = 0;
			}
			else
			{
				getOptions = 0x10554000;
				getFlags = 0;
			}
			// The == here compares string values; fwksdbrv holds "RVSD" only after a start that
			// had fm1stprm[1] bit 4 set.
			if (((FWAvk)this.fm1fwa).fwksdbrv == "RVSD")
			{
				getOptions |= 0x00002000;
			}
			// With fm1stprm[1] bits 2 and 4 both set, the flag is 0x00080000. Bit 4 alone gives
			// 0x00040000, and bit 2 alone adds nothing.
			if ((this.fm1stprm[1] & 6) == 6)
			{
				getFlags |= 0x00080000;
			}
			else
			{
				if ((this.fm1stprm[1] & 4) == 4)
				{
					getFlags |= 0x00040000;
				}
			}
			int status;
			status = RecordFileCommon.IOget(zaili.ILIRCBA, this.fm1fwa, getOptions, getFlags, ((FWAvk)this.fm1fwa).fwkkeyno);
			if (status != 0)
			{
				yioerr(zaili, status);
				return -1;
			}
			// Saves the primary key of the record just read into fwkrksa, which rewrite and delete
			// later compare against to detect a key change.
			if (this.fk1kyld[0].fk1sknum == 1)
			{
				ByteBlock.Copy(((FWAvk)this.fm1fwa).fwkrksa, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[0].fk1reckd, this.fk1kyld[0].fk1reckl);
			}
			else
			{
				ymoveky(this.fm1record, ((FWAvk)this.fm1fwa).fwkrksa, 0);
			}
			((FWAvk)this.fm1fwa).fwxsvstm = 'R';
			// When the key of reference allows duplicates, or fwkaltkn is positive, and the
			// feedback code is 32514, the first two bytes of the status area are set to "02", the
			// standard status for a successful read with a duplicate key.
			if (this.fm1fsdata.Block != null)
			{
				if ((this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1flag & 0x80) != 0 || ((FWAvk)this.fm1fwa).fwkaltkn > 0)
				{
					status = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "FDBK", ((FWAvk)this.fm1fwa).fwkkeyno);
					if (status == 32514)
					{
						this.fm1fsdata.Block[this.fm1fsdata.Offset] = (byte)'0';
						this.fm1fsdata.Block[this.fm1fsdata.Offset+1] = (byte)'2';
					}
				}
			}
			// With fm2flag2 bit 4, fm1crecl is set from the length the record layer reports for
			// the record just read.
			if ((this.fm2flag2 & 4) != 0)
			{
				this.fm1crecl = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "RECLEN", ((FWAvk)this.fm1fwa).fwkkeyno);
			}
			((FWAvk)this.fm1fwa).fwxsttus |= 0x8000;
			((FWAvk)this.fm1fwa).fwxsttus |= 0x4000;
			this.fm1fwa.fwacmdnm = 'R';
			return 0;
		}

		/// <summary>
		/// Dynamic READ: fm1stprm[1] bit 8 clear means read next, with the same at-end and position
		/// checks as yrdinsq. Bit 8 set means read by key: it resets at-end, takes the key number
		/// from fm1stprm[3], builds the search key in fwkarg from the record, and clears fwksdbrv.
		/// </summary>
		private int yrdindy(ILI zaili)
		{
			uint getOptions, getFlags;
			if ((this.fm1stprm[1] & 8) == 0)
			{
				if ((this.fm1fwa.fwasttus & 0x20) != 0)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AFTER AT END");
					FileCommon.JMP5IOER(zaili, IOCKYTL, this);
					return -1;
				}
				if ((((FWAvk)this.fm1fwa).fwxsttus & 0x8000) == 0)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
					FileCommon.JMP5IOER(zaili, IOCKYTL, this);
					return -1;
				}
				((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x8000);
				((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x4000);
			}
			else
			{
				((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x8000);
				((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x4000);
				this.fm1fwa.fwasttus = (byte) (this.fm1fwa.fwasttus & ~0x20);
				((FWAvk)this.fm1fwa).fwkkeyno = this.fm1stprm[3];
				// A one-segment key is copied in one piece from its record position; a
				// multi-segment key is gathered by ymoveky into consecutive bytes.
				if (this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1sknum == 1)
				{
					ByteBlock.Copy(((FWAvk)this.fm1fwa).fwkarg, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1reckd, this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1reckl);
				}
				else
				{
					ymoveky(this.fm1record, ((FWAvk)this.fm1fwa).fwkarg, ((FWAvk)this.fm1fwa).fwkkeyno);
				}
				((FWAvk)this.fm1fwa).fwksdbrv = null;
			}
			if ((this.fm1stprm[1] & 8) == 0)
			{
				if (this.fm1omode == 1 || ((FWAvk)this.fm1fwa).fwkkeyno > 0)
				{
					getOptions = 0x10950000;
					getFlags = 0;
				}
				else
				{
					getOptions = 0x10550000;
					getFlags = 0;
				}
			}
			else
			{
				if (this.fm1omode == 1 || ((FWAvk)this.fm1fwa).fwkkeyno > 0)
				{
					getOptions = 0x08950000;
					getFlags = 0;
				}
				else
				{
					getOptions = 0x08550000;
					getFlags = 0;
				}
			}
			// fm1stprm[1] bit 1 swaps which of 0x4000 and 0x2000 is added. With "RVSD" set, bit 1
			// gives 0x4000; without it, bit 1 gives 0x2000.
			if (((FWAvk)this.fm1fwa).fwksdbrv == "RVSD")
			{
				if ((this.fm1stprm[1] & 1) != 0)
				{
					getOptions |= 0x00004000;
				}
				else
				{
					getOptions |= 0x00002000;
				}
			}
			else
			{
				if ((this.fm1stprm[1] & 1) != 0)
				{
					getOptions |= 0x00002000;
				}
				else
				{
					getOptions |= 0x00004000;
				}
			}
			if ((this.fm1stprm[1] & 6) == 6)
			{
				getFlags |= 0x00080000;
			}
			else
			{
				if ((this.fm1stprm[1] & 4) == 4)
				{
					getFlags |= 0x00040000;
				}
			}
			int status;
			status = RecordFileCommon.IOget(zaili.ILIRCBA, this.fm1fwa, getOptions, getFlags, ((FWAvk)this.fm1fwa).fwkkeyno);
			if (status != 0)
			{
				yioerr(zaili, status);
				return -1;
			}
			// Besides saving the primary key, fwkskyln is set to the full primary key length.
			if (this.fk1kyld[0].fk1sknum == 1)
			{
				ByteBlock.Copy(((FWAvk)this.fm1fwa).fwkrksa, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[0].fk1reckd, this.fk1kyld[0].fk1reckl);
			}
			else
			{
				ymoveky(this.fm1record, ((FWAvk)this.fm1fwa).fwkrksa, 0);
			}
			((FWAvk)this.fm1fwa).fwkskyln = this.fk1kyld[0].fk1reckl;
			((FWAvk)this.fm1fwa).fwxsvstm = 'R';
			if (this.fm1fsdata.Block != null)
			{
				if ((this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1flag & 0x80) != 0 || ((FWAvk)this.fm1fwa).fwkaltkn > 0)
				{
					status = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "FDBK", ((FWAvk)this.fm1fwa).fwkkeyno);
					if (status == 32514)
					{
						this.fm1fsdata.Block[this.fm1fsdata.Offset] = (byte)'0';
						this.fm1fsdata.Block[this.fm1fsdata.Offset + 1] = (byte)'2';
					}
				}
			}
			if ((this.fm2flag2 & 4) != 0)
			{
				this.fm1crecl = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "RECLEN", ((FWAvk)this.fm1fwa).fwkkeyno);
			}
			((FWAvk)this.fm1fwa).fwxsttus |= 0x8000;
			((FWAvk)this.fm1fwa).fwxsttus |= 0x4000;
			this.fm1fwa.fwacmdnm = 'R';
			return 0;
		}

		/// <summary>
		/// Random READ by key: the key number comes from fm1stprm[3], the search key is built in
		/// fwkarg, and a keyed get is issued. Unlike the sequential and dynamic reads it neither
		/// checks nor sets the fwxsttus position bits.
		/// </summary>
		private int yrdinrn(ILI zaili)
		{
			((FWAvk)this.fm1fwa).fwkkeyno = this.fm1stprm[3];
			if (this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1sknum == 1)
			{
				ByteBlock.Copy(((FWAvk)this.fm1fwa).fwkarg, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1reckd, this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1reckl);
			}
			else
			{
				ymoveky(this.fm1record, ((FWAvk)this.fm1fwa).fwkarg, ((FWAvk)this.fm1fwa).fwkkeyno);
			}
			uint getOptions, getFlags;
			if (this.fm1omode == 1 || ((FWAvk)this.fm1fwa).fwkkeyno > 0)
			{
				getOptions = 0x08950000;
				getFlags = 0;
			} 
			else
			{
				getOptions = 0x08550000;
				getFlags = 0;
			}
			if ((this.fm1stprm[1] & 6) == 6)
			{
				getFlags |= 0x00080000;
			}
			else
			{
				if ((this.fm1stprm[1] & 4) == 4)
				{
					getFlags |= 0x00040000;
				}
			}
			int status;
			status = RecordFileCommon.IOget(zaili.ILIRCBA, this.fm1fwa, getOptions, getFlags, ((FWAvk)this.fm1fwa).fwkkeyno);
			if (status != 0)
			{
				yioerr(zaili, status);
				return -1;
			}
			// The saved key is always the primary key, even when the record was found through an
			// alternate key.
			if (this.fk1kyld[0].fk1sknum == 1)
			{
				ByteBlock.Copy(((FWAvk)this.fm1fwa).fwkrksa, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[0].fk1reckd, this.fk1kyld[0].fk1reckl);
			}
			else
			{
				ymoveky(this.fm1record, ((FWAvk)this.fm1fwa).fwkrksa, 0);
			}
			((FWAvk)this.fm1fwa).fwxsvstm = 'R';
			if (this.fm1fsdata.Block != null)
			{
				if ((this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1flag & 0x80) != 0 || ((FWAvk)this.fm1fwa).fwkaltkn > 0)
				{
					status = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "FDBK", ((FWAvk)this.fm1fwa).fwkkeyno);
					if (status == 32514)
					{
						this.fm1fsdata.Block[this.fm1fsdata.Offset] = (byte)'0';
						this.fm1fsdata.Block[this.fm1fsdata.Offset+1] = (byte)'2';
					}
				}
			}
			if ((this.fm2flag2 & 4) != 0)
			{
				this.fm1crecl = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "RECLEN", ((FWAvk)this.fm1fwa).fwkkeyno);
			}
			this.fm1fwa.fwacmdnm = 'R';
			return 0;
		}

		/// <summary>
		/// READ on an optional file that was never created always fails. A next-style read first
		/// applies the usual at-end and position checks, then sets at-end and clears the position,
		/// so a second attempt reports "S-READ AFTER AT END". A keyed read clears at-end instead.
		/// </summary>
		private int yrdinunc(ILI zaili)
		{
			if ((this.fm1stprm[1] & 8) == 0)
			{
				if ((this.fm1fwa.fwasttus & 0x20) != 0)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AFTER AT END");
					FileCommon.JMP5IOER(zaili, IOCKYTL, this);
					return -1;
				}
				if ((((FWAvk)this.fm1fwa).fwxsttus & 0x8000) == 0)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
					FileCommon.JMP5IOER(zaili, IOCKYTL, this);
					return -1;
				}
				this.fm1fwa.fwasttus |= 0x20;
				((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x8000);
				FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNOPENED FILE");
			}
			else
			{
				this.fm1fwa.fwasttus = (byte) (this.fm1fwa.fwasttus & ~0x20);
				((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x8000);
				FileCommon.IOerror(zaili.ILIRCBA, this, "R-READ AT UNOPENED VSAM");
			}
			FileCommon.JMP5IOER(zaili, IOCKYTL, this);
			int result;
			result = -1;
			return result;
		}

		/// <summary>
		/// Allows READ only when the file is open (fm1opnst bit 128) in mode 1 or 2. fm1insch
		/// receives one of two 10-character reasons: "OPEN-MODE " for a wrong mode, "NOT-OPENED"
		/// when not open.
		/// </summary>
		private int yrbelerr(ILI zaili)
		{
			if ((this.fm1opnst & 8) != 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
				return -1;
			}
			if ((this.fm1opnst & 128) == 128)
			{
				if (this.fm1omode != 1 && this.fm1omode != 2)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR READ/START");
					this.fm1insch = "OPEN-MODE ";
					return -1;
				}
			}
			else
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR READ/START");
				this.fm1insch = "NOT-OPENED";
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Handles WRITE with the same command bookkeeping as READ. Open mode 4 always goes to
		/// ywrexsq whatever the access mode; otherwise the access mode picks the worker.
		/// </summary>
		public override int JMP5WRIT(ILI zaili)
		{
			this.fm1sttu1 = 0;
			this.fm1sttu2 = 0;
			this.fm1intfs = 0;
			this.fm1insch = null;
			this.fm1excep = null;
			int status;
			status = ywbelerr(zaili);
			int result;
			if (status != 0)
			{
				status = FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				result = -1;
				return result;
			}
			((FWAvk)this.fm1fwa).fwxcmdnm = this.fm1fwa.fwacmdnm;
			this.fm1fwa.fwacmdnm = 'E';
			if (this.fm1omode == 4)
			{
				status = ywrexsq(zaili);
				result = status;
				return result;
			}
			switch (this.fm2acmod)
			{
				case 1:
					status = ywrotsq(zaili);
					break;
				case 3:
					status = ywrotdy(zaili);
					break;
				case 2:
				default:
					status = ywrotrn(zaili);
					break;
			}
			result = status;
			return result;
		}

		/// <summary>
		/// Sequential WRITE. It refuses once an earlier write hit code 32518, which sets fwasttus
		/// 0x40, and refuses a length outside 1..fm2maxrl. With fm2maxrl 200, fm1crecl 250 is
		/// "EXCEED PUT RECORD LENGTH" and 0 is "INVALID RECLEN".
		/// </summary>
		private int ywrotsq(ILI zaili)
		{
			uint putOptions, putFlags;
			if ((this.fm1fwa.fwasttus & 0x40) != 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "S-WRITE AFTER NO SPACE");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			if (this.fm1crecl > this.fm2maxrl)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			if (this.fm1crecl <= 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			putOptions = 0x10810000;
			putFlags = 0;
			int status;
			status = RecordFileCommon.IOput(zaili.ILIRCBA, this.fm1fwa, putOptions, putFlags, this.fm1crecl, 0);
			if (status != 0)
			{
				yioerr(zaili, status);
				return -1;
			}
			// The duplicate-key status "02" is checked against the primary key only, since writes
			// always use key 0.
			if (this.fm1fsdata.Block != null)
			{
				if ((this.fk1kyld[0].fk1flag & 0x80) != 0 || ((FWAvk)this.fm1fwa).fwkaltkn > 0)
				{
					status = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "FDBK", 0);
					if (status == 32514)
					{
						this.fm1fsdata.Block[this.fm1fsdata.Offset] = (byte) '0';
						this.fm1fsdata.Block[this.fm1fsdata.Offset + 1] = (byte) '2';
					}
				}
			}
			this.fm1fwa.fwacmdnm = 'W';
			return 0;
		}

		/// <summary>
		/// Dynamic WRITE. It clears the position bit when the primary key allows duplicates or a
		/// reverse start is in effect, always clears 0x4000, extracts the record's primary key into
		/// a 256-byte buffer and issues a keyed put.
		/// </summary>
		private int ywrotdy(ILI zaili)
		{
			uint putOptions, putFlags;
			byte[] keyBuffer = new byte[IOCKYTL];
			if (this.fm1crecl > this.fm2maxrl)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			if (this.fm1crecl <= 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			if ((this.fk1kyld[0].fk1flag & 0x80) != 0 || ((FWAvk)this.fm1fwa).fwksdbrv == "RVSD")
			{
				((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x8000);
			}
			((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x4000);
			if (this.fk1kyld[0].fk1sknum == 1)
			{
				ByteBlock.Copy(keyBuffer, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[0].fk1reckd, this.fk1kyld[0].fk1reckl);
			}
			else
			{
				ymoveky(this.fm1record, keyBuffer, 0);
			}
			putOptions = 0x08810000;
			putFlags = 0;
			int status;
			status = RecordFileCommon.IOput(zaili.ILIRCBA, this.fm1fwa, putOptions, putFlags, this.fm1crecl, 0);
			if (status != 0)
			{
				((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x4000);
				yioerr(zaili, status);
				return -1;
			}
			((FWAvk)this.fm1fwa).fwxsttus |= 0x4000;
			// Only after a successful put are 0x4000 set and the written key kept in fwkwksa.
			ByteBlock.Copy(((FWAvk)this.fm1fwa).fwkwksa, 0, keyBuffer, 0, this.fk1kyld[0].fk1reckl);
			if (this.fm1fsdata.Block != null)
			{
				if ((this.fk1kyld[0].fk1flag & 0x80) != 0 || ((FWAvk)this.fm1fwa).fwkaltkn > 0)
				{
					status = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "FDBK", 0);
					if (status == 32514)
					{
						this.fm1fsdata.Block[this.fm1fsdata.Offset] = (byte) '0';
						this.fm1fsdata.Block[this.fm1fsdata.Offset + 1] = (byte) '2';
					}
				}
			}
			this.fm1fwa.fwacmdnm = 'W';
			return 0;
		}

		/// <summary>
		/// Random WRITE: length checks, then a keyed put with the same words as the dynamic write;
		/// it does not keep the written key.
		/// </summary>
		private int ywrotrn(ILI zaili)
		{
			uint putOptions, putFlags;
			if (this.fm1crecl > this.fm2maxrl)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			if (this.fm1crecl <= 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			putOptions = 0x08810000;
			putFlags = 0;
			int status;
			status = RecordFileCommon.IOput(zaili.ILIRCBA, this.fm1fwa, putOptions, putFlags, this.fm1crecl, 0);
			if (status != 0)
			{
				((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x4000);
				yioerr(zaili, status);
				return -1;
			}
			if (this.fm1fsdata.Block != null)
			{
				if ((this.fk1kyld[0].fk1flag & 0x80) != 0 || ((FWAvk)this.fm1fwa).fwkaltkn > 0)
				{
					status = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "FDBK", 0);
					if (status == 32514)
					{
						this.fm1fsdata.Block[this.fm1fsdata.Offset] = (byte) '0';
						this.fm1fsdata.Block[this.fm1fsdata.Offset + 1] = (byte) '2';
					}
				}
			}
			this.fm1fwa.fwacmdnm = 'W';
			return 0;
		}

		/// <summary>
		/// WRITE for open mode 4: the same no-space and length checks and option words as ywrotsq,
		/// but a failed put also clears fwxsttus 0x4000.
		/// </summary>
		private int ywrexsq(ILI zaili)
		{
			uint putOptions, putFlags;
			if ((this.fm1fwa.fwasttus & 0x40) != 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "S-WRITE AFTER NO SPACE");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			if (this.fm1crecl > this.fm2maxrl)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			if (this.fm1crecl <= 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			putOptions = 0x10810000;
			putFlags = 0;
			int status;
			status = RecordFileCommon.IOput(zaili.ILIRCBA, this.fm1fwa, putOptions, putFlags, this.fm1crecl, 0);
			if (status != 0)
			{
				((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x4000);
				yioerr(zaili, status);
				return -1;
			}
			if (this.fm1fsdata.Block != null)
			{
				if ((this.fk1kyld[0].fk1flag & 0x80) != 0 || ((FWAvk)this.fm1fwa).fwkaltkn > 0)
				{
					status = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "FDBK", 0);
					if (status == 32514)
					{
						this.fm1fsdata.Block[this.fm1fsdata.Offset] = (byte) '0';
						this.fm1fsdata.Block[this.fm1fsdata.Offset + 1] = (byte) '2';
					}
				}
			}
			this.fm1fwa.fwacmdnm = 'W';
			return 0;
		}

		/// <summary>
		/// Refuses WRITE in mode 1 and in mode 2 with sequential access; &amp;&amp; binds tighter
		/// than ||, so mode 2 with access 2 or 3, and modes 3 and 4, are allowed.
		/// </summary>
		private int ywbelerr(ILI zaili)
		{
			if ((this.fm1opnst & 8) != 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
				return -1;
			}
			if ((this.fm1opnst & 128) == 128)
			{
				if (this.fm1omode == 1 || this.fm1omode == 2 && this.fm2acmod == 1)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR WRITE");
					this.fm1insch = "OPEN-MODE ";
					return -1;
				}
			}
			else
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR WRITE");
				this.fm1insch = "NOT-OPENED";
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Handles REWRITE. Only open mode 2 passes the check; access mode 1 takes the sequential
		/// worker and every other access mode the dynamic one.
		/// </summary>
		public override int JMP5RWRT(ILI zaili)
		{
			this.fm1sttu1 = 0;
			this.fm1sttu2 = 0;
			this.fm1intfs = 0;
			this.fm1insch = null;
			this.fm1excep = null;
			int status;
			status = yrwbelerr(zaili);
			int result;
			if (status != 0)
			{
				status = FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				result = -1;
				return result;
			}
			((FWAvk)this.fm1fwa).fwxcmdnm = this.fm1fwa.fwacmdnm;
			this.fm1fwa.fwacmdnm = 'E';
			if (this.fm2acmod == 1)
			{
				status = yrwiosq(zaili);
			}
			else
			{
				status = yrwiody(zaili);
			}
			result = status;
			return result;
		}

		/// <summary>
		/// Sequential REWRITE requires the previous command to be a successful read and the
		/// record's primary key to match fwkrksa. READ, WRITE, REWRITE fails because fwxcmdnm is
		/// then 'W'. Multi-segment keys are gathered into a buffer before the compare.
		/// </summary>
		private int yrwiosq(ILI zaili)
		{
			uint putOptions, putFlags;
			byte[] keyBuffer = new byte[IOCKYTL];
			if (((FWAvk)this.fm1fwa).fwxcmdnm != 'R')
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "S-REWRITE SEQUENCE ERROR");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			if (this.fm1crecl > this.fm2maxrl)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			if (this.fk1kyld[0].fk1sknum == 1)
			{
				if (ByteBlock.Compare(((FWAvk)this.fm1fwa).fwkrksa, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[0].fk1reckd, this.fk1kyld[0].fk1reckl) != 0)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "S-REWRITE KEY CHANGE");
					FileCommon.JMP5IOER(zaili, IOCKYTL, this);
					return -1;
				}
			}
			else
			{
				ymoveky(this.fm1record, keyBuffer, 0);
				if (ByteBlock.Compare(((FWAvk)this.fm1fwa).fwkrksa, 0, keyBuffer, 0, this.fk1kyld[0].fk1reckl) != 0)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "S-REWRITE KEY CHANGE");
					FileCommon.JMP5IOER(zaili, IOCKYTL, this);
					return -1;
				}
			}
			if (this.fm1crecl <= 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			// Rewrites at the current position without a key argument; a successful call records
			// 'U'.
			putOptions = 0x10410000;
			putFlags = 0x80000000;
			int status;
			status = RecordFileCommon.IOput(zaili.ILIRCBA, this.fm1fwa, putOptions, putFlags, this.fm1crecl, 0);
			if (status != 0)
			{
				yioerr(zaili, status);
				return -1;
			}
			if (this.fm1fsdata.Block != null)
			{
				if ((this.fk1kyld[0].fk1flag & 0x80) != 0 || ((FWAvk)this.fm1fwa).fwkaltkn > 0)
				{
					status = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "FDBK", 0);
					if (status == 32514)
					{
						this.fm1fsdata.Block[this.fm1fsdata.Offset] = (byte) '0';
						this.fm1fsdata.Block[this.fm1fsdata.Offset + 1] = (byte) '2';
					}
				}
			}
			this.fm1fwa.fwacmdnm = 'U';
			return 0;
		}

		/// <summary>
		/// Dynamic or random REWRITE. When the primary key allows duplicates, or a reverse start is
		/// in effect, it must follow a read and keep the key unchanged. It then picks between a
		/// keyed put and a put at the current position.
		/// </summary>
		private int yrwiody(ILI zaili)
		{
			uint putOptions, putFlags;
			byte[] keyBuffer = new byte[IOCKYTL];
			if ((this.fk1kyld[0].fk1flag & 0x80) != 0 || ((FWAvk)this.fm1fwa).fwksdbrv == "RVSD")
			{
				if (((FWAvk)this.fm1fwa).fwxcmdnm != 'R')
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "DUP-REWRITE SEQUENCE ERROR");
					FileCommon.JMP5IOER(zaili, IOCKYTL, this);
					return -1;
				}
				if (this.fk1kyld[0].fk1sknum == 1)
				{
					if (ByteBlock.Compare(((FWAvk)this.fm1fwa).fwkrksa, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[0].fk1reckd, this.fk1kyld[0].fk1reckl) != 0)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "DUP-REWRITE KEY CHANGE");
						FileCommon.JMP5IOER(zaili, IOCKYTL, this);
						return -1;
					}
				}
				else
				{
					ymoveky(this.fm1record, keyBuffer, 0);
					if (ByteBlock.Compare(((FWAvk)this.fm1fwa).fwkrksa, 0, keyBuffer, 0, this.fk1kyld[0].fk1reckl) != 0)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "DUP-REWRITE KEY CHANGE");
						FileCommon.JMP5IOER(zaili, IOCKYTL, this);
						return -1;
					}
				}
			}
			if (this.fm1crecl > this.fm2maxrl)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "EXCEED PUT RECORD LENGTH");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			if (this.fm1crecl <= 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			if (this.fk1kyld[0].fk1sknum == 1)
			{
				ByteBlock.Copy(keyBuffer, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[0].fk1reckd, this.fk1kyld[0].fk1reckl);
			}
			else
			{
				ymoveky(this.fm1record, keyBuffer, 0);
			}
			// The keyed form is used unless the previous command was a read, the key is unchanged
			// and access is not random. Example: dynamic access, READ key A, change the key to B
			// on a unique-key file: the duplicate check is skipped, B differs from fwkrksa, so a
			// keyed put is issued.
			if (((FWAvk)this.fm1fwa).fwxcmdnm != 'R' || ByteBlock.Compare(((FWAvk)this.fm1fwa).fwkrksa, 0, keyBuffer, 0, this.fk1kyld[0].fk1reckl) != 0 || this.fm2acmod == 2)
			{
				putOptions = 0x08510000;
				putFlags = 0;
			}
			else
			{
				putOptions = 0x10510000;
				putFlags = 0x80000000;
			}
			int status;
			status = RecordFileCommon.IOput(zaili.ILIRCBA, this.fm1fwa, putOptions, putFlags, this.fm1crecl, 0);
			if (status != 0)
			{
				yioerr(zaili, status);
				return -1;
			}
			if (this.fm1fsdata.Block != null)
			{
				if ((this.fk1kyld[0].fk1flag & 0x80) != 0 || ((FWAvk)this.fm1fwa).fwkaltkn > 0)
				{
					status = RecordFileCommon.IOshowrplx(zaili.ILIRCBA, this, "FDBK", 0);
					if (status == 32514)
					{
						this.fm1fsdata.Block[this.fm1fsdata.Offset] = (byte) '0';
						this.fm1fsdata.Block[this.fm1fsdata.Offset + 1] = (byte) '2';
					}
				}
			}
			this.fm1fwa.fwacmdnm = 'U';
			return 0;
		}

		/// <summary>
		/// Allows REWRITE only when the file is open in mode 2, with the same 10-character fm1insch
		/// reasons as the read check.
		/// </summary>
		private int yrwbelerr(ILI zaili)
		{
			if ((this.fm1opnst & 8) != 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
				return -1;
			}
			if ((this.fm1opnst & 128) == 128)
			{
				if (this.fm1omode != 2)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR REWRITE/DELETE");
					this.fm1insch = "OPEN-MODE ";
					return -1;
				}
			}
			else
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR REWRITE/DELETE");
				this.fm1insch = "NOT-OPENED";
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Handles DELETE with the same mode check and command bookkeeping as REWRITE; access mode
		/// 1 deletes the record last read, other modes go to ydliody.
		/// </summary>
		public override int JMP5DELT(ILI zaili)
		{
			this.fm1sttu1 = 0;
			this.fm1sttu2 = 0;
			this.fm1intfs = 0;
			this.fm1insch = null;
			this.fm1excep = null;
			int status;
			status = ydlbelerr(zaili);
			int result;
			if (status != 0)
			{
				status = FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				result = -1;
				return result;
			}
			((FWAvk)this.fm1fwa).fwxcmdnm = this.fm1fwa.fwacmdnm;
			this.fm1fwa.fwacmdnm = 'E';
			if (this.fm2acmod == 1)
			{
				status = ydliosq(zaili);
			}
			else
			{
				status = ydliody(zaili);
			}
			result = status;
			return result;
		}

		/// <summary>
		/// Sequential DELETE requires a successful read immediately before and erases the current
		/// record without a key argument.
		/// </summary>
		private int ydliosq(ILI zaili)
		{
			uint eraseOptions, eraseFlags;
			if (((FWAvk)this.fm1fwa).fwxcmdnm != 'R')
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "S-DELETE SEQUENCE ERROR");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			eraseOptions = 0x10400000;
			eraseFlags = 0x80000000;
			int status;
			status = RecordFileCommon.IOerase(zaili.ILIRCBA, this.fm1fwa, eraseOptions, eraseFlags, 0);
			if (status != 0)
			{
				yioerr(zaili, status);
				return -1;
			}
			this.fm1fwa.fwacmdnm = 'D';
			return 0;
		}

		/// <summary>
		/// Dynamic or random DELETE. Only a primary key that allows duplicates forces the
		/// read-first and unchanged-key checks; unlike yrwiody, a reverse start does not.
		/// </summary>
		private int ydliody(ILI zaili)
		{
			uint eraseOptions, eraseFlags;
			int status;
			byte[] keyBuffer = new byte[IOCKYTL];
			if ((this.fk1kyld[0].fk1flag & 0x80) != 0)
			{
				if (((FWAvk)this.fm1fwa).fwxcmdnm != 'R')
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "DUP-DELETE SEQUENCE ERROR");
					FileCommon.JMP5IOER(zaili, IOCKYTL, this);
					return -1;
				}
				if (this.fk1kyld[0].fk1sknum == 1)
				{
					if (ByteBlock.Compare(((FWAvk)this.fm1fwa).fwkrksa, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[0].fk1reckd, this.fk1kyld[0].fk1reckl) != 0)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "DUP-DELETE KEY CHANGE");
						FileCommon.JMP5IOER(zaili, IOCKYTL, this);
						return -1;
					}
				}
				else
				{
					ymoveky(this.fm1record, keyBuffer, 0);
					if (ByteBlock.Compare(((FWAvk)this.fm1fwa).fwkrksa, 0, keyBuffer, 0, this.fk1kyld[0].fk1reckl) != 0)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "DUP-DELETE KEY CHANGE");
						FileCommon.JMP5IOER(zaili, IOCKYTL, this);
						return -1;
					}
				}
			}
			if (this.fk1kyld[0].fk1sknum == 1)
			{
				ByteBlock.Copy(keyBuffer, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[0].fk1reckd, this.fk1kyld[0].fk1reckl);
			}
			else
			{
				ymoveky(this.fm1record, keyBuffer, 0);
			}
			// The keyed erase first copies the record's primary key into fwkarg as the search
			// argument. This branch is chosen by the same three conditions as the keyed rewrite.
			if (((FWAvk)this.fm1fwa).fwxcmdnm != 'R' || ByteBlock.Compare(((FWAvk)this.fm1fwa).fwkrksa, 0, keyBuffer, 0, this.fk1kyld[0].fk1reckl) != 0 || this.fm2acmod == 2)
			{
				if (this.fk1kyld[0].fk1sknum == 1)
				{
					ByteBlock.Copy(((FWAvk)this.fm1fwa).fwkarg, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[0].fk1reckd, this.fk1kyld[0].fk1reckl);
				}
				else
				{
					ymoveky(this.fm1record, ((FWAvk)this.fm1fwa).fwkarg, 0);
				}
				eraseOptions = 0x08510000;
				eraseFlags = 0;
			}
			else
			{
				eraseOptions = 0x10510000;
				eraseFlags = 0x80000000;
			}
			status = RecordFileCommon.IOerase(zaili.ILIRCBA, this.fm1fwa, eraseOptions, eraseFlags, 0);
			int result;
			if (status != 0)
			{
				yioerr(zaili, status);
				result = -1;
			}
			else
			{
				this.fm1fwa.fwacmdnm = 'D';
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Same open-state and mode-2 check as yrwbelerr.
		/// </summary>
		private int ydlbelerr(ILI zaili)
		{
			if ((this.fm1opnst & 8) != 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
				return -1;
			}
			if ((this.fm1opnst & 128) == 128)
			{
				if (this.fm1omode != 2)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR REWRITE/DELETE");
					this.fm1insch = "OPEN-MODE ";
					return -1;
				}
			}
			else
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR REWRITE/DELETE");
				this.fm1insch = "NOT-OPENED";
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Handles START. An optional file that was never created goes to ystinunc; the mode check
		/// allows only modes 1 and 2 with access mode 1 or 3, so random-access files never get this
		/// far.
		/// </summary>
		public override int JMP5STRT(ILI zaili)
		{
			this.fm1sttu1 = 0;
			this.fm1sttu2 = 0;
			this.fm1intfs = 0;
			this.fm1insch = null;
			this.fm1excep = null;
			int status;
			status = ystbelerr(zaili);
			int result;
			if (status != 0)
			{
				status = FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				result = -1;
				return result;
			}
			((FWAvk)this.fm1fwa).fwxcmdnm = this.fm1fwa.fwacmdnm;
			this.fm1fwa.fwacmdnm = 'E';
			if ((((FWAvk)this.fm1fwa).fwxsttus & 0x0800) != 0 && this.fm2acmod != 2)
			{
				status = ystinunc(zaili);
				result = status;
				return result;
			}
			status = ystinsq(zaili);
			result = status;
			return result;
		}

		/// <summary>
		/// Positions the file for a later sequential read. It clears position and at-end, takes the
		/// key number from fm1stprm[3] and the compared key length from fm1stprm[2], builds the
		/// search key, and builds a point request from the relation bits 16, 32 and 64 of
		/// fm1stprm[1].
		/// </summary>
		private int ystinsq(ILI zaili)
		{
			((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x8000);
			((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x4000);
			this.fm1fwa.fwasttus = (byte) (this.fm1fwa.fwasttus & ~0x20);
			((FWAvk)this.fm1fwa).fwkkeyno = this.fm1stprm[3];
			// A one-segment key copies only fm1stprm[2] bytes; a multi-segment key is gathered in
			// full, and fwkskyln holds fm1stprm[2].
			if (this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1sknum == 1)
			{
				ByteBlock.Copy(((FWAvk)this.fm1fwa).fwkarg, 0, this.fm1record.Block, this.fm1record.Offset + this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1reckd, this.fm1stprm[2]);
				((FWAvk)this.fm1fwa).fwkskyln = this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1reckl;
			}
			else
			{
				ymoveky(this.fm1record, ((FWAvk)this.fm1fwa).fwkarg, ((FWAvk)this.fm1fwa).fwkkeyno);
				((FWAvk)this.fm1fwa).fwkskyln = this.fm1stprm[2];
			}
			uint pointOptions, pointFlags;
			pointOptions = 0;
			pointFlags = 0;
			// A relation field of 0 uses one option word, and 32, 64, 112 and 96 each have their
			// own. The values 16, 48 and 80 match no case and leave both words at zero before the
			// bits below are added.
			if ((this.fm1stprm[1] & 112) == 0)
			{
				pointOptions = 0x10100000;
				pointFlags = 0;
			}
			else
			{
				switch (this.fm1stprm[1] & 112)
				{
					case 32:
						pointOptions = 0x10080000;
						pointFlags = 0;
						break;
					case 64:
						pointOptions = 0x10000000;
						pointFlags = 0x08000000;
						break;
					case 112:
						pointOptions = 0x10000000;
						pointFlags = 0x04000000;
						break;
					case 96:
						pointOptions = 0x10000000;
						pointFlags = 0x02000000;
						break;
				}
			}
			// A start length equal to the key length adds 0x00040000, any other adds 0x00020000.
			// For a 10-byte key started with length 4, the second bit is used.
			if (this.fm1stprm[2] == this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1reckl)
			{
				pointOptions |= 0x00040000;
			}
			else
			{
				pointOptions |= 0x00020000;
			}
			if (this.fm1omode == 1 || ((FWAvk)this.fm1fwa).fwkkeyno > 0)
			{
				pointOptions |= 0x00800000;
			}
			else
			{
				pointOptions |= 0x00400000;
			}
			// fm1stprm[1] bit 4 adds an option bit here and, after a successful point, stores
			// "RVSD" in fwksdbrv, which later reads and writes test. Bit 2 adds a flag bit.
			if ((this.fm1stprm[1] & 4) != 0)
			{
				pointOptions |= 0x00002000;
			}
			if ((this.fm1stprm[1] & 2) != 0)
			{
				pointFlags |= 0x00800000;
			}
			((FWAvk)this.fm1fwa).fwksdbrv = null;
			((FWAvk)this.fm1fwa).fwarplx[((FWAvk)this.fm1fwa).fwkkeyno].rxckeyle = ((FWAvk)this.fm1fwa).fwarplx[((FWAvk)this.fm1fwa).fwkkeyno].rxrkeyle = this.fm1stprm[2];
			int status;
			// fwksdbrv was cleared and the request block's key lengths set to fm1stprm[2] before
			// this call, so a failed start leaves no reverse marker.
			status = RecordFileCommon.IOpoint(zaili.ILIRCBA, this.fm1fwa, pointOptions, pointFlags, ((FWAvk)this.fm1fwa).fwkkeyno);
			int result;
			if (status != 0)
			{
				yioerr(zaili, status);
				result = -1;
				return result;
			}
			if ((this.fm1stprm[1] & 4) != 0)
			{
				((FWAvk)this.fm1fwa).fwksdbrv = "RVSD";
			}
			// On the primary key, fwkrksa is zeroed and the start key copied into it, so a start
			// with 4 bytes of a 10-byte key leaves 6 trailing zero bytes. On an alternate, the key
			// is gathered again and fwxsvstm becomes 'S'. Both then set the position bits so READ
			// NEXT may follow.
			if (((FWAvk)this.fm1fwa).fwkkeyno == 0)
			{
				ByteBlock.Set(((FWAvk)this.fm1fwa).fwkrksa, 0, (byte)0, this.fk1kyld[0].fk1reckl);
				ByteBlock.Copy(((FWAvk)this.fm1fwa).fwkrksa, ((FWAvk)this.fm1fwa).fwkarg, this.fm1stprm[2]);
				((FWAvk)this.fm1fwa).fwkskyln = this.fk1kyld[((FWAvk)this.fm1fwa).fwkkeyno].fk1reckl;
			}
			else
			{
				ymoveky(this.fm1record, ((FWAvk)this.fm1fwa).fwkarg, ((FWAvk)this.fm1fwa).fwkkeyno);
				((FWAvk)this.fm1fwa).fwkskyln = this.fm1stprm[2];
				((FWAvk)this.fm1fwa).fwxsvstm = 'S';
			}
			((FWAvk)this.fm1fwa).fwxsttus |= 0x8000;
			((FWAvk)this.fm1fwa).fwxsttus |= 0x4000;
			this.fm1fwa.fwacmdnm = 'S';
			result = 0;
			return result;
		}

		/// <summary>
		/// START on an optional file that was never created: it clears at-end and the position,
		/// reports the error and returns -1.
		/// </summary>
		private int ystinunc(ILI zaili)
		{
			this.fm1fwa.fwasttus = (byte) (this.fm1fwa.fwasttus & ~0x20);
			((FWAvk)this.fm1fwa).fwxsttus &= unchecked((ushort)~0x8000);
			FileCommon.IOerror(zaili.ILIRCBA, this, "START AT UNOPENED VSAM");
			FileCommon.JMP5IOER(zaili, IOCKYTL, this);
			int result;
			result = -1;
			return result;
		}

		/// <summary>
		/// Allows START only when the file is open in mode 1 or 2 and the access mode is 1 or 3.
		/// </summary>
		private int ystbelerr(ILI zaili)
		{
			if ((this.fm1opnst & 8) != 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INPUT/OUTPUT ERROR FOR UNUSABLE FILE");
				return -1;
			}
			if ((this.fm1opnst & 128) == 128)
			{
				if (this.fm1omode != 1 && this.fm1omode != 2 || this.fm2acmod != 1 && this.fm2acmod != 3)
				{
					FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR READ/START");
					this.fm1insch = "OPEN-MODE ";
					return -1;
				}
			}
			else
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID OPEN MODE FOR READ/START");
				this.fm1insch = "NOT-OPENED";
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Turns a nonzero record-layer result into a message and state change, then always calls
		/// JMP5IOER once and returns -1. A negative result is a physical error; positive codes are
		/// mapped one by one, and unknown ones get a generic message.
		/// </summary>
		private int yioerr(ILI zaili, int zartnval)
		{
			if (zartnval < 0)
			{
				FileCommon.IOerror(zaili.ILIRCBA, this, "PHYSICAL I/O ERROR");
				FileCommon.JMP5IOER(zaili, IOCKYTL, this);
				return -1;
			}
			switch (zartnval)
			{
				case 32513:
					// Code 32513 is at-end only when fm1stprm[0] is 4 and fm1stprm[1] bit 8 is
					// clear; only then is fwasttus 0x20 set, which blocks further next-style reads
					// until a keyed read or start clears it.
					if (this.fm1stprm[0] == 4 && (this.fm1stprm[1] & 8) == 0)
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "AT END CONDITION");
						this.fm1fwa.fwasttus |= 0x20;
					}
					else
					{
						FileCommon.IOerror(zaili.ILIRCBA, this, "NO RECORD FOUND");
					}
					break;
				case 32514:
					FileCommon.IOerror(zaili.ILIRCBA, this, "DUPLICATE KEY");
					break;
				case 32515:
					FileCommon.IOerror(zaili.ILIRCBA, this, "S-WRITE NO ASCENDING KEY");
					break;
				case 32516:
					FileCommon.IOerror(zaili.ILIRCBA, this, "NO RECORD FOUND");
					break;
				case 32517:
					FileCommon.IOerror(zaili.ILIRCBA, this, "EXCLUSIVE ERROR I/O");
					break;
				case 32518:
					FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE");
					// Only 32518 sets fwasttus 0x40, which stops later sequential writes; 32767
					// gives the same message without setting it.
					this.fm1fwa.fwasttus |= 0x40;
					break;
				case 32767:
					FileCommon.IOerror(zaili.ILIRCBA, this, "NO SPACE");
					break;
				case 32519:
					FileCommon.IOerror(zaili.ILIRCBA, this, "S-REWRITE KEY CHANGE");
					break;
				case 32520:
					FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID RECLEN");
					break;
				case 32529:
					FileCommon.IOerror(zaili.ILIRCBA, this, "S-READ AT UNDEFINED CRP");
					break;
				case 32534:
					FileCommon.IOerror(zaili.ILIRCBA, this, "INVALID STATEMENT FOR READ ONLY FILE");
					break;
				case 32532:
					// A locked record sets the position bit back, so a sequential read can be
					// retried after the lock is released.
					FileCommon.IOerror(zaili.ILIRCBA, this, "RECORD IS LOCKED BY ANOTHER USER");
					((FWAvk)this.fm1fwa).fwxsttus |= 0x8000;
					break;
				case 32533:
					FileCommon.IOerror(zaili.ILIRCBA, this, "PERMANENT ERROR AT I-O");
					break;
				case 32537:
					FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ABANDONED I-O");
					break;
				case 32544:
					FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC TIMEOUT I-O");
					break;
				case 32545:
					FileCommon.IOerror(zaili.ILIRCBA, this, "THREAD_SYNC ERROR I-O");
					break;
				default:
					FileCommon.IOerror(zaili.ILIRCBA, this, "UNKNOWN I/O ERROR");
					break;
			}
			FileCommon.JMP5IOER(zaili, IOCKYTL, this);
			return -1;
		}

		/// <summary>
		/// Gathers a multi-segment key from the record zawkina into consecutive bytes of zawkota,
		/// in segment order, starting at zawkota[0]. Segments at offsets 10 (length 4) and 2
		/// (length 3) give zawkota[0..3] from record bytes 10..13 and zawkota[4..6] from bytes
		/// 2..4. It always returns 0.
		/// </summary>
		private int ymoveky(COBOLData zawkina, byte[] zawkota, int zawkkyn)
		{
			int sourcePosition;
			IndexedFile.fk1kyinf keyInfo = this.fk1kyld[zawkkyn];
			fk1skinf[] segments = keyInfo.fk1sklad;
			sourcePosition = 1;
			int segmentIndex;
			for (segmentIndex = 1; segmentIndex <= this.fk1kyld[zawkkyn].fk1sknum; segmentIndex++ )
			{
				ByteBlock.Copy(zawkota, sourcePosition - 1, zawkina.Block, zawkina.Offset + segments[segmentIndex - 1].fk1skeyd, segments[segmentIndex - 1].fk1sklen);
				sourcePosition += segments[segmentIndex - 1].fk1sklen;
			}

			int result;
			result = 0;
			return result;
		}

		/// <summary>
		/// One decoded key entry: segment array and count, total key length, key number, flag byte
		/// (bit 0x80 exempts the key from the open-time unique test) and the key's position in the
		/// record.
		/// </summary>
		internal struct fk1kyinf
		{
			internal IndexedFile.fk1skinf[] fk1sklad;
			internal short fk1sknum;
			internal short fk1reckl;
			internal short fk1keyno;
			internal byte fk1flag;
			internal int fk1reckd;
		}

		/// <summary>
		/// One decoded key segment: record offset, attribute byte, length in bytes and flag byte.
		/// </summary>
		internal struct fk1skinf
		{
			internal int fk1skeyd;
			internal byte fk1skatb;
			internal byte fk1sklen;
			internal byte fk1skflg;
		}

		internal const byte FC2SKBYN = 1;
		internal const byte FC2SKPAC = 8;
		internal const byte FC2SKZON = 12;
		internal const byte FC2SKJPN = 132;
		internal const byte FC2KSIGN = 128;
		internal const byte FC2SLEAD = 64;
		internal const byte FC2SPSGN = 32;
		internal const byte FC2DPLFG = 128;
		internal const byte FC2PWDFG = 64;
		/// <summary>
		/// These match the 0 and -1 results the methods of this class return.
		/// </summary>
		private const int LCTRUE = 0;
		private const int LCFALSE = -1;
		/// <summary>
		/// Size of every temporary key buffer in this class, and the length passed to each JMP5IOER
		/// call.
		/// </summary>
		private const int IOCKYTL = 256;
		/// <summary>
		/// Decoded key table: index 0 is the primary key and 1..fk2altkn the alternates; fwkkeyno
		/// indexes it to find the key of reference.
		/// </summary>
		internal IndexedFile.fk1kyinf[] fk1kyld;
	}
}
