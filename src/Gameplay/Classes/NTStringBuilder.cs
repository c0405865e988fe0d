using System.Text;

namespace BreakLimit.Gameplay.Classes
{
    /// <summary>
    /// A string builder for text rebuilt every frame: numbers are written digit by digit, and
    /// String makes a new string only when the text has changed since it was last read.
    /// </summary>
    public class NTStringBuilder
    {
        StringBuilder builder;
        string text = string.Empty;

        public NTStringBuilder(int capacity)
        {
            builder = new StringBuilder(capacity);
        }

        /// <summary>
        /// The builder behind the text; edits made through it show in String.
        /// </summary>
        public StringBuilder StringBuilder
        {
            get { return builder; }
        }

        /// <summary>
        /// The current text.
        /// </summary>
        public string String
        {
            get
            {
                if (!Matches())
                {
                    text = builder.ToString();
                }
                return text;
            }
        }

        bool Matches()
        {
            if (text.Length != builder.Length)
            {
                return false;
            }
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != builder[i])
                {
                    return false;
                }
            }
            return true;
        }

        public void Clear()
        {
            builder.Length = 0;
        }

        public void Append(string value)
        {
            builder.Append(value);
        }

        public void AppendNumber(int number)
        {
            AppendNumber(number, false);
        }

        /// <summary>
        /// Appends the number; groupDigits puts a comma between groups of three, as in 1,234,567.
        /// </summary>
        public void AppendNumber(long number, bool groupDigits)
        {
            if (number < 0)
            {
                builder.Append('-');
                number = -number;
            }
            long divisor = 1;
            int digits = 1;
            while (number / divisor >= 10)
            {
                divisor *= 10;
                digits++;
            }
            while (divisor > 0)
            {
                builder.Append((char)('0' + number / divisor % 10));
                digits--;
                if (groupDigits && digits > 0 && digits % 3 == 0)
                {
                    builder.Append(',');
                }
                divisor /= 10;
            }
        }

        /// <summary>
        /// Appends the number to two decimals at most, leaving off trailing zeros: 45.5, 45.25, 45.
        /// </summary>
        public void AppendNumber(float number)
        {
            long hundredths = (long)System.Math.Round(number * 100.0);
            AppendNumber(hundredths / 100, false);
            if (hundredths % 100 != 0)
            {
                builder.Append('.');
                builder.Append((char)('0' + hundredths / 10 % 10));
                if (hundredths % 10 != 0)
                {
                    builder.Append((char)('0' + hundredths % 10));
                }
            }
        }

        public override string ToString()
        {
            return String;
        }
    }
}
