/*
 * Supports SEARCH ALL by loading a 4-byte stored table item into the shared BinaryCompArea, and by
 * ordering a search key against a table entry already placed there. Each compare routine reads
 * only fields of that BinaryCompArea, so the caller must fill the key and stored fields before
 * calling. Each returns -1 when the key is lower, +1 when it is higher and 0 when they are equal.
 * Mixed-sign routines settle a negative signed operand first and then compare the znk fields. The
 * 8-byte routines compare the first pair of fields and consult the second pair only on a tie.
 */
using System;

namespace Pelvitia.COBOL.Runtime.Nucleus
{
    /// <summary>
    /// Provides search functions for SEARCH ALL statements.
    /// </summary>
    public partial class SearchAll
    {
        private static void StoredObject_ToL4B(ProgramControl.ILI zaili, BinaryCompArea zabincmp, ZVLIST zalkeyip)
        {
            // Takes exactly 4 bytes from the stored item's block, starting at its offset, into the
            // ztkcbin2 buffer, so that buffer must hold at least 4 bytes.
            ByteBlock.Copy(zabincmp.ztkcbin2, 0, zalkeyip.zvkcadr.Block, zalkeyip.zvkcadr.Offset, 4);
            // Reads those bytes as an unsigned 32-bit value in the machine's byte order, so the
            // value put in zskcbin2 is never negative.
            zabincmp.zskcbin2 = BitConverter.ToUInt32(zabincmp.ztkcbin2, 0);
        }

        // DESCRIPTION : key object (binary-32) and stored object (binary-32/binary-31)
        // outputs ...... : -1, 0, +1
        private static int CompareSKeyAndSObj4B(BinaryCompArea zabincmp)
        {
            // Plain signed comparison: for example, key -3 against stored 2 gives -1.
            if (zabincmp.zskkbin1 < zabincmp.zskcbin1)
            {
                return -1;
            }
            else if (zabincmp.zskkbin1 > zabincmp.zskcbin1)
            {
                return 1;
            }

            return 0;
        }

        // DESCRIPTION : key object (binary-32 unsigned) and stored object (binary-32/binary-31)
        // outputs ...... : -1, 0, +1
        private static int CompareUKeyAndSObj4B(BinaryCompArea zabincmp)
        {
            // A negative stored value lies below every unsigned key, so the key ranks higher
            // without consulting the znk fields.
            if (zabincmp.zskcbin1 < 0)
            {
                return 1;
            }
            else if (zabincmp.znkkbin1 < zabincmp.znkcbin1)
            {
                return -1;
            }
            else if (zabincmp.znkkbin1 > zabincmp.znkcbin1)
            {
                return 1;
            }

            return 0;
        }

        // DESCRIPTION : key object (binary-32) and stored object (binary-32 unsigned/binary-31 unsigned)
        // outputs ...... : -1, 0, +1
        private static int CompareSKeyAndUObj4B(BinaryCompArea zabincmp)
        {
            // A negative key lies below any unsigned stored value, so the answer is -1 before the
            // znk fields are read.
            if (zabincmp.zskkbin1 < 0)
            {
                return -1;
            }
            else if (zabincmp.znkkbin1 < zabincmp.znkcbin1)
            {
                return -1;
            }
            else if (zabincmp.znkkbin1 > zabincmp.znkcbin1)
            {
                return 1;
            }

            return 0;
        }

        // DESCRIPTION : key object (binary-32 unsigned) and stored object (binary-32 unsigned/binary-31 unsigned)
        // outputs ...... : -1, 0, +1
        private static int CompareUKeyAndUObj4B(BinaryCompArea zabincmp)
        {
            // Both sides are unsigned, so no sign test is needed and only the znk fields are
            // compared.
            if (zabincmp.znkkbin1 < zabincmp.znkcbin1)
            {
                return -1;
            }
            else if (zabincmp.znkkbin1 > zabincmp.znkcbin1)
            {
                return 1;
            }

            return 0;
        }

        // DESCRIPTION : key object (binary-64) and stored object (binary-64)
        // outputs ...... : -1, 0, +1
        private static int CompareSKeyAndSObj8B(BinaryCompArea zabincmp)
        {
            // The first fields decide unless they are equal, and then the second fields break the
            // tie. For example, key 1 and 5 against stored 1 and 7 gives -1, and key 2 and 0
            // against stored 1 and 9 gives +1.
            if (zabincmp.zskkbin1 == zabincmp.zskcbin1)
            {
                if (zabincmp.zskkbin2 < zabincmp.zskcbin2)
                {
                    return -1;
                }
                else if (zabincmp.zskkbin2 > zabincmp.zskcbin2)
                {
                    return 1;
                }
            }
            else
            {
                if (zabincmp.zskkbin1 > zabincmp.zskcbin1)
                {
                    return 1;
                }

                return -1;
            }

            // Reached only when both pairs of fields match.
            return 0;
        }

        // DESCRIPTION : key object (binary-64 unsigned) and stored object (binary-64)
        // outputs ...... : -1, 0, +1
        private static int CompareUKeyAndSObj8B(BinaryCompArea zabincmp)
        {
            // A negative stored first field puts the stored value below any unsigned key.
            if (zabincmp.zskcbin1 < 0)
            {
                return 1;
            }

            // The first fields are compared through znk, while the tie-break reads the zsk second
            // fields.
            if (zabincmp.znkkbin1 == zabincmp.znkcbin1)
            {
                if (zabincmp.zskkbin2 < zabincmp.zskcbin2)
                {
                    return -1;
                }
                else if (zabincmp.zskkbin2 > zabincmp.zskcbin2)
                {
                    return 1;
                }
            }
            else
            {
                if (zabincmp.znkkbin1 > zabincmp.znkcbin1)
                {
                    return 1;
                }

                return -1;
            }

            return 0;
        }

        // DESCRIPTION : key object (binary-64) and stored object (binary-64 unsigned)
        // outputs ...... : -1, 0, +1
        private static int CompareSKeyAndUObj8B(BinaryCompArea zabincmp)
        {
            // A negative key first field ranks the key below any unsigned stored value, whatever
            // the second fields hold.
            if (zabincmp.zskkbin1 < 0)
            {
                return -1;
            }

            if (zabincmp.znkkbin1 == zabincmp.znkcbin1)
            {
                if (zabincmp.zskkbin2 < zabincmp.zskcbin2)
                {
                    return -1;
                }
                else if (zabincmp.zskkbin2 > zabincmp.zskcbin2)
                {
                    return 1;
                }
            }
            else
            {
                if (zabincmp.znkkbin1 > zabincmp.znkcbin1)
                {
                    return 1;
                }

                return -1;
            }

            return 0;
        }

        // DESCRIPTION : key object (binary-64 unsigned) and stored object (binary-64 unsigned)
        // outputs ...... : -1, 0, +1
        private static int CompareUKeyAndUObj8B(BinaryCompArea zabincmp)
        {
            // No sign test is needed: the first znk fields decide, and equal ones fall through to
            // the second fields. For example, key 4 and 0 against stored 4 and 0 returns 0.
            if (zabincmp.znkkbin1 == zabincmp.znkcbin1)
            {
                if (zabincmp.zskkbin2 < zabincmp.zskcbin2)
                {
                    return -1;
                }
                else if (zabincmp.zskkbin2 > zabincmp.zskcbin2)
                {
                    return 1;
                }
            }
            else
            {
                if (zabincmp.znkkbin1 > zabincmp.znkcbin1)
                {
                    return 1;
                }

                return -1;
            }

            return 0;
        }
    }
}
