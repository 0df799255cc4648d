/*
 * Tests two platform security services: a privilege check made with this process's own security
 * label and user id, and a secure-storage round trip that writes an item, reads it back and
 * deletes it.
 */
using System;
using System.IO;
using System.Text;
using Tizen.TV.Security.Privilege;
using Tizen.TV.Security.SecureStorage;
using Xunit;

namespace FrontEnd.Tests
{
    public class SecurityTests
    {
        /// <summary>
        /// The client is the label the kernel reports for this process, so the answer depends on
        /// what that label is granted.
        /// </summary>
        private static int Check(string privilege) =>
            Cynara.CynaraCheck(File.ReadAllText("/proc/self/attr/current"), "", Cynara.GetUid(), privilege);

        [Fact]
        public void PrivilegeCheckAnswersFromThePackageManifest()
        {
            Assert.Equal(Cynara.CynaraResult.CynaraAllow, Check("http://developer.quavilor.com/privilege/logging"));
            Assert.Equal(Cynara.CynaraResult.CynaraDeny, Check("http://tizen.org/privilege/display"));
        }

        [Fact]
        public void SecureStorageWritesReadsAndDeletesAnItem()
        {
            var creds = new Credentials();
            Assert.Equal(0, API.InitCredentials(ref creds, 7, 0x1234, 0x5678, 1, 0));
            // A fresh name on each run keeps a leftover item from an earlier run from clashing
            // with this one.
            string name = "pin-" + Guid.NewGuid().ToString("N");
            Assert.Equal(0, API.Write(Encoding.UTF8.GetBytes("0000"), name, creds));

            byte[] read = null;
            Assert.Equal(0, API.Read(ref read, name, creds));
            Assert.Equal("0000", Encoding.UTF8.GetString(read));

            Assert.Equal(0, API.Delete(name, creds));
            byte[] gone = null;
            // Once the item is deleted, a read must fail with a nonzero code and leave the buffer
            // null.
            Assert.NotEqual(0, API.Read(ref gone, name, creds));
            Assert.Null(gone);
        }
    }
}
