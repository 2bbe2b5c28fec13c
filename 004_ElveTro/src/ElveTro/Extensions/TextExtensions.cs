/*
 * String helpers for display text: strikethrough, minutes:seconds time, and digit grouping.
 */
using System;
using System.Text;

namespace ElveTro.Extensions
{
    public static class TextExtensions
    {
        public static string ToStrikethrough(this string s)
        {
            string out_s = "";
            // A combining stroke mark goes before the first character and after each one, so "ab"
            // gets three marks.
            out_s += '\u0336';
            for (int i = 0; i < s.Length; i++)
            {
                out_s += s[i] + "\u0336";
            }
            return out_s;
        }

        public static string SecondsToFormat(this int seconds)
        {
            int minute = seconds / 60;
            // For example, 125 gives minute 2 and remainder 5, so the result is "02:05".
            return new StringBuilder().AppendFormat("{0}:{1}", minute.ToString("00"), (seconds - minute * 60).ToString("00")).ToString();
        }

        public static string SecondsToFormat(this float seconds)
        {
            int minute = (int)(seconds / 60);
            // The "00" format rounds the seconds part, so 125.7 gives "02:06".
            return new StringBuilder().AppendFormat("{0}:{1}", minute.ToString("00"), (seconds - minute * 60).ToString("00")).ToString();
        }

        public static string NumberToString(this int value)
        {
            // The spaces in the pattern group digits by thousands, so 1234567 gives "1 234 567";
            // TrimStart then drops any leading spaces.
            return value.ToString("### ### ### ##0").TrimStart(' ');
        }
    }
}
