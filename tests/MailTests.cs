/*
 * Covers the jobs that send mail to phone numbers at the gateway domain. The constructor reseeds
 * the database and empties the maildir. Mail() requires exactly one message and splits it at the
 * first blank line into its headers and its trimmed body.
 */
using System;
using System.IO;
using System.Linq;
using Encryption.Keys;
using WcfSolvalioLibrary;
using Xunit;

namespace Tests
{
    // The jobs that mail a phone's SMS gateway, read back from the SMTP stand-in's maildir (stubs/setup.sh).
    public class MailTests
    {
        private const string MAIL = "/var/tmp/solvalio/mail/new";
        private readonly Process p = new Process();

        public MailTests()
        {
            Db.Reset();
            foreach (string f in Directory.GetFiles(MAIL)) File.Delete(f);
        }

        // headers and body of the one message the stand-in holds
        private static string[] Mail()
        {
            string[] files = Directory.GetFiles(MAIL);
            Assert.Single(files);
            // Line ends are made LF first, so the blank line between headers and body is found
            // whichever ending the file uses.
            string text = File.ReadAllText(files[0]).Replace("\r\n", "\n");
            int blank = text.IndexOf("\n\n");
            return new[] { text.Substring(0, blank), text.Substring(blank + 2).Trim() };
        }

        [Fact]
        public void SendSmsMngMailsTheRegisteredBodyToEachPhone()
        {
            Db.Exec("INSERT INTO ShortMessageMng VALUES (3, '', 'dispatch@company.example', 'Please call dispatch', 'localhost')");
            Result r = p.SendSmsMng("15551234567,5550001111", "3");
            Assert.Equal(new[] { "OK" }, r.Detail);
            string[] mail = Mail();
            // The leading 1 of the eleven-digit number is dropped before the gateway domain is
            // added. Both numbers go in one message, separated by commas.
            Assert.Contains("X-RcptTo: 5551234567@txt.bell.ca, 5550001111@txt.bell.ca", mail[0]);
            Assert.Contains("From: dispatch@company.example", mail[0]);
            Assert.Equal("Please call dispatch", mail[1]);

            // Id 4 is not registered, so two messages come back and no mail is expected.
            Assert.Equal(new[] { "The DB operation error.", "No registered message." }, p.SendSmsMng(Db.PHONE, "4").Detail);
        }

        [Fact]
        public void GetFileListNotcieMailsANewCode()
        {
            // The request code is encrypted with 512. The code that comes back by mail decrypts
            // with 256.
            Result r = p.GetFileListNotcie(new Key().Encryption(512, Db.PHONE + ",ORD_DTL,123"), "6");
            Assert.Equal("OK", r.Title);
            string[] mail = Mail();
            Assert.Contains("X-RcptTo: " + Db.PHONE + "@txt.bell.ca", mail[0]);
            string[] code = new Key().Decryption(256, mail[1]).Split(',');
            Assert.Equal("FILE_LIST", code[0]);
            Assert.Equal("ORD_DTL", code[1]);
            // The part from the sixth character on must equal the digit sum of the first five
            // characters.
            Assert.Equal(code[2].Substring(0, 5).Sum(c => c - '0'), int.Parse(code[2].Substring(5)));
            // Check number 7 is refused, because the sum of 1, 2 and 3 is 6.
            Assert.Equal("Error: wrong code", p.GetFileListNotcie(new Key().Encryption(512, Db.PHONE + ",ORD_DTL,123"), "7").Detail[0]);
        }
    }
}
