/*
 * A COBOL data item: a run of bytes at an offset in a storage block that it shares with the other
 * items of its record. COBOLDataAttribute carries the item's compiled description string.
 */
using System;

namespace Pelvitia.COBOL
{
    public class COBOLData
    {
        private byte[] block;
        private int offset;
        private int length;

        public COBOLData()
        {
        }

        public COBOLData(byte[] block, int offset, int length)
        {
            this.block = block;
            this.offset = offset;
            this.length = length;
        }

        /// <summary>The storage block that holds the item.</summary>
        public byte[] Block
        {
            get { return block; }
            set { block = value; }
        }

        /// <summary>Where the item starts in <see cref="Block"/>.</summary>
        public int Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        /// <summary>The item's length in bytes.</summary>
        public int Length
        {
            get { return length; }
            set { length = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.ReturnValue)]
    public sealed class COBOLDataAttribute : Attribute
    {
        private string description;

        public COBOLDataAttribute(string description)
        {
            this.description = description;
        }

        public string Description
        {
            get { return description; }
        }
    }
}
