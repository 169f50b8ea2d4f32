using System;

namespace Pelvitia.COBOL.Runtime.Nucleus
{
    /// <summary>
    /// Overloads that share a name differ only in whether each side is a COBOLData field or a
    /// native .NET value, so the compiler picks the variant from the argument types. Every method
    /// starts its int status at 0 and changes it only when the conversion call it makes has an out
    /// status parameter. Calls need no set-up and no particular order.
    /// </summary>
    public class FloatConvert
    {
        // external floating => binary
        public static int JMP2EFBI(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            // Stays 0 unless ToBinary reports otherwise through its out parameter; whatever
            // ToBinary leaves here is the return value.
            int status = 0;

            // The uint descriptor is cast to NumericInfo before the wrapper sees it; the wrapper
            // reads the source only from inData and that descriptor.
            ExternalFloating inValue =
                new ExternalFloating(inData, (NumericInfo)inInfo);
            // ToBinary gets the target descriptor and the target field's length, and hands back a
            // new byte array plus its status.
            byte[] outValue = inValue.ToBinary((NumericInfo)outInfo, outData.Length,
                    out status);

            // Copies exactly outValue.Length bytes, starting at outData.Offset inside
            // outData.Block, so the returned array decides how many bytes change. For example, a
            // 4-byte result with Offset 10 fills positions 10 to 13 of the block.
            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            // The copy happens before this return whatever status ToBinary gave, so a caller that
            // sees a nonzero status still finds the field already overwritten.
            return status;
        }

        public static int JMP2EFBI(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Int16 outData, uint outInfo)
        {
            int status = 0;
            // An out parameter writes straight to the caller's variable, so zeroing it here means
            // the caller's Int16 already reads 0 if the constructor or ToInt16 throws.
            outData = 0;

            ExternalFloating inValue =
                new ExternalFloating(inData, (NumericInfo)inInfo);
            // No length is passed; the 16-bit width comes from which method is called, and
            // ToInt16's status becomes the return value unchanged.
            outData = inValue.ToInt16((NumericInfo)outInfo, out status);
            return status;
        }

        public static int JMP2EFBI(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Int32 outData, uint outInfo)
        {
            int status = 0;
            // Zeroed before any conversion work, for the same reason as in the Int16 overload.
            outData = 0;

            ExternalFloating inValue =
                new ExternalFloating(inData, (NumericInfo)inInfo);
            // Same flow as the Int16 variant, with ToInt32 choosing the 32-bit result.
            outData = inValue.ToInt32((NumericInfo)outInfo, out status);
            return status;
        }

        public static int JMP2EFBI(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Int64 outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            ExternalFloating inValue =
                new ExternalFloating(inData, (NumericInfo)inInfo);
            // Same flow again, with ToInt64 giving the 64-bit result and its status.
            outData = inValue.ToInt64((NumericInfo)outInfo, out status);
            return status;
        }

        // external floating => intrinsic decimal
        public static int JMP2EFID(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            ExternalFloating inValue =
                new ExternalFloating(inData, (NumericInfo)inInfo);
            // ToPackedDecimal builds the target bytes from outInfo and the field length; its out
            // status is what this method returns.
            byte[] outValue = inValue.ToPackedDecimal((NumericInfo)outInfo, outData.Length,
                    out status);

            // As in the binary case, the length of the returned array, not outData.Length, sets
            // how many bytes of the block are written.
            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        // external floating => classic decimal
        public static int JMP2EFED(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            ExternalFloating inValue =
                new ExternalFloating(inData, (NumericInfo)inInfo);
            // ToZoneDecimal takes the same arguments as ToPackedDecimal; only the produced
            // representation differs.
            byte[] outValue = inValue.ToZoneDecimal((NumericInfo)outInfo, outData.Length,
                    out status);

            // Writes the zoned result at outData.Offset, one byte of the block per byte returned.
            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        // external floating => internal floating
        public static int JMP2EFIF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            // Nothing assigns status after this: ToInternalFloating has no status parameter, so
            // this overload returns 0 on every path that does not throw.
            int status = 0;

            ExternalFloating inValue =
                new ExternalFloating(inData, (NumericInfo)inInfo);
            // Takes the target descriptor and the field length, and returns only bytes.
            byte[] outValue = inValue.ToInternalFloating((NumericInfo)outInfo,
                outData.Length);

            // Copies the returned floating-point bytes into the target field at its offset.
            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        public static int JMP2EFIF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Single outData, uint outInfo)
        {
            int status = 0;
            // Set first so the caller's Single is 0 if building or converting throws.
            outData = 0;

            ExternalFloating inValue =
                new ExternalFloating(inData, (NumericInfo)inInfo);
            // ToSingle reports no status, so this overload always returns 0 when it completes.
            outData = inValue.ToSingle((NumericInfo)outInfo);
            return status;
        }

        public static int JMP2EFIF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Double outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            ExternalFloating inValue =
                new ExternalFloating(inData, (NumericInfo)inInfo);
            outData = inValue.ToDouble((NumericInfo)outInfo);
            return status;
        }

        // external floating => external floating
        public static int JMP2EFEF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            ExternalFloating inValue =
                new ExternalFloating(inData, (NumericInfo)inInfo);
            // Unlike InternalFloating.ToExternalFloating used further down, this call takes no
            // status argument, so the method returns 0 whenever it finishes.
            byte[] outValue = inValue.ToExternalFloating((NumericInfo)outInfo,
                outData.Length);

            // The reformatted bytes replace the start of the target field; bytes past the returned
            // length are left as they were.
            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        // binary => external floating
        public static int JMP2BIEF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            // Here the conversion happens in the constructor. NumericType.Binary is the only
            // argument separating this call from the packed and zoned variants below, which pass
            // NumericType.PackedDecimal and NumericType.ZoneDecimal with otherwise the same
            // arguments.
            ExternalFloating outValue =
                new ExternalFloating(inData, NumericType.Binary, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    outData.Length);
            // GetBytes yields the finished target bytes; no call on this path produces a status,
            // so 0 is returned.
            byte[] bytes = outValue.GetBytes();

            // Copies the converted value into outData's block at its offset, with the count set by
            // the array from GetBytes.
            ByteBlock.Copy(outData.Block, outData.Offset, bytes, 0,
                bytes.Length);
            return status;
        }

        public static int JMP2BIEF(
            ProgramControl.ILI iLI,
            ref Int16 inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            // The native Int16 is passed by value to a constructor overload that needs no
            // NumericType tag. The ref only lets the caller pass its variable; this method reads
            // it and never changes it.
            ExternalFloating outValue =
                new ExternalFloating(inData, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    outData.Length);
            byte[] bytes = outValue.GetBytes();

            ByteBlock.Copy(outData.Block, outData.Offset, bytes, 0,
                bytes.Length);
            return status;
        }

        public static int JMP2BIEF(
            ProgramControl.ILI iLI,
            ref Int32 inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            // Same as the Int16 overload; the Int32 is read through the ref and passed on by
            // value.
            ExternalFloating outValue =
                new ExternalFloating(inData, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    outData.Length);
            byte[] bytes = outValue.GetBytes();

            ByteBlock.Copy(outData.Block, outData.Offset, bytes, 0,
                bytes.Length);
            return status;
        }

        public static int JMP2BIEF(
            ProgramControl.ILI iLI,
            ref Int64 inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            // The Int64 is handled the same way; only the selected constructor overload changes.
            ExternalFloating outValue =
                new ExternalFloating(inData, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    outData.Length);
            // The bytes are taken after construction, since the constructor has already done the
            // conversion.
            byte[] bytes = outValue.GetBytes();

            ByteBlock.Copy(outData.Block, outData.Offset, bytes, 0,
                bytes.Length);
            return status;
        }

        // intrinsic decimal => external floating
        public static int JMP2IDEF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            // Same shape as the binary source case, with NumericType.PackedDecimal identifying the
            // source field's representation.
            ExternalFloating outValue =
                new ExternalFloating(inData, NumericType.PackedDecimal, (NumericInfo)inInfo,
                    (NumericInfo)outInfo, outData.Length);
            // The source type tag affects only construction; the copy-out step is identical to the
            // other into-external-floating methods.
            byte[] bytes = outValue.GetBytes();

            ByteBlock.Copy(outData.Block, outData.Offset, bytes, 0,
                bytes.Length);
            return status;
        }

        // classic Decimal => external floating
        public static int JMP2EDEF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            // NumericType.ZoneDecimal is the only difference from the packed source method above.
            ExternalFloating outValue =
                new ExternalFloating(inData, NumericType.ZoneDecimal, (NumericInfo)inInfo,
                    (NumericInfo)outInfo, outData.Length);
            // Returns 0 after the copy, as no status is produced by the constructor or GetBytes.
            byte[] bytes = outValue.GetBytes();

            ByteBlock.Copy(outData.Block, outData.Offset, bytes, 0,
                bytes.Length);
            return status;
        }

        // internal floating => binary
        public static int JMP2IFBI(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // The InternalFloating counterpart of the external-to-binary conversion: the target
            // descriptor and field length go in, the bytes and a status come out.
            byte[] outValue = inValue.ToBinary((NumericInfo)outInfo, outData.Length,
                out status);

            // Bytes are written at outData.Offset even when status is nonzero.
            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        public static int JMP2IFBI(
            ProgramControl.ILI iLI,
            ref Single inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            // A Single passed by ref is converted exactly like a COBOLData source; only the
            // InternalFloating constructor overload differs.
            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // The Single is read once into the wrapper; the copy below uses only the returned
            // array.
            byte[] outValue = inValue.ToBinary((NumericInfo)outInfo, outData.Length,
                out status);

            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        public static int JMP2IFBI(
            ProgramControl.ILI iLI,
            ref Double inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            // Double source; the rest of the path matches the Single overload.
            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            byte[] outValue = inValue.ToBinary((NumericInfo)outInfo, outData.Length,
                out status);

            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        public static int JMP2IFBI(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Int16 outData, uint outInfo)
        {
            // Here outData is zeroed before status is declared, the reverse of the neighbouring
            // overloads; neither depends on the other, so the order has no effect.
            outData = 0;
            int status = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // The Int16 result and its status come straight from ToInt16.
            outData = inValue.ToInt16((NumericInfo)outInfo, out status);
            return status;
        }

        public static int JMP2IFBI(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Int32 outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // ToInt32 supplies both the value and the status that is returned.
            outData = inValue.ToInt32((NumericInfo)outInfo, out status);
            return status;
        }

        public static int JMP2IFBI(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Int64 outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // ToInt64 supplies both the value and the returned status.
            outData = inValue.ToInt64((NumericInfo)outInfo, out status);
            return status;
        }

        // internal floating => binary
        public static int JMP2IFBI(
            ProgramControl.ILI iLI,
            ref Single inData, uint inInfo,
            out Int16 outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            // Both sides are native values here, so no COBOLData block is read or written; the
            // caller's Single is only read.
            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // The result goes straight to the caller's Int16 through the out parameter.
            outData = inValue.ToInt16((NumericInfo)outInfo, out status);
            return status;
        }

        public static int JMP2IFBI(
            ProgramControl.ILI iLI,
            ref Single inData, uint inInfo,
            out Int32 outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // Single to Int32: the value comes from ToInt32 and its status is returned as is.
            outData = inValue.ToInt32((NumericInfo)outInfo, out status);
            return status;
        }

        public static int JMP2IFBI(
            ProgramControl.ILI iLI,
            ref Single inData, uint inInfo,
            out Int64 outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // Single to Int64: the value comes from ToInt64, which also sets the returned status.
            outData = inValue.ToInt64((NumericInfo)outInfo, out status);
            return status;
        }

        public static int JMP2IFBI(
            ProgramControl.ILI iLI,
            ref Double inData, uint inInfo,
            out Int16 outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            // Double source with an Int16 target; the narrowing is done inside ToInt16, which
            // reports its outcome through status.
            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            outData = inValue.ToInt16((NumericInfo)outInfo, out status);
            return status;
        }

        public static int JMP2IFBI(
            ProgramControl.ILI iLI,
            ref Double inData, uint inInfo,
            out Int32 outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // Double to Int32 follows the same two steps: construct, then convert with status.
            outData = inValue.ToInt32((NumericInfo)outInfo, out status);
            return status;
        }

        public static int JMP2IFBI(
            ProgramControl.ILI iLI,
            ref Double inData, uint inInfo,
            out Int64 outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // Double to Int64, the last of the native-to-native integer overloads.
            outData = inValue.ToInt64((NumericInfo)outInfo, out status);
            return status;
        }

        // internal floating => intrinsic decimal
        public static int JMP2IFID(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // ToPackedDecimal sets status; this method returns it after the copy.
            byte[] outValue = inValue.ToPackedDecimal((NumericInfo)outInfo, outData.Length,
                out status);

            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        public static int JMP2IFID(
            ProgramControl.ILI iLI,
            ref Single inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // Same packed conversion, starting from a Single held by the caller.
            byte[] outValue = inValue.ToPackedDecimal((NumericInfo)outInfo, outData.Length,
                out status);

            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        public static int JMP2IFID(
            ProgramControl.ILI iLI,
            ref Double inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // Same packed conversion, starting from a Double.
            byte[] outValue = inValue.ToPackedDecimal((NumericInfo)outInfo, outData.Length,
                out status);

            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        // internal floating => classic decimal
        public static int JMP2IFED(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // ToZoneDecimal is called with the same descriptor and length arguments as the packed
            // variant.
            byte[] outValue = inValue.ToZoneDecimal((NumericInfo)outInfo, outData.Length,
                out status);

            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        public static int JMP2IFED(
            ProgramControl.ILI iLI,
            ref Single inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // Single source converted to zoned bytes; the status comes from ToZoneDecimal.
            byte[] outValue = inValue.ToZoneDecimal((NumericInfo)outInfo, outData.Length,
                out status);

            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        public static int JMP2IFED(
            ProgramControl.ILI iLI,
            ref Double inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // Double source converted to zoned bytes with the same status handling.
            byte[] outValue = inValue.ToZoneDecimal((NumericInfo)outInfo, outData.Length,
                out status);

            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        // internal floating => external floating
        public static int JMP2IFEF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // This InternalFloating.ToExternalFloating reports through out status, so unlike the
            // external-to-external method above, this method can return nonzero.
            byte[] outValue = inValue.ToExternalFloating((NumericInfo)outInfo,
                outData.Length, out status);

            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        public static int JMP2IFEF(
            ProgramControl.ILI iLI,
            ref Single inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // Single source; the status passes through from ToExternalFloating.
            byte[] outValue = inValue.ToExternalFloating((NumericInfo)outInfo,
                outData.Length, out status);

            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        public static int JMP2IFEF(
            ProgramControl.ILI iLI,
            ref Double inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            InternalFloating inValue =
                new InternalFloating(inData, (NumericInfo)inInfo);
            // Double source; the same status flows back to the caller.
            byte[] outValue = inValue.ToExternalFloating((NumericInfo)outInfo,
                outData.Length, out status);

            ByteBlock.Copy(outData.Block, outData.Offset, outValue, 0,
                outValue.Length);
            return status;
        }

        // binary => internal floating
        public static int JMP2BIIF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            // The constructor receives the binary source, its descriptor and the target
            // descriptor, and does the conversion itself.
            InternalFloating outValue =
                new InternalFloating(inData, NumericType.Binary, (NumericInfo)inInfo,
                    (NumericInfo)outInfo, (int)outInfo);
            // The bytes to store come from GetBytes; nothing on this path sets status, so 0 is
            // returned.
            byte[] bytes = outValue.GetBytes();

            ByteBlock.Copy(outData.Block, outData.Offset, bytes, 0,
                bytes.Length);
            return status;
        }

        public static int JMP2BIIF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Single outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            // Built exactly as in the COBOLData-target overload; only the way the result leaves
            // differs.
            InternalFloating outValue =
                new InternalFloating(inData, NumericType.Binary, (NumericInfo)inInfo,
                    (NumericInfo)outInfo, (int)outInfo);
            // ToSingle takes outInfo again, the same descriptor already given to the constructor,
            // and reports no status.
            outData = outValue.ToSingle((NumericInfo)outInfo);
            return status;
        }

        public static int JMP2BIIF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Double outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating outValue =
                new InternalFloating(inData, NumericType.Binary, (NumericInfo)inInfo,
                    (NumericInfo)outInfo, (int)outInfo);
            outData = outValue.ToDouble((NumericInfo)outInfo);
            return status;
        }

        public static int JMP2BIIF(
            ProgramControl.ILI iLI,
            ref Int16 inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            // The native Int16 goes to a constructor overload without a NumericType tag; the
            // caller's variable is not modified.
            InternalFloating outValue =
                new InternalFloating(inData, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    (int)outInfo);
            byte[] bytes = outValue.GetBytes();

            ByteBlock.Copy(outData.Block, outData.Offset, bytes, 0,
                bytes.Length);
            return status;
        }

        public static int JMP2BIIF(
            ProgramControl.ILI iLI,
            ref Int16 inData, uint inInfo,
            out Single outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            // Int16 to Single: constructed from the native value, then ToSingle, with no status
            // produced.
            InternalFloating outValue =
                new InternalFloating(inData, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    (int)outInfo);
            outData = outValue.ToSingle((NumericInfo)outInfo);
            return status;
        }

        public static int JMP2BIIF(
            ProgramControl.ILI iLI,
            ref Int16 inData, uint inInfo,
            out Double outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating outValue =
                new InternalFloating(inData, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    (int)outInfo);
            outData = outValue.ToDouble((NumericInfo)outInfo);
            return status;
        }

        public static int JMP2BIIF(
            ProgramControl.ILI iLI,
            ref Int32 inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            InternalFloating outValue =
                new InternalFloating(inData, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    (int)outInfo);
            // The finished target bytes are read after construction and copied into outData.
            byte[] bytes = outValue.GetBytes();

            ByteBlock.Copy(outData.Block, outData.Offset, bytes, 0,
                bytes.Length);
            return status;
        }

        public static int JMP2BIIF(
            ProgramControl.ILI iLI,
            ref Int32 inData, uint inInfo,
            out Single outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating outValue =
                new InternalFloating(inData, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    (int)outInfo);
            // Int32 to Single; status stays at its initial 0.
            outData = outValue.ToSingle((NumericInfo)outInfo);
            return status;
        }

        public static int JMP2BIIF(
            ProgramControl.ILI iLI,
            ref Int32 inData, uint inInfo,
            out Double outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating outValue =
                new InternalFloating(inData, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    (int)outInfo);
            // Int32 to Double; status likewise stays 0.
            outData = outValue.ToDouble((NumericInfo)outInfo);
            return status;
        }

        public static int JMP2BIIF(
            ProgramControl.ILI iLI,
            ref Int64 inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            InternalFloating outValue =
                new InternalFloating(inData, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    (int)outInfo);
            // Int64 source copied into a COBOLData target; status is never changed.
            byte[] bytes = outValue.GetBytes();

            ByteBlock.Copy(outData.Block, outData.Offset, bytes, 0,
                bytes.Length);
            return status;
        }

        public static int JMP2BIIF(
            ProgramControl.ILI iLI,
            ref Int64 inData, uint inInfo,
            out Single outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating outValue =
                new InternalFloating(inData, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    (int)outInfo);
            // Int64 to Single, returned through the out parameter.
            outData = outValue.ToSingle((NumericInfo)outInfo);
            return status;
        }

        public static int JMP2BIIF(
            ProgramControl.ILI iLI,
            ref Int64 inData, uint inInfo,
            out Double outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating outValue =
                new InternalFloating(inData, (NumericInfo)inInfo, (NumericInfo)outInfo,
                    (int)outInfo);
            // Int64 to Double, returned through the out parameter.
            outData = outValue.ToDouble((NumericInfo)outInfo);
            return status;
        }

        // intrinsic decimal => internal floating
        public static int JMP2IDIF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            // NumericType.PackedDecimal marks the source as packed; the arguments otherwise match
            // the binary-source COBOLData overload.
            InternalFloating outValue =
                new InternalFloating(inData, NumericType.PackedDecimal, (NumericInfo)inInfo,
                    (NumericInfo)outInfo, (int)outInfo);
            // The packed value has already been converted when GetBytes is called; 0 is returned
            // after the copy.
            byte[] bytes = outValue.GetBytes();

            ByteBlock.Copy(outData.Block, outData.Offset, bytes, 0,
                bytes.Length);
            return status;
        }

        public static int JMP2IDIF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Single outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating outValue =
                new InternalFloating(inData, NumericType.PackedDecimal, (NumericInfo)inInfo,
                    (NumericInfo)outInfo, (int)outInfo);
            // Packed to Single: no status is produced, so 0 is returned.
            outData = outValue.ToSingle((NumericInfo)outInfo);
            return status;
        }

        public static int JMP2IDIF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Double outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating outValue =
                new InternalFloating(inData, NumericType.PackedDecimal, (NumericInfo)inInfo,
                    (NumericInfo)outInfo, (int)outInfo);
            outData = outValue.ToDouble((NumericInfo)outInfo);
            return status;
        }

        // classic Decimal => internal floating
        public static int JMP2EDIF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            COBOLData outData, uint outInfo)
        {
            int status = 0;

            // NumericType.ZoneDecimal marks the source as zoned; everything else matches the
            // packed overload above.
            InternalFloating outValue =
                new InternalFloating(inData, NumericType.ZoneDecimal, (NumericInfo)inInfo,
                    (NumericInfo)outInfo, (int)outInfo);
            // The zoned-source bytes are copied into outData at its offset, and 0 is returned.
            byte[] bytes = outValue.GetBytes();

            ByteBlock.Copy(outData.Block, outData.Offset, bytes, 0,
                bytes.Length);
            return status;
        }

        public static int JMP2EDIF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Single outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating outValue =
                new InternalFloating(inData, NumericType.ZoneDecimal, (NumericInfo)inInfo,
                    (NumericInfo)outInfo, (int)outInfo);
            // Zoned to Single returns 0, as the conversion reports no status.
            outData = outValue.ToSingle((NumericInfo)outInfo);
            return status;
        }

        public static int JMP2EDIF(
            ProgramControl.ILI iLI,
            COBOLData inData, uint inInfo,
            out Double outData, uint outInfo)
        {
            int status = 0;
            outData = 0;

            InternalFloating outValue =
                new InternalFloating(inData, NumericType.ZoneDecimal, (NumericInfo)inInfo,
                    (NumericInfo)outInfo, (int)outInfo);
            // Zoned to Double, the last overload, returns 0 for the same reason.
            outData = outValue.ToDouble((NumericInfo)outInfo);
            return status;
        }
    }
}
