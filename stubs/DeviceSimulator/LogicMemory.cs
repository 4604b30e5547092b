// Stand-in for a TeSysT controller's custom-logic memory, behind its registers: the window type
// (1207), offset (1208) and token (1209) registers and the 16-word window from 1210 on, as the
// custom-logic download and upload drive them. A token is a sequence number (high byte) and a
// command (low byte): 0 puts the program details in the window (its word count less one, the
// block size), 1 the program words from the offset, 3 stores the window's words at the offset,
// 2 ends a download (the window's first word is the word count less one), 4 frees the memory,
// 5 closes the transfer. After a command the token register holds the next sequence number, and
// register 1202 the free words.
using System;

namespace DeviceSimulator
{
    public class LogicMemory
    {
        public const int FREE_SPACE = 1202;
        public const int OFFSET = 1208;
        public const int TOKEN = 1209;
        public const int WINDOW = 1210;
        public const int BLOCK_SIZE = 16;
        public const int CAPACITY = 8192;

        private readonly Func<int, ushort> read;
        private readonly Action<int, ushort> write;
        private readonly ushort[] memory = new ushort[CAPACITY + BLOCK_SIZE];
        private int length;

        /// <summary>
        /// The memory behind the registers that read and write reach.
        /// </summary>
        public LogicMemory(Func<int, ushort> read, Action<int, ushort> write)
        {
            this.read = read;
            this.write = write;
            write(FREE_SPACE, CAPACITY);
        }

        /// <summary>
        /// The program the last download stored.
        /// </summary>
        public ushort[] Program
        {
            get
            {
                ushort[] program = new ushort[length];
                Array.Copy(memory, program, length);
                return program;
            }
        }

        /// <summary>
        /// Runs the token's command once a write has reached the token register.
        /// </summary>
        public void Written(int start, int quantity)
        {
            if (start > TOKEN || start + quantity <= TOKEN) return;
            ushort token = read(TOKEN);
            int offset = Math.Min((int)read(OFFSET), CAPACITY);
            switch (token & 0xFF)
            {
                case 0:
                    Window(new ushort[] { (ushort)Math.Max(length - 1, 0), BLOCK_SIZE }, 0);
                    break;
                case 1:
                    Window(memory, offset);
                    break;
                case 2:
                    length = Math.Min(read(WINDOW) + 1, CAPACITY);
                    break;
                case 3:
                    for (int i = 0; i < BLOCK_SIZE; i++) memory[offset + i] = read(WINDOW + i);
                    break;
                case 4:
                    Array.Clear(memory, 0, memory.Length);
                    length = 0;
                    break;
            }
            write(FREE_SPACE, (ushort)(CAPACITY - length));
            write(TOKEN, (ushort)(((token >> 8) % 255 + 1) << 8));
        }

        private void Window(ushort[] words, int from)
        {
            for (int i = 0; i < BLOCK_SIZE; i++) write(WINDOW + i, from + i < words.Length ? words[from + i] : (ushort)0);
        }
    }
}
