using System.Linq;

namespace TeSysUDeviceServices.Upload
{
    /// <summary>
    /// Represents the File Id.
    /// </summary>
    public class FileId
    {
        #region Variables

        /// <summary>
        /// File Id 1st element.
        /// </summary>
        private byte id1;

        /// <summary>
        /// File Id 2nd element.
        /// </summary>
        private byte id2;

        /// <summary>
        /// File Id 3rd element.
        /// </summary>
        private byte id3;

        /// <summary>
        /// File Id 4th element.
        /// </summary>
        private byte id4;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets File Id 1st element.
        /// </summary>
        public byte Id1
        {
            // Id1 is the most significant byte; see FromUInt.
            get { return this.id1; }
            set { id1 = value; }
        }

        /// <summary>
        /// Gets or sets File Id 2nd element.
        /// </summary>
        public byte Id2
        {
            get { return this.id2; }
            set { id2 = value; }
        }

        /// <summary>
        /// Gets or sets File Id 3rd element.
        /// </summary>
        public byte Id3
        {
            get { return this.id3; }
            set { id3 = value; }
        }

        /// <summary>
        /// Gets or sets File Id 4th element.
        /// </summary>
        public byte Id4
        {
            get { return this.id4; }
            set { id4 = value; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Copies File Id from buffer to FileId instance.
        /// </summary>
        /// <param name="buffer">buffer.</param>
        /// <param name="startIndex">buffer's start index.</param>
        public void FromBuffer(byte[] buffer, uint startIndex)
        {
            // Needs at least four bytes from startIndex; otherwise IndexOutOfRangeException is
            // thrown.
            this.id1 = buffer[startIndex];
            this.id2 = buffer[startIndex + 1];
            this.id3 = buffer[startIndex + 2];
            this.id4 = buffer[startIndex + 3];
        }

        /// <summary>
        /// Copies File Id from buffer to FileId instance.
        /// </summary>
        /// <param name="buffer">buffer.</param>
        /// <param name="startIndex">buffer's start index.</param>
        public void FromBuffer(object[] buffer, uint startIndex)
        {
            // Each element must be a boxed byte; a boxed int or other type throws
            // InvalidCastException on unboxing.
            this.id1 = (byte) buffer[startIndex];
            this.id2 = (byte) buffer[startIndex + 1];
            this.id3 = (byte) buffer[startIndex + 2];
            this.id4 = (byte) buffer[startIndex + 3];
        }

        /// <summary>
        /// Copies File Id from one number to a FileId instance.
        /// </summary>
        /// <param name="fileId">file identifier.</param>
        public void FromUInt(uint fileId)
        {
            // Big-endian split: 0x0A0B0C0D gives 10, 11, 12 and 13. The top byte needs no mask
            // because the shift leaves only 8 bits.
            this.id1 = (byte)(fileId >> 24);
            this.id2 = (byte)((fileId >> 16) & 0xFF);
            this.id3 = (byte)((fileId >> 8) & 0xFF);
            this.id4 = (byte)(fileId & 0xFF);
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>the string as object in 'id1.id2.id3.id4' form.</returns>
        public override string ToString()
        {
            return id1 + "." + id2 + "." + id3 + "." + id4;
        }

        #endregion
    }
}
