/*
 * Declares two internal types with no behaviour: a five-member numeric storage format enumeration
 * and a struct of byte, integer and COBOLData fields.
 */
using System;
using Pelvitia.COBOL.Runtime;

using String = System.String;
using Double = System.Double;
using Environment = System.Environment;
using Array = System.Array;

namespace Pelvitia.COBOL.Runtime.Nucleus
{
    enum NumericType
    {
        /// <summary>
        /// Members get the implicit values 0 to 4 in declaration order, so PackedDecimal is zero
        /// and is the default of an unset NumericType.
        /// </summary>
        PackedDecimal,
        ZoneDecimal,
        Binary,
        InternalFloating,
        ExternalFloating
    }

    struct ZVLIST
    {
        internal byte zvkkyodr;
        internal byte zvksignf;
        internal byte zvkkkind;
        internal byte zvkckind;
        internal uint zvkkdisp;
        internal Int16 zvkkdecn;
        internal Int16 zvkklen;
        internal COBOLData zvkcadr;
        internal Int32 zvkclen;
    }
}
