/*
 * Runs each program with mono from a new folder that holds only its exe, and checks that a wrong
 * argument count or a missing config.dat makes it print the expected UNDETERMINED line and exit
 * with code 0.
 */
using System.IO;
using Xunit;

namespace b4.Tests
{
    public class ErrorPathTests
    {
        // Arguments where none are expected, the wrong argument count, and no config.dat beside the exe.
        [Theory]
        [InlineData("b4_MK_MK_Msg_Out.exe", "x", "UNDETERMINED:Aufruf Programmname")]
        [InlineData("dalveNex.exe", "x", "UNDETERMINED:Aufruf Programmname")]
        [InlineData("b4_MK_WF_Ctrl_In.exe", "REF EMPF", "UNDETERMINED:Aufruf Programmname [Datenaustauschreferenz] bzw. [Datenaustauschreferenz] [Empfaenger] [Absender]")]
        [InlineData("b4_MK_MK_Msg_Out.exe", "", "UNDETERMINED:Config muss ueber das Programm \"b4_MK_MK_Msg_Out_Configuration.exe\" erstellt werden")]
        [InlineData("dalveNex.exe", "", "UNDETERMINED:Config muss ueber das Programm \"dalveNex_Configuration.exe\" erstellt werden")]
        [InlineData("b4_MK_WF_Ctrl_In.exe", "REF", "UNDETERMINED:Config muss ueber das Programm \"b4_MK_WF_Ctrl_In_Configuration.exe\" erstellt werden")]
        public void CheckRefusesToStart(string exe, string args, string expected)
        {
            string dir = Programs.Folder(exe);
            Assert.Equal(expected, Programs.Run(dir, exe, args).TrimEnd());
            // A refused start must leave nothing behind: the folder still holds just the copied
            // exe, so no config.dat or any other file was written.
            Assert.Equal(new[] { Path.Combine(dir, exe) }, Directory.GetFiles(dir));
        }
    }
}
