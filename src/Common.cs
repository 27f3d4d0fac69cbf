/*
 * Static helpers for a framed byte protocol and for the hex text used to show and log it. A frame
 * starts with the six bytes 5A 5A 00 00 5A 00 and carries a length byte N at index 7. N data bytes
 * follow, then a checksum byte (the low byte of a sum), then CR LF, so the frame is 11 + N bytes
 * long. checkFrame validates a frame, and CheckRemoveHead finds the header in a received buffer,
 * cuts out one frame by its length byte and validates it. The remaining methods convert between
 * hex text and byte arrays, slice and patch byte ranges, and append log lines to a per-day file.
 * Most failures are shown in a MessageBox and reported as false or null, not thrown.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace WindowsForms
{
    class Common
    {
        /// <summary>
        /// 帧低字节累加
        /// </summary>
        /// <param name="pBA"></param>
        /// <returns></returns>
        public static byte checkSum(byte[] pBA, int low, int high)
        {
            // Sums bytes low..high inclusive in an int, so no byte overflow occurs. Masking with
            // 0xff keeps only the low byte, for example 0xF0 + 0x20 = 0x110 gives 0x10.
            int i = 0;
            for (int j = low; j <= high; j++)
            {
                i = i + pBA[j];
            }

            return (byte)(i & 0xff);
        }
        /// <summary>
        /// 帧低字节累加
        /// </summary>
        /// <param name="pBA"></param>
        /// <returns></returns>
        public static byte checkSum(byte[] pBA, int low)
        {
            int i = 0;
            // Same low-byte sum, but it runs from low to the last element of the array.
            for (int j = low; j < pBA.Length; j++)
            {
                i = i + pBA[j];
            }

            return (byte)(i & 0xff);
        }

        /// <summary>
        /// 方法重载,返回类型：bool
        /// 返回验证结果:
        ///              ture ---- 验证通过
        ///             false ---- 验证不通过 
        /// </summary>
        /// <param name="inarray">帧数组字节</param>
        /// <param name="head">帧头位</param>
        /// <param name="tail">帧尾位</param>
        /// <returns>bool</returns>
        public static bool checkFrame(byte[] inarray, int head, int tail)
        {
            try
            {
                // tail is the index of the final LF, so an array that doesn't reach it gives false.
                if (inarray.Length <= tail)//不是一个完整的帧
                {
                    return false;
                }
                else
                {
                    // Checks the fixed six-byte header, CR at tail-1 and LF at tail, and the
                    // checksum byte at tail-2, which must equal the sum of head..tail-3. With tail
                    // = 12, the checksum at index 10 covers head..9.
                    if (0x5a == inarray[0] && 0x5a == inarray[1] && 0x00 == inarray[2] 
                        && 0x00 == inarray[3] && 0x5a == inarray[4] && 0x00 == inarray[5] 
                        && 0x0d == inarray[tail-1] && 0x0a == inarray[tail] && inarray[tail - 2] == checkSum(inarray, head, tail - 3))
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an index falling outside the array, is shown to the user
                // and treated as a failed check.
                MessageBox.Show(ex.Message,"出错提示");
                return false;
            }
        }


        /// <summary>
        /// 方法重载,返回类型：bool
        /// 返回验证结果:
        ///              ture ---- 验证通过
        ///             false ---- 验证不通过 
        /// </summary>
        /// <param name="inarray">帧数组字节</param>
        /// <param name="head">帧头位</param>
        /// <returns>bool</returns>
        public static bool checkFrame(byte[] inarray, int head)
        {
            try
            {
                // This is only a quick reject; the exact length test against the length byte comes
                // further down.
                if (inarray.Length < 10)//不是一个完整的帧
                {
                    return false;
                }
                // Index 7 holds the data length N. Index 6 is never checked here.
                int tail = inarray[7];
                if (!(0x5a == inarray[0] && 0x5a == inarray[1] && 0x00 == inarray[2]
                        && 0x00 == inarray[3] && 0x5a == inarray[4] && 0x00 == inarray[5]))//帧头判断
                    return false;
                // A complete frame needs 11 + N bytes: indexes 0..7, N data bytes, the checksum,
                // CR and LF.
                if (11 + tail > inarray.Length)//长度判断
                    return false;

                // For N = 3, data sits at 8..10 and the checksum at 11 must equal the sum of
                // head..10. CR is at 12 and LF at 13, so at least 14 bytes are needed.
                if (0x0d == inarray[9 + tail] && 0x0a == inarray[10 + tail] && inarray[8 + tail] == checkSum(inarray, head, 7 + tail))//帧长+判断
                    return true;
                else//校验判断
                    return false;
               
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"校验出错提示");
                return false;
            }
        }

        /// <summary>
        /// 方法重载,返回类型：bool
        /// 返回验证结果:
        ///              ture ---- 验证通过
        ///             false ---- 验证不通过 
        /// </summary>
        /// <param name="inarray">帧数组字节</param>
        /// <returns>bool</returns>
        public static bool checkFrame(byte[] inarray)
        {
            try
            {
                if (inarray.Length < 7)//不是一个完整的帧
                {
                    return false;
                }
                else
                {
                    // Only the header and a minimum length of 7 are checked; no checksum or
                    // terminator is checked.
                    if (0x5a == inarray[0] && 0x5a == inarray[1] && 0x00 == inarray[2]
                        && 0x00 == inarray[3] && 0x5a == inarray[4] && 0x00 == inarray[5])
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "上传校验出错提示");
                return false;
            }
        }

        /// <summary>
        /// 上传，从数据帧中取出数据部分
        /// </summary>
        /// <param name="inarray"></param>
        /// <returns></returns>
        public static byte[] CheckRemoveHead(byte[] inarray)
        {
            byte[] head = new byte[6] { 0x5a, 0x5a, 0x00, 0x00, 0x5a, 0x00};
            // The first occurrence of the header is located; only that occurrence is tried.
            int dex = FindIndex(inarray, head);
            // The length byte at dex+7 must lie inside the buffer before it can be read.
            if (dex < 0 || dex + 7 >= inarray.Length)
                return null;
            // Frame size is the length byte plus 11, matching the layout checkFrame(byte[], int)
            // expects.
            int len = inarray[dex+7] + 11;
            byte[] valarray = new byte[len];
            // The whole frame must fit after dex; extra trailing bytes are allowed and ignored.
            if (inarray.Length < len + dex)
                return null;
            Array.Copy(inarray, dex, valarray, 0, valarray.Length);
            // Validated with head = 0, so the checksum covers the frame from the first header
            // byte. A bad checksum gives null rather than a search for a later header.
            if (checkFrame(valarray, 0))
                return valarray;
            else
                return null;
        }
        /// <summary>
        /// 检测子序列在序列中的位置
        /// </summary>
        /// <param name="srcArray"></param>
        /// <param name="destArry"></param>
        /// <returns></returns>
        private static int FindIndex(byte[] srcArray, byte[] destArry)
        {
            // Brute-force search that returns the first start index where every byte of destArry
            // matches, or -1. An empty destArry matches at 0 in a non-empty source.
            for(int i =0;i<srcArray.Length;++i)
            {
                if (i + destArry.Length > srcArray.Length)
                    break;
                int j=0;
                for (; j < destArry.Length; ++j)
                {
                    if (srcArray[i + j] != destArry[j])
                        break;
                }
                if (j == destArry.Length)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// 写日志文件
        /// </summary>
        /// <param name="strLog">日志内容</param>
        public static void WriteLogFile(string strLog)
        {
            if (strLog == null)
            {
                return;
            }
            try
            {
                // The file name is the current date plus ".Log", relative to the working
                // directory. AppendText creates the file if it is missing, so each day gets its
                // own file.
                using (System.IO.StreamWriter w = System.IO.File.AppendText(String.Format("{0:yyyy-MM-dd}.Log", DateTime.Now)))
                {
                    Log(strLog, w);
                    // The using block also disposes the writer; closing first does not change what
                    // is written.
                    w.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "出错提示");
            }
        }

        /// <summary>
        /// 写日志文件
        /// </summary>
        /// <param name="strLog">日志内容</param>
        /// <param name="isInPut">true为收,false为发</param>
        public static void WriteLogFile(string strLog, bool isInPut)
        {
            if (strLog == null)
            {
                return;
            }
            try
            {
                string strFrame = null;
                // The direction marker goes in front of the message: "<= " for received and "=> "
                // for sent.
                if (isInPut)
                {
                    strFrame = "<= ";
                }
                else
                {
                    strFrame = "=> ";
                }
                using (System.IO.StreamWriter w = System.IO.File.AppendText(String.Format("{0:yyyy-MM-dd}.Log", DateTime.Now)))
                {
                    Log(strFrame + strLog, w);
                    w.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "出错提示");
            }
        }

        /// <summary>
        /// 字节数组写日志文件
        /// </summary>
        /// <param name="ByteLog">写日志文件</param>
        /// <param name="isInPut">true为收,false为发</param>
        public static void WriteLogFile(byte[] ByteLog, bool isInPut)
        {
            // A null array logs the placeholder text. An empty array makes ByteToHexString return
            // null, and the string overload then writes nothing.
            string strLog = "str is null";
            if (ByteLog != null)
            {
                // This line carries its own arrow and timestamp, and Log appends a second date and
                // time after it.
                strLog = ByteToHexString(ByteLog, isInPut);
            }
            WriteLogFile(strLog);
        }

        /// <summary>
        /// 字节数组写日志文件
        /// </summary>
        /// <param name="ByteLog">日志内容</param>
        public static void WriteLogFile(byte[] ByteLog)
        {
            string strLog = "str is null";
            if (ByteLog != null)
            {
                strLog = ByteToHexString(ByteLog);
            }
            WriteLogFile(strLog);
        }

        public static void Log(string logMessage, System.IO.TextWriter w)
        {
            // Each entry is one line: the message, a space, then the date and long time. It is
            // flushed at once.
            w.Write("{0} ", logMessage);
            w.WriteLine("{0} {1}", String.Format("{0:yyyy-MM-dd}", DateTime.Now), DateTime.Now.ToLongTimeString());
            w.Flush();
        }

        /// <summary>
        /// 16进制字符转换字节数组
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] HexStringToByte(string hexString)
        {
            if (hexString == null)
            {
                return null;
            }
            // All spaces are dropped before pairing, so "AB CD" and "ABCD" give the same bytes.
            hexString = hexString.Replace(" ", "");
            try
            {
                // Odd-length text gets a 0 inserted before its last character, so it splits into
                // two-character pairs and "ABC" becomes "AB0C".
                if (hexString.Length % 2 != 0)
                {
                    hexString = hexString.Insert(hexString.Length - 1, "0");
                }
                byte[] returnBytes = new byte[hexString.Length / 2];
                for (int i = 0; i < returnBytes.Length; i++)
                {
                    // Each pair is parsed as base 16. A non-hex character throws FormatException,
                    // which lands in the catch and yields null after a message box.
                    returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
                }
                return returnBytes;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "出错提示");
            }
            return null;
        }

        /// <summary>
        /// 字符串(空格符分隔)转换字节数组
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] StringToByte(string hexString)
        {
            if (hexString == null)
            {
                return null;
            }
            hexString = hexString.Trim();
            // Every "0x"/"0X" is removed anywhere in the text. The text is then split on space,
            // comma, period and full-width comma.
            hexString = hexString.Replace("0x", "");
            hexString = hexString.Replace("0X", "");
            string[] strArray = hexString.Split(new Char[] { ' ', ',', '.', '，' });
            string str = "";
            for (int i = 0; i < strArray.Length; i++)
            {
                // Odd-length tokens get a 0 before their last character. So "0x1,ABC" gives tokens
                // "1" and "ABC", then "01" and "AB0C", which parse to 01 AB 0C. Empty tokens from
                // doubled separators add nothing.
                if (1 == strArray[i].Length % 2)
                {
                    strArray[i] = strArray[i].Insert(strArray[i].Length - 1, "0");
                }
                str += strArray[i];
            }
            return HexStringToByte(str);
        }

        /// <summary>
        /// 字节数组(转16进制)转换字符串
        /// </summary>
        /// <param name="byteData">byte[]数据</param>
        /// <param name="isInPut">true为收,false为发</param>
        /// <returns>字符串</returns>
        public static string ByteToHexString(byte[] byteData, bool isInPut)
        {
            if (byteData == null || byteData.Length < 1)
            {
                return null;
            }
            string str = null;
            // The local time is read once and placed after the hex bytes.
            string time = DateTime.Now.ToLocalTime().ToString();
            // The prefix is chosen from isInPut: true gives "<=" and false gives "=>", matching the
            // receive/send meaning in WriteLogFile.
            string type = isInPut ? "<=" : "=>";
            try
            {
                for (int i = 0; i < byteData.Length; i++)
                {
                    str = str + byteData[i].ToString("X2") + " ";
                }
                // [0x01, 0xAB] with isInPut true gives "<=01 AB " followed by another space and
                // the time, so there are two spaces before the timestamp.
                return (type + str + " " + time);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "出错提示");
                return null;
            }
        }
        public static String ByteToHexString(byte[] InBytes)
        {
            if (InBytes == null || InBytes.Length < 1)
                return null;
            try
            {
                String StringOut = "";
                foreach (byte InByte in InBytes)
                {
                    // Each byte becomes two uppercase hex digits plus a space. The trailing space
                    // is trimmed, so [0x01, 0xAB] gives "01 AB".
                    StringOut += String.Format("{0:X2} ", InByte);
                }
                return StringOut.Trim();
            }
            catch(System.Exception e)
            {
                // Failures here go to the log file instead of a message box.
                WriteLogFile(e.Message);
                return null;
            }
        }

        /// <summary>
        /// 字节数组(转16进制)转换字符串(无空格)
        /// </summary>
        /// <param name="InBytes">byte[]数据</param>
        /// <returns>字符串</returns>
        public static string ByteToHexString2(byte[] InBytes)
        {
            string StringOut = "";
            foreach (byte InByte in InBytes)
            {
                // The digits are written with no separators, so [0x01, 0xAB] gives "01AB".
                StringOut += String.Format("{0:X2}", InByte);
            }
            return StringOut;
        }

        /// <summary>
        /// 字符串中有空格转换为字符串无空格
        /// </summary>
        /// <param name="str">string类型</param>
        /// <returns>string类型</returns>
        public static string StringToHexString(string str)
        {
            // Only the empty string returns null here.
            if (str == "")
            {
                return null;
            }
            str = str.Trim();
            str = str.Replace("0x", "");
            str = str.Replace("0X", "");
            // Tokens are normalised the same way as in StringToByte. The text is then cut into
            // two-character groups joined by single spaces, so "0x1,ABC" becomes "01 AB 0C".
            string[] strArray = str.Split(new Char[] { ' ', ',', '.', '，' });
            string str1 = "";
            for (int i = 0; i < strArray.Length; i++)
            {
                if (1 == strArray[i].Length % 2)
                {
                    strArray[i] = strArray[i].Insert(strArray[i].Length - 1, "0");
                }
                str1 += strArray[i];
            }
            string str2 = "";
            if (str1.Length % 2 != 0)
            {
                str1 += " ";
            }
            for (int i = 0; i < str1.Length / 2; i++)
            {
                str2 = str2 + str1.Substring(i * 2, 2) + " ";
            }
            return str2.TrimEnd();
        }

        /// <summary>
        /// 字符串中有空格转换为字符串无空格,去除空格后剩下的字符串个数
        /// </summary>
        /// <param name="str">string类型</param>
        /// <param name="length">传地址，返回去除空格后剩下的字符串个数</param>
        /// <returns>string类型</returns>
        public static string StringToHexString(string str, ref int length)
        {
            if (str == "")
            {
                return null;
            }
            str = str.Trim();
            str = str.Replace("0x", "");
            str = str.Replace("0X", "");
            string[] strArray = str.Split(new Char[] { ' ', ',', '.', '，' });
            string str1 = "";
            for (int i = 0; i < strArray.Length; i++)
            {
                if (1 == strArray[i].Length % 2)
                {
                    strArray[i] = strArray[i].Insert(strArray[i].Length - 1, "0");
                }
                str1 += strArray[i];
            }
            // length receives the byte count, which is half the normalised digit count; "0x1,ABC"
            // gives 3. The loop below emits exactly that many pairs.
            length = str1.Length / 2;
            string str2 = "";
            if (str1.Length % 2 != 0)
            {
                str1 += " ";
            }
            for (int i = 0; i < length; i++)
            {
                str2 = str2 + str1.Substring(i * 2, 2) + " ";
            }
            return str2.TrimEnd();
        }

        /// <summary>
        /// 从字节数组中截取某一段数据
        /// </summary>
        /// <param name="byteData">byte[]数据</param>
        /// <param name="high">开始截取的位置，高位</param>
        /// <param name="low">截取的最后一个字节的位置，低位</param>
        /// <returns>string</returns>
        public static string SeparateToByte(byte[] byteData, int high, int low)
        {
            if (byteData == null || byteData.Length < 1)
            {
                return null;
            }
            // The range is inclusive at both ends, whichever index is larger. high = 5 and low = 2
            // give length 4, copied from index 2.
            int length = Math.Abs(high - low) + 1;
            int minIndex = high < low ? high : low;
            // A range that runs past the end of the array returns null instead of throwing.
            if (length + minIndex > byteData.Length)
            {
                return null;
            }
            byte[] bytes = new byte[length];
            Array.Copy(byteData, minIndex, bytes, 0, length);
            // When low is the smaller index, the copied bytes are reversed, so the byte at high
            // comes first. In the example the order becomes 5, 4, 3, 2 before hex conversion. When
            // high == low, the reverse does nothing.
            if (low == minIndex)
            {
                Array.Reverse(bytes);
            }
            return ByteToHexString2(bytes).Trim();
        }

        /// <summary>
        /// 从字节数组中截取某一段数据
        /// </summary>
        /// <param name="byteData">byte[]数据</param>
        /// <param name="high">开始截取的位置，高位</param>
        /// <param name="low">截取的最后一个字节的位置，低位</param>
        /// <returns>byte[]</returns>
        public static byte[] SeparateToByteReturnByte(byte[] byteData, int high, int low)
        {
            if (byteData == null || byteData.Length < 1)
            {
                return null;
            }
            // Same range and reversal rules as SeparateToByte, but the reordered bytes are
            // returned instead of hex text.
            int length = Math.Abs(high - low) + 1;
            int minIndex = high < low ? high : low;
            if (length + minIndex > byteData.Length)
            {
                return null;
            }
            byte[] bytes = new byte[length];
            Array.Copy(byteData, minIndex, bytes, 0, length);
            if (low == minIndex)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        /// <summary>
        /// 字节数组替换部分字节
        /// </summary>
        /// <param name="byteData">byte[]数据</param>
        /// <param name="bytePart">byte[]数据</param>
        /// <param name="high">开始替换的位置，高位</param>
        /// <param name="low">截取的最后一个字节的位置，低位</param>
        /// <returns>byte[]</returns>
        public static byte[] ReplacePartByte(byte[] byteData, byte[] bytePart, int high, int low)
        {
            // This writes back what SeparateToByteReturnByte reads out. When high > low, bytePart
            // is reversed in place, so the caller's array changes. It is then copied starting at
            // the smaller index. byteData is modified in place and the same array is returned.
            int minIndex = high < low ? high : low;    //传过来的byte[]内容是逆序，取第一位
            if (high > low)
            {
                Array.Reverse(bytePart);
            }
            Array.Copy(bytePart, 0, byteData, minIndex, bytePart.Length);
            return byteData;
        }

        /// <summary>
        /// 16进制字符串判断
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsHexadecimal(string str)
        {
            // The pattern needs at least one character, all hex digits. Spaces are removed first,
            // so "0A 1B" passes but "0x1A" fails on the x.
            string re1 = "^[0-9A-Fa-f]+$";
            if (str == null || str == "")
                return false;
            if (Regex.IsMatch(str.Replace(" ", ""), re1))
                return true;
            else
                return false;
        }
    }
}
