/*
 * Fixed-capacity character buffer that reuses one array across frames. Appends beyond capacity are
 * dropped silently, Clear resets only the write position, and ToString copies the written part
 * into a new string. Integers are written digit by digit without building an intermediate string.
 */
namespace Galvezo.Utility.Develop
{
    /// <summary>
    /// 固定長バッファに文字を書き込む
    /// </summary>
    internal class StringBuilder
    {
        private char[] _buffer;
        /// <summary>
        /// Count of characters written; always between 0 and the buffer length.
        /// </summary>
        private int _position;

        public StringBuilder(int capacity)
        {
            _buffer = new char[capacity];
        }

        public int Length
        {
            get { return _position; }
        }

        public int Capacity
        {
            get { return _buffer.Length; }
        }

        public bool HasCapacity
        {
            get { return _position < _buffer.Length; }
        }

        public bool IsEmpty
        {
            get { return _position == 0; }
        }

        public void Clear()
        {
            _position = 0;
        }

        public void Append(char source)
        {
            // A full buffer ignores further characters instead of throwing or growing.
            if (HasCapacity == false)
                return;

            _buffer[_position] = source;
            _position++;
        }

        public void Append(string source)
        {
            // A null string appends nothing.
            if (source == null)
                return;

            for (int i = 0; i < source.Length; i++)
            {
                Append(source[i]);
            }
        }

        public void AppendLine()
        {
            // Environment.NewLine may be one or two characters depending on platform.
            Append(System.Environment.NewLine);
        }

        public void AppendLine(string source)
        {
            Append(source);
            AppendLine();
        }

        public void Append(int source)
        {
            if (source == 0)
            {
                Append('0');
                return;
            }

            int value = source;
            if (source < 0)
            {
                Append('-');
                value = -source;
            }

            // Finds the largest power of ten not above the value; for 305 the divisor stops at
            // 100.
            int divisor = 1;
            while (divisor * 10 <= value)
            {
                divisor *= 10;
            }

            // Peels digits from the left: 305 gives 3, then 5 with divisor 10 yields 0, then 5
            // with divisor 1 yields 5; -42 writes '-' first and then 4 and 2.
            while (divisor > 0)
            {
                Append((char)('0' + value / divisor));
                value %= divisor;
                divisor /= 10;
            }
        }

        public override string ToString()
        {
            if (IsEmpty == true)
                return string.Empty;

            return new string(_buffer, 0, _position);
        }
    }
}
