/*
 * Checks Common's frame and hex helpers against frames built by Frame. Each failing case starts
 * from a valid frame and either changes one byte with With or cuts the frame short, so only one
 * check can fail. Error boxes are closed and counted through MessageBoxes.CloseWhile, and the log
 * test runs in a temporary working directory.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace WindowsForms.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// 5A 5A 00 00 5A 00, byte 6, the length byte, the data, the checksum over all before it, CR LF.
        /// </summary>
        private static byte[] Frame(params byte[] data)
        {
            // Byte 7 holds the data count, so data starts at index 8; Frame(0x10, 0x20, 0x30) is
            // 14 bytes, with the checksum at 11, CR at 12 and LF at 13.
            byte[] head = { 0x5a, 0x5a, 0x00, 0x00, 0x5a, 0x00, 0x01, (byte)data.Length };
            byte[] body = head.Concat(data).ToArray();
            // The byte cast below keeps only the low byte: 0x5a*3 + 0x01 + 0x03 + 0x60 = 0x172
            // gives 0x72.
            int sum = body.Sum(b => b);
            return body.Concat(new byte[] { (byte)sum, 0x0d, 0x0a }).ToArray();
        }

        private static byte[] With(byte[] frame, int index, byte value)
        {
            byte[] copy = (byte[])frame.Clone();
            copy[index] = value;
            return copy;
        }

        [Fact]
        public void CheckSumKeepsTheLowByteOfTheSum()
        {
            byte[] data = { 0x01, 0x02, 0xff, 0x04 };
            // This sums indices 1 to 2 inclusive: 0x02 + 0xff = 0x101 keeps 0x01. With no end the
            // sum runs to the last byte, and 0x105 keeps 0x05.
            Assert.Equal(0x01, Common.checkSum(data, 1, 2));
            Assert.Equal(0x05, Common.checkSum(data, 1));
        }

        [Fact]
        public void CheckFrameWithFixedTail()
        {
            byte[] frame = Frame(0x10, 0x20, 0x30);
            int tail = frame.Length - 1;
            Assert.True(Common.checkFrame(frame, 0, tail));
            // Index 4 is a header 0x5a, tail - 2 is the checksum, and tail is the LF.
            Assert.False(Common.checkFrame(With(frame, 4, 0x00), 0, tail));
            Assert.False(Common.checkFrame(With(frame, tail - 2, 0x00), 0, tail));
            Assert.False(Common.checkFrame(With(frame, tail, 0x0d), 0, tail));
            // One byte short of the LF: quietly false, no error box.
            bool shortFrame = true;
            // The tail index is one past the shortened array, and the test expects false without
            // any box.
            Assert.Empty(MessageBoxes.CloseWhile(() => shortFrame = Common.checkFrame(frame.Take(tail).ToArray(), 0, tail)));
            Assert.False(shortFrame);
        }

        [Fact]
        public void CheckFrameWithLengthByte()
        {
            byte[] frame = Frame(0x10, 0x20, 0x30);
            Assert.True(Common.checkFrame(frame, 0));
            Assert.False(Common.checkFrame(With(frame, 0, 0x00), 0));
            Assert.False(Common.checkFrame(With(frame, 11, 0x00), 0));
            // Indices 12 and 13 are the CR and the LF; swapping either one fails.
            Assert.False(Common.checkFrame(With(frame, 12, 0x0a), 0));
            Assert.False(Common.checkFrame(With(frame, 13, 0x0d), 0));
            // Thirteen bytes lack the LF and nine stop inside the data, so both are shorter than
            // the length the header announces.
            Assert.False(Common.checkFrame(frame.Take(13).ToArray(), 0));
            Assert.False(Common.checkFrame(frame.Take(9).ToArray(), 0));
        }

        [Fact]
        public void CheckFrameWithHeaderOnly()
        {
            byte[] frame = Frame();
            // Seven bytes, through index 6, are enough for the one-argument form; six are not.
            Assert.True(Common.checkFrame(frame.Take(7).ToArray()));
            Assert.False(Common.checkFrame(With(frame, 5, 0x5a)));
            Assert.False(Common.checkFrame(frame.Take(6).ToArray()));
        }

        [Fact]
        public void CheckRemoveHeadFindsTheFrameInReceivedData()
        {
            byte[] frame = Frame(0xaa, 0xbb);
            byte[] noise = { 0x00, 0x5a, 0x13 };
            // The lone 0x5a in the noise is a false start and the trailing 5A 5A starts another
            // header, so exactly the frame must come back.
            byte[] received = noise.Concat(frame).Concat(new byte[] { 0x5a, 0x5a }).ToArray();
            Assert.Equal(frame, Common.CheckRemoveHead(received));
            Assert.Null(Common.CheckRemoveHead(noise.Concat(frame.Skip(1)).ToArray()));
            Assert.Null(Common.CheckRemoveHead(noise.Concat(frame.Take(frame.Length - 1)).ToArray()));
            Assert.Null(Common.CheckRemoveHead(noise.Concat(frame.Take(7)).ToArray()));
        }

        [Fact]
        public void HexTextAndBytes()
        {
            byte[] bytes = { 0x01, 0x2a, 0x03, 0x4b, 0xab, 0x0c };
            Assert.Equal(new byte[] { 0x5a, 0x5a, 0x0d }, Common.HexStringToByte("5A 5a0D"));
            // Comma, space, dot and full-width comma separate values, 0x or 0X is dropped, a
            // single digit pads to 01, and ABC splits from the left into AB and 0C.
            Assert.Equal(bytes, Common.StringToByte(" 0x1,0X2A 3.4B，ABC "));
            Assert.StartsWith("<=01 2A 03 4B AB 0C  ", Common.ByteToHexString(bytes, true));
            Assert.StartsWith("=>01 ", Common.ByteToHexString(bytes, false));
            // An empty array gives null even when a direction is given.
            Assert.Null(Common.ByteToHexString(new byte[0], true));
            Assert.Equal("01 2A 03 4B AB 0C", Common.ByteToHexString(bytes));
            Assert.Null(Common.ByteToHexString(null));
            Assert.Equal("012A034BAB0C", Common.ByteToHexString2(bytes));
            Assert.Equal("01 2A", Common.StringToHexString("0x1,0x2A"));
            Assert.Null(Common.StringToHexString(""));
            int length = 0;
            // length receives the byte count: 1, 2A and 3 make three.
            Assert.Equal("01 2A 03", Common.StringToHexString("1 2A3", ref length));
            Assert.Equal(3, length);
            Assert.True(Common.IsHexadecimal("5A 0d"));
            Assert.False(Common.IsHexadecimal("0x5A"));
            Assert.False(Common.IsHexadecimal(""));
        }

        [Fact]
        public void HexStringToByteRejectsNonHexAfterAnErrorBox()
        {
            byte[] result = new byte[0];
            var captions = MessageBoxes.CloseWhile(() => result = Common.HexStringToByte("ZZ"));
            Assert.Null(result);
            Assert.Equal(new[] { "出错提示" }, captions);
        }

        [Fact]
        public void ByteFieldsHighToLowAndLowToHigh()
        {
            byte[] data = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05 };
            // A start above the end reads downward, so 5 to 2 gives 05040302; index 6 is past the
            // end, so the result is null.
            Assert.Equal("05040302", Common.SeparateToByte(data, 5, 2));
            Assert.Equal("02030405", Common.SeparateToByte(data, 2, 5));
            Assert.Null(Common.SeparateToByte(data, 6, 2));
            Assert.Equal(new byte[] { 0x01, 0x00 }, Common.SeparateToByteReturnByte(data, 1, 0));
            Assert.Equal(new byte[] { 0x04, 0x05 }, Common.SeparateToByteReturnByte(data, 4, 5));
            Assert.Null(Common.SeparateToByteReturnByte(data, 0, 6));
            // The call writes in place and returns the same array; 0xaa goes to index 1 and 0xbb
            // to index 0.
            Assert.Same(data, Common.ReplacePartByte(data, new byte[] { 0xaa, 0xbb }, 1, 0));
            Common.ReplacePartByte(data, new byte[] { 0xcc, 0xdd }, 4, 5);
            Assert.Equal(new byte[] { 0xbb, 0xaa, 0x02, 0x03, 0xcc, 0xdd }, data);
        }

        [Fact]
        public void WriteLogFileAppendsToTheDailyLog()
        {
            string before = Environment.CurrentDirectory;
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                // The log is written to the working directory, named by today's date plus .Log.
                Environment.CurrentDirectory = dir;
                Common.WriteLogFile("plain");
                Common.WriteLogFile("received", true);
                Common.WriteLogFile("sent", false);
                Common.WriteLogFile(new byte[] { 0x5a, 0x0d }, true);
                Common.WriteLogFile(new byte[] { 0x01 });
                Common.WriteLogFile((byte[])null);
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                string[] lines = File.ReadAllLines(today + ".Log");
                Assert.Equal(6, lines.Length);
                // In each line the text is followed by a space, today's date, a space and more
                // text.
                Assert.All(lines, line => Assert.Matches(" " + today + @" \S", line));
                Assert.StartsWith("plain " + today, lines[0]);
                Assert.StartsWith("<= received " + today, lines[1]);
                Assert.StartsWith("=> sent " + today, lines[2]);
                Assert.StartsWith("<=5A 0D  ", lines[3]);
                Assert.StartsWith("01 " + today, lines[4]);
                Assert.StartsWith("str is null " + today, lines[5]);
            }
            finally
            {
                // The directory is restored before the delete because the tests share one working
                // directory.
                Environment.CurrentDirectory = before;
                Directory.Delete(dir, true);
            }
        }
    }
}
