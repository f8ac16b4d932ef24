/*
 * Four static helpers split a string at its first space or carriage return, returning either the
 * first part or the remainder, and return an empty string when there is nothing to return.
 */
using System;
using SuperSocket.SocketBase.Protocol;
using SuperSocket.SocketBase.Config;
using infra;

namespace BTnet_BTplus_Start
{
    public static class StringHelper
    {
        /// <summary>
        /// Split always yields at least one element, so the first word is returned: "ab cd" gives
        /// "ab", and " ab" gives an empty string.
        /// </summary>
        public static string word1(string s)
        {
            string ret = "";
            string[] arr = s.Split(' ');
            if (arr.Length > 0)
            {
                return arr[0];
            }
            return ret;
        }

        /// <summary>
        /// Returns everything after the first space, so "a b c" gives "b c"; input with no space
        /// gives an empty string.
        /// </summary>
        public static string word1_a(string s)
        {
            string ret = "";
            int pos = s.IndexOf(" ");
            if (pos > -1)
            {
                return s.Substring(pos + 1);
            }
            return ret;
        }

        public static string line1(string s)
        {
            string ret = "";
            // Empty pieces are dropped, so "\r\rab" gives "ab", and "ab\r\ncd" gives "ab".
            string[] arr = s.Split(new string[] { "\r" }, StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length > 0)
            {
                return arr[0];
            }
            return ret;
        }

        public static string line1_a(string s)
        {
            string ret = "";
            // Input with no "\r" gives an empty string; for "ab\r\ncd", pos is 2 and the result is
            // "cd".
            int pos = s.IndexOf("\r");
            if (pos > -1)
            {
                // Skips the first "\r" and a "\n" right after it.
                return s.Substring(s.IndexOf("\r\n") == pos ? pos + 2 : pos + 1);
            }
            return ret;
        }
    }
}
