/*
 * Parses the hex bytes given on the command line, logs them as received, and prints the frame
 * found in them or a no-frame message. It then shows the password dialog and prints the result it
 * returns.
 */
using System;

namespace WindowsForms.Example
{
    static class Program
    {
        /// <summary>
        /// 用法：WindowsForms.Example.exe 5A 5A 00 00 5A 00 ...（收到的数据，16进制）
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            byte[] received = Common.StringToByte(string.Join(" ", args));
            Common.WriteLogFile(received, true);
            // A null parse result skips the frame search.
            byte[] frame = received == null ? null : Common.CheckRemoveHead(received);
            Console.WriteLine(frame != null ? "帧：" + Common.ByteToHexString(frame) : "没有完整的帧");
            using (FormPassword form = new FormPassword("示例", "请输入密码：", "123456"))
            {
                Console.WriteLine(form.ShowDialog());
            }
        }
    }
}
